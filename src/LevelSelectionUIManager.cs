/*
 * Runs the level selection scene in two stages on one screen: a category list, and for an opened
 * category a grid of question cards built from GameManager's category data. Locked categories and
 * questions go through the purchase popup and GameManager's purchase calls, while a playable card
 * sets the current question and loads gameplay. The static wasInGameplay flag lets a return from
 * gameplay jump straight back to that category's questions. wasInQuestions makes the back button
 * reload this scene instead of going to the main menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelSelectionUIManager : MonoBehaviour
{
    [SerializeField]
    private Text _coinsTxt;

    [SerializeField]
    private Text _title;

    [SerializeField]
    private RectTransform _questionsPanel;

    [SerializeField]
    private QuestionUICard _questionUICardPrefab;

    [SerializeField]
    private GameObject _categoriesPanel;

    [SerializeField]
    private PurchasePopup _purchasePopUp;

    [SerializeField]
    private BuyCoinspanel _insufficientCoinsPanel;

    [SerializeField]
    private BuyCoinspanel _insufficientCoinsPanelWithoutAds;

    [SerializeField]
    private ResetPopup _ResetCategoryPopup;

    /// <summary>
    /// Static, so it keeps its value across the scene reload in ToMainMenu; true while the question
    /// grid is showing.
    /// </summary>
    private static bool wasInQuestions;
    /// <summary>
    /// Set just before gameplay loads; Start reads and clears it to reopen the last category.
    /// </summary>
    public static bool wasInGameplay = false;
    /// <summary>
    /// Number of cards built for the panel, used to trim extra cards when the panel is reused.
    /// </summary>
    private int totalNumberOfQuestions;
    private List<QuestionUICard> _questionUICards;

    private void Start()
    {
        _coinsTxt.GetComponent<UIArabic>().SetText(GameManager.Instance.Coins.ToString(), GameManager.Instance.Coins.ToString());

        GameManager.Instance.OnCoinsUpdated += UpdateCoinsText;
        // handle arabic
        _title.GetComponent<UIArabic>().SetText("Select A Category", "اختار تصنيف");
        totalNumberOfQuestions = 0;
        _questionUICards = new List<QuestionUICard>();

        if(wasInGameplay)
        {
            // Reopens the category that was left for gameplay; the card made here sets only
            // category, subcategory and isOpened.
            ToLevelSelection(new CategoryUICard {Category = GameManager.Instance.CurrentCategory, SubCategory = GameManager.Instance.CurrentSubCategory, isOpened = true } );
            wasInGameplay = false;
            
        }
        GameObject.FindGameObjectWithTag("Music").GetComponent<MusicManager>().StupidDontPlayInGamePlay();
    }

    public void ToLevelSelection(CategoryUICard categoryCard)
    {
        // An opened category offers a reset if completed and shows its questions otherwise. An
        // unopened one shakes, and Legends or Copa also offer a purchase.
        if (categoryCard.isOpened)
        {
            GameObject.FindGameObjectWithTag("Music").GetComponent<GoogleMobileAdsDemoScript>().ShowAds();
            var categoryData = GameManager.Instance.GetCategoryData(categoryCard.Category, categoryCard.SubCategory);
            if (categoryData.IsCompleted)
            {
                // The reset callback gets the card so it can refresh its display after ResetData
                // clears the category.
                _ResetCategoryPopup.AssignOkCallback(categoryCard, (CategoryUICard card) =>
                {
                    GameManager.Instance.ResetData(false, categoryData.Category, categoryData.SubCategory);
                    card.UpdateCard();
                });
                _ResetCategoryPopup.gameObject.SetActive(true);
                LeanTween.scale(_ResetCategoryPopup.gameObject, Vector3.one, 0.1f).setEase(LeanTweenType.easeInOutBack);
            }
            else {
                _title.GetComponent<UIArabic>().SetText("Select A Question", "اختار السؤال");
                wasInQuestions = true;
                _categoriesPanel.SetActive(false);
                UpdateQuestionsPanel(categoryCard.Category, categoryCard.SubCategory);
            }
        }
        else
        {
            if (categoryCard.Category == QuestionCategory.Legends || categoryCard.Category == QuestionCategory.Copa)
            {
                // Subcategory None and cost 0 are passed to the popup. If PurchaseCategory returns
                // false, the coin panel without ads opens.
                _purchasePopUp.ShowPurchasePanel(categoryCard.Category, QuestionSubCategory.None, 0, (QuestionCategory qCategory, QuestionSubCategory qSubCategory, int cost) =>
                {
                    if (GameManager.Instance.PurchaseCategory(qCategory, qSubCategory, cost))
                    {
                        categoryCard.CheckUnlockedCategory();
                    }
                    else
                    {
                        _insufficientCoinsPanelWithoutAds.Open(null);
                    }

                });
            }


            // The shake snaps to -3 degrees, ping-pongs towards 6 three times, then restores the
            // saved angle. Cancelling first stops a running shake, so the angle saved is not taken
            // mid-shake.
            Vector3 rot = Vector3.one;
            if (categoryCard != null)
            {
                rot = categoryCard.transform.eulerAngles;
                LeanTween.cancel(categoryCard.gameObject);
                LeanTween.rotateZ(categoryCard.gameObject, -3, 0f);
                LeanTween.rotateZ(categoryCard.gameObject, 6, 0.08f).setLoopPingPong(3).setEase(LeanTweenType.easeInOutBounce).setOnComplete(
                    () =>
                    {
                        categoryCard.transform.eulerAngles = rot;
                    });
            }
        }
    }

    private void UpdateQuestionsPanel(QuestionCategory category, QuestionSubCategory subCategory)
    {
        var categoryData = GameManager.Instance.GetCategoryData(category, subCategory);
        // The grid is built only while the panel is empty. A later call in the same scene keeps
        // the existing cards and only removes surplus ones.
        if (_questionsPanel.childCount < 1)
        {
            for (var i = 0; i < categoryData.NumberOfQuestions; i++)
            {
                var card = Instantiate(_questionUICardPrefab);
                card.transform.SetParent(_questionsPanel);
                card.transform.localScale = Vector3.one;
                _questionUICards.Add(card);
                
                // Question numbers are 1-based (i + 1). For example, with LastUnlockedQuestion 5,
                // number 6 is locked and number 5 is unanswered, and number 3 is locked only if it
                // is in QuestionsLeftLocked. Locked is checked before unanswered, so it wins.
                bool isLocked = (i + 1 > categoryData.LastUnlockedQuestion || categoryData.QuestionsLeftLocked.Contains(i+1));
                bool isNotAnswered = (i +1 == categoryData.LastUnlockedQuestion || categoryData.QuestionsLeftUnanswered.Contains(i + 1));

                if (isLocked)
                {
                    card.FillCardUI(i + 1, categoryData.Category, categoryData.SubCategory, 
                    (QuestionCategory questionCategory, QuestionSubCategory questionSubCategory, int number) =>
                    {
                        _purchasePopUp.ShowPurchasePanel(questionCategory, questionSubCategory, number, (QuestionCategory qCategory, QuestionSubCategory qSubCategory, int qNum) =>
                        {
                        // On success the card is switched to Unlocked and gameplay loads at once
                        // for the bought number. qNum - 1 finds the card because cards were added
                        // in question order.
                        if (GameManager.Instance.PurchaseQuestion(qCategory, qSubCategory, qNum, false))
                            {
                            _questionUICards[qNum - 1].UpdateCardState(QuestionState.Unlocked, () =>
                            {
                                GameManager.Instance.SetCurrentQuestion(GameManager.Instance.CurrentCategory, GameManager.Instance.CurrentSubCategory, number, 1);

                                wasInGameplay = true;
                                SceneManager.LoadScene(GameManager.Scene_GamePlay);
                            });
                                GameManager.Instance.SetCurrentQuestion(questionCategory, questionSubCategory, number, 1);

                                wasInGameplay = true;
                                SceneManager.LoadScene(GameManager.Scene_GamePlay);
                            }
                            else
                            {
                                // The callback adds 500 coins whatever the ad result is, raises
                                // the coins event, then writes the balance in the current
                                // language.
                                _insufficientCoinsPanel.Open((ShowResult result) =>
                                {
                                    GameManager.Instance.Coins += 500;
                                    GameManager.Instance.Raise_OnCoinsUpdated(GameManager.Instance.Coins);
                                    if(UIArabic.currentLangauge == Langauge.Arabic)
                                        _coinsTxt.GetComponent<UIArabic>().SetText(ArabicFix.Fix(GameManager.Instance.Coins.ToString()), string.Empty);
                                    else 
                                        _coinsTxt.text = GameManager.Instance.Coins.ToString();

                                });
                            }
                        });
                    }, QuestionState.Locked);
                }
                else if (isNotAnswered)
                {
                    card.FillCardUI(i + 1, categoryData.Category, categoryData.SubCategory, (QuestionCategory questionCategory, QuestionSubCategory questionSubCategory, int number) =>
                    {
                        GameManager.Instance.SetCurrentQuestion(questionCategory, questionSubCategory, number, 1);

                        wasInGameplay = true;
                        SceneManager.LoadScene(GameManager.Scene_GamePlay);
                    }, QuestionState.Unlocked);
                }
                else
                {
                    card.FillCardUI(i + 1, categoryData.Category, categoryData.SubCategory, (QuestionCategory questionCategory, QuestionSubCategory questionSubCategory, int number) =>
                    {
                        GameManager.Instance.SetCurrentQuestion(questionCategory, questionSubCategory, number, 1);

                        wasInGameplay = true;
                        SceneManager.LoadScene(GameManager.Scene_GamePlay);
                    }, QuestionState.Solved);
                    // Each card drawn as solved is passed to AddAnsweredQuestion during the build.
                    GameManager.Instance.AddAnsweredQuestion(category, subCategory, i + 1);
                }
            }
            totalNumberOfQuestions = categoryData.NumberOfQuestions;
        }
        else
        {
            // Removes cards from the end when the category needs fewer; for example, 20 built and
            // 15 needed removes the last 5. Destroy takes effect at frame end, so childCount stays
            // fixed while this loop indexes with it.
            if (categoryData.NumberOfQuestions <= totalNumberOfQuestions)
            {
                int count = totalNumberOfQuestions - categoryData.NumberOfQuestions;
                for (var i = 0; i < count; i++)
                {
                    Destroy(_questionsPanel.GetChild(_questionsPanel.childCount - 1 - i).gameObject);
                }
            }
        }

        // Shows the card panel's parent container, which holds the grid.
        _questionsPanel.parent.gameObject.SetActive(true);
    }

    public void ToMainMenu()
    {
        // From the question grid, reloading this scene returns to the category list; from the
        // category list the main menu loads.
        if(wasInQuestions)
        {
            SceneManager.LoadScene(GameManager.Scene_LevelSelection);
            wasInQuestions = false;
        } else
        SceneManager.LoadScene(GameManager.Scene_MainMenu);
    }

    private void UpdateCoinsText(int coins)
    {
        // Handler for OnCoinsUpdated, removed in OnDestroy.
        _coinsTxt.GetComponent<UIArabic>().SetText(coins.ToString(), coins.ToString());
    }

    private void OnDestroy()
    {
        GameManager.Instance.OnCoinsUpdated -= UpdateCoinsText;
    }
}
