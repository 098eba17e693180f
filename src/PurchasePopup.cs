/*
 * Shows a yes prompt for buying either one question or a whole category and calls back once the
 * player confirms.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PurchasePopup : MonoBehaviour
{

    [SerializeField]
    private UIArabic _title;
    [SerializeField]
    private UIArabic _message;
    [SerializeField]
    private Button _yesButton;
    [SerializeField]
    private int questionCost = 1000;
    [SerializeField]
    private int categoryCost = 5000;

    /// <summary>
    /// A questionNumber of 0 means a category purchase. On yes the callback gets the category, the
    /// subcategory and either the question number or, for a category, categoryCost in its place;
    /// the popup then hides and clears its listeners. Example: question 4 calls back with 4, and a
    /// category calls back with 5000 by default.
    /// </summary>
    public void ShowPurchasePanel(QuestionCategory category, QuestionSubCategory subCategory, int questionNumber, Action<QuestionCategory, QuestionSubCategory, int> callback)
    {
        if (questionNumber != 0)
        {
            _title.SetText("Purchase Question", "شراء سؤال");
            _message.SetText("Would you like to unlock question " + questionNumber + " for " + questionCost + " coins ?", "شراء سؤال رقم " + questionNumber + " بسعر " + questionCost + "  ؟");
        }
        else
        {
            _title.SetText("Purchase Category", "شراء الاسئلة");
            _message.SetText("Would you like to unlock " + category.ToString() + " category for " + categoryCost + " coins ? Or finish other categories", "شراء اسئلة الأبطال بسعر " + categoryCost + " ؟ أو اكمل كل الاسئلة");
        }

        _yesButton.onClick.AddListener(delegate
        {
            if (questionNumber == 0)
            {
                callback(category, subCategory, categoryCost);
            }
            else
            {
                callback(category, subCategory, questionNumber);
            }
            gameObject.SetActive(false);
            RemoveAllListeners();

        });

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Clears every yes listener, including the one ShowPurchasePanel added.
    /// </summary>
    public void RemoveAllListeners()
    {
        _yesButton.onClick.RemoveAllListeners();
    }
}
