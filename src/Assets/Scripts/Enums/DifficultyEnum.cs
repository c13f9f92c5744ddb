namespace Assets.Scripts.Enums
{
    /// <summary>
    /// The value is the top (exclusive) of the word-length draw.
    /// </summary>
    public enum DifficultyEnum
    {
        Easy = 5,
        Medium = 7,
        Hard = 9
    }
}
