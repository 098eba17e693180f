/*
 * Sets the attached Text to overflow horizontally when the stored Language preference is 0, and to
 * wrap otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArabicFixShit : MonoBehaviour {
    Text tx;
	void Start () 
    {
        tx = GetComponent<Text>();
        if (PlayerPrefs.GetInt("Language", 0) == 0)
            tx.horizontalOverflow = HorizontalWrapMode.Overflow;
        else
          tx.horizontalOverflow = HorizontalWrapMode.Wrap;
	
	}
}
