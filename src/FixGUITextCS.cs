using System;
using UnityEngine;

public class FixGUITextCS : MonoBehaviour {
	public String text;
	public bool tashkeel=true;
	public bool hinduNumbers=true;

	void Start () {
		// Reshaped only once at start, so later edits to text are not shown.
		gameObject.GetComponent<GUIText>().text=ArabicFix.Fix(text, tashkeel, hinduNumbers);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
