/*
 * Loads the word list from a Resources text asset, groups the words by length, and picks random
 * words for play. Longer words become possible as the difficulty and play time rise, and the pick
 * avoids starting letters already on screen.
 */
using System.Collections.Generic;
using QualeMex.Assets.Scripts.Managers;
using UnityEngine;

public class LibraryManager : Manager<LibraryManager>
{
    [HideInInspector]
    public WordLibraryData WordLibraryData;
    /// <summary>
    /// Maps each word length to the words of that length.
    /// </summary>
    private Dictionary<int, List<string>> _wordLibraryDictionary = new Dictionary<int, List<string>>();

    public override void Initialize()
    {
        WordLibraryData = JsonUtility.FromJson<WordLibraryData>(Resources.Load<TextAsset>("WordLibraryData").text);
        foreach (var wordData in WordLibraryData.Words)
        {
            if (!_wordLibraryDictionary.ContainsKey(wordData.Text.Length))
            {
                _wordLibraryDictionary.Add(wordData.Text.Length, new List<string>());
            }
            _wordLibraryDictionary[wordData.Text.Length].Add(wordData.Text);
        }
        base.Initialize();
    }

    public string GetWord()
    {
        // Every 100 seconds of play widens the range by one. A difficulty value of 5 at 250
        // seconds gives Random.Range(0, 7), so lengths 0 to 6, because the upper bound is
        // excluded.
        var extraValue = GameManager.Instance.TotalPlayTime / 100;
        var targetList = new List<string>();
        // Draws lengths again until one has a bucket; lengths with no words are skipped.
        while (targetList.Count == 0)
        {
            var random = Random.Range(0, (int)GameManager.CurrentDifficulty + extraValue);
            if (_wordLibraryDictionary.ContainsKey(random))
            {
                targetList = _wordLibraryDictionary[random];
            }
        }

        var selection = Random.Range(0, targetList.Count);
        var word = targetList[selection];
        // Rejects words whose first letter matches one on screen, so the first keystroke picks out
        // one word. If a bucket has no word with a free letter, the drawn word is kept.
        while (CheckWord(word) && targetList.Exists(text => !CheckWord(text)))
        {
            selection = Random.Range(0, targetList.Count);
            word = targetList[selection];
        }

        // Returned in upper case; CheckWord also upper-cases its input before comparing first
        // letters.
        word = word.ToUpper();
        return word;
    }

    private bool CheckWord(string text)
    {
        text = text.ToUpper();
        foreach (var word in InGamePanel.Instance.WordList)
        {
            if (word.Text[0] == text[0])
            {
                return true;
            }
        }
        
        return false;
    }
}
