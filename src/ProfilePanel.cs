/*
 * Declares a panel with no members of its own, so it keeps BasePanel's behavior unchanged.
 */
using UnityEngine;
using UnityEngine.UI;


using QualeMex.Assets.Scripts.Managers;

public class ProfilePanel : BasePanel
{

}
