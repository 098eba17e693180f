using System;
using UnityEngine;

public class SetArabicTextExample : MonoBehaviour {

    public String text;

    // Use this for initialization
	void Start () {
		// Tashkeel and Hindi numerals are both turned off for this label.
		gameObject.GetComponent<GUIText>().text=ArabicFix.Fix(text, false, false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
