/*
 * Builds the options screen: the language, reset, rate, help, leaderboard, free-coins and back
 * buttons each call a method of the Options component, and the reset, rate and help panels start
 * inactive.
 */
using UnityEngine;
using UnityEngine.UI;

static partial class Scenes
{
    static void Options()
    {
        var canvas = Obj("Canvas").transform;
        // global:: is needed because inside Scenes the name Options also means this method.
        var options = Obj("Options", canvas).AddComponent<global::Options>();
        Label("Title", canvas, "Options", "الإعدادات");
        Set(options, "_coinsTxt", Label("Coins", canvas));
        options.langauge_ar = Btn("Arabic", canvas, options.ArabicOn);
        options.langauge_en = Btn("English", canvas, options.English);
        options.reset = Btn("Reset", canvas, options.ResetButtonClicked);
        Btn("Rate", canvas, options.OpenRatePanel);
        Btn("Help", canvas, options.OpenHelpPanel);
        Btn("Leaderboard", canvas, options.ShowLeadrBoard);
        var free = Btn("FreeCoins", canvas);
        // The listener is added after creation so WatchAD gets the button's own GameObject.
        free.onClick.AddListener(() => options.WatchAD(free.gameObject));
        Btn("Back", canvas, options.Back);

        options.resetPanel = Engine.Cover(Obj("ResetPanel", canvas, false));
        Label("ResetText", options.resetPanel.transform, "Reset all your progress?", "هل تريد مسح كل تقدمك؟");
        Btn("Ok", options.resetPanel.transform, options.DoReset);
        Btn("Cancel", options.resetPanel.transform, options.CloseResetPanel);

        options.RatePanel = Engine.Cover(Obj("RatePanel", canvas, false));
        Label("RateText", options.RatePanel.transform, "Enjoying the game? Rate us!", "هل أعجبتك اللعبة؟ قيّمنا!");
        Btn("CloseRate", options.RatePanel.transform, options.CloseRatePanel);

        options.helpPanel = Engine.Cover(Obj("HelpPanel", canvas, false));
        // Half the usual 600 width, for the longest help text.
        Label("HelpText", options.helpPanel.transform, "Answer the questions to earn coins; use the hints when you are stuck.",
            "أجب عن الأسئلة لتربح العملات واستخدم المساعدات عندما تحتار في الإجابة.", width: 300);
        Btn("CloseHelp", options.helpPanel.transform, options.CloseHelpPanel);
    }
}
