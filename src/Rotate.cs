using UnityEngine;

public class Rotate : MonoBehaviour {

    Vector3 angle;
    // Use this for initialization
    void Start () {
        angle = gameObject.transform.eulerAngles;
    }

    // Update is called once per frame
    void Update () {
        // Spins 100 degrees per second around Y, whatever the frame rate.
        angle.y += (Time.deltaTime * 100f);
        gameObject.transform.eulerAngles = angle;
    }
}
