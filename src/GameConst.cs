/// <summary>
/// Gameplay values, read from the remote config when loading ends.
/// </summary>
public static class GameConst
{
    public static long ScorePerWord;
    public static double SpeedIncrementPerSecond;
    public static float ExperienceScoreMultiplier;

    public static void Load()
    {
        var remoteConfig = FirebaseRemoteConfigManager.Instance;
        ScorePerWord = remoteConfig.GetValue("ScorePerWord").LongValue;
        SpeedIncrementPerSecond = remoteConfig.GetValue("SpeedIncrementPerSecond").DoubleValue;
        ExperienceScoreMultiplier = (float)remoteConfig.GetValue("ExperienceScoreMultiplier").DoubleValue;
    }
}
