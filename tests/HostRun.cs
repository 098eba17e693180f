using System;
using System.Diagnostics;
using System.IO;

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
