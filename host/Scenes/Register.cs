/*
 * Gives the engine every scene builder under its name, in build order, with Splash first.
 */
using UnityEngine;

static partial class Scenes
{
    /// <summary>The scenes in build order.</summary>
    public static void Register()
    {
        Engine.RegisterScene("Splash", Splash);
        // These names come from GameManager's constants, the same ones the game's scripts pass to
        // SceneManager.LoadScene, as MultiplayerLobbyUIManager does for the main menu.
        Engine.RegisterScene(GameManager.Scene_MainMenu, MainMenu);
        Engine.RegisterScene(GameManager.Scene_LevelSelection, LevelSelection);
        Engine.RegisterScene(GameManager.Scene_GamePlay, Gameplay);
        Engine.RegisterScene(GameManager.Scene_Options, Options);
        Engine.RegisterScene(GameManager.Scene_MultiplayerLobby, MultiplayerLobby);
        Engine.RegisterScene(GameManager.Scene_MultiplayerGameplay, MultiplayerGameplay);
        Engine.RegisterScene("AccessTokenMenu", AccessTokenMenu);
        Engine.RegisterScene("AppLinks", AppLinks);
    }
}
