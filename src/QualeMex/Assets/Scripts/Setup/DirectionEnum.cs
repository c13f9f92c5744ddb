/*
 * Horizontal directions, with Left stored as -1 and Right as 1.
 */
namespace QualeMex.Assets.Scripts.Setup
{
    public enum DirectionEnum
    {
        Left = -1,
        Right = 1
    }
}
