/*
 * Serializable container for a list of words, each stored as a WordData entry.
 */
using System;
using System.Collections.Generic;


[Serializable]
public class WordLibraryData
{
	public List<WordData> Words = new List<WordData>();
}
