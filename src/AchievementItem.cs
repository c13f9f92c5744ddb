/// <summary>
/// An achievement's id and the value that completes it.
/// </summary>
[System.Serializable]
public class AchievementItem
{
    public string AchievementId;
    public int AchievementRequirement;
}
