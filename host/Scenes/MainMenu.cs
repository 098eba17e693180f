/*
 * Builds the main menu around MainMenuUIManager, MainMenuHelp and MainMenuOptions, with each
 * button calling one of their methods; ShopPanel also supplies the shop to the level and gameplay
 * screens.
 */
using UnityEngine;
using UnityEngine.UI;

static partial class Scenes
{
    static void MainMenu()
    {
        var canvas = Obj("Canvas").transform;
        var coins = Label("Coins", canvas);
        coins.gameObject.tag = "coin";
        Obj("CoinIcon", canvas).AddComponent<Rotate>();
        var welcome = Label("Welcome", canvas);
        // fbNameShit declares its own name field that takes a Text, so the FBName label is stored
        // there.
        welcome.gameObject.AddComponent<fbNameShit>().name = Label("FBName", canvas);

        var menu = Obj("Menu", canvas).AddComponent<MainMenuUIManager>();
        Set(menu, "_coinsTxt", coins);
        var help = Obj("Help", canvas).AddComponent<MainMenuHelp>();
        Set(help, "_coinsTxt", coins);

        // Tween delays rise by 0.1 s per button: Play 0, Multiplayer 0.1, Options 0.2, Shop 0.3.
        float delay = 0;
        foreach (var b in new[] { Btn("Play", canvas, menu.StartSinglePlayer), Btn("Multiplayer", canvas, menu.StartMuliplayer), Btn("Options", canvas, menu.Options), Btn("Shop", canvas, menu.ToSHop) })
        {
            b.gameObject.AddComponent<ButtonsTween>().delay = delay;
            delay += 0.1f;
        }
        Btn("Help", canvas, help.OpenHelpPanel);
        var free = Btn("FreeCoins", canvas);
        // The listener is added after creation so the lambda can pass the button's own GameObject
        // to ShowAD.
        free.onClick.AddListener(() => help.ShowAD(free.gameObject));

        var music = Obj("MusicButtons", canvas).AddComponent<MainMenuOptions>();
        music.sprites = new[] { Picture("music_on"), Picture("music_off") };
        music.musicOn = Btn("MusicOn", canvas, music.MusicOn);
        music.musicOff = Btn("MusicOff", canvas, music.MusicOff);
        Btn("Music", canvas, music.OneButtonMusic);

        help.helpPanel = Engine.Cover(Obj("HelpPanel", canvas, false));
        Label("HelpText", help.helpPanel.transform, "Answer the questions to earn coins.", "أجب عن الأسئلة لتربح العملات.").gameObject.AddComponent<ArabicFixShit>();
        Btn("CloseHelp", help.helpPanel.transform, help.CloseHelpPanel);
        menu.shop = ShopPanel(canvas);
    }

    /// <summary>The inactive shop panel: a Buy button for each ShopItems product, Restore, WatchAD and Close.</summary>
    static GameObject ShopPanel(Transform canvas)
    {
        var panel = Engine.Cover(Obj("ShopPanel", canvas, false));
        var shop = panel.AddComponent<Shop>();
        // Six buttons, one per ShopItems value from 0 to 5 and named from the enum; item is copied
        // so each lambda keeps its own index.
        for (int i = 0; i < 6; i++)
        {
            int item = i;
            Btn("Buy " + (ShopItems)i, panel.transform, () => shop.Buy(item));
        }
        // The lookup runs at tap time; it finds the object tagged Manager that Splash creates,
        // then its Purchaser.
        Btn("Restore", panel.transform, () => GameObject.FindGameObjectWithTag("Manager").GetComponent<Purchaser>().RestorePurchases());
        Btn("WatchAD", panel.transform, shop.WatchAD);
        Btn("Close", panel.transform, shop.Close);
        return panel;
    }
}
