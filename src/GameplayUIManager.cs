/*
 * Runs one single-player question screen. Start records the four answer slots' positions, loads
 * the current question from GameManager and subscribes to its coin and category-completed events.
 * Answer buttons call AnswerQuestion, which colours the choice, shows the win or lose panel and
 * raises OnQuestionAnswered. The 50/50 and solve helps either spend 1000 coins or come from a
 * rewarded ad, whose reward HandleShowResult picks by rewardtype. UpdateQuestion resets buttons,
 * positions and flags for the next question, and the static instance lets LazyCheckForCoins reach
 * this scene's panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ArabicSupport;

public class GameplayUIManager : MonoBehaviour
{
    /// <summary>
    /// Raised after each answer with (isCorrect, isViaHelp). It is static, so listeners subscribe
    /// without a reference to this object.
    /// </summary>
    public static event Action<bool, bool> OnQuestionAnswered;
	public GameObject winPanel;
	public GameObject losePanel;
	public Text winPanel_TitleText;
	public Text winPanel_CoinText;
    /// <summary>
    /// Shown as the win reward in ShowWinPopUP; this class only displays the figure and adds no
    /// coins from it.
    /// </summary>
    private int bonusCoins = 500;


    public GameObject helpPanel;
	public GameObject helpPanelInner;
	public GameObject neverEnoughPanel;
	public GameObject remove2Button;
    public GameObject panel_5050;
    public GameObject panel_solve;
    public GameObject button_solve;
    public GameObject button_5050;



    public GameObject button_ASK;


    public GameObject neverEnough;

    public BuyCoinspanel buyCoinsPanel;
	public GameObject _categoryCompletedPanel;
	public UIArabic _categoryName;

	[SerializeField]
	private Text _coinsTxt;
	[SerializeField]
	private Text _questionNumberTxt;
	[SerializeField]
	private Image _preview;
	[SerializeField]
	private Text _questionTxt;
	[SerializeField]
	private List<Text> _answers;
	[SerializeField]
	private List<CanvasGroup> _answersCanvases;
	[SerializeField]
	private AudioSource _sfxAudioSource;
	[SerializeField]
	private List<AudioClip> _sfx;
	


	private QuestionClass _currentQuestion;
	private int _questionNumber;
    /// <summary>
    /// World positions of the four answer slots taken at Start. A 50/50 slides the surviving
    /// answers to these positions, and UpdateQuestion uses them to put every slot back.
    /// </summary>
    private Vector3[] answersPos;

    /// <summary>
    /// Assigned in Start, so LazyCheckForCoins may only be called after this scene's Start has run.
    /// </summary>
    private static GameplayUIManager instance;
	/// <summary>
	/// Set by SolveCode and cleared by ShowWinPopUP, so a question solved with help shows +0.
	/// </summary>
	private bool _isHelpUsed;
    /// <summary>
    /// Blocks a second paid 50/50 on the same question; UpdateQuestion resets it.
    /// </summary>
    private bool is2Removed;
    private bool isQuestionAnswered;

    /// <summary>
    /// Selects the reward HandleShowResult grants: 1 removes two answers, 0 solves the question and
    /// -2 adds 500 coins. Any other value grants nothing.
    /// </summary>
    int rewardtype;


    private void Start()
	{
        instance = this;
        // Captured before any tween moves the slots; this needs at least four entries in
        // _answersCanvases.
        answersPos = new Vector3[4];
        answersPos[0] = _answersCanvases[0].transform.position;
        answersPos[1] = _answersCanvases[1].transform.position;
        answersPos[2] = _answersCanvases[2].transform.position;
        answersPos[3] = _answersCanvases[3].transform.position;


        _questionNumber = 0;
		UpdateQuestion();
		UpdateCoinsText(GameManager.Instance.Coins);
		GameManager.Instance.OnCoinsUpdated += UpdateCoinsText;
		GameManager.Instance.OnCategoryCompleted += ShowFinishPanel;
        GameObject.FindGameObjectWithTag("Music").GetComponent<MusicManager>().StupidDontPlayInGamePlay();
        GameObject.FindGameObjectWithTag("Music").GetComponent<AudioSource>().Stop();



    }
    public static void LazyCheckForCoins()
    {
        // Checks for a balance of exactly zero with a zeroquestionsCounter that is not negative,
        // then opens the buy-coins panel with no callback.
        if (GameManager.Instance.Coins == 0 && GameManager.Instance.zeroquestionsCounter > -1)
        {
            Debug.Log(instance.neverEnough.name);
            instance.neverEnough.SetActive(true);
            instance.neverEnough.GetComponent<BuyCoinspanel>().Open(null);
         }
    }

    public void UpdateQuestion()
	{
        if(GameManager.Instance.Coins == 0 && GameManager.Instance.zeroquestionsCounter > -1)
        {
            neverEnough.SetActive(true);
        }
        // One-shot flag, cleared before the ad is shown so it plays once. Type 5 matches no branch
        // in HandleShowResult, so finishing this ad grants nothing.
        if(GameManager.Instance.showVideoAd)
        {
            GameManager.Instance.showVideoAd = false;
            ShowRewardedAd(5);
        }
        winPanel.SetActive(false);
        // The title is reset because ShowWinPopUP may have switched it to the solved wording.
        winPanel_TitleText.GetComponent<UIArabic>().SetText("Correct!","اجابه صحيحه");

        losePanel.SetActive(false);
        button_ASK.transform.localScale = Vector3.one;
        button_solve.transform.localScale = Vector3.one;
        button_solve.SetActive(true);
        button_ASK.SetActive(true);
        ClosePanels();
        button_solve.GetComponent<Button>().interactable = true;
        button_5050.GetComponent<Button>().interactable = true;

        // GetQuestion receives the number by ref, so the label and the answered check below use
        // whatever number it leaves.
        _currentQuestion = GameManager.Instance.GetQuestion(ref _questionNumber);
		// An already-answered question pays +0 when won, checked in ShowWinPopUP.
		isQuestionAnswered = GameManager.Instance.IsQuestionAnswered(_questionNumber);

            _questionNumberTxt.GetComponent<UIArabic>().SetText("Question " + _questionNumber, "السؤال " + _questionNumber);

        
        _preview.sprite = _currentQuestion.imageName;

        _questionTxt.GetComponent<UIArabic>().SetText(_currentQuestion.question, _currentQuestion.question);

        Debug.Log(_currentQuestion.answer1);
        _answers[0].GetComponent<UIArabic>().SetText(_currentQuestion.answer1, _currentQuestion.answer1);
        _answers[1].GetComponent<UIArabic>().SetText(_currentQuestion.answer2, _currentQuestion.answer2);
        _answers[2].GetComponent<UIArabic>().SetText(_currentQuestion.answer3, _currentQuestion.answer3);
        _answers[3].GetComponent<UIArabic>().SetText(_currentQuestion.answer4, _currentQuestion.answer4);


        // Undoes the previous question's effects on every slot: the red or green tint, disabled
        // input, the 50/50 shrink to zero scale and the shifted positions.
        int i = 0;
		foreach (var canvas in _answersCanvases)
		{
            canvas.GetComponent<Button>().image.color = Color.white;
			canvas.interactable = true;
			canvas.gameObject.transform.localScale = Vector3.one;
            canvas.transform.position = answersPos[i];
            i++;
		}
        //set remove 2 button 

        remove2Button.GetComponent<Button>().interactable = true;
        is2Removed = false;

        foreach (var answer in _answersCanvases)
        {
            answer.alpha = 1;
            answer.interactable = true;
        }
    }
	

	public void Show5050Panel()
	{
        panel_solve.SetActive(false);
        panel_5050.transform.localScale = new Vector3(0.5f,0.5f,0.5f);
        panel_5050.SetActive(true);
        LeanTween.scale(panel_5050, Vector3.one, 0.3f).setEase(LeanTweenType.easeInOutBack);
    }

	public void ShowSolvePanel()
	{
		panel_solve.SetActive(true);
		panel_solve.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		panel_5050.SetActive(false);
		LeanTween.scale(panel_solve, Vector3.one, 0.3f).setEase(LeanTweenType.easeInOutBack);
    }

    public void ClosePanels()
    {
        panel_solve.SetActive(false);
        panel_5050.SetActive(false);
    }

    /// <summary>
    /// answer is 1-based (1–4) like _currentQuestion.answer, hence the answer - 1 index into the
    /// slot list.
    /// </summary>
    public void AnswerQuestion(int answer)
	{
		if (answer != _currentQuestion.answer)
		{
			// RGB 255/105/105 divided by 255 into the 0–1 range gives a light red.
			_answersCanvases[answer - 1].GetComponent<Button>().image.color = new Color((float) 255 / 255, (float) 105 / 255,(float) 105 / 255);
			Handheld.Vibrate();
			LeanTween.rotateZ(_answersCanvases[answer - 1].gameObject, UnityEngine.Random.RandomRange(-7, -10), 0.07f).setEase(LeanTweenType.easeInOutBack).setLoopPingPong(3);
            // A balance of zero or more shows the lose panel. The never-enough panel opens only
            // for a negative balance when zeroquestionsCounter is not negative.
            if (GameManager.Instance.Coins >= 0)
            {
                losePanel.SetActive(true);
            }
            else if(GameManager.Instance.zeroquestionsCounter > -1)
            {
                neverEnough.SetActive(true);
            }
            
			// Locks every answer after a wrong pick until UpdateQuestion re-enables them.
			foreach (var canvas in _answersCanvases)
			{
				canvas.interactable = false;
			}
			if (PlayerPrefs.GetInt("MusicOn") != 0)
			{
				// Sound follows the MusicOn preference: _sfx[1] plays for a wrong answer and
				// _sfx[0] for a right one.
				_sfxAudioSource.PlayOneShot(_sfx[1]);
			}
		}
		else
		{
			_answersCanvases[answer - 1].GetComponent<Button>().image.color = Color.green;
			// Called by name after 0.2 s, so renaming ShowWinPopUP breaks this call without a
			// compile error.
			Invoke("ShowWinPopUP", 0.2f); 
			if (PlayerPrefs.GetInt("MusicOn") != 0)
			{
				_sfxAudioSource.PlayOneShot(_sfx[0]);
			}
		}

        RaiseOnQuestionAnsweredEvent(answer == _currentQuestion.answer);
	}


	private static void RaiseOnQuestionAnsweredEvent(bool isCorrect, bool isViaHelp = false)
	{
		if (OnQuestionAnswered != null)
		{
			OnQuestionAnswered(isCorrect, isViaHelp);
		}
	}

	private void ShowWinPopUP()
	{
		// A question solved with help or already answered shows +0; otherwise the bonusCoins
		// figure is shown.
		if (_isHelpUsed || isQuestionAnswered)
		{
            winPanel_TitleText.GetComponent<UIArabic>().SetText("Solved!", "اجابه صحيحه");
            winPanel_CoinText.GetComponent<UIArabic>().SetText("+ 0", "+ 0");

        }
        else
		{
            winPanel_CoinText.GetComponent<UIArabic>().SetText(bonusCoins.ToString(), bonusCoins.ToString());
        }
        // Cleared here so the help flag does not carry over to the next question.
        _isHelpUsed = false;
        winPanel.SetActive(true);
        LeanTween.scale(winPanel, new Vector3(1.2f,1.2f,1.2f), 0.1f).setEase(LeanTweenType.easeInOutBack).setLoopPingPong(1);

    }

	public void OpenHelpPanel()
	{
		helpPanel.SetActive(true);
		helpPanelInner.SetActive(true);
        neverEnoughPanel.SetActive(false);
    }

	public void CloseHelpPanel()
	{
		helpPanel.SetActive(false);
	}

    public void ShowRewardedAd(int type)
    {
        ClosePanels();
        Debug.Log("KO");
        // If no rewarded video is ready, nothing is shown and rewardtype keeps its old value.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            rewardtype = type;
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }


    private void HandleShowResult(ShowResult result)
    {
        // Only a Finished result grants a reward; skipped and failed ads only log. For -2 the
        // coins are added, zeroquestionsCounter is reset to 0 and the question is redrawn.
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                Debug.Log(rewardtype);
                if(rewardtype == 1)
                {
                    Remove2Code();

                }
                else if (rewardtype == 0)
                {
                    SolveCode();
                }
                else if(rewardtype == -2)
                {
                    GameManager.Instance.Coins += 500;
                    UpdateCoinsText(GameManager.Instance.Coins);
                    neverEnough.SetActive(false);
                    GameManager.Instance.zeroquestionsCounter = 0;
                    UpdateQuestion(); 
                }
               
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
    // buttons

    public void remove2()
    {
        // Does nothing once two answers are gone. With fewer than 1000 coins it opens the buy
        // panel instead of spending.
        ClosePanels();
        if (!is2Removed)
        {
            if (GameManager.Instance.Coins < 1000)
            {
                buyCoinsPanel.Open(null);
            }
            else
            {
                GameManager.Instance.Coins -= 1000;
                UpdateCoinsText(GameManager.Instance.Coins);
                Remove2Code();


            }
        }
    }


    void Remove2Code()
    {
        int i = 0;
        while (i < 2)
        {

            // Integer Random.Range excludes the upper bound, so ans is 1–4. The loop keeps drawing
            // until two different wrong answers are hit; the interactable check stops the same one
            // being counted twice.
            int ans = UnityEngine.Random.RandomRange(1, 5);
            if (ans != _currentQuestion.answer && _answersCanvases[ans - 1].interactable)
            {
                _answersCanvases[ans - 1].GetComponent<Button>().image.color = new Color((float)255 / 255, (float)105 / 255, (float)105 / 255);
                _answersCanvases[ans - 1].interactable = false;
                LeanTween.scale(_answersCanvases[ans - 1].gameObject, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInOutBack);

                LeanTween.scale(_answersCanvases[ans - 1].gameObject, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInOutBack);
                i++;
            }
        }
        // Slides the surviving answers into the first slots in list order. For example, if answers
        // 2 and 4 survive, 2 moves to answersPos[0] and 4 to answersPos[1].
        int j = 0;
        foreach (var answer in _answersCanvases)
        {
            if (answer.interactable)
            {
                LeanTween.move(answer.gameObject, answersPos[j], 0.5f);
                j++;
            }
        }
        ClosePanels();
        button_5050.GetComponent<Button>().interactable = false;
        remove2Button.GetComponent<Button>().interactable = false;
        is2Removed = true;
    }

    public void SolveButton()
    {
        ClosePanels();
        // With fewer than 1000 coins, the help panel's inner content is swapped for the
        // never-enough content and the buy panel opens; otherwise the coins are paid and the
        // question is solved.
        if (GameManager.Instance.Coins < 1000)
        {
            helpPanelInner.SetActive(false);
            neverEnoughPanel.SetActive(true);
            buyCoinsPanel.Open(null);
        }
        else
        {

            GameManager.Instance.Coins -= 1000;
            UpdateCoinsText(GameManager.Instance.Coins);
            SolveCode();
        }
    }

    void SolveCode()
    {
        // Shared by the paid solve and the type-0 rewarded ad; the ad path spends nothing, so the
        // text refresh only matters after a paid solve.
        ClosePanels();
        UpdateCoinsText(GameManager.Instance.Coins);
        int ans = _currentQuestion.answer;
        Handheld.Vibrate();

        _answersCanvases[ans - 1].GetComponent<Button>().image.color = Color.green;
        _isHelpUsed = true;
        // Shows the win popup after 1 s rather than 0.2 s, and _isHelpUsed makes it show +0.
        Invoke("ShowWinPopUP", 1);
        button_solve.GetComponent<Button>().interactable = false;


        RaiseOnQuestionAnsweredEvent(isCorrect: true, isViaHelp: true);
    }

	/// <summary>
	/// Handler for OnCategoryCompleted. It sets the English and Arabic category name, plays the
	/// "video" ad placement if one is ready, then pops in the completed panel.
	/// </summary>
	private void ShowFinishPanel(QuestionCategory category, QuestionSubCategory subCategory)
	{
		switch (category)
		{
			case QuestionCategory.Euro2016:
				_categoryName.englishText = "Euro 2016";
                _categoryName.arabicText = "اوربا 2016";

                break;
			case QuestionCategory.UAE:
				_categoryName.englishText = "UAE League";
                _categoryName.arabicText = "الدوري الاماراتي";
                break;
			case QuestionCategory.Saudi:
				_categoryName.englishText = "Saudi League";
                _categoryName.arabicText = "الدوري السعودي";

                break;
			case QuestionCategory.Legends:
				_categoryName.englishText = "Legends";
                _categoryName.arabicText = "الأبطال";
                break;
			case QuestionCategory.Copa:
				_categoryName.englishText = "Coppa America";
                _categoryName.arabicText = "كوبا أمريكا";

                break;
		}
        if (Advertisement.IsReady())
        {
            Advertisement.Show("video");
        }
		_categoryCompletedPanel.SetActive(true);
        LeanTween.scale(_categoryCompletedPanel, new Vector3(1.2f, 1.2f, 1.2f), 0.1f).setEase(LeanTweenType.easeInOutBack).setLoopPingPong(1);

    }

    public void ToLevelsSelection()
	{
		SceneManager.LoadScene(GameManager.Scene_LevelSelection);
	}

	private void UpdateCoinsText(int coins)
	{
        // Goes through UIArabic, so the number is written for whichever language is active.
        _coinsTxt.GetComponent<UIArabic>().SetText(coins.ToString(), coins.ToString());
    }

	private void OnDestroy()
	{
		// Removes both handlers added in Start.
		GameManager.Instance.OnCoinsUpdated -= UpdateCoinsText;
		GameManager.Instance.OnCategoryCompleted -= ShowFinishPanel;
	}
}
