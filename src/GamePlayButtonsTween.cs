/*
 * Makes a button grow from zero to its designed scale when the scene starts.
 */
using UnityEngine;

public class GamePlayButtonsTween : MonoBehaviour
{
    private Vector3 initScale;

    private void Awake()
    {
       
        // The scale is saved before it is set to zero, so Start can tween back to it.
        initScale = transform.localScale;
        transform.localScale = Vector3.zero;
    }
    void Start ()
    {
        LeanTween.scale(gameObject, initScale, 0.5f).setEase(LeanTweenType.easeInOutBack);
	}
}
