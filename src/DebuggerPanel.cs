/*
 * Shows on-screen log entries: each call makes the panel visible, clones a template entry under a
 * parent, writes the message into it and colors it by severity.
 */
using System;
using Assets.Scripts.Enums;
using UnityEngine;
using UnityEngine.UI;

public class DebuggerPanel : BasePanel
{
    public Transform DebuggerContentParent;
    public Transform Debugger;

    public void Debug(string message, DebugTypeEnum type)
    {
        gameObject.SetActive(true);
        Transform debugger = Instantiate(Debugger, DebuggerContentParent);
        RectTransform rectTransform = debugger.GetComponent<RectTransform>();
        Text text = rectTransform.GetComponentInChildren<Text>();
        text.text = message;
        var sizeDelta = rectTransform.sizeDelta;
        // The entry's height is set to the text's preferred height, so a multi-line message gets a
        // taller entry.
        sizeDelta.y = text.preferredHeight;
        rectTransform.sizeDelta = sizeDelta;

        switch (type)
        {
            // Info keeps the template's text color.
            case DebugTypeEnum.Info:
                break;
            case DebugTypeEnum.Warning:
                text.color = Color.yellow;
                break;
            case DebugTypeEnum.Error:
                text.color = Color.red;
                break;
            default:
                // An unknown value throws only after the entry has already been created and
                // filled.
                throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }
    }
}
