using QualeMex.Assets.Scripts.Managers;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Loading screen whose deactivation waits for its finish animation before completing.
/// </summary>
public class LoadingPanel : BasePanel
{
    #region Serialized Field (Fields)
    /// <summary>
    /// Loading UI bar slider value setter.
    /// </summary>
    public Slider LoadingBarSlider;

    /// <summary>
    /// Animator for loading start and finish transition.
    /// </summary>
    public Animator Animator;
    #endregion

    #region Private Field (Fields)
    /// <summary>
    /// If need, we need a callback from this panel.
    /// </summary>
    private UnityAction _onDeactivated;
    #endregion

    #region Public Method (Methods)
    /// <summary>
    /// Activate this panel by animating it.
    /// </summary>
    public override void Activate(UnityAction onActivated = null)
    {
        // Be sure.
        Animator.SetTrigger("OnLoading");

        // Reset loading value to 0.
        SetValue(0);

        // Show banner.
        RewardManager.Instance.ShowBanner();

        // Block interaction while doing initialization.
        base.Activate(onActivated);
    }

    /// <summary>
    /// Deactivate this panel after the finish animation has run.
    /// </summary>
    public override void Deactivate(UnityAction onDeactivated = null)
    {
        // Hide banner.
        RewardManager.Instance.CloseBanner();

        // Cache callback.
        _onDeactivated = onDeactivated;

        // Run animation.
        Animator.SetTrigger("OnFinished");
    }

    /// <summary>
    /// Loading bar value setter.
    /// Called by GameManager when begin to load the game.
    /// </summary>
    /// <param name="value"></param>
    public static void SetValue(float value)
    {
        // Cache.
        LoadingPanel panel = GuiManager.GetPanel<LoadingPanel>();

        // Set value.
        panel.LoadingBarSlider.value = value;
    }
    #endregion

    #region Animation Event Method (Methods)
    /// <summary>
    /// Animation event.
    /// Animator call this method when animation is finished.
    /// </summary>
    public void OnLoadingAnimationFInished()
    {
        // Finally.
        base.Deactivate(_onDeactivated);
    }
    #endregion
}
