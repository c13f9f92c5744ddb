using Assets.Scripts.Enums;
using QualeMex.Assets.Scripts.Managers;
using UnityEngine;

/// <summary>
/// The one T of the scene, found there when not yet set. Debug and Error log to the console and to the
/// debugger panel.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }
            return _instance;
        }
    }

    protected virtual void Awake()
    {
        _instance = this as T;
    }

    public void Debug(object message)
    {
        Log(message, DebugTypeEnum.Info);
    }

    public void Error(object message)
    {
        Log(message, DebugTypeEnum.Error);
    }

    private void Log(object message, DebugTypeEnum type)
    {
        var text = message == null ? "Null" : message.ToString();
        if (type == DebugTypeEnum.Error)
        {
            UnityEngine.Debug.LogError(text);
        }
        else
        {
            UnityEngine.Debug.Log(text);
        }

        var debuggerPanel = GuiManager.GetPanel<DebuggerPanel>();
        if (debuggerPanel != null)
        {
            debuggerPanel.Debug(text, type);
        }
    }
}
