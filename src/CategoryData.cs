/*
 * Tracks one quiz category and sub-category's progress and saves it in PlayerPrefs under keys
 * prefixed with the category pair. OnEnable builds those keys, restores the last unlocked question
 * and completion flag, then loads the comma-separated unanswered and locked lists. Callers advance
 * through UpdateLastUnlockedQuestion, which updates both lists, moves the last unlocked number,
 * marks completion and rewrites its ref argument to the next question to show. Questions recorded
 * by AddAnsweredQuestion are kept only in memory and steer coin unlocks.
 */
using UnityEngine;
using System.Collections.Generic;

public class CategoryData : ScriptableObject
{
    #region Properties

    // Question category (Euro2016, UAE, Saudi, etc.)
    [SerializeField]
    private QuestionCategory _category;
    public QuestionCategory Category { get { return _category; } }

    // Question sub-category (None, SaudiLeague, etc.)
    [SerializeField]
    private QuestionSubCategory _subCategory;
    public QuestionSubCategory SubCategory { get { return _subCategory; } }

    [SerializeField]
    private int _numberOfQuestions;
    public int NumberOfQuestions { get { return _numberOfQuestions; } }

    /// <summary>
    /// Not serialized; OnEnable restores it from PlayerPrefs, or sets it to 1 on first run.
    /// </summary>
    private int _lastUnlockedQuestion;
    /// <summary>
    /// Reads PlayerPrefs rather than the field; the two stay in step because every write to the
    /// field also writes the key.
    /// </summary>
    public int LastUnlockedQuestion { get { return PlayerPrefs.GetInt(PlayerPrefs_LastUnlockedQuestion); } }

    // List of questions left unanswered
    private List<int> _questionsLeftUnanswered;
    public List<int> QuestionsLeftUnanswered { get { return _questionsLeftUnanswered; } }

    // List of questions left to unlock via save
    private List<int> _questionsLeftLocked;
    public List<int> QuestionsLeftLocked { get { return _questionsLeftLocked; } }

    // List of answered questions
    private List<int> _answeredQuestions;
    public List<int> AnsweredQuestions { get { return _answeredQuestions; } }

    public int NumberOfAnsweredQuestions {
        get
        {
            // Questions before the last unlocked one that are neither locked nor unanswered count
            // as answered: with last unlocked 6, locked {4,5} and unanswered {3}, the result is 6
            // - 2 - 1 - 1 = 2.
            return (_lastUnlockedQuestion - _questionsLeftLocked.Count - _questionsLeftUnanswered.Count - 1);
        }
    }

    public bool IsLastQuestionAnswered { get { return _isLastQuestionAnswered; } }

    // Whether the category & sub-category is completed or not
    private bool _isLastQuestionAnswered;
    private bool _isCompleted;
    public bool IsCompleted { get { return _isCompleted; } }

    private string PlayerPrefs_LastUnlockedQuestion;
    private string PlayerPrefs_QuestionsLeftUnanswered;
    private string PlayerPrefs_QuestionsLeftLocked;
    private string PlayerPrefs_IsCompleted;


    public event System.Action<QuestionCategory, QuestionSubCategory> OnCompleted;
    void Raise_OnCompleted()
    {
        if (OnCompleted != null) OnCompleted(Category, SubCategory);
    }

    private void OnEnable()
    {
        // Lists are rebuilt on every enable, so saved progress comes back only through PlayerPrefs
        // below.
        _questionsLeftUnanswered = new List<int>();
        _questionsLeftLocked = new List<int>();
        _answeredQuestions = new List<int>();
        _isCompleted = false;
        _isLastQuestionAnswered = false;

        PlayerPrefs_LastUnlockedQuestion = _category.ToString() + "." + _subCategory.ToString() + ".LastUnlocked";
        PlayerPrefs_QuestionsLeftUnanswered = _category.ToString() + "." + _subCategory.ToString() + ".LeftUnanswered";
        PlayerPrefs_QuestionsLeftLocked = _category.ToString() + "." + _subCategory.ToString() + ".LeftLocked";
        PlayerPrefs_IsCompleted = _category.ToString() + "." + _subCategory.ToString() + ".IsCompleted";

        if (PlayerPrefs.HasKey(PlayerPrefs_LastUnlockedQuestion))
        {
            _lastUnlockedQuestion = PlayerPrefs.GetInt(PlayerPrefs_LastUnlockedQuestion);
            if (_lastUnlockedQuestion > _numberOfQuestions)
                _isLastQuestionAnswered = true;

            // Restoring a saved completed flag goes through UpdateCompleted, so OnCompleted fires
            // here too.
            UpdateCompleted(PlayerPrefs.GetInt(PlayerPrefs_IsCompleted) == 1);
        }
        else
        {
            _lastUnlockedQuestion = 1;
            PlayerPrefs.SetInt(PlayerPrefs_LastUnlockedQuestion, _lastUnlockedQuestion);
            UpdateLastUnlockedQuestion(ref _lastUnlockedQuestion);
        }

        InitLeftUnanswered();
    }

