/*
 * Plays one ping-pong pulse on the button after a delay, moving it 5 units back in z and enlarging
 * it, then restores its saved starting position.
 */
using UnityEngine;

public class ButtonsTween : MonoBehaviour {
    public float delay;
    public float duration = 0.2f;

    private Vector3 initpos;

    void Start () {
        initpos = transform.position;

        // Two seconds after start, the position is set back to the stored value.
        Invoke ("MakeSureCorrectPos", 2);

        LeanTween.move (gameObject, transform.position - new Vector3(0, 0, 5), duration).setLoopPingPong (1).setDelay (delay);
        LeanTween.scale (gameObject, transform.localScale + new Vector3(0.5f, 0.5f, 0.5f), duration).setLoopPingPong (1).setDelay (delay);
    }

    void MakeSureCorrectPos()
    {
        transform.position = initpos;
    }
}
