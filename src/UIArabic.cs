/*
 * Keeps a UI Text showing either its Arabic or its English string in the matching font, and keeps
 * every instance in step with one shared language. Raise_ChangeLangage fires a static event that
 * each instance joins in Start and leaves in OnDestroy; the handler stores the language in the
 * shared field and PlayerPrefs, then redraws. Arabic strings pass through ArabicFix.Fix with the
 * rect width so they are shaped and wrapped. Input-dependent instances instead take the language
 * from what is typed into an input field.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIArabic : MonoBehaviour {

    [HideInInspector]
    public string arabicText;
    public string englishText;

    public bool ChangeTextAtStart;
    public bool isInputDependent;

    [HideInInspector]
    private Font arabFont;
    private Font engFont;

    private RectTransform rect;
    private Text textUI;

    public GameObject inputFieldTxt;

    /// <summary>
    /// Shared by all instances; whatever Awake or the last language change stored is what every
    /// instance reads.
    /// </summary>
    public static Langauge currentLangauge;

    /// <summary>
    /// Only OnInputFieldValueChanged sets this; SetText reads it instead of currentLangauge when
    /// isInputDependent is true.
    /// </summary>
    Langauge inputFieldLanguage;

    //events

    public delegate void ChangeLangauge(Langauge lang);

    public static event ChangeLangauge OnLanguageChange;  


    public static void Raise_ChangeLangage(Langauge lang)
    {

        // With no instance subscribed, the call does nothing and the choice is not saved.
        if (OnLanguageChange != null)
        {
            OnLanguageChange(lang);
        }
    }

    void Awake()
    {
        rect = GetComponent<RectTransform>();
        textUI = GetComponent<Text>();
       
        //using player prefs to save langauge 
        currentLangauge = (Langauge)PlayerPrefs.GetInt("Language", 0);
        // FirstTime marks that a default has been stored. Any system language other than English
        // stores Arabic.
        if (PlayerPrefs.GetInt("FirstTime", -1) == -1)
        {
            PlayerPrefs.SetInt("FirstTime", 1);
            // currentLangauge already holds the earlier read, so this default first applies when
            // Awake next reads the key.
            if (Application.systemLanguage == SystemLanguage.English)
                PlayerPrefs.SetInt("Language", 1);
            else
                PlayerPrefs.SetInt("Language", 0);
        }
    }

	// Use this for initialization
	void Start () {

        // Instances whose Start has not yet run miss any change raised before then.
        OnLanguageChange += LangaugeChange;

        // GameManager must exist by Start; the fonts stay null before Start, so earlier SetText
        // calls keep the current font.
        arabFont = GameManager.Instance.araFont;
        engFont = GameManager.Instance.engFont;

        if (ChangeTextAtStart)
            UpdateText();       

    }

    void OnDestroy()
    {
        OnLanguageChange -= LangaugeChange;
    }

    //Change the language and updat the text to match
    void LangaugeChange(Langauge lang)
    {
        Debug.Log(lang);
        // Every subscribed instance writes the same value, so the static field and PlayerPrefs
        // agree.
        currentLangauge = lang;
        //using player prefs to save langauge 
        PlayerPrefs.SetInt("Language", (int)lang);

        UpdateText();
    }

    /*
    Process:
    1- Check wich langauge to know wich text to change to
    2- Check langauge to change proper font
    3- Check the UI text name if it was "free" to do additional changes
       This is to fix the ghost username text overlapping with the foreground text

       And "Question" to half width of UI since it was overlapping with the answer when
       wrote in the center
    */
    void UpdateText()
    {
        Debug.Log(currentLangauge);
        switch (currentLangauge)
        {
            case Langauge.Arabic:

                // The text is left untouched when the Arabic string is empty or no RectTransform
                // was found.
                if (arabicText != string.Empty && rect!=null)
                {
                    // A width of zero or less, as before layout, falls back to 110, which
                    // ArabicFix wraps at 11 characters per line.
                    if (rect.rect.width <= 0)
                    {
                        Debug.Log(this.gameObject.name + " UI ");
                        textUI.text = ArabicFix.Fix(arabicText, 110);
                    }
                    else
                    if (this.gameObject.name == "Question")
                    {
                        // Halving the width halves the characters per line, e.g. a width of 600
                        // gives 30 instead of 60.
                        textUI.text = ArabicFix.Fix(arabicText, rect.rect.width / 2);

                    }
                    else
                        if (this.gameObject.name == "free")
                    {
                        // This object keeps its current font, since the font swap below skips it.
                        textUI.fontSize = 50;
                        textUI.lineSpacing = 1.5f;
                        textUI.text = ArabicFix.Fix(arabicText, rect.rect.width);

                    }
                    else
                        textUI.text = ArabicFix.Fix(arabicText, rect.rect.width);

                    if (arabFont != null && this.gameObject.name !="free")
                    {
                        textUI.font = arabFont;
                    }
                }

                break;
            case Langauge.English:

                // An empty English string keeps the old text, but the font is still switched.
                if (englishText != string.Empty)
                {
                    textUI.text = englishText;
                    
                }
                if (engFont != null && this.gameObject.name != "free")
                {
                    textUI.font = engFont;
                }
                break;
            default:

                break;
        }


    }

    //Chscks if the input field writting langauge 
    //if it is english then show the english text input text
    //else it will show the arabic input text holder
    public void OnInputFieldValueChanged(string text)
    {

        // Only ASCII letters and digits count as English, and an empty string matches too; a space
        // or any other symbol, e.g. "ab c", selects Arabic.
        if (System.Text.RegularExpressions.Regex.IsMatch(text, "^[a-zA-Z0-9]*$") == true)
        {
            inputFieldLanguage = Langauge.English;

            if (inputFieldTxt != null)
            {
                // The two objects swap visibility so only the one matching the typed language
                // shows.
                gameObject.SetActive(false);
                inputFieldTxt.SetActive(true);
            }
        }
        else
        {
            inputFieldLanguage = Langauge.Arabic;
            if(inputFieldTxt!=null)
            {

                inputFieldTxt.SetActive(false);
                gameObject.SetActive(true);
            }
        }

        // Passing the same string twice means the Arabic branch never falls back to English for
        // non-empty input.
        SetText(text, text);


    }

    /*
    Sets the UI text to the correct languages
         */
    public void SetText(string _englishText, string _arabicText = "")
    {
        // Both texts are kept, so a later language change shows the text set last.
        englishText = _englishText;
        arabicText = _arabicText;

        if (isInputDependent)
        {
            // The typed input decides the language here, not the shared setting.
            switch (inputFieldLanguage)
            {
                case Langauge.Arabic:


                    // Components are fetched again when SetText runs before Awake has cached them.
                    if (rect == null)
                    {
                        rect = GetComponent<RectTransform>();
                        textUI = GetComponent<Text>();
                    }

                    if (_arabicText != string.Empty && rect!=null)
                    {
                        // Without a laid-out width this path uses 80, i.e. 8 characters per line,
                        // narrower than the 110 used by UpdateText.
                        if (rect.rect.width <= 0)
                            textUI.text = ArabicFix.Fix(_arabicText, 80);
                        else
                            textUI.text = ArabicFix.Fix(_arabicText, rect.rect.width);
                    }
                    else
                    {
                        
                        // An empty Arabic string, the default when only one argument is passed,
                        // shows the English text instead.
                        textUI.text = _englishText;
                        Debug.Log(gameObject.name);
                    }

                    // Unlike UpdateText, no object name is exempt from the font swap here.
                    if (arabFont != null)
                    {
                        textUI.font = arabFont;
                    }


                    break;
                case Langauge.English:

                    if (textUI == null)
                    {
                        rect = GetComponent<RectTransform>();
                        textUI = GetComponent<Text>();
                    }
                    textUI.text = _englishText;
                    if (engFont != null)
                    {
                        textUI.font = engFont;
                    }

                    break;
                default:

                    break;
            }
        }

        else
        {
            // Otherwise the shared language decides, with the same width rules as UpdateText.
            switch (currentLangauge)
            {
            
                case Langauge.Arabic:

                    if (rect == null)
                    {
                        rect = GetComponent<RectTransform>();
                        textUI = GetComponent<Text>();
                    }
                    if (_arabicText != string.Empty && rect != null)
                    {
                        if (rect.rect.width <= 0)
                        {
                            textUI.text = ArabicFix.Fix(_arabicText, 110);
                        }
                        else
                        if (this.gameObject.name == "Question")
                        {
                            textUI.text = ArabicFix.Fix(_arabicText, rect.rect.width / 2);

                        }
                        else
                            if (this.gameObject.name == "free")
                        {
                            textUI.text = ArabicFix.Fix(_arabicText, rect.rect.width);
                            // Font size 40 here differs from the size 50 and extra line spacing
                            // that UpdateText gives this object.
                            textUI.fontSize = 40;
                        }
                        else
                            textUI.text = ArabicFix.Fix(_arabicText, rect.rect.width);
                    }
                    else
                    {
                        textUI.text = _englishText;
                    }
                    if (arabFont != null)
                    {
                        textUI.font = arabFont;
                    }


                    break;
                case Langauge.English:

                    if (textUI == null)
                    {
                        rect = GetComponent<RectTransform>();
                        textUI = GetComponent<Text>();
                    }
                    textUI.text = _englishText;
                    if (engFont != null)
                    {
                        textUI.font = engFont;
                    }

                    break;
                default:

                    break;
            }
        }

    }

	// Update is called once per frame
	void Update () {
	
	}
}
