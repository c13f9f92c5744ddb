/*
 * Holds an icon, a title and a UnityEvent that InteractEvent invokes when called.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ContentItem : MonoBehaviour
{
    public UnityEvent OnContentInteracted;
    public Image IconImage;
    public Text TitleText;
    public void InteractEvent()
    {
        OnContentInteracted.Invoke();
    }
}
