/*
 * Shows one quiz category as a card with a progress bar, a percentage label, a lock icon and a
 * solved badge. On Start, the Legends and Copa cards first check whether they are unlocked. Only
 * opened cards then read their category's progress from GameManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class CategoryUICard : MonoBehaviour
{
	public QuestionCategory Category;
	public bool isOpened = false;
	public QuestionSubCategory SubCategory;
	[SerializeField]
	private Slider _progressBar;
	[SerializeField]
	private Text _progressBarTxt;
	[SerializeField]
	private GameObject _solved;
	[SerializeField]
	private GameObject _lock;


	void Start ()
	{
		// Legends and Copa start locked. Other categories rely on isOpened as set in the
		// inspector.
		if (Category == QuestionCategory.Legends || Category == QuestionCategory.Copa)
			CheckUnlockedCategory(); 
		
		if (isOpened)
			UpdateCard();
	}
	public void CheckUnlockedCategory()
	{
		if (this.Category == QuestionCategory.Legends)
		{
			// Unlocks when all three of Euro2016, UAE and Saudi are completed, or when the Legends
			// purchase flag in PlayerPrefs equals 1.
			if ((GameManager.Instance.GetCategoryData(QuestionCategory.Euro2016,QuestionSubCategory.None).IsCompleted &&
				GameManager.Instance.GetCategoryData(QuestionCategory.UAE,QuestionSubCategory.None).IsCompleted &&
				GameManager.Instance.GetCategoryData(QuestionCategory.Saudi,QuestionSubCategory.None).IsCompleted) || PlayerPrefs.GetInt(GameManager.PlayerPrefsKey_IsLegendsBought,0) == 1)
			{
				isOpened = true;
				_lock.gameObject.SetActive(false);
				_progressBar.gameObject.SetActive(true);
			}

		}
		else if (this.Category == QuestionCategory.Copa)
		{
			// Uses the same three-category rule as Legends, but checks the Copa purchase flag
			// instead.
			if ((GameManager.Instance.GetCategoryData(QuestionCategory.Euro2016,QuestionSubCategory.None).IsCompleted &&
				GameManager.Instance.GetCategoryData(QuestionCategory.UAE,QuestionSubCategory.None).IsCompleted &&
				GameManager.Instance.GetCategoryData(QuestionCategory.Saudi,QuestionSubCategory.None).IsCompleted)|| PlayerPrefs.GetInt(GameManager.PlayerPrefsKey_IsCopaBought,0) == 1)
			{
				isOpened = true;
				_lock.gameObject.SetActive(false);
				_progressBar.gameObject.SetActive(true);
			}
		}
	}
	public void UpdateCard()
	{
    CategoryData categoryData = GameManager.Instance.GetCategoryData(Category, SubCategory);

		// Does nothing when no data is returned for this category and subcategory.
		if (categoryData ) {
			int numberOfQuestions = categoryData.NumberOfQuestions;
			int numberOfAnsweredQuestions = categoryData.NumberOfAnsweredQuestions;

			_progressBar.maxValue = numberOfQuestions;
			_progressBar.value = numberOfAnsweredQuestions;
			if (numberOfAnsweredQuestions != 0)
				_progressBarTxt.GetComponent<UIArabic> ().SetText ((int)(numberOfAnsweredQuestions * 1f / numberOfQuestions * 1f * 100f) + "%", (int)(numberOfAnsweredQuestions * 1f / numberOfQuestions * 1f * 100f) + "%");
			else
				_progressBarTxt.GetComponent<UIArabic> ().SetText ((0) + "%", (0) + "%");
			
			if (categoryData.IsCompleted) {
				Debug.Log (categoryData.name);
				_solved.SetActive (true);
				// Pulses the badge to 1.2x and back once.
				LeanTween.scale (_solved, new Vector3 (1.2f, 1.2f, 1.2f), 0.1f).setEase (LeanTweenType.easeInOutBack).setLoopPingPong (1);
			} else {
				_solved.SetActive (false);
			}
		}
	}
}
