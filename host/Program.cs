/*
 * Runs the game in a console. A background thread queues each input line. The main loop takes at
 * most one line per pass, turning "!Name" into a button click and any other text into this frame's
 * typed input. It then steps the engine by the real elapsed time and prints the screen text only
 * when it has changed. The loop ends once input closes and the queue is drained, and then it stops
 * the backend.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine host: builds the scene, runs the frames in real time, turns a typed line into key presses
/// and "!Name" into a click on the active button of that name, and prints the screen after each change.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // Online unless --offline is given; --no-play-games makes the Play Games sign-in fail.
        var online = Array.IndexOf(args, "--offline") < 0;
        PlayGamesPlatform.SignInFails = Array.IndexOf(args, "--no-play-games") >= 0;
        var backend = GameScene.Load(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "typing-game"), online);

        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lines.Add(line);
            }
            // Marks the end of input, so the main loop finishes once the remaining lines have been
            // taken.
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        Console.WriteLine("Type a word's letters and Enter to press them; !Name clicks a button; end of input quits.");
        var clock = Stopwatch.StartNew();
        var shown = string.Empty;
        while (!lines.IsCompleted)
        {
            if (lines.TryTake(out var line))
            {
                if (line.StartsWith("!"))
                {
                    Click(line.Substring(1).Trim());
                }
                else
                {
                    // The whole line becomes this frame's typed text; InputListener passes on only
                    // its letters.
                    Input.inputString = line;
                }
            }
            var seconds = (float)clock.Elapsed.TotalSeconds;
            clock.Restart();
            Engine.Step(seconds);
            var screen = ScreenText.Read();
            if (screen != shown)
            {
                Console.WriteLine(screen);
                shown = screen;
            }
            Thread.Sleep(20);
        }
        backend?.Stop();
    }

    private static void Click(string name)
    {
        var button = ScreenText.FindButton(name);
        if (button == null || !button.interactable)
        {
            Console.WriteLine(button == null ? "No button " + name + " on the screen." : name + " is not enabled.");
            return;
        }
        Engine.Run(() =>
        {
            try
            {
                button.onClick.Invoke();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError(e.GetBaseException());
            }
        });
    }
}
