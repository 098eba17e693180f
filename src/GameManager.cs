/*
 * A persistent singleton for the quiz game that holds the coin balance, the unlock progress of
 * each question category and the question being played. Coins live in PlayerPrefs; each write is
 * reported to the Play Games leaderboard and broadcast through OnCoinsUpdated. Start builds a
 * lookup from the inspector category list and subscribes to GameplayUIManager.OnQuestionAnswered,
 * so the lookup methods need Start to have run first. Each answer then moves coins, records
 * progress, advances the current question and may trigger ads. On a first run the game checks
 * connectivity and then signs in to Google Play Games.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using ArabicSupport;
using UnityEngine.UI;
using System.IO;
using System.Net;
using GooglePlayGames;

using Types = System.Collections.Generic.Dictionary<string, string>;
using GooglePlayGames.BasicApi;
using UnityEngine.Purchasing;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs keys and scene names shared with other scripts; the two "Bought" keys hold 1
    /// when bought and 0 when not.
    /// </summary>
    public const string PlayerPrefsKey_Coins = "Coins";
    public const string PlayerPrefsKey_IsLegendsBought = "isLegendsBought";
    public const string PlayerPrefsKey_IsCopaBought = "isCopaBought";
    public const string Scene_MainMenu = "MainMenu";
    public const string Scene_LevelSelection = "LevelSelection";
    public const string Scene_GamePlay = "Gameplay";
    public const string Scene_Options = "Options";
    public const string Scene_MultiplayerLobby = "MultiplayerLobby";
    public const string Scene_MultiplayerGameplay = "MultiplayerGameplay"; 
    public const string IOS_Leaderboard_Coins = "Leaderboard_Coins";
    public Font araFont;
    public Font engFont;

    /// <summary>
    /// OnCoinsUpdated receives the new balance, and OnCategoryCompleted is relayed from each
    /// CategoryData's OnCompleted event.
    /// </summary>
    public event Action<int> OnCoinsUpdated;
    public event Action<QuestionCategory, QuestionSubCategory> OnCategoryCompleted;
    /// <summary>
    /// Assigned only by AwakeM, so Instance is null until the first GameManager's Start has run.
    /// </summary>
    private static GameManager _instance;
    public static GameManager Instance
    {
        get { return _instance; }
    }
    private TxtParser _txtParser;
    TextureDownloader _textureDownloader;
    public TextureDownloader TextureDownloader
    {
        get { return _textureDownloader; }
    }

    [SerializeField]
    private ImagesHolder _imagesHolder;


    [HideInInspector]
    public bool showVideoAd = false;
    [HideInInspector]
    public int zeroquestionsCounter = 0;
    [SerializeField]
    private List<CategoryData> _questionCategories;
    /// <summary>
    /// Maps category, then subcategory, to a position in _questionCategories; every lookup below
    /// goes through it, and a subcategory missing from the inner map makes the indexer throw
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<QuestionCategory, Dictionary<QuestionSubCategory, int>> _questionCategoriesIdx;

    private QuestionCategory _currentCategory;
    public QuestionCategory CurrentCategory { get { return _currentCategory; } }
    private QuestionSubCategory _currentSubCategory;
    public QuestionSubCategory CurrentSubCategory { get { return _currentSubCategory; } }

    /// <summary>
    /// Zero-based: question number 5 is stored as 4.
    /// </summary>
    private int _currentQuestion;

    public int _purchaseQuestionCost = 1000;

    /// <summary>
    /// Multiplies the 500-coin reward for a first correct answer; set by SetCurrentQuestion and
    /// reset to 1 in Start.
    /// </summary>
    private int _currentScoreMultiplier;

    private int _adsCounter = 0;

    /// <summary>
    /// Counts consecutive wrong answers modulo 3 and is cleared by a correct one.
    /// </summary>
    private int _wrongAnswerCounter = 0;

    private int _corretAnswerCounter = 0;

    /// <summary>
    /// Reads straight from PlayerPrefs (0 when unset); a write reports the value as a score, stores
    /// it, then notifies listeners.
    /// </summary>
    public int Coins {
        get { return PlayerPrefs.GetInt(PlayerPrefsKey_Coins); }
        set
        {
            Social.ReportScore(value, googleplayserviceCostants.leaderboard_top_player, (bool success) =>
            {
            });
            PlayerPrefs.SetInt(PlayerPrefsKey_Coins, value);
            Raise_OnCoinsUpdated(Coins);
        }
    }
   
    public void Raise_OnCoinsUpdated(int coins)
    {
        if (OnCoinsUpdated != null)
        {
            OnCoinsUpdated(coins);
        }
    }

    /// <summary>
    /// Bound in Start to every category's OnCompleted; a completion pays a 5000-coin bonus and
    /// tries to show a Unity ad.
    /// </summary>
    private void Raise_OnCategoryCompleted(QuestionCategory category, QuestionSubCategory subCategory)
    {
        if (OnCategoryCompleted != null)
        {
            OnCategoryCompleted(category, subCategory);
        }
        Coins += 5000;
        Raise_OnCoinsUpdated(Coins);
        ShowAdCo();
        LevelSelectionUIManager.wasInGameplay = false;
    }
    static bool isCreated = false;
    /// <summary>
    /// Keeps the first GameManager across scene loads and destroys any later copy, using a static
    /// flag instead of _instance.
    /// </summary>
    void AwakeM()
    {
        if (!isCreated)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
            isCreated = true;
        }
        else
        {
            Destroy(gameObject);
        }
    }
    
    private void Start()
    {
        AwakeM();
        _txtParser = GetComponent<TxtParser>();
        _textureDownloader = GetComponent<TextureDownloader>();

            _questionCategoriesIdx = new Dictionary<QuestionCategory, Dictionary<QuestionSubCategory, int>>();

        // Indexes follow list order; a repeated category and subcategory pair keeps the later
        // index, but id still advances so each index matches its list position.
        int id = 0;
        foreach (var cat in _questionCategories)
        {
            if (!_questionCategoriesIdx.ContainsKey(cat.Category))
            {
                _questionCategoriesIdx[cat.Category] = new Dictionary<QuestionSubCategory, int>();
            }
            _questionCategoriesIdx[cat.Category][cat.SubCategory] = id;
            id++;

            cat.OnCompleted += Raise_OnCategoryCompleted;
        }

        // A new player starts with 500 coins.
        if (!PlayerPrefs.HasKey(PlayerPrefsKey_Coins))
            Coins = 500;

        _currentScoreMultiplier = 1;
        _adsCounter = 0;
        _wrongAnswerCounter = 0;

        GameplayUIManager.OnQuestionAnswered += OnQuestionAnswered;

        Advertisement.Initialize(string.Empty);
        
        // "Firsto" is set here and cleared in OnDestroy, so the sign-in path runs again on the
        // first Start after the manager is destroyed.
        if (PlayerPrefs.GetInt("Firsto",0)==0)
        {
            PlayerPrefs.SetInt("Firsto",1); 
            
            // Any failure or non-2xx response gives an empty string, which skips the sign-in.
            string strHtml = GetHtmlFromUri("http://google.com");
            //check connect
            if (strHtml == String.Empty)
            {
              // Don't have internet
                return;
            }
            // The first 80 characters must contain this marker; otherwise the response is treated
            // as no real connection.
            if (strHtml.Contains("schema.org/WebPage") == false)
              // Don't have internet
                return;

            try
            {
                PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
                    .Build();

                PlayGamesPlatform.InitializeInstance(config);
                // recommended for debugging:
                PlayGamesPlatform.DebugLogEnabled = true;
                // Activate the Google Play Games platform
                PlayGamesPlatform.Activate();

                // This will prompt the user for permission to access their Google Play Games account
                Social.localUser.Authenticate((bool success) =>
                {
                });
            }
            catch (Exception)
            {
                throw;
            }
        }
     
    }

    public void ShowLEaderboard()
    {
        PlayGamesPlatform.Instance.ShowLeaderboardUI(googleplayserviceCostants.leaderboard_top_player);
    }

    /// <summary>
    /// A category is checked before lookup but a subcategory is not; a LastUnlockedQuestion of -1
    /// is first passed to UpdateLastUnlockedQuestion as question 1.
    /// </summary>
    public CategoryData GetCategoryData(QuestionCategory category, QuestionSubCategory subCategory = QuestionSubCategory.None)
    {
        if (_questionCategoriesIdx.ContainsKey(category))
        {
            if(_questionCategories[_questionCategoriesIdx[category][subCategory]].LastUnlockedQuestion == -1)
            {
                int helper = 1;
                _questionCategories[_questionCategoriesIdx[category][subCategory]].UpdateLastUnlockedQuestion(ref helper);
            }
            return _questionCategories[_questionCategoriesIdx[category][subCategory]];
        }

        return null;
    }

    public void AddAnsweredQuestion(QuestionCategory category, QuestionSubCategory subCategory, int questionNumber)
    {
        try
        {
            if (_questionCategories != null && _questionCategoriesIdx != null)
            {

                _questionCategories[_questionCategoriesIdx[category][subCategory]].AddAnsweredQuestion(questionNumber);
            }
            else
            {
                Debug.Log("GO s ELL 2");
            }
        }
        catch (Exception)
        {

            Debug.Log("GO TO ELL");
            throw;
        }
       

    }



    /// <summary>
    /// Checks the current category, not one passed in; with no data it answers true, so
    /// OnQuestionAnswered then grants no coins.
    /// </summary>
    public bool IsQuestionAnswered(int questionNumber)
    {
        if (_questionCategories != null && _questionCategoriesIdx != null)
        {
            return _questionCategories[_questionCategoriesIdx[_currentCategory][_currentSubCategory]].AnsweredQuestions.Contains(questionNumber);
        }

        return true;
    }

    /// <summary>
    /// Converts the one-based questionNumber to the zero-based index, e.g. 1 becomes 0.
    /// </summary>
    public void SetCurrentQuestion(QuestionCategory category, QuestionSubCategory subCategory, int questionNumber,int scoreMultiplier)
    {
        _currentCategory = category;
        _currentSubCategory = subCategory;
        _currentQuestion = questionNumber - 1;
        _currentScoreMultiplier = scoreMultiplier;
    }

    public QuestionClass GetQuestionForMultiplayer(QuestionCategory category, int questionNumber)
    {
        return _txtParser.GetQuestionNum(questionNumber - 1, category,false);
    }

    public QuestionClass GetQuestion(ref int number)
    {
        // Wraps after the 100th question: an index of 100 goes back to 0 and reports number 1.
        if (_currentQuestion == 100)
        {
            number = 1;
            _currentQuestion = 0;
        }

        number = _currentQuestion + 1;
        return _txtParser.GetQuestionNum(_currentQuestion, _currentCategory, true);
    }

    public bool PurchaseQuestion(QuestionCategory category, QuestionSubCategory subCategory, int questionNumber, bool watchedAd = false)
    {
        // After a watched ad the question unlocks even when coins are short, and the ad pays
        // for it in place of the coins.
        if (_purchaseQuestionCost <= Coins || watchedAd)
        {
            // The true flag is passed along with the one-based question number so the question is
            // unlocked through the category.
            _questionCategories[_questionCategoriesIdx[category][subCategory]].UpdateLastUnlockedQuestion(ref questionNumber, true);

            if (!watchedAd)
                Coins -= _purchaseQuestionCost;
          

            Raise_OnCoinsUpdated(Coins);

            return true;
        }

        return false;
    }

    /// <summary>
    /// A cost equal to the balance is allowed; only Legends and Copa store a bought flag, other
    /// categories just take the coins.
    /// </summary>
    public bool PurchaseCategory(QuestionCategory category, QuestionSubCategory subCategory, int categoryCost)
    {
        if (categoryCost <= Coins)
        {
            if (category == QuestionCategory.Legends)
            {
                PlayerPrefs.SetInt(PlayerPrefsKey_IsLegendsBought, 1);
            }
            else if (category == QuestionCategory.Copa)
            {
                PlayerPrefs.SetInt(PlayerPrefsKey_IsCopaBought, 1);
            }
            Coins -= categoryCost;

            Raise_OnCoinsUpdated(Coins);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Handler for GameplayUIManager.OnQuestionAnswered, driving rewards, penalties, progress and
    /// ad triggers.
    /// </summary>
    private void OnQuestionAnswered(bool isCorrect, bool isViaHelp = false)
    {
        bool doUpdate = false;

        if (isCorrect)
        {
            // Coins are paid only when the answer came without help and the question had not been
            // answered before, e.g. multiplier 2 gives 1000.
            if (!isViaHelp && !IsQuestionAnswered(_currentQuestion + 1))
            {
                Coins += 500 * _currentScoreMultiplier;
                doUpdate = true;
            }

            CategoryData catData = GetCategoryData(_currentCategory, _currentSubCategory);

            // With index 4 (question 5), the index becomes 5 and helper 6, so question 5 is
            // recorded as answered and 6 is passed on to unlock.
            _currentQuestion++;

            int helper = _currentQuestion + 1;
            catData.AddAnsweredQuestion(helper - 1);
            catData.UpdateLastUnlockedQuestion(ref helper);
            // If UpdateLastUnlockedQuestion rewrote helper, the current question jumps to that
            // number, kept zero-based.
            if (helper != _currentQuestion + 1)
            {
                _currentQuestion = helper - 1;
            }

            _adsCounter++;
            _adsCounter %= 5;

            _corretAnswerCounter++;
            Debug.Log("Coo"+_corretAnswerCounter);
            // Every 20th correct answer sets showVideoAd for other scripts to read, then the count
            // restarts.
            if (_corretAnswerCounter % 20 == 0)
            {
                Debug.Log("XXX");
                _corretAnswerCounter = 0;
                showVideoAd = true;
            }

            _wrongAnswerCounter = 0;
            zeroquestionsCounter = 0;
        }
        else
        {
            // On every third consecutive wrong answer the counter wraps to 0 and ads are shown
            // through the object tagged "Music".
            _wrongAnswerCounter++;
            _wrongAnswerCounter %= 3;
            if (_wrongAnswerCounter == 0)
            {


                GameObject.FindGameObjectWithTag("Music").GetComponent<GoogleMobileAdsDemoScript>().ShowAds();
            }

            // The penalty is 500 but the balance is clamped at 0, e.g. 300 first becomes -200 and
            // is then set to 0.
            if (Coins > 0)
            {
                Coins -= 500;
                if (Coins < 0)
                {
                    Coins = 0;

                }
                doUpdate = true;

            }
            // Counts wrong answers given while the balance is zero; a correct answer resets it.
            if (Coins <= 0)
            {
                zeroquestionsCounter++;
            }
        }

        if (doUpdate)
        {
            Raise_OnCoinsUpdated(Coins);
        }
    }
    public void ShowAdCo()
    {
        if (Advertisement.IsReady())
        {
            Advertisement.Show();
        }
    }


    /// <summary>
    /// With resetAll every category is reset; otherwise Legends clears only its bought flag, and
    /// another category resets its first matching entry together with the parser offset for that
    /// category.
    /// </summary>
    public void ResetData(bool resetAll = true, QuestionCategory category = QuestionCategory.Euro2016, QuestionSubCategory subCategory = QuestionSubCategory.None)
    {
        if (resetAll)
        {
            foreach (var cat in _questionCategories)
            {
                cat.ResetData();
                PlayerPrefs.SetInt(PlayerPrefsKey_IsLegendsBought, 0);
            }
        }
        else
        {
            if (category == QuestionCategory.Legends)
            {
                PlayerPrefs.SetInt(PlayerPrefsKey_IsLegendsBought, 0);
            }
            else
            {
                foreach (var cat in _questionCategories)
                {
                    if (cat.Category == category && cat.SubCategory == subCategory)
                    {
                        cat.ResetData();
                         _txtParser.ResetOffsetCatagory(category);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Unsubscribes from the static event so a destroyed manager is not called, and clears the
    /// first-run flag.
    /// </summary>
    private void OnDestroy()
    {
        GameplayUIManager.OnQuestionAnswered -= OnQuestionAnswered;
        PlayerPrefs.SetInt("Firsto", 0);
    }


    /// <summary>
    /// Fetches at most the first 80 characters of a page, giving an empty string on any exception
    /// or non-success status.
    /// </summary>
    public string GetHtmlFromUri(string resource)
    {
        string html = string.Empty;
        HttpWebRequest req = (HttpWebRequest)WebRequest.Create(resource);
        // The check runs on the main thread at start, so a slow or dead network gives up after
        // five seconds.
        req.Timeout = 5000;
        try
        {
            using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
            {
                // Accepts status codes 200 through 298.
                bool isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
                if (isSuccess)
                {
                    using (StreamReader reader = new StreamReader(resp.GetResponseStream()))
                    {
                        //We are limiting the array to 80 so we don't have
                        //to parse the entire html document
                        char[] cs = new char[80];
                        // Read may fill fewer than 80 characters; the unfilled slots stay '\0' and
                        // are still appended.
                        reader.Read(cs, 0, cs.Length);
                        foreach (char ch in cs)
                        {
                            html += ch;
                        }
                    }
                }
            }
        }
        catch
        {
            return "";
        }
        return html;
    }
   

}


/// <summary>
/// Asset that holds a sprite array set in the inspector and is referenced by GameManager through
/// _imagesHolder.
/// </summary>
public class ImagesHolder : ScriptableObject
{
    public Sprite[] sprites;
}
