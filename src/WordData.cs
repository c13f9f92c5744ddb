/*
 * Serializable holder for one word's text, the item type of WordLibraryData's list.
 */
using System;


[Serializable]
public class WordData
{
    public string Text;

    public WordData(string text)
    {
        Text = text;
    }
}
