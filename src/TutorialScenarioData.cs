/*
 * Holds an avatar and an ordered list of steps. The cursor starts at -1, so the first NextScenario
 * returns element 0, and once the list is used up it returns null.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TutorialScenarioData
{
    public string AvatarName;
    public Sprite AvatarSprite;

    public List<TutorialScenarioAction> TutorialScenarioActionList;

    private int _currentIndex = -1;

    /// <summary>
    /// This throws before the first NextScenario and after the list ends, when the cursor is out of
    /// range.
    /// </summary>
    public TutorialScenarioAction CurrentScenarioAction => TutorialScenarioActionList[_currentIndex];

    public TutorialScenarioAction NextScenario()
    {
        _currentIndex++;
        if(_currentIndex < TutorialScenarioActionList.Count)
            return TutorialScenarioActionList[_currentIndex];
        return null;
    }
}
