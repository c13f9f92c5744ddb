using QualeMex.Assets.Scripts.Managers;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Shown after a lost connection; retries the database test and runs a one-shot callback on
/// success.
/// </summary>
public class NetworkInfoPanel : BasePanel
{
    #region Serialized Field (Fields)
    /// <summary>
    /// Button that player click to reconnect.
    /// </summary>
    public Button TryAgainButton;
    #endregion

    #region Private Field (Fields)
    /// <summary>
    /// Callback when the network recovered.
    /// </summary>
    public static UnityAction OnReconnected;
    #endregion

    #region Public Method (Methods)
    /// <summary>
    /// Opers this panel.
    /// </summary>
    /// <param name="onActivated"></param>
    public override void Activate(UnityAction onActivated = null)
    {
        // Reset button state.
        TryAgainButton.interactable = true;
        // Assumes the button's first child carries the label Text.
        TryAgainButton.transform.GetChild(0).GetComponent<Text>().text = "Try Again";

        base.Activate(onActivated);
    }

    /// <summary>
    /// Close the info panel if success or show network info again if not success.
    /// </summary>
    public void TryAgain()
    {
        // Disable button.
        TryAgainButton.transform.GetChild(0).GetComponent<Text>().text = "Please Wait...";
        // Disabled until the connection test answers, so only one test runs at a time.
        TryAgainButton.interactable = false;

        // Check network again.
        Singleton<DatabaseManager>.Instance.TestConnection(delegate (bool value)
        {
            // Check network connection again.
            if (value)
            {
                // Deactivation starts before the callback, which then runs.
                Deactivate();

                // Refresh login state.
                if (OnReconnected != null)
                {
                    // The callback is cleared before it runs, so every reconnect needs a new
                    // subscription, which the callback itself may make.
                    var onReconnected = OnReconnected;
                    OnReconnected = null;
                    onReconnected();
                }
            }
            else
            {
                // Enable button.
                TryAgainButton.interactable = true;
                // On failure the label is restored so the player can retry.
                TryAgainButton.transform.GetChild(0).GetComponent<Text>().text = "Try Again";
            }
        });
    }
    #endregion
}
