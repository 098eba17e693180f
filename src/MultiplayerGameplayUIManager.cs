/*
 * Runs the two-player quiz screen on top of GSManager. Start subscribes to GSManager and
 * GameManager events, fills in names and pictures, and then either shows the first question or
 * waits for the opponent. Turns alternate: AnswerQuestion submits through GSManager and marks our
 * score icon, OnAnswerSubmitted shows the verdict and waits, and OnTurnTaken marks the opponent's
 * answer and loads the next question. TurnCount moves currentQuestionNumber on after every second
 * turn, and that 1-based number indexes the score icons and GSManager.questions. A 10 second
 * countdown keeps running, submitting answer 0 when it ends on our turn, until OnChallengeEnded
 * stops it and shows the result.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MultiplayerGameplayUIManager : MonoBehaviour
{
    #region Inspector Variables
    [SerializeField]
    [Header("Players Info")]
    private List<Image> playerProfilePictures;
    [SerializeField]
    private List<UIArabic> playerNameTxt;
    /// <summary>
    /// One icon per question, indexed by currentQuestionNumber - 1 and colored green or red.
    /// </summary>
    [SerializeField]
    private List<Image> playerScoreIcon;
    [SerializeField]
    private List<Image> challengerProfilePictures;
    [SerializeField]
    private List<UIArabic> challengerNameTxt;
    /// <summary>
    /// Indexed like playerScoreIcon; OnChallengeEnded also colors index 4 directly, the fifth
    /// question.
    /// </summary>
    [SerializeField]
    private List<Image> challengerScoreIcon;

    [SerializeField]
    [Header("Panels")]
    private GameObject waitingForPlayerPanel;
    [SerializeField]
    private Button backToLobbyBtn;
    [SerializeField]
    private GameObject resultPanel;
    [SerializeField]
    private UIArabic resultTxt;
    [SerializeField]
    private GameObject winLosePanel;
    [SerializeField]
    private UIArabic winLoseTitle;
    [SerializeField]
    private UIArabic playerScoreTxt;
    [SerializeField]
    private UIArabic challengerScoreTxt;
    [SerializeField]
    private GameObject winLoseCoins;
    [SerializeField]
    private UIArabic winLoseCoinsTxt;
    [SerializeField]
    private UIArabic winLoseMessageTxt;
    [SerializeField]
    private ChallengePopup challengePopup;
    [SerializeField]
    private GameObject disconnectedPanel;

    [SerializeField]
    [Header("Question")]
    private UIArabic timerTxt;
    [SerializeField]
    private UIArabic questionNumberTxt;
    [SerializeField]
    private Image questionImage;
    [SerializeField]
    private Sprite questionMark;
    [SerializeField]
    private UIArabic QuestionTxt;
    /// <summary>
    /// Indices 0 to 3 hold the texts for answer numbers 1 to 4.
    /// </summary>
    [SerializeField]
    private List<UIArabic> answersTxt;
    /// <summary>
    /// Index answer - 1 is the button for answer number 1 to 4; Start reads the positions of the
    /// first four.
    /// </summary>
    [SerializeField]
    private List<CanvasGroup> answersCanvases;
    /// <summary>
    /// Paid on a win; a draw with a nonzero score pays a fixed 1000 instead.
    /// </summary>
    [SerializeField]
    private int coinsAward = 2000;
    [SerializeField]
    private AudioSource sfxAudioSource;
    [SerializeField]
    private List<AudioClip> sfx;
    #endregion

    #region Private Variables
    /// <summary>
    /// Start-up positions of the four answers, restored with scale one by UpdateQuestion so each
    /// question begins with all answers in place after Remove2 shrank some.
    /// </summary>
    private Vector3[] answersPos;

    /// <summary>
    /// 1-based; question 1 is element 0 of GSManager.questions.
    /// </summary>
    private int currentQuestionNumber;
    private KeyValuePair<int, QuestionClass> currentQuestion;
    private bool isChallengeEnded;
    #endregion

    [SerializeField]
    [Header("Utilities")]
    private GameObject coinsIcon;
    [SerializeField]
    private UIArabic coinsTxt;

    [SerializeField]
    private Button remove2AnswersBtn;
    [SerializeField]
    private int remove2Cost;

    [SerializeField]
    private Button solveBtn;
    [SerializeField]
    private int solveCost;

    private bool isRemove2Used;
    /// <summary>
    /// Answer numbers hidden by Remove2 for the current question; cleared by UpdateQuestion.
    /// </summary>
    private List<int> removedAnswers;
    #region Private Properties
    private int lastAnswer;
    private bool isCorrect;
    private int turnCount;
    private int playerScore;
    private int challengerScore;
    private Coroutine timerCoroutine;
    #endregion

    #region  Public Properties
    /// <summary>
    /// Setting zero is ignored; any other value is stored and, when even, advances the question.
    /// Example: from 0 our answer makes 1, the opponent's makes 2 and question 2 begins, and turns
    /// 3 and 4 move on to question 3. Start resets the field directly.
    /// </summary>
    private int TurnCount
    {
        get { return turnCount; }
        set
        {
            if (value != 0)
            {
                turnCount = value;
                if (turnCount % 2 == 0)
                {
                    currentQuestionNumber++;
                }
            }
        }
    }

    #endregion

    #region Unity Messages

    /// <summary>
    /// Subscribes to the singletons' events; OnDestroy removes the same handlers.
    /// </summary>
    private void Start()
    {
        GSManager.Instance.OnGameSparksConnectionStatusChanged += OnDisconnected;
        GSManager.Instance.OnChallengeTurnTaken += OnTurnTaken;
        GSManager.Instance.OnChallengeEnded += OnChallengeEnded;
        GameManager.Instance.OnCoinsUpdated += OnCoinsUpdated;
        challengePopup.BindHandlers();
        AssignPlayersInfo();
        currentQuestionNumber = 1;
        turnCount = 0;
        // Holds at most the two answers Remove2 hides.
        removedAnswers = new List<int>(2);
        isChallengeEnded = false;
        coinsTxt.SetText(GameManager.Instance.Coins.ToString(), GameManager.Instance.Coins.ToString());
        // Positions are captured before any tween changes the buttons.
        answersPos = new Vector3[4];
        answersPos[0] = answersCanvases[0].transform.position;
        answersPos[1] = answersCanvases[1].transform.position;
        answersPos[2] = answersCanvases[2].transform.position;
        answersPos[3] = answersCanvases[3].transform.position;

        // The player to move sees the question; the other sees only the countdown.
        if (GSManager.Instance.IsMyTurn)
        {
            waitingForPlayerPanel.transform.parent.gameObject.SetActive(false);
            UpdateQuestion();
        }
        else
        {
            timerCoroutine = StartCoroutine(CountDown());
        }
    }

    #endregion

    #region Private Methods
    /// <summary>
    /// Counts from 10 down to 0, updating once a second with a scale pop on each tick. At zero on
    /// our turn it submits 0, meaning no answer; otherwise it only enables the back-to-lobby
    /// button.
    /// </summary>
    private IEnumerator CountDown()
    {
        int timer = 10;
        timerTxt.SetText(timer.ToString(), timer.ToString());
        while (timer > 0)
        {
            yield return new WaitForSeconds(1);
            timer--;
            timerTxt.SetText(timer.ToString(), timer.ToString());
            timerTxt.transform.localScale = Vector3.one * 1.4f;
            LeanTween.scale(timerTxt.gameObject, Vector3.one, 0.8f).setEase(LeanTweenType.easeOutBack);
        }

        if (GSManager.Instance.IsMyTurn)
        {
            AnswerQuestion(0);
        }
        else
        {
            backToLobbyBtn.interactable = true;
        }
    }

    /// <summary>
    /// Display names are set first; for a Facebook challenge our Facebook name replaces
    /// DisplayName, and each downloaded picture shows its frame and hides the first name text.
    /// Downloads finish asynchronously, and a null picture leaves the names showing.
    /// </summary>
    private void AssignPlayersInfo()
    {
        foreach (var player in playerNameTxt)
        {
            player.OnInputFieldValueChanged(GSManager.Instance.DisplayName);
        }

        foreach (var challenger in challengerNameTxt)
        {
            challenger.OnInputFieldValueChanged(GSManager.Instance.ChallengerName);
        }

        if (GSManager.Instance.IsFacebookChallenge)
        {
            if (!string.IsNullOrEmpty(GSManager.Instance.FBUserName))
            {
                foreach (var player in playerNameTxt)
                {
                    player.OnInputFieldValueChanged(GSManager.Instance.FBUserName);
                }
            }

            if (!string.IsNullOrEmpty(GSManager.Instance.FBPlayerId))
            {
                // Fetches our profile picture from the Facebook Graph API by Facebook id.
                GameManager.Instance.TextureDownloader.GetImage("https://graph.facebook.com/" + GSManager.Instance.FBPlayerId + "/picture?width=210&height=210", (Sprite picture) =>
                {
                    if (picture != null)
                    {
                        foreach (var player in playerProfilePictures)
                        {
                            player.sprite = picture;
                            player.transform.parent.gameObject.SetActive(true);
                            playerNameTxt[0].gameObject.SetActive(false);
                        }
                    }
                });
            }

            if (!string.IsNullOrEmpty(GSManager.Instance.ChallengerFBId))
            {
                GameManager.Instance.TextureDownloader.GetImage("https://graph.facebook.com/" + GSManager.Instance.ChallengerFBId + "/picture?width=210&height=210", (Sprite picture) =>
                {
                    if (picture != null)
                    {
                        foreach (var challenger in challengerProfilePictures)
                        {
                            challenger.sprite = picture;
                            challenger.transform.parent.gameObject.SetActive(true);
                            challengerNameTxt[0].gameObject.SetActive(false);
                        }
                    }
                });
            }
        }

        // Scores are reset here, at the start of each gameplay screen.
        playerScore = challengerScore = 0;
    }

    /// <summary>
    /// Loads question currentQuestionNumber from GSManager.questions (indexing past the list end
    /// throws), resets all four answer buttons and the Remove2 state, and restarts the countdown.
    /// </summary>
    private void UpdateQuestion()
    {
        waitingForPlayerPanel.transform.parent.gameObject.SetActive(false);
        resultPanel.SetActive(false);
        remove2AnswersBtn.interactable = true;
        isRemove2Used = false;
        removedAnswers.Clear();
        currentQuestion = GSManager.Instance.questions[currentQuestionNumber - 1];
        questionNumberTxt.SetText("Question " + currentQuestionNumber, " سؤال " + currentQuestionNumber);
        questionImage.sprite = currentQuestion.Value.imageName;
        QuestionTxt.SetText(currentQuestion.Value.question, currentQuestion.Value.question);
        answersTxt[0].SetText(currentQuestion.Value.answer1, currentQuestion.Value.answer1);
        answersTxt[1].SetText(currentQuestion.Value.answer2, currentQuestion.Value.answer2);
        answersTxt[2].SetText(currentQuestion.Value.answer3, currentQuestion.Value.answer3);
        answersTxt[3].SetText(currentQuestion.Value.answer4, currentQuestion.Value.answer4);
        int i = 0;
        foreach (var item in answersCanvases)
        {
            item.GetComponent<Button>().image.color = Color.white;
            item.interactable = true;
            item.alpha = 1f;
            item.gameObject.transform.localScale = Vector3.one;
            item.transform.position = answersPos[i];
            i++;
        }
        // The running countdown is stopped first, so only one countdown is active.
        if (timerCoroutine != null)
        {
            StopCoroutine(timerCoroutine);
        }
        timerCoroutine = StartCoroutine(CountDown());
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Takes 1 to 4 for a chosen answer, 0 from CountDown or the correct number from Solve. The
    /// answer is submitted first and then shown locally without waiting: correct colors green and
    /// scores, a wrong number colors red, and 0 leaves the colors unchanged. The countdown restarts
    /// and keeps running while we wait.
    /// </summary>
    public void AnswerQuestion(int answer)
    {
        lastAnswer = answer;
        GSManager.Instance.SubmitAnswer(currentQuestion.Key, answer, OnAnswerSubmitted);

        foreach (var item in answersCanvases)
        {
            item.interactable = false;
        }

        // Same comparison as GSManager.SubmitAnswer, so what is shown matches what is sent.
        isCorrect = answer == currentQuestion.Value.answer;

        if (isCorrect)
        {
            answersCanvases[answer - 1].GetComponent<Image>().color = Color.green;
            playerScoreIcon[currentQuestionNumber - 1].color = Color.green;
            // Sounds play only when the MusicOn preference is nonzero; a missing key reads as 0.
            if (PlayerPrefs.GetInt("MusicOn") != 0)
            {
                sfxAudioSource.PlayOneShot(sfx[0]);
            }
            playerScore++;
        }
        else if (answer != 0)
        {
            answersCanvases[answer - 1].GetComponent<Image>().color = Color.red;
            playerScoreIcon[currentQuestionNumber - 1].color = Color.red;
            if (PlayerPrefs.GetInt("MusicOn") != 0)
            {
                sfxAudioSource.PlayOneShot(sfx[1]);
            }
        }
        // Kept disabled until a countdown ends while it is not our turn.
        backToLobbyBtn.interactable = false;
        if (timerCoroutine != null)
        {
            StopCoroutine(timerCoroutine);
        }
        timerCoroutine = StartCoroutine(CountDown());
    }

    /// <summary>
    /// Pays first, then draws answer numbers 1 to 4 (Random.Range excludes its int upper bound)
    /// until two distinct wrong ones are found and shrunk to zero scale. Example: with answer 3,
    /// draws 3, 1, 1, 4 remove 1 and 4.
    /// </summary>
    public void Remove2()
    {
        if (CheckSufficientCoinsAndBuy(remove2Cost))
        {
            int answer = 0;
            while (removedAnswers.Count != 2)
            {
                answer = Random.Range(1, 5);
                if (answer != currentQuestion.Value.answer && !removedAnswers.Contains(answer))
                {
                    LeanTween.scale(answersCanvases[answer - 1].gameObject, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInOutBack);
                    removedAnswers.Add(answer);
                }
            }
            remove2AnswersBtn.interactable = false;
        }
    }

    /// <summary>
    /// Pays, then answers with the correct number through the usual submission.
    /// </summary>
    public void Solve()
    {
        if (CheckSufficientCoinsAndBuy(solveCost))
        {
            AnswerQuestion(currentQuestion.Value.answer);
        }
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// On success shows the verdict, covers the question with questionMark and counts our turn. On
    /// failure lastAnswer is submitted again through AnswerQuestion.
    /// </summary>
    private void OnAnswerSubmitted(bool isSubmitted)
    {
        if (isSubmitted)
        {
            if (isCorrect)
            {
                resultTxt.GetComponent<Text>().color = Color.white;
                resultTxt.SetText("Correct!", "اجابه صحيحه");
            }
            else
            {
                resultTxt.GetComponent<Text>().color = Color.red;
                resultTxt.SetText("Incorrect!", "اجابه خاطئة");
            }
            resultPanel.transform.localScale = Vector3.zero;
            resultPanel.SetActive(true);
            LeanTween.scale(resultPanel, Vector3.one, 0.5f).setEase(LeanTweenType.easeInOutBounce);

            waitingForPlayerPanel.transform.parent.gameObject.SetActive(true);
            questionImage.sprite = questionMark;
            QuestionTxt.SetText(string.Empty, string.Empty);
            TurnCount++;
        }
        else
        {
            AnswerQuestion(lastAnswer);
        }
    }

    private void OnCoinsUpdated(int coins)
    {
        coinsTxt.SetText(coins.ToString(), coins.ToString());
    }

    /// <summary>
    /// The opponent's answer is marked at the current question's icon before TurnCount moves on,
    /// and the next question is loaded only while the challenge has not ended.
    /// </summary>
    private void OnTurnTaken(bool challengerAnswerIsCorrect)
    {
        resultPanel.SetActive(false);
        waitingForPlayerPanel.transform.parent.gameObject.SetActive(false);
        if (challengerAnswerIsCorrect)
        {
            challengerScore++;
            challengerScoreIcon[currentQuestionNumber - 1].color = Color.green;
        }
        else
        {
            challengerScoreIcon[currentQuestionNumber - 1].color = Color.red;
        }

        if (!isChallengeEnded)
        {
            TurnCount++;
            UpdateQuestion();
        }
    }

    /// <summary>
    /// A draw with unequal scores shows an error title. Otherwise a draw at zero pays nothing, any
    /// other draw pays 1000, a higher score pays coinsAward, and anything else is a loss. Example:
    /// 3 to 2 pays coinsAward; 2 to 2 pays 1000; 0 to 0 shows try again.
    /// </summary>
    private void OnChallengeEnded(int myScore, int challengerScore, bool isDraw, bool isLastAnswerCorrect)
    {
        challengerScoreIcon[4].color = (isLastAnswerCorrect ? Color.green : Color.red);
        if (isDraw)
        {
            if (myScore != challengerScore)
            {
                winLoseTitle.SetText("An error occured !", "حدث خطأ !");
            }
            else
            {
                winLoseTitle.SetText("Draw !", "تعادل !");
                if (myScore != 0)
                {
                    winLoseCoinsTxt.SetText("+ 1000", "+ 1000");
                    GameManager.Instance.Coins += 1000;
                    winLoseCoins.SetActive(true);
                }
                else
                {
                    winLoseMessageTxt.SetText("Try again !", "حاول مرة اخرى !");
                    winLoseMessageTxt.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            if (myScore > challengerScore)
            {
                winLoseTitle.SetText("You Won !", "لقد ربحت !");
                GameManager.Instance.Coins += coinsAward;
                winLoseCoins.SetActive(true);
            }
            else
            {
                winLoseTitle.GetComponent<Text>().color = Color.red;
                winLoseTitle.SetText("You Lost !", "لقد خسرت !");
            }
        }
        playerScoreTxt.SetText(myScore.ToString(), myScore.ToString());
        challengerScoreTxt.SetText(challengerScore.ToString(), challengerScore.ToString());
        winLosePanel.SetActive(true);
        // Stops OnTurnTaken from loading another question after the end.
        isChallengeEnded = true;
        if (timerCoroutine != null)
        {
            StopCoroutine(timerCoroutine);
        }
    }

    /// <summary>
    /// Only a lost connection shows the panel; reconnecting does not hide it.
    /// </summary>
    private void OnDisconnected(bool isConnected)
    {
        if (!isConnected)
        {
            disconnectedPanel.SetActive(true);
        }
    }

    /// <summary>
    /// On Withdrawn, loads the multiplayer lobby unless that scene is already active.
    /// </summary>
    private void OnChallengeStateChanged(ChallengeRequestState state, string message)
    {
        if (state == ChallengeRequestState.Withdrawn)
        {
            if (SceneManager.GetActiveScene().name != GameManager.Scene_MultiplayerLobby)
            {
                SceneManager.LoadScene(GameManager.Scene_MultiplayerLobby);
            }
        }
    }

    /// <summary>
    /// Needs at least as many coins as the cost. When refused, the coin icon shakes and then
    /// returns to its earlier rotation.
    /// </summary>
    private bool CheckSufficientCoinsAndBuy(int cost)
    {
        // A cost equal to the balance is allowed and leaves 0 coins.
        if (cost <= GameManager.Instance.Coins)
        {
            GameManager.Instance.Coins -= cost;
            return true;
        }
        else
        {
            // Cancels running tweens so shakes don't stack, snaps to -3 degrees and swings to 6
            // three times ping-pong; the stored rotation is restored on completion.
            Vector3 rot = coinsIcon.transform.eulerAngles;
            LeanTween.cancel(coinsIcon);
            LeanTween.rotateZ(coinsIcon, -3, 0);
            LeanTween.rotateZ(coinsIcon, 6, 0.08f).setLoopPingPong(3).setEase(LeanTweenType.easeInOutBounce).setOnComplete(() =>
            {
                coinsIcon.transform.eulerAngles = rot;
            });
        }
        return false;
    }
    #endregion Private Methods

    #region Public Methods
    public void Rematch()
    {
        GSManager.Instance.Rematch();
    }

    public void BackToMainMenu()
    {
        SceneManager.LoadScene(GameManager.Scene_MainMenu);
    }

    public void BackToLobby()
    {
        SceneManager.LoadScene(GameManager.Scene_MultiplayerLobby);
    }
    #endregion

    /// <summary>
    /// Removes the handlers Start added, so the events no longer reach this destroyed screen.
    /// </summary>
    void OnDestroy()
    {
        GSManager.Instance.OnGameSparksConnectionStatusChanged -= OnDisconnected;
        GSManager.Instance.OnChallengeTurnTaken -= OnTurnTaken;
        GSManager.Instance.OnChallengeEnded -= OnChallengeEnded;
        GameManager.Instance.OnCoinsUpdated -= OnCoinsUpdated;
        challengePopup.UnbindNotification();
    }
}
