/*
 * Runs the matchmaking panel. Each time the panel is enabled it starts a search through GSManager,
 * and the search callback swaps the confirm button for a cancel button. GSManager's found and
 * not-found events then either hide the panel or bring back the confirm button so the player can
 * retry.
 */
using UnityEngine;
using UnityEngine.UI;

public class FindMatchPanel : MonoBehaviour
{
	[SerializeField]
	private UIArabic title;
    [SerializeField]
    private CanvasGroup categoriesCanvasGroup;
    [SerializeField]
	private Toggle euro2016Toggle;
	[SerializeField]
	private Button confirmationBtn;
	[SerializeField]
	private Button cancelBtn;

	private void Start()
	{
		// Subscribed once in Start; OnDestroy removes these same two handlers from the GSManager
		// singleton.
		GSManager.Instance.OnMatchFound += OnMatchFound;
		GSManager.Instance.OnMatchNotFound += OnMatchNotFound;
	}

	public void OnCategoryChanged()
	{
		// Only two categories can be picked here: the toggle on means Euro2016 and off means UAE.
		GSManager.Instance.selectedCategory = euro2016Toggle.isOn ? QuestionCategory.Euro2016 : QuestionCategory.UAE;
	}

	public void FindMatch()
	{
		// A search that could not be started is shown as not found, so it can be tried again.
		GSManager.Instance.FindMatch(isFinding =>
        {
			if (!isFinding)
			{
				OnMatchNotFound();
				return;
			}
			// switch panel
            title.SetText("Finding match...", "جاري البحث ...");
            confirmationBtn.gameObject.SetActive(false);
            cancelBtn.gameObject.SetActive(true);
            cancelBtn.interactable = true;
		});
	}

	public void CancelMatch()
	{
        title.SetText("Canceling match...", "جاري الالغاء ...");
		// Stays disabled until the cancel callback answers, so a second cancel can't be sent
		// meanwhile. It is re-enabled only when the cancel fails.
		cancelBtn.interactable = false;

		GSManager.Instance.CancelMatchFinding(isCanceled =>
        {
			if (isCanceled)
			{
				gameObject.SetActive(false);
			}
			else
			{
                title.SetText("Canceling failed !", "فشل الالغاء !");
				cancelBtn.interactable = true;
			}
		});
	}

	private void OnMatchFound()
	{
		gameObject.SetActive(false);
	}

	private void OnMatchNotFound()
	{
        title.SetText("Match not found, try again", "لا توجد مباراة، حاول مرة أخرى");
        cancelBtn.gameObject.SetActive(false);
		// Re-enabled while hidden because CancelMatch may have left it non-interactable.
		cancelBtn.interactable = true;
        confirmationBtn.gameObject.SetActive(true);
	}

	private void OnEnable()
	{
		// A new search starts each time the panel is shown, so re-enabling it after a cancel
		// starts a fresh search.
		FindMatch();
	}

	private void OnDestroy()
	{
		GSManager.Instance.OnMatchFound -= OnMatchFound;
		GSManager.Instance.OnMatchNotFound -= OnMatchNotFound;
	}
}
