using UnityEngine;

/// <summary>
/// Passes each letter typed this frame to the InGamePanel it sits on.
/// </summary>
public class InputListener : MonoBehaviour
{
    private void Update()
    {
        foreach (var character in Input.inputString)
        {
            if (char.IsLetter(character))
            {
                GetComponent<InGamePanel>().KeyPress(character.ToString());
            }
        }
    }
}
