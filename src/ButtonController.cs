/*
 * Raises the configured event through EventManager each time the Button on the same object is
 * clicked; the listener is added once in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonController : MonoBehaviour
{
    public EventEnum EventName;
    public Button Button => GetComponent<Button>();
    
    private void Awake()
    {
        Button.onClick.AddListener(() =>
        {
            EventManager.CallEvent(EventName);
        });
    }
}
