/*
 * Shows and hides panels; every panel except FaderPanel routes its change through the FaderPanel,
 * and Current records the panel most recently activated.
 */
using QualeMex.Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.Events;

public class BasePanel : MonoBehaviour {
    public static BasePanel Current;
    
    public virtual void Initialize() {
        gameObject.SetActive(false);
    }

    public virtual void SetActive(bool value) {
        gameObject.SetActive(value);
    }

    public virtual void Activate(UnityAction onActivated = null) {
        gameObject.SetActive(true);
        // The fader takes the else branch, so it never calls itself.
        if (GetType() != typeof(FaderPanel))
        {
            Current = this;
            GuiManager.GetPanel<FaderPanel>().Activate(onActivated);
        }
        else
        {
            onActivated?.Invoke();
        }
    }

    public virtual void Deactivate(UnityAction onDeactivated = null) {
        if (GetType() != typeof(FaderPanel))
        {
            // This panel stays visible until the fader's Deactivate runs the callback, which then
            // hides it and calls onDeactivated.
            GuiManager.GetPanel<FaderPanel>().Deactivate(() =>
                {
                    gameObject.SetActive(false);
                    onDeactivated?.Invoke();
                }
            );
        }
        else
        {
            onDeactivated?.Invoke();
            gameObject.SetActive(false);
        }
    }
}
