/*
 * Builds the category and question-list screen for LevelSelectionUIManager. Five category cards
 * are made from one table, and each one taps ToLevelSelection with its own card. A question card
 * built outside the canvas goes to Engine.Prefab as the manager's template. The purchase, coin and
 * reset popups start inactive, and the shop is moved last among the canvas's children so it draws
 * over them.
 */
using UnityEngine;
using UnityEngine.UI;

static partial class Scenes
{
    static void LevelSelection()
    {
        var canvas = Obj("Canvas").transform;
        var coins = Label("Coins", canvas);
        coins.gameObject.tag = "coin";
        var ui = Obj("LevelSelection", canvas).AddComponent<LevelSelectionUIManager>();
        Set(ui, "_coinsTxt", coins);
        Set(ui, "_title", Label("Title", canvas));

        var categories = Obj("Categories", canvas);
        Set(ui, "_categoriesPanel", categories);
        // Each entry holds a category and its English and Arabic names; objects are named from the
        // enum, so Euro2016 gives the button Euro2016 and the label Euro2016Name.
        foreach (var (category, english, arabic) in new[] { (QuestionCategory.Euro2016, "Euro 2016", "اوربا 2016"), (QuestionCategory.UAE, "UAE League", "الدوري الاماراتي"),
            (QuestionCategory.Saudi, "Saudi League", "الدوري السعودي"), (QuestionCategory.Legends, "Legends", "الأبطال"), (QuestionCategory.Copa, "Coppa America", "كوبا أمريكا") })
        {
            var button = Btn(category.ToString(), categories.transform);
            var card = button.gameObject.AddComponent<CategoryUICard>();
            card.Category = category;
            // Only Legends and Copa start locked; the open flag shows either the progress bar or
            // the Locked label, never both.
            card.isOpened = category != QuestionCategory.Legends && category != QuestionCategory.Copa;
            button.onClick.AddListener(() => ui.ToLevelSelection(card));
            Label(category + "Name", card.transform, english, arabic);
            var progress = Obj(category + "Bar", card.transform, card.isOpened).AddComponent<Slider>();
            Set(card, "_progressBar", progress);
            Set(card, "_progressBarTxt", Label(category + "Progress", progress.transform, "0%"));
            Set(card, "_solved", Label(category + "Solved", card.transform, "Solved", "تم الحل", false).gameObject);
            Set(card, "_lock", Label(category + "Locked", card.transform, "Locked", "مقفل", !card.isOpened).gameObject);
        }

        var view = Obj("QuestionsView", canvas, false);
        Set(ui, "_questionsPanel", (RectTransform)Obj("Questions", view.transform).transform);
        // A null parent keeps the template out of the canvas; what Engine.Prefab returns is the
        // manager's card prefab.
        var cardButton = Btn("QuestionCard", null);
        var questionCard = cardButton.gameObject.AddComponent<QuestionUICard>();
        Set(questionCard, "_questionButton", cardButton);
        Set(questionCard, "_questionLabel", Label("Number", cardButton.transform));
        // The solved and lock icons start hidden, each with its own caption.
        var solved = Img("SolvedIcon", cardButton.transform, false);
        Label("Solved", solved.transform, "solved", "محلول");
        Set(questionCard, "_solvedImage", solved);
        var locked = Img("LockIcon", cardButton.transform, false);
        Label("Locked", locked.transform, "locked", "مقفل");
        Set(questionCard, "_lockedImage", locked);
        Set(ui, "_questionUICardPrefab", Engine.Prefab(questionCard));

        Btn("Back", canvas, ui.ToMainMenu);
        var shop = ShopPanel(canvas);
        var purchase = Engine.Cover(Obj("PurchasePopup", canvas, false)).AddComponent<PurchasePopup>();
        Set(purchase, "_title", Label("PurchaseTitle", purchase.transform).GetComponent<UIArabic>());
        Set(purchase, "_message", Label("PurchaseMessage", purchase.transform).GetComponent<UIArabic>());
        // Yes gets no listener here; Close calls RemoveAllListeners on the popup and then hides
        // it.
        Set(purchase, "_yesButton", Btn("Yes", purchase.transform));
        Btn("Close", purchase.transform, () => { purchase.RemoveAllListeners(); purchase.gameObject.SetActive(false); });
        Set(ui, "_purchasePopUp", purchase);
        Set(ui, "_insufficientCoinsPanel", BuyCoinsPanel(canvas, "BuyCoins", coins, shop, true));
        // This second coin panel has no FreeCoinsAd button, because withAd is false.
        Set(ui, "_insufficientCoinsPanelWithoutAds", BuyCoinsPanel(canvas, "BuyCoinsNoAds", coins, shop, false));

        var reset = Engine.Cover(Obj("ResetPopup", canvas, false)).AddComponent<ResetPopup>();
        Label("ResetMessage", reset.transform, "Category completed. Start it again?", "اكتملت الأسئلة. هل تريد البدء من جديد؟");
        // Ok gets no listener here, while Cancel only hides the popup.
        Set(reset, "_okBtn", Btn("Ok", reset.transform));
        Btn("Cancel", reset.transform, () => reset.gameObject.SetActive(false));
        Set(ui, "_ResetCategoryPopup", reset);
        shop.transform.SetAsLastSibling();
    }

    /// <summary>An inactive BuyCoinspanel: its message, FreeCoinsAd (its own rewarded ad, or onAd) when withAd, ToShop and Close.</summary>
    static BuyCoinspanel BuyCoinsPanel(Transform canvas, string name, Text coins, GameObject shop, bool withAd, UnityEngine.Events.UnityAction onAd = null)
    {
        // The panel's coin label and shop are public fields, so they are set directly rather than
        // through Set.
        var panel = Engine.Cover(Obj(name, canvas, false)).AddComponent<BuyCoinspanel>();
        panel._coinsTxt = coins;
        panel.shop = shop;
        Label(name + "Message", panel.transform, "Not enough coins", "لا توجد عملات كافية");
        // With withAd and no onAd, the button calls the panel's own ShowRewardedAd; Gameplay's
        // OutOfCoins panel passes a lambda, so tapping it there calls the manager's
        // ShowRewardedAd(-2).
        if (withAd) Btn("FreeCoinsAd", panel.transform, onAd ?? panel.ShowRewardedAd);
        Btn("ToShop", panel.transform, panel.ToSHop);
        Btn("Close", panel.transform, panel.Close);
        return panel;
    }
}
