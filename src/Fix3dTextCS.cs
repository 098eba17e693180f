using System;
using UnityEngine;

public class Fix3dTextCS : MonoBehaviour {
	public String text;
	public bool tashkeel=true;
	public bool hinduNumbers=true;

	// Use this for initialization
	void Start () {
		// Reshaped only once at start, so later edits to text are not shown.
		gameObject.GetComponent<TextMesh>().text=ArabicFix.Fix(text, tashkeel, hinduNumbers);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
