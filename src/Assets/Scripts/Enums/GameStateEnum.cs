/*
 * Three game states: Idle, Loading and Start.
 */
namespace Assets.Scripts.Enums
{
    public enum GameStateEnum
    {
        Idle,
        Loading,
        Start
    }
}
