/*
 * A panel with a text field whose initialization only runs the base panel's.
 */
using Assets.Scripts.Enums;
using UnityEngine;
using UnityEngine.UI;


public class BusyPanel : BasePanel
{
    public Text BusyPanelText;
    public override void Initialize()
    {
        base.Initialize();
    }
}
