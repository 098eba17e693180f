/*
 * Hands each OnGUI pass to the Reporter on this GameObject, fetched in Awake.
 */
using UnityEngine;

public class ReporterGUI : MonoBehaviour {

	private Reporter reporter ;

	// Use this for initialization
	void Awake () {
        reporter = this.gameObject.GetComponent<Reporter> ();
	}

    void OnGUI()
    {
        reporter.OnGUIDraw();
    }
}
