/*
 * Holds a serializable list of achievement items and finds one by id with a linear search,
 * returning null when no id matches.
 */
using System.Collections.Generic;

[System.Serializable]
public class Achievement
{
    public List<AchievementItem> AchievementItemList = new List<AchievementItem>();

    public AchievementItem GetAchievementItem(string id)
    {
        foreach(var item in AchievementItemList)
        {
            if(id == item.AchievementId)
                return item;
        }
        return null;
    }
}
