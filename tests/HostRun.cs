using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Starts the built host in its own process with typed commands and its own PlayerPrefs file, and returns what it printed.</summary>
static class HostRun
{
    public static string NewPrefs(string json = null)
    {
        var path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
        if (json != null) File.WriteAllText(path, json);
        return path;
    }

    /// <summary>Plays the commands (one a line); English unless the prefs file says otherwise.</summary>
    public static string Play(string commands, string prefsPath = null, params (string, string)[] env) { return Start("", commands, prefsPath, env); }

    /// <summary>Plays the commands from the scene named (the first scene when empty), as `dotnet run --project host -- SCENE`.</summary>
    public static string Start(string scene, string commands, string prefsPath = null, params (string, string)[] env)
    {
        var info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "host.dll") + "\" " + scene)
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        info.Environment["PLAYERPREFS_PATH"] = prefsPath ?? NewPrefs("{\"Language\":1,\"FirstTime\":1}");
        info.Environment["http_proxy"] = "http://127.0.0.1:9";
        foreach (var (key, value) in env) info.Environment[key] = value;
        using var p = Process.Start(info);
        var error = p.StandardError.ReadToEndAsync();
        p.StandardInput.Write(commands.Replace("\r", "") + "\nquit\n");
        p.StandardInput.Close();
        var output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return output + error.Result;
    }

    /// <summary>The screen printed after the last command.</summary>
    public static string LastScreen(string output)
    {
        return output.Substring(output.LastIndexOf("== "));
    }
}

/// <summary>The game started in this process up to the main menu, for tests whose own calls act for the other side. Runs alone, after the other in-process tests.</summary>
[CollectionDefinition("In-process scenes", DisableParallelization = true)]
public class InProcessScenes
{
    internal static readonly Lazy<bool> MainMenu = new Lazy<bool>(() =>
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", HostRun.NewPrefs());
        foreach (var (key, value) in new[] { ("Language", 1), ("FirstTime", 1), ("Coins", 0), ("noads", 0), ("MusicOn", 0) }) PlayerPrefs.SetInt(key, value);
        // Other in-process tests may have made a GameManager already.
        typeof(GameManager).GetField("isCreated", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        Assembly.Load("host").GetType("Scenes").GetMethod("Register").Invoke(null, null);
        Engine.LoadScene("Splash");
        PlayerPrefs.SetInt("Firsto", 1); // after the load: a GameManager it destroys resets it, and 0 would ask google.com
        for (int i = 0; i < 300 && SceneManager.GetActiveScene().name != "MainMenu"; i++) Engine.Frame();
        for (int i = 0; i < 30; i++) Engine.Frame();
        return true;
    });
}