    /// <summary>
    /// questionNumber is in/out: on return it is the lowest left-unanswered question if any, else
    /// at least the last unlocked. Coin example, last unlocked 3 of 10, unlocking 6: 3 becomes
    /// unanswered, 4 and 5 locked, last unlocked 6, and 3 comes back.
    /// </summary>
    public void UpdateLastUnlockedQuestion(ref int questionNumber, bool isViaCoins = false)
    {
        // A plain forward move (number above last unlocked, not via coins) skips list bookkeeping
        // and only advances the counter below.
        if (isViaCoins || (questionNumber <= _lastUnlockedQuestion))
            UpdateLeftUnanswered(questionNumber, isViaCoins);

        if ((questionNumber > _lastUnlockedQuestion) && (questionNumber <= _numberOfQuestions))
        {
            PlayerPrefs.SetInt(PlayerPrefs_LastUnlockedQuestion, questionNumber);
            _lastUnlockedQuestion = questionNumber;
        }

        // Passing NumberOfQuestions, e.g. 11 of 10, stores the overshoot and marks the final
        // question answered.
        if ((questionNumber > _lastUnlockedQuestion) && (questionNumber > _numberOfQuestions))
        {
            PlayerPrefs.SetInt(PlayerPrefs_LastUnlockedQuestion, questionNumber);
            _lastUnlockedQuestion = questionNumber;
            _isLastQuestionAnswered = true;
        }

        // Completion also needs both lists empty; the !_isCompleted check keeps OnCompleted from
        // firing twice.
        if (_isLastQuestionAnswered && (_questionsLeftUnanswered.Count == 0) && (_questionsLeftLocked.Count == 0) && !_isCompleted)
        {
            UpdateCompleted(true);
        }

        if (_questionsLeftUnanswered.Count != 0)
        {
            _questionsLeftUnanswered.Sort();
            questionNumber = _questionsLeftUnanswered[0];
        }
        else if (questionNumber < LastUnlockedQuestion)
        {
            questionNumber = LastUnlockedQuestion;
        }
    }

    private void InitLeftUnanswered()
    {
        if (PlayerPrefs.HasKey(PlayerPrefs_QuestionsLeftUnanswered))
        {
            string leftUnanswered = PlayerPrefs.GetString(PlayerPrefs_QuestionsLeftUnanswered);
            string leftLocked = PlayerPrefs.GetString(PlayerPrefs_QuestionsLeftLocked);

            if (leftUnanswered.Length > 0)
            {
                string[] leftUnansweredArray = leftUnanswered.Split(',');
                int number = 0;
                foreach (string s in leftUnansweredArray)
                {
                    // Saved strings end with a comma, so the last token is empty and TryParse
                    // skips it.
                    if (int.TryParse(s, out number))
                        _questionsLeftUnanswered.Add(number);
                }
            }

            if (leftLocked.Length > 0)
            {
                string[] leftLockedArray = leftLocked.Split(',');
                int number = 0;
                foreach (string s in leftLockedArray)
                {
                    if (int.TryParse(s, out number))
                        _questionsLeftLocked.Add(number);
                }
            }
        }
        else
        {
            PlayerPrefs.SetString(PlayerPrefs_QuestionsLeftUnanswered, string.Empty);
            PlayerPrefs.SetString(PlayerPrefs_QuestionsLeftLocked, string.Empty);
        }
    }

