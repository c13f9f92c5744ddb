using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One letter of a falling word.
/// </summary>
public class Letter : MonoBehaviour
{
    public Text LetterText;
}
