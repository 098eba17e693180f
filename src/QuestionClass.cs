/*
 * Plain data for one question: its text, four answer options, a Sprite held in imageName and an
 * int for the correct answer.
 */
using UnityEngine;

public class QuestionClass
{

    public string question;
    public string answer1;
    public string answer2;
    public string answer3;
    public string answer4;
    public Sprite imageName;
    public int answer;

    /// <summary>
    /// Joins the question and the four answers into one line.
    /// </summary>
    public override string ToString()
    {
        return question + ' ' + "answer 1 :" + answer1 + ' ' + "answer 2 :" + answer2 + ' ' + "answer 3 :" + answer3 + ' ' + "answer 4 :" + answer4;
    }
};