    /// <summary>
    /// Applies one move to the unanswered and locked lists, then writes back only the lists it
    /// changed.
    /// </summary>
    private void UpdateLeftUnanswered(int questionToUnlock, bool isViaCoins = false)
    {
        bool isUnansweredUpdated = false;
        bool isLockedUpdated = false;

        if (isViaCoins)
        {
            // Jumping ahead leaves the current question unanswered, except when it is the final
            // one.
            if ((questionToUnlock > _lastUnlockedQuestion) && !_questionsLeftUnanswered.Contains(_lastUnlockedQuestion) && (_lastUnlockedQuestion < _numberOfQuestions))
                _questionsLeftUnanswered.Add(_lastUnlockedQuestion);

            // Going back via coins to an earlier question marks it unanswered unless the question
            // before it is in the answered list.
            if ((questionToUnlock < _lastUnlockedQuestion) && !_questionsLeftUnanswered.Contains(questionToUnlock)
                && !_answeredQuestions.Contains(questionToUnlock - 1))
            {
                _questionsLeftUnanswered.Add(questionToUnlock);
            }

            if ((questionToUnlock > _lastUnlockedQuestion) && (questionToUnlock <= _numberOfQuestions))
            {
                // Every question skipped between the old last unlocked and the target is locked,
                // e.g. 3 to 6 locks 4 and 5.
                for (int i = _lastUnlockedQuestion + 1; i < questionToUnlock; i++)
                {
                    if (!_questionsLeftLocked.Contains(i))
                    {
                        _questionsLeftLocked.Add(i);
                    }
                }
                isLockedUpdated = true;
            }

            isUnansweredUpdated = true;
        }
        else
        {
            // Normal progress to question N means N-1 was just answered, so it leaves the
            // unanswered list.
            if (_questionsLeftUnanswered.Contains(questionToUnlock - 1))
            {
                _questionsLeftUnanswered.Remove(questionToUnlock - 1);
                isUnansweredUpdated = true;
            }
        }

        // Reaching a locked question removes its lock; a normal move also lists it as unanswered,
        // a coin unlock does not.
        if (_questionsLeftLocked.Contains(questionToUnlock))
        {
            if (!isViaCoins && !_questionsLeftUnanswered.Contains(questionToUnlock))
            {
                _questionsLeftUnanswered.Add(questionToUnlock);
                isUnansweredUpdated = true;
            }

            _questionsLeftLocked.Remove(questionToUnlock);
            isLockedUpdated = true;
        }

        if (isUnansweredUpdated)
        {
            // Each number is followed by a comma, e.g. [3, 7] saves as "3,7,".
            string newLeftUnanswered = string.Empty;
            foreach (int s in _questionsLeftUnanswered)
            {
                newLeftUnanswered += s.ToString() + ',';
            }
            PlayerPrefs.SetString(PlayerPrefs_QuestionsLeftUnanswered, newLeftUnanswered);
        }

        if (isLockedUpdated)
        {
            string newLeftLocked = string.Empty;
            foreach (int s in _questionsLeftLocked)
            {
                newLeftLocked += s.ToString() + ',';
            }
            PlayerPrefs.SetString(PlayerPrefs_QuestionsLeftLocked, newLeftLocked);
        }
    }

    /// <summary>
    /// Ignores duplicates; the list is not saved, so it empties on each OnEnable and ResetData.
    /// </summary>
    public void AddAnsweredQuestion(int questionNumber)
    {
        if ((_answeredQuestions != null) && !_answeredQuestions.Contains(questionNumber))
        {
            _answeredQuestions.Add(questionNumber);
        }
    }

    /// <summary>
    /// OnCompleted fires before _isCompleted is set, so a handler still sees the previous
    /// IsCompleted value.
    /// </summary>
    public void UpdateCompleted(bool isCompleted)
    {
        if (isCompleted)
        {
            PlayerPrefs.SetInt(PlayerPrefs_IsCompleted, 1);
            Raise_OnCompleted();
        }
        else
        {
            PlayerPrefs.SetInt(PlayerPrefs_IsCompleted, 0);
        }

        _isCompleted = isCompleted;
    }

    /// <summary>
    /// Returns to question 1 in memory and PlayerPrefs without raising OnCompleted.
    /// </summary>
    public void ResetData()
    {
        _lastUnlockedQuestion = 1;
        PlayerPrefs.SetInt(PlayerPrefs_LastUnlockedQuestion, 1);

        _questionsLeftUnanswered.Clear();
        PlayerPrefs.SetString(PlayerPrefs_QuestionsLeftUnanswered, string.Empty);

        _questionsLeftLocked.Clear();
        PlayerPrefs.SetString(PlayerPrefs_QuestionsLeftLocked, string.Empty);

        _isCompleted = false;
        PlayerPrefs.SetInt(PlayerPrefs_IsCompleted, 0);

        _isLastQuestionAnswered = false;
        _answeredQuestions.Clear();
    }

    #endregion
}
