using System;

static partial class Scenes
{
    /// <summary>The Facebook example menus are internal to the game's assembly, so they are added by name.</summary>
    static void AccessTokenMenu()
    {
        Obj("AccessTokenMenu").AddComponent(Type.GetType("Facebook.Unity.Example.AccessTokenMenu, Game"));
    }

    static void AppLinks()
    {
        Obj("AppLinks").AddComponent(Type.GetType("Facebook.Unity.Example.AppLinks, Game"));
    }
}
