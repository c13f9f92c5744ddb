/*
 * Fades every Graphic on this object by changing alpha in 0.1 steps every 0.05 seconds. Activate
 * fades from opaque to clear, runs its callback and then hides the object. Deactivate shows the
 * object and fades from clear to opaque. Only one fade runs at a time: starting a new one stops
 * the one in progress.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class FaderPanel : BasePanel
{
    private Coroutine _panelCoroutine;

    public override void Activate(UnityAction onActivated = null)
    {
        base.Activate();
        this.StartCoroutine(false, () =>
        {
            if(onActivated != null)
                onActivated();
            // The object is hidden only after the callback has run.
            gameObject.SetActive(false);
        });
    }

    public override void Deactivate(UnityAction onDeactivated = null)
    {
        // The object must be active first, because Unity cannot start a coroutine on an inactive
        // object.
        gameObject.SetActive(true);
        this.StartCoroutine(true, onDeactivated);
    }

    private void StartCoroutine(bool value, UnityAction onCompleted)
    {
        // Stopping the running fade keeps two coroutines from writing alpha at once.
        if(_panelCoroutine != null)
            StopCoroutine(_panelCoroutine);
        _panelCoroutine = StartCoroutine(FadeEnumerator(value, onCompleted));
    }

    private IEnumerator FadeEnumerator(bool value, UnityAction onCompleted)
    {
        float targetAlpha = value ? 1 : 0;
        float currentAlpha = value ? 0 : 1;
        SetAlpha(currentAlpha);
        bool fading = true;
        // The target test runs before each step, so one more step and alpha write follow the last
        // test that still finds alpha short of the target.
        while(fading)
        {
            if(value)
                fading = currentAlpha < targetAlpha;
            else
            {
                fading = currentAlpha > targetAlpha;
            }
            yield return new WaitForSeconds(0.05f);
            currentAlpha += value ? 0.1f : -0.1f;
            SetAlpha(currentAlpha);
        }
        if(onCompleted != null)
            onCompleted();
    }

    private void SetAlpha(float alpha)
    {
        foreach(var c in GetComponents<Graphic>())
        {
            var color = c.color;
            color.a = alpha;
            c.color = color;
        }
    }
}
