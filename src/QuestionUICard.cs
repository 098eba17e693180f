/*
 * Shows one numbered question button with its solved, locked or plain look. It sends clicks back
 * through a callback. FillCardUI sets the first state and remembers the number, and
 * UpdateCardState later reuses that number. Both clear the old listeners first, so a reused card
 * never fires stale callbacks.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestionUICard : MonoBehaviour
{

    int _questionNumber;

    [SerializeField]
    Text _questionLabel;
    [SerializeField]
    Button _questionButton;
    [SerializeField]
    private Image _solvedImage;
    [SerializeField]
    private Image _lockedImage;

    /// <summary>
    /// All three states leave the button interactable and, when a callback is given, wire it the
    /// same way. The states differ only in which icons are shown.
    /// </summary>
    public void FillCardUI(int number,  QuestionCategory category, QuestionSubCategory subCategory,  System.Action<QuestionCategory, QuestionSubCategory, int> callback = null, QuestionState state = QuestionState.Locked)
    {
        _questionNumber = number;
        _questionButton.onClick.RemoveAllListeners();
        if (state == QuestionState.Solved)
        {
            _questionButton.interactable = true;
            _lockedImage.gameObject.SetActive(false);
            _questionLabel.GetComponent<UIArabic>().SetText(_questionNumber.ToString(),_questionNumber.ToString());
            _solvedImage.gameObject.SetActive(true);
            if (callback != null)
                _questionButton.onClick.AddListener(() => callback(category, subCategory, _questionNumber));
        }
        else if (state == QuestionState.Locked)
        {
            _solvedImage.gameObject.SetActive(false);
            _lockedImage.gameObject.SetActive(true);
            _questionButton.interactable = true;
            _questionLabel.GetComponent<UIArabic>().SetText(_questionNumber.ToString(),_questionNumber.ToString());
            if (callback != null)
                _questionButton.onClick.AddListener(() => callback(category, subCategory, _questionNumber));
        }
        else
        {
            _solvedImage.gameObject.SetActive(false);
            _lockedImage.gameObject.SetActive(false);
            _questionLabel.GetComponent<UIArabic>().SetText(_questionNumber.ToString(),_questionNumber.ToString());
            _questionLabel.gameObject.SetActive(true);
            _questionButton.interactable = true;
            if (callback != null)
                _questionButton.onClick.AddListener(() => callback(category, subCategory, _questionNumber));
        }
    }
    /// <summary>
    /// Only the Unlocked state is handled. Any other state removes the listeners and leaves the
    /// visuals unchanged, so the card stops responding to clicks.
    /// </summary>
    public void UpdateCardState(QuestionState state, System.Action callback)
    {
        _questionButton.onClick.RemoveAllListeners();
        if (state == QuestionState.Unlocked)
        {
            _solvedImage.gameObject.SetActive(false);
            _lockedImage.gameObject.SetActive(false);
            _questionLabel.GetComponent<UIArabic>().SetText(_questionNumber.ToString(),_questionNumber.ToString());
            _questionLabel.gameObject.SetActive(true);
            _questionButton.interactable = true;
            if (callback != null)
                _questionButton.onClick.AddListener(() => callback());
        }
    }
}
