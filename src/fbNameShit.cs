/*
 * Shows a welcome greeting and the Facebook name saved under fbname in PlayerPrefs, or hides both
 * when none is saved.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class fbNameShit : MonoBehaviour
{

    public Text name;

    // Use this for initialization
    void Start()
    {
        // waiter repeats Start's check at 0.1, 0.3, 1 and 1.5 seconds, so a name saved soon after
        // the scene starts, as GSManager does after its Facebook lookup, still appears.
        Invoke("waiter", .1f);
        Invoke("waiter", .3f);
        Invoke("waiter", 1f);
        Invoke("waiter", 1.5f);
        if (PlayerPrefs.GetString("fbname", "") == "")
        {

            transform.gameObject.SetActive(false);
            name.gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
            name.gameObject.SetActive(true);
            if (UIArabic.currentLangauge == Langauge.Arabic)
            {
                // In Arabic the greeting goes through UIArabic with its English text left empty;
                // in English the Text is set directly.
                transform.GetComponent<UIArabic>().SetText("", "مرحب ");
            }
            else
            {
                transform.GetComponent<Text>().text = "Welcome ";
            }
            // Names made only of ASCII letters and digits go straight into the Text; any other
            // name goes through UIArabic with the same string for both languages.
            if (Regex.IsMatch(PlayerPrefs.GetString("fbname"), @"^[a-zA-Z0-9]*$"))
            {
                name.GetComponent<Text>().text = PlayerPrefs.GetString("fbname");
            }
            else
            {
                name.GetComponent<UIArabic>().SetText(PlayerPrefs.GetString("fbname"), PlayerPrefs.GetString("fbname"));
            }
        }
    }
    void waiter()
    {
        if (PlayerPrefs.GetString("fbname", "") == "")
        {

            transform.gameObject.SetActive(false);
            name.gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
            name.gameObject.SetActive(true);
            if (UIArabic.currentLangauge == Langauge.Arabic)
            {
                transform.GetComponent<UIArabic>().SetText("", "مرحب ");
            }
            else
            {
                transform.GetComponent<Text>().text = "Welcome ";
            }
            if (Regex.IsMatch(PlayerPrefs.GetString("fbname"), @"^[a-zA-Z0-9]*$"))
            {
                name.GetComponent<Text>().text = PlayerPrefs.GetString("fbname");
            }
            else
            {
                name.GetComponent<UIArabic>().SetText(PlayerPrefs.GetString("fbname"), PlayerPrefs.GetString("fbname"));
            }
        }
    }
}
