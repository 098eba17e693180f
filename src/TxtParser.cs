/*
 * Reads quiz questions from text assets in Resources and pairs each one with a sprite whose name
 * ends in the correct answer. Each category has English and Arabic files under Data/ and an
 * ImagesHolder under Lists/; GetQuestionNum picks them by category and current UI language. For
 * five categories, a per-category offset saved in PlayerPrefs rotates the requested number within
 * 0–99, so each player gets a different mapping. The file is read as groups of three non-blank
 * lines: the question, then answers 1 and 2, then answers 3 and 4.
 */
using UnityEngine;
using System.IO;
using System;
using System.Text.RegularExpressions;
using ArabicSupport;
public class TxtParser : MonoBehaviour
{
    /// <summary>
    /// Position within the current three-line group (0 = question, 1 and 2 = answer lines); as a
    /// field, its value carries over between GetQuestionNum calls.
    /// </summary>
    private int index;

    private const string euroQuestions = "Euro_2016";
    private const string UAE = "UAE";
    private const string UAEAr = "UAE_ar";
    private const string saudi = "Saudi";
    private const string saudiAr = "Saudi_ar";
    private const string legends = "Legends";
    private const string legends_ar = "Legends_ar";
    private const string copa = "Copa";
    private const string copa_ar = "Copa_ar";
    private const string euroQuestionsAr = "Euro_2016_ar";

    const string dataFilesDir = "Data/";
    const string listFilesDir = "Lists/";

    ImagesHolder imagesHolder;
    string questionsFilesEn;
    string questionsFilesAr;

    /// <summary>
    /// Per-category rotation added to a question number, saved in PlayerPrefs under keys with the
    /// same names.
    /// </summary>
    int offseteuro;
    int offsetUAE;
    int offsetsaudi;
    int offsetLegends;
    int offsetCopa;

    // Use this for initialization
    void Start()
    {
        // Preloads the Euro list; GetQuestionNum reloads the holder for whichever category it is
        // asked for.
        imagesHolder = (ImagesHolder)Resources.Load(listFilesDir + euroQuestions, typeof(ImagesHolder));
        OffsetChecker();
    }

    void OffsetChecker()
    {
        {
            // A default of -1 marks a first run. All five offsets are drawn and saved together, so
            // the presence of offseteuro stands for the whole set.
            if (PlayerPrefs.GetInt("offseteuro", -1) == -1)
            {
                // The int overload excludes its upper bound, so each offset is 5 to 79.
                offseteuro = UnityEngine.Random.RandomRange(5, 80);
                offsetUAE = UnityEngine.Random.RandomRange(5, 80);
                offsetsaudi = UnityEngine.Random.RandomRange(5, 80);
                offsetLegends = UnityEngine.Random.RandomRange(5, 80);
                offsetCopa = UnityEngine.Random.RandomRange(5, 80);

                PlayerPrefs.SetInt("offseteuro", offseteuro);
                PlayerPrefs.SetInt("offsetUAE", offsetUAE);
                PlayerPrefs.SetInt("offsetsaudi", offsetsaudi);
                PlayerPrefs.SetInt("offsetLegends", offsetLegends);
                PlayerPrefs.SetInt("offsetCopa", offsetCopa);
            }
            else
            {
                offseteuro = PlayerPrefs.GetInt("offseteuro");
                offsetUAE = PlayerPrefs.GetInt("offsetUAE");
                offsetsaudi = PlayerPrefs.GetInt("offsetsaudi");
                offsetLegends = PlayerPrefs.GetInt("offsetLegends");
                offsetCopa = PlayerPrefs.GetInt("offsetCopa");
            }
        }

    }
    /// <summary>
    /// Draws and saves new offsets for all five categories, using the same 5–79 range as a first
    /// run.
    /// </summary>
    public void SetOffset()
    {
        offseteuro = UnityEngine.Random.RandomRange(5, 80);
        offsetUAE = UnityEngine.Random.RandomRange(5, 80);
        offsetsaudi = UnityEngine.Random.RandomRange(5, 80);
        offsetLegends = UnityEngine.Random.RandomRange(5, 80);
        offsetCopa = UnityEngine.Random.RandomRange(5, 80);
        PlayerPrefs.SetInt("offseteuro", offseteuro);
        PlayerPrefs.SetInt("offsetUAE", offsetUAE);
        PlayerPrefs.SetInt("offsetsaudi", offsetsaudi);
        PlayerPrefs.SetInt("offsetLegends", offsetLegends);
        PlayerPrefs.SetInt("offsetCopa", offsetCopa);
    }

