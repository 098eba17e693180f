/*
 * Stands in for the engine at the console: Main registers the scenes, loads the one named by the
 * first argument or Splash, plays one second and prints the screen, then reads commands until end
 * of input or quit.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>Plays the engine's part: registers the scenes in build order, runs the player loop and takes typed taps.</summary>
static class Program
{
    static void Main(string[] args)
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        Scenes.Register();
        Engine.LoadScene(args.Length > 0 ? args[0] : "Splash");
        Run(1);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            line = line.Trim();
            if (line == "") continue;
            Console.WriteLine("> " + line);
            // For "tap Answer2 #3" group 1 is Answer2 and group 2 is 3; without #N the first
            // match, 1, is tapped.
            var tap = Regex.Match(line, @"^tap (.+?)(?: #(\d+))?$");
            var wait = Regex.Match(line, @"^wait ([\d.]+)$");
            if (tap.Success)
            {
                if (!Engine.Tap(tap.Groups[1].Value, tap.Groups[2].Success ? int.Parse(tap.Groups[2].Value) : 1))
                {
                    Console.WriteLine("no '" + tap.Groups[1].Value + "' to tap on screen");
                    continue;
                }
                Run(1);
            }
            else if (wait.Success) Run(float.Parse(wait.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture) + 1);
            else Console.WriteLine("commands: tap NAME [#N], wait SECONDS, quit");
        }
        Engine.Quit();
    }

    static void Run(float seconds)
    {
        // Runs 30 frames per second of game time: "wait 2" asks for 3 seconds, so 90 frames run.
        for (int i = 0; i < Math.Round(seconds * 30); i++) Engine.Frame();
        Console.Write(Engine.Screen());
    }
}
