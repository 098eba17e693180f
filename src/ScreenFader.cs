/*
 * Runs a splash screen. Start begins loading scene 1 in the background, and a two-second Invoke
 * sets startEnding; from then on, Update fades the image toward black every frame. Awake first
 * scales the image to the screen size.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ScreenFader : MonoBehaviour
{
    public bool sceneStarting = true;
    public Image FadeImg;
    public float fadeSpeed = 1.5f;

    bool startEnding;
    bool goingToNext;

    void Awake()
    {
        FadeImg.rectTransform.localScale = new Vector2(Screen.width, Screen.height);
    }

    void Start()
    {
      
        // Loading starts at once, so the fade is purely visual and does not decide when the scene
        // switches.
        SceneManager.LoadSceneAsync(1);
        Invoke("Waiten", 2f);
    }
    void Update()
    {
		
        EndScene(1);

    }
    void Waiten()
    {
        startEnding = true;
    }
    void FadeToClear()
    {
        // Each frame moves the color a fixed fraction of the remaining distance, so the fade slows
        // near its target; at 1.5 and 60 fps that is about 2.5% per frame.
        FadeImg.color = Color.Lerp(FadeImg.color, Color.clear, fadeSpeed * Time.deltaTime);
    }

    void FadeToBlack()
    {
        FadeImg.color = Color.Lerp(FadeImg.color, Color.black, fadeSpeed * Time.deltaTime);
    }

    void StartScene()
    {

        FadeToClear();

        if (FadeImg.color.a <= 0.05f)
        {
            FadeImg.color = Color.clear;
            FadeImg.enabled = false;

            sceneStarting = false;
        }
    }
    public void EndScene(int SceneNumber)
    {
        if (startEnding)
        {
            FadeImg.enabled = true;
            FadeToBlack();
            if (FadeImg.color.a >= 0.3f && goingToNext == false)
            {
                goingToNext = true;

            }
        }
    }
}