    public QuestionClass GetRandomQuestion(QuestionCategory cat)
    {
        // Range(0, 100) gives 0–99, which GetQuestionNum then rotates by the category's offset.
        return GetQuestionNum(UnityEngine.Random.Range(0, 100), cat);
    }

    public void ResetOffsetCatagory(QuestionCategory cat)
    {
        switch (cat)
        {
            case QuestionCategory.Euro2016:
                // This range starts at 0, so a reset offset can be 0 to 79, and 0 leaves numbers
                // unrotated.
                offseteuro = UnityEngine.Random.RandomRange(0, 80);
                PlayerPrefs.SetInt("offseteuro", offseteuro);
                break;
            case QuestionCategory.UAE:
                offsetUAE = UnityEngine.Random.RandomRange(0, 80);
                PlayerPrefs.SetInt("offsetUAE", offsetUAE);
                break;
            case QuestionCategory.Saudi:
                offsetsaudi = UnityEngine.Random.RandomRange(0, 80);
                PlayerPrefs.SetInt("offsetsaudi", offsetsaudi);
                break;
            case QuestionCategory.Legends:
                offsetLegends = UnityEngine.Random.RandomRange(0, 80);
                PlayerPrefs.SetInt("offsetLegends", offsetLegends);
                break;
            case QuestionCategory.Copa:
                offsetCopa = UnityEngine.Random.RandomRange(0, 80);
                PlayerPrefs.SetInt("offsetCopa", offsetCopa);
                break;
            // These categories have no offset, so there is nothing to reset.
            case QuestionCategory.Leagues:
                break;
            case QuestionCategory.Players:
                break;
            case QuestionCategory.Stadiums:
                break;
            case QuestionCategory.Kits:
                break;
            case QuestionCategory.Managers:
                break;
            case QuestionCategory.Logos:
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Selects the files for cat, rotates num when IsRandomized is set, scans the text for group
    /// num and fills a QuestionClass. The image and the correct answer come from the sprite at the
    /// same index.
    /// </summary>
    public QuestionClass GetQuestionNum(int num, QuestionCategory cat, bool IsRandomized = true)
    {
        switch (cat)
        {
            case QuestionCategory.Euro2016:
                questionsFilesAr = euroQuestionsAr;
                questionsFilesEn = euroQuestions;
                imagesHolder = (ImagesHolder)Resources.Load(listFilesDir + euroQuestions, typeof(ImagesHolder));
                if (IsRandomized)
                {
                    // Wraps around: with offseteuro 30, num 85 becomes 115 and then 15, so inputs
                    // 0–99 stay within 0–99.
                    num += offseteuro;
                    if (num > 99)
                        num -= 100;
                }
                break;
            case QuestionCategory.UAE:
                questionsFilesAr = UAEAr;
                questionsFilesEn = UAE;
                imagesHolder = (ImagesHolder)Resources.Load(listFilesDir + UAE, typeof(ImagesHolder));
                if (IsRandomized)
                {
                    num += offsetUAE;
                    if (num > 99)
                        num -= 100;
                }
                Debug.Log(offsetUAE);
                Debug.Log(num);
                break;
            case QuestionCategory.Saudi:
                questionsFilesAr = saudiAr;
                questionsFilesEn = saudi;
                imagesHolder = (ImagesHolder)Resources.Load(listFilesDir + saudi, typeof(ImagesHolder));
                if (IsRandomized)
                {

                    num += offsetsaudi;
                    if (num > 99)
                        num -= 100;
                }
                break;
            case QuestionCategory.Legends:
                questionsFilesAr = legends_ar;
                questionsFilesEn = legends;
                imagesHolder = (ImagesHolder)Resources.Load(listFilesDir + legends, typeof(ImagesHolder));
                if (IsRandomized)
                {

                    num += offsetLegends;
                    if (num > 99)
                        num -= 100;
                }
                break;
            case QuestionCategory.Copa:
                questionsFilesAr = copa_ar;
                questionsFilesEn = copa;
                imagesHolder = (ImagesHolder)Resources.Load(listFilesDir + copa, typeof(ImagesHolder));
                if (IsRandomized)
                {

                    num += offsetCopa;
                    if (num > 99)
                        num -= 100;
                }
                break;
            // No file names or holder are set here, so the selection from an earlier call is
            // reused.
            case QuestionCategory.Leagues:

                break;
            case QuestionCategory.Players:
                break;
            case QuestionCategory.Stadiums:
                break;
            case QuestionCategory.Kits:
                break;
            case QuestionCategory.Managers:
                break;
            case QuestionCategory.Logos:
                break;
            default:
                // Default:
                questionsFilesAr = euroQuestions;
                questionsFilesEn = euroQuestionsAr;
                imagesHolder = (ImagesHolder)Resources.Load(listFilesDir + euroQuestions, typeof(ImagesHolder));
                break;
        }


        // Only num above 100 returns null; unrandomized calls pass num through unchanged.
        if (num > 100)
            return null;

        string line;
        QuestionClass question = new QuestionClass();
        int lineNum = num;

        int currentLineNum = 0;

        string path;
        // Any language other than English reads the Arabic file.
        if (UIArabic.currentLangauge == Langauge.English)
            path = dataFilesDir + questionsFilesEn;
        else
            path = dataFilesDir + questionsFilesAr;

        TextAsset asset = (TextAsset)Resources.Load(path, typeof(TextAsset));
        // The asset is loaded on every call, and its bytes are wrapped in a MemoryStream so
        // StreamReader can walk the text line by line.
        StreamReader theReader = new StreamReader(new MemoryStream(asset.bytes));

        using (theReader)
        {
            do
            {
                line = theReader.ReadLine();

                // Blank and whitespace-only lines are skipped and do not advance index, so spacing
                // between groups does not matter.
                if (!string.IsNullOrEmpty(line))
                {
                    string ss = Regex.Replace(line, @"\s+", string.Empty);
                    if (ss != string.Empty)
                    {
                        // currentLineNum counts three-line groups, not raw lines; only group
                        // lineNum is parsed, but the loop still reads to the end of the file.
                        if (currentLineNum == lineNum)
                        {
                            Debug.Log("PO" + lineNum);
                            switch (index)
                            {
                                case 0:
                                    // Collapses whitespace runs and strips the leading number with
                                    // its ". "; for example, "12.   Who won?" becomes "12. Who
                                    // won?" and then "Who won?".
                                    line = Regex.Replace(line, @"\s+", " ");
                                    ss = Regex.Match(line, @"^\d+").ToString();
                                    line = line.Replace(ss + ". ", string.Empty);
                                    question.question = line;
                                    break;
                                case 1:
                                    // The two answers are separated by four or more whitespace
                                    // characters. Those gaps become "~" before the split, so
                                    // "Spain      Italy" yields "Spain" and "Italy".
                                    line = Regex.Replace(line, @"\s{4,}", "~");
                                    Debug.Log(line);
                                    string[] ans1 = line.Split('~');
                                    question.answer1 = ans1[0];
                                    question.answer2 = ans1[1];
                                    break;
                                case 2:
                                    line = Regex.Replace(line, @"\s{4,}", "~");
                                    string[] ans2 = line.Split('~');
                                    question.answer3 = ans2[0];
                                    question.answer4 = ans2[1];
                                    break;
                                default:
                                    break;

                            }

                        }
                        // Advances on every non-blank line; after the third line, index wraps to 0
                        // and the group counter moves on.
                        index++;
                        if (index > 2)
                        {
                            index = 0;
                            currentLineNum++;

                        }
                    }
                }
            }
            while (line != null);
            theReader.Close();
        }
        Debug.Log(lineNum);
        // Uses lineNum, the rotated number, so sprites must be listed in the same order as the
        // question groups.
        question.imageName = imagesHolder.sprites[lineNum];
        // Parses the last character of the sprite name as the answer number, so a sprite named
        // "q17_3" gives 3; a non-digit last character makes int.Parse throw.
        question.answer = int.Parse(imagesHolder.sprites[lineNum].name.Substring(imagesHolder.sprites[lineNum].name.Length - 1, 1));
        return question;
    }
    // Update is called once per frame
    void Update()
    {
    }
}
