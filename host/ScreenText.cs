/*
 * Turns the live UI into text for the console. Read walks the active panels under Panel Parent. It
 * prints the debugger's last three lines directly and hands every other panel to Describe, which
 * recurses through active children. FindButton looks up the buttons that the printed [!Caption]
 * entries name.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the screen shows, as text: the active panels with their labels, sliders, buttons and shown
/// images, the falling words (typed letters in lower case, height above the lose line in tenths), and
/// the debugger's last lines.
/// </summary>
public static class ScreenText
{
    public static string Read()
    {
        var text = new StringBuilder();
        var panels = GameObject.Find("Panel Parent").transform;
        for (var i = 0; i < panels.childCount; i++)
        {
            var panel = panels.GetChild(i);
            // The fader is skipped whether or not it is shown.
            if (!panel.gameObject.activeInHierarchy || panel.GetComponent<FaderPanel>() != null)
            {
                continue;
            }
            // Copies made from prefabs carry "(Clone)", which is dropped from the heading.
            text.AppendLine("== " + panel.name.Replace("(Clone)", string.Empty) + " ==");
            if (panel.GetComponent<DebuggerPanel>() is DebuggerPanel debugger)
            {
                var lines = debugger.DebuggerContentParent;
                for (var l = Math.Max(0, lines.childCount - 3); l < lines.childCount; l++)
                {
                    text.AppendLine("  " + Line(lines.GetChild(l).GetComponentInChildren<Text>()));
                }
                continue;
            }
            Describe(panel, text);
        }
        return text.ToString();
    }

    private static void Describe(Transform parent, StringBuilder text)
    {
        for (var i = 0; i < parent.childCount; i++)
        {
            var child = parent.GetChild(i);
            if (!child.gameObject.activeInHierarchy)
            {
                continue;
            }
            if (child.GetComponent<Word>() is Word word)
            {
                var letters = string.Concat(word.Letters.Select(letter => letter.LetterText.color.Equals(Color.yellow) ? letter.LetterText.text.ToLower() : letter.LetterText.text));
                var loseLine = InGamePanel.Instance.LoseLine.position.y;
                // Tenths of the way from the lose line up to the word's parent. With the line at y
                // 200 and the parent at 1180, a word at 690 gives 490/980, printed as 5/10; the
                // int cast truncates 9.9 to 9.
                var height = (int)(10 * (word.transform.position.y - loseLine) / (word.transform.parent.position.y - loseLine));
                text.AppendLine("  word " + letters + " " + height + "/10");
                continue;
            }
            if (child.GetComponent<Button>() is Button button)
            {
                // A button ends its branch, so its own Label child is not printed again.
                text.AppendLine("  [!" + Caption(button) + "]" + (button.interactable ? string.Empty : " (off)"));
                continue;
            }
            // Text, slider and image are each checked on their own, and then the children are
            // described as well.
            if (child.GetComponent<Text>() is Text label && !string.IsNullOrEmpty(label.text))
            {
                text.AppendLine("  " + child.name + ": " + Line(label));
            }
            if (child.GetComponent<Slider>() is Slider slider)
            {
                text.AppendLine("  " + child.name + ": " + slider.value + "/" + slider.maxValue);
            }
            if (child.GetComponent<Image>() is Image image && image.color.a > 0f)
            {
                text.AppendLine("  (" + child.name.Replace("(Clone)", string.Empty) + ")");
            }
            Describe(child, text);
        }
    }

    private static string Line(Text label)
    {
        return label.text + (label.color.Equals(Color.red) ? " (red)" : string.Empty);
    }

    /// <summary>
    /// The button's label (the Text inside it), or its name when it shows none.
    /// </summary>
    private static string Caption(Button button)
    {
        var label = button.GetComponentInChildren<Text>()?.text;
        return string.IsNullOrEmpty(label) ? button.name : label;
    }

    /// <summary>
    /// The active button named so, or labelled so.
    /// </summary>
    public static Button FindButton(string name)
    {
        // Returns the first match in scene order. A caption match counts the same as a name match,
        // and inactive buttons are ignored.
        return Scene.Objects.Select(gameObject => gameObject.GetComponent<Button>())
            .FirstOrDefault(button => button != null && button.gameObject.activeInHierarchy
                                      && (button.name == name || Caption(button) == name));
    }
}
