/*
 * Kinds of game; Solo is the only one.
 */
namespace Assets.Scripts.Enums
{
    public enum GameTypeEnum
    {
        Solo
    }
}
