/*
 * Keeps one music player alive across scene loads and loops the first clip outside the gameplay
 * scene. Awake and the instance getter keep a single surviving object, held with
 * DontDestroyOnLoad. Play restarts clip 0 and schedules itself again after the clip's length, so
 * Stop must cancel that pending Invoke as well as pause. The MusicOn preference (1 = on, default
 * off) gates playback in Start and in StupidDontPlayInGamePlay.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{

    public AudioClip[] audios; 
    private static MusicManager _instance;
    int index;
    //0 THEMESONG



    private void Awake()
    {
        // A copy created when a scene reloads is destroyed, so only the first instance keeps
        // playing.
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            if (this != _instance)
                Destroy(this.gameObject);
        }
    }
    public static MusicManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MusicManager>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }
    void Start()
    {
        if(PlayerPrefs.GetInt("MusicOn",0)==1)
        {
            index = 0;
            Play();
        }


    }
   void MainMenuSound()
    {
        if (GetComponent<AudioSource>().clip != audios[0])
        {
            GetComponent<AudioSource>().clip = audios[0];
            GetComponent<AudioSource>().Play();
        }
    }
    
   
   
    public void Play()
    {
        if(Application.loadedLevelName != GameManager.Scene_GamePlay)
        {
            index = 0;
            GetComponent<AudioSource>().clip = audios[index];
            GetComponent<AudioSource>().Play();
            CancelInvoke("Play");
            // Calling Play again after exactly the clip length makes the clip loop; the
            // CancelInvoke just above keeps repeated calls from stacking timers.
            Invoke("Play",GetComponent<AudioSource>().clip.length);
        }
      
    }

   
    
    public void Stop()
    {
        GetComponent<AudioSource>().Pause();
        CancelInvoke("Play");

    }
    public void Continue()
    {
        GetComponent<AudioSource>().UnPause();
        index = 0;
        Debug.Log(index);
        Play();
    }

    public void StupidDontPlayInGamePlay()
    {
        if (Application.loadedLevelName == GameManager.Scene_GamePlay)
            GetComponent<AudioSource>().Stop();
        else
        {
            if (PlayerPrefs.GetInt("MusicOn", 0) == 1 && !GetComponent<AudioSource>().isPlaying)
                Play();
        }
    }
    public void Checking()
    {
        if (PlayerPrefs.GetInt("MusicOn", 0) == 0)
            Stop();
    }
}
