/*
 * Builds the first scene's objects: the fader, and the Manager object tagged Manager that holds
 * GameManager and the services other screens look up. It also builds the Music object tagged
 * Music, with its theme and interstitial ads, and the reporter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

static partial class Scenes
{
    static void Splash()
    {
        Set(Obj("Fader").AddComponent<ScreenFader>(), "FadeImg", Img("FadeImg", null));

        var manager = Obj("Manager");
        manager.tag = "Manager";
        var gm = manager.AddComponent<GameManager>();
        gm.araFont = new Font("Arabic");
        gm.engFont = new Font("English");
        var categories = new List<CategoryData>();
        // The categories load from Resources/Categories in the same order as the level selection's
        // cards.
        foreach (var name in new[] { "Euro2016", "UAE", "Saudi", "Legends", "Copa" })
            categories.Add((CategoryData)Resources.Load("Categories/" + name, typeof(CategoryData)));
        Set(gm, "_questionCategories", categories);
        manager.AddComponent<TxtParser>();
        manager.AddComponent<TextureDownloader>();
        manager.AddComponent<Purchaser>();
        manager.AddComponent<GSManager>();

        var music = Obj("Music");
        music.tag = "Music";
        // 44100 × 60 samples at 44100 Hz make a one-minute stereo clip.
        music.AddComponent<MusicManager>().audios = new[] { AudioClip.Create("theme", 44100 * 60, 2, 44100, false) };
        music.AddComponent<AudioSource>();
        music.AddComponent<GoogleMobileAdsDemoScript>();

        var reporter = Obj("Reporter");
        reporter.AddComponent<Reporter>();
        reporter.AddComponent<ReporterGUI>();
    }
}
