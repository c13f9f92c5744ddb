using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Firebase;
using QualeMex.Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's scene, loaded fresh for one test after the statics of the game and the stand-ins go back
/// to their initial values (as Unity's domain reload does), and stepped in simulated time.
/// </summary>
public sealed unsafe class GameRun : IDisposable
{
    public const float Frame = 0.02f;
    private LocalBackend _backend;
    private string _dataPath;
    private bool _ownsDataPath;

    public GameRun(bool online = false, Action beforeLoad = null, string dataPath = null)
    {
        ResetStatics();
        _ownsDataPath = dataPath == null;
        _dataPath = dataPath ?? NewDataPath();
        _backend = GameScene.Load(_dataPath, online, () =>
        {
            UnityEngine.Random.InitState(1);
            beforeLoad?.Invoke();
        });
    }

    public static string NewDataPath()
    {
        return Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    }

    /// <summary>
    /// Steps frames until the condition holds; false when it does not within the simulated seconds.
    /// Online, each frame also gives the local backend a moment of real time.
    /// </summary>
    public bool Until(Func<bool> condition, float seconds = 30f)
    {
        for (var time = 0f; time < seconds; time += Frame)
        {
            if (condition())
            {
                return true;
            }
            Engine.Step(Frame);
            if (_backend != null)
            {
                Thread.Sleep(1);
            }
        }
        return condition();
    }

    public void Wait(float seconds)
    {
        Until(() => false, seconds);
    }

    public void StartMenu()
    {
        if (!Until(() => Panel<MainMenuPanel>().gameObject.activeSelf && !Panel<FaderPanel>().gameObject.activeSelf))
        {
            throw new TimeoutException("The main menu did not show.");
        }
    }

    public static T Panel<T>() where T : BasePanel
    {
        return GuiManager.GetPanel<T>();
    }

    public void Click(string name)
    {
        var button = ScreenText.FindButton(name);
        if (button == null || !button.interactable)
        {
            throw new InvalidOperationException("No enabled button " + name);
        }
        Engine.Run(button.onClick.Invoke);
    }

    public void Type(string text)
    {
        Input.inputString = text;
        Engine.Step(Frame);
    }

    public static void Run(Action action)
    {
        Engine.Run(action);
    }

    /// <summary>
    /// The lines on the debugger panel, oldest first.
    /// </summary>
    public static List<Text> DebuggerLines()
    {
        var lines = Panel<DebuggerPanel>().DebuggerContentParent;
        return Enumerable.Range(0, lines.childCount).Select(i => lines.GetChild(i).GetComponentInChildren<Text>()).ToList();
    }

    /// <summary>
    /// What the action, run on the main thread, prints to the console.
    /// </summary>
    public static string Printed(Action action)
    {
        var console = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        try
        {
            Run(action);
        }
        finally
        {
            Console.SetOut(console);
        }
        return writer.ToString();
    }

    public void Dispose()
    {
        _backend?.Stop();
        if (_ownsDataPath && Directory.Exists(_dataPath))
        {
            Directory.Delete(_dataPath, true);
        }
    }

    /// <summary>
    /// Clears every static field, then runs each type initializer's code again.
    /// </summary>
    private static void ResetStatics()
    {
        var assemblies = new[] { typeof(GameManager).Assembly, typeof(UnityEngine.Object).Assembly };
        var types = assemblies.SelectMany(assembly => assembly.GetTypes()).Where(type => !type.ContainsGenericParameters).ToList();
        foreach (var type in types.ToArray())
        {
            for (var baseType = type.BaseType; baseType != null; baseType = baseType.BaseType)
            {
                if (baseType.IsConstructedGenericType && !types.Contains(baseType))
                {
                    types.Add(baseType);
                }
            }
        }
        foreach (var type in types)
        {
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!field.IsLiteral && !field.IsInitOnly)
                {
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                }
            }
            if (type.TypeInitializer != null)
            {
                ((delegate*<void>)type.TypeInitializer.MethodHandle.GetFunctionPointer())();
            }
        }
    }
}
