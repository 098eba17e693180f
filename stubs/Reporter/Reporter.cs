// Stand-in for the Reporter logs viewer asset: keeps what Debug logs and shows the last lines on demand.
using System.Collections.Generic;
using UnityEngine;

public class Reporter : MonoBehaviour
{
    const int Shown = 10;
    readonly List<string> logs = new List<string>();
    bool show;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        Application.logMessageReceived += Keep;
    }

    void OnDestroy()
    {
        Application.logMessageReceived -= Keep;
    }

    void Keep(string condition, string stackTrace, LogType type)
    {
        logs.Add(condition);
    }

    /// <summary>Draws the Logs button; while it is on, the last lines of the log.</summary>
    public void OnGUIDraw()
    {
        if (GUILayout.Button("Logs"))
            show = !show;
        if (show)
            GUILayout.Label(string.Join("\n", logs.GetRange(System.Math.Max(0, logs.Count - Shown), System.Math.Min(Shown, logs.Count))));
    }
}
