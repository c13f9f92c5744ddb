/*
 * Runs two timed visual effects on the in-game panel, each in its own coroutine: a short laser
 * flash, and a shake of the ship panel with a fading error tint. Each public trigger first stops
 * that effect's running coroutine and then starts a new one. Calling a trigger again therefore
 * restarts the effect rather than stacking a second copy.
 */
using System.Collections;
using QualeMex.Assets.Scripts.Utilities;
using UnityEngine;
using UnityEngine.UI;

public class EffectManager : Manager<EffectManager>
{
    /// <summary>
    /// Static handles to the running effect coroutines, kept so that the next trigger can stop the
    /// previous run before starting another.
    /// </summary>
    static Coroutine _effectCoroutine, _laserEffectCoroutine;
    float _counter;

    public override void Initialize()
    {
        
        base.Initialize();
    }

    public void LaserEffect()
    {
        if (_laserEffectCoroutine != null) StopCoroutine(_laserEffectCoroutine);
        _laserEffectCoroutine = StartCoroutine(LaserEffectEnumerator());
    }

    IEnumerator LaserEffectEnumerator()
    {
        InGamePanel.Instance.ShipLaser.gameObject.SetActive(true);
        
        var time = 0.25f;
        var counter = 0f;

        // Waits in 0.01 s steps until the counter passes 0.25, so the laser stays on for about a
        // quarter second. Each wait ends on a frame boundary, so the real time can run somewhat
        // longer.
        while(counter <= time)
        {
            yield return new WaitForSeconds(0.01f);

            counter += 0.01f;
        }
        
        InGamePanel.Instance.ShipLaser.gameObject.SetActive(false);
        
    }

    [ContextMenu("Shake")]
    public void ShakeCamera()
    {
        if (_effectCoroutine != null) Instance.StopCoroutine(_effectCoroutine);
        _effectCoroutine = Instance.StartCoroutine(Instance.ShakeCameraEnumerator());
    }
    
    IEnumerator ShakeCameraEnumerator()
    {
        var time = 0.5f;
        _counter = 0;

        var panel = InGamePanel.Instance.ShipPanelTransform;
        var errorPanelImage = InGamePanel.Instance.ErrorPanelImage;
        Vector2 newPosition = new Vector2();
        var color = errorPanelImage.color;
        // The tint starts at alpha 0.25 and loses 0.05 on each 0.1 s step of the loop below. With
        // a 0.5 s limit that gives about five or six steps, depending on float rounding of
        // _counter.
        color.a = 0.25f;
        errorPanelImage.color = color;
        
        while(time >= _counter)
        {
            // Random.Range with int arguments excludes the maximum, so each axis moves by a whole
            // number from -5 to 4 around the stored rest position.
            newPosition.x = InGamePanel.Instance.ShipPanelPosition.x + Random.Range(-5, 5);
            newPosition.y = InGamePanel.Instance.ShipPanelPosition.y + Random.Range(-5, 5);

            panel.position = newPosition;

            yield return new WaitForSeconds(0.1f);

            _counter += 0.1f;
            color.a -= 0.05f;
            errorPanelImage.color = color;
        }

        // Clears the tint and puts the panel back at its rest position, so no offset or colour is
        // left once the shake ends.
        color.a = 0f;
        errorPanelImage.color = color;
        panel.position = InGamePanel.Instance.ShipPanelPosition;
    }
}
