/*
 * Wires the OK button to a reset callback for one category card, then hides the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ResetPopup : MonoBehaviour
{

    [SerializeField]
    private Button _okBtn;

    private CategoryUICard categoryCard;
    public void AssignOkCallback(CategoryUICard card, Action<CategoryUICard> callback)
    {
        categoryCard = card;
        // Old listeners are removed so only the latest card's callback runs.
        _okBtn.onClick.RemoveAllListeners();
        _okBtn.onClick.AddListener(delegate
        {
            // Action to Reset Category
            callback(categoryCard);
            gameObject.SetActive(false);
        });
    }
}
