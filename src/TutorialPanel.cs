using QualeMex.Assets.Scripts.Utilities;
using UnityEngine;
using UnityEngine.UI;


using QualeMex.Assets.Scripts.Managers;

/// <summary>
/// Tutorial dialogue panel: shows the speaker's name, icon and line, and advances the scenario on
/// click.
/// </summary>
public class TutorialPanel : BasePanel
{
    #region Serialized Field (Fields)
    /// <summary>
    /// Image on Tutorial panel that sets on runtime by event.
    /// </summary>
    public Image IconImage;

    /// <summary>
    /// When on speak event, this text will be changed.
    /// </summary>
    public Text ChatText;

    /// <summary>
    /// Speaker name that will be changed automatically by event.
    /// </summary>
    public Text NameText;
    #endregion

    #region Public Method (Methods)
    /// <summary>
    /// Set Speaker icon, name and text on Avatar speaks.
    /// </summary>
    /// <param name="avatarName"></param>
    /// <param name="message"></param>
    /// <param name="icon"></param>
    public void SetText(string avatarName, string message, Sprite icon)
    {
        // Set Avatar name.
        NameText.text = avatarName;

        // Set message text.
        ChatText.text = message;

        // Set icon.
        IconImage.sprite = icon;
    }

    /// <summary>
    /// Go to next scene.
    /// OnClick Event Button.
    /// </summary>
    public void Next()
    {
        // Stop delegating event.
        if (TutorialManager.Instance.CurrentScenarioData.CurrentScenarioAction.EventName != EventEnum.EnableTrigger)
        {
            // Clicks only advance the scenario while the current action is an EnableTrigger event;
            // otherwise they are ignored.
            return;
        }

        // Begin delegating event.
        TutorialManager.Instance.ContinueTutorial();
    }
    #endregion
}
