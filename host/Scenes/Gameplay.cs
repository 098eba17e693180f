/*
 * Builds the single-player question screen. Set and the manager's public fields give
 * GameplayUIManager every reference it needs, and each button calls one of its methods. The hint,
 * win, lose, help and category-completed panels start inactive and pass through Engine.Cover, and
 * the shop panel is moved to the end of the canvas's children once everything else exists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

static partial class Scenes
{
    static void Gameplay()
    {
        var canvas = Obj("Canvas").transform;
        var coins = Label("Coins", canvas);
        coins.gameObject.tag = "coin";
        var go = Obj("Gameplay", canvas);
        var ui = go.AddComponent<GameplayUIManager>();
        Set(ui, "_coinsTxt", coins);
        Set(ui, "_questionNumberTxt", Label("Number", canvas));
        Set(ui, "_preview", Img("Picture", canvas));
        Set(ui, "_questionTxt", Label("Question", canvas));
        // AnswerButtons gives each button the manager's AnswerQuestion, so Answer3 calls
        // AnswerQuestion(3); the text list comes back in the same order, so _answers[k] is the
        // label inside the button whose group is _answersCanvases[k].
        Set(ui, "_answersCanvases", AnswerButtons(canvas, ui.AnswerQuestion, out var answers));
        Set(ui, "_answers", answers);
        Set(ui, "_sfxAudioSource", go.AddComponent<AudioSource>());
        // AnswerSounds gives the correct clip first and the wrong one second.
        Set(ui, "_sfx", AnswerSounds());

        ui.button_5050 = Btn("Show5050", canvas, ui.Show5050Panel).gameObject;
        ui.button_solve = Btn("ShowSolve", canvas, ui.ShowSolvePanel).gameObject;
        ui.button_ASK = Btn("Help", canvas, ui.OpenHelpPanel).gameObject;
        foreach (var b in new[] { ui.button_5050, ui.button_solve, ui.button_ASK }) b.AddComponent<GamePlayButtonsTween>();
        Btn("Back", canvas, ui.ToLevelsSelection);

        ui.winPanel = Engine.Cover(Obj("WinPanel", canvas, false));
        ui.winPanel_TitleText = Label("WinTitle", ui.winPanel.transform);
        ui.winPanel_CoinText = Label("WinCoins", ui.winPanel.transform);
        // Next and Retry both call UpdateQuestion; only the panel they sit on differs.
        Btn("Next", ui.winPanel.transform, ui.UpdateQuestion);
        ui.losePanel = Engine.Cover(Obj("LosePanel", canvas, false));
        Label("LoseTitle", ui.losePanel.transform, "Wrong!", "اجابه خاطئه");
        Btn("Retry", ui.losePanel.transform, ui.UpdateQuestion);

        ui.helpPanel = Engine.Cover(Obj("HelpPanel", canvas, false));
        ui.helpPanelInner = Label("HelpText", ui.helpPanel.transform, "Remove two wrong answers or solve the question for 1000 coins or an ad.", "احذف اجابتين خاطئتين او حل السؤال مقابل 1000 عملة او اعلان").gameObject;
        ui.neverEnoughPanel = Label("NotEnoughText", ui.helpPanel.transform, "Not enough coins", "لا توجد عملات كافية", false).gameObject;
        Btn("CloseHelp", ui.helpPanel.transform, ui.CloseHelpPanel);

        ui.panel_5050 = Engine.Cover(Obj("Panel5050", canvas, false));
        Label("Text5050", ui.panel_5050.transform, "Remove two wrong answers", "احذف اجابتين خاطئتين");
        ui.remove2Button = Btn("Remove2", ui.panel_5050.transform, ui.remove2).gameObject;
        // Each ad button binds its own number for ShowRewardedAd: 1 here, 0 on the solve panel and
        // -2 on the out-of-coins panel.
        Btn("Remove2Ad", ui.panel_5050.transform, () => ui.ShowRewardedAd(1));
        Btn("Close", ui.panel_5050.transform, ui.ClosePanels);
        ui.panel_solve = Engine.Cover(Obj("PanelSolve", canvas, false));
        Label("TextSolve", ui.panel_solve.transform, "Solve the question", "حل السؤال");
        Btn("Solve", ui.panel_solve.transform, ui.SolveButton);
        Btn("SolveAd", ui.panel_solve.transform, () => ui.ShowRewardedAd(0));
        Btn("Close", ui.panel_solve.transform, ui.ClosePanels);

        var shop = ShopPanel(canvas);
        ui.buyCoinsPanel = BuyCoinsPanel(canvas, "BuyCoins", coins, shop, true);
        // Both coin panels share the shop and the coin label; this one keeps only its GameObject,
        // and its FreeCoinsAd button calls the manager's ad instead of the panel's own.
        ui.neverEnough = BuyCoinsPanel(canvas, "OutOfCoins", coins, shop, true, () => ui.ShowRewardedAd(-2)).gameObject;

        ui._categoryCompletedPanel = Engine.Cover(Obj("CategoryCompleted", canvas, false));
        Label("CompletedTitle", ui._categoryCompletedPanel.transform, "Category completed! + 5000", "اكتملت الأسئلة! + 5000");
        ui._categoryName = Label("CategoryName", ui._categoryCompletedPanel.transform, "Category", "تصنيف").GetComponent<UIArabic>();
        Btn("Categories", ui._categoryCompletedPanel.transform, ui.ToLevelsSelection);
        // In Unity UI a later sibling draws over earlier ones, so the shop ends up above every
        // panel made here.
        shop.transform.SetAsLastSibling();
    }

    /// <summary>Answer1..Answer4 one under another, each a button with a CanvasGroup and a text child of its name, tapping onAnswer(its number).</summary>
    static List<CanvasGroup> AnswerButtons(Transform canvas, System.Action<int> onAnswer, out List<Text> texts)
    {
        var canvases = new List<CanvasGroup>();
        texts = new List<Text>();
        for (int i = 1; i <= 4; i++)
        {
            // A copy per pass: a lambda capturing i itself would see 5 once the loop ends.
            int answer = i;
            var button = Btn("Answer" + i, canvas, () => onAnswer(answer));
            // Stacks the buttons downward at y = -100, -200, -300 and -400.
            button.transform.position = new Vector3(0, -100 * i, 0);
            canvases.Add(button.gameObject.AddComponent<CanvasGroup>());
            texts.Add(Label("Answer" + i, button.transform));
        }
        return canvases;
    }

    /// <summary>The right and wrong answer sounds, in that order.</summary>
    static List<AudioClip> AnswerSounds()
    {
        // Each clip is 44100 mono samples at 44100 Hz, so it is one second long.
        return new List<AudioClip> { AudioClip.Create("correct", 44100, 1, 44100, false), AudioClip.Create("wrong", 44100, 1, 44100, false) };
    }
}
