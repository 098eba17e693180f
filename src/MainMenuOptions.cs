/*
 * Shows and toggles background music. The music state is saved in PlayerPrefs under "MusicOn",
 * with 1 meaning on and 0 meaning off.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuOptions : MonoBehaviour {

	/// <summary>
	/// Sprite 0 marks music playing and sprite 1 marks it stopped.
	/// </summary>
	public Sprite[] sprites;
	public Button musicOn;
	public Button musicOff;
	void Start () {
		// Reads the playback state 0.1 seconds after Start rather than immediately.
		Invoke ("Check",0.1f);

	
	}
	void Check(){
		if (MusicManager.instance.GetComponent<AudioSource> ().isPlaying) {
			musicOn.GetComponent<Image> ().sprite = sprites [0];

        } else {
			musicOn.GetComponent<Image> ().sprite = sprites [1];
        }
	}
	public void MusicOn(){
		PlayerPrefs.SetInt ("MusicOn", 1);
		MusicManager.instance.Continue ();
        musicOn.interactable = false;
        musicOff.interactable = true;
	}
	public void MusicOff(){
		PlayerPrefs.SetInt ("MusicOn", 0);
		MusicManager.instance.Stop ();
        musicOn.interactable = true;
        musicOff.interactable = false;
    }
	/// <summary>
	/// Flips the current playback state. It uses a single button whose sprite shows the new state.
	/// </summary>
	public void OneButtonMusic(){
		if (MusicManager.instance.GetComponent<AudioSource> ().isPlaying) {
			PlayerPrefs.SetInt ("MusicOn", 0);
			MusicManager.instance.Stop ();
			musicOn.GetComponent<Image> ().sprite = sprites[1];
		} else {
			PlayerPrefs.SetInt ("MusicOn", 1);
			MusicManager.instance.Continue ();
			musicOn.GetComponent<Image> ().sprite = sprites [0];
        }
	}
}
