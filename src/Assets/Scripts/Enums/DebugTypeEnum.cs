/*
 * Message severities; Singleton logs Error as an error and the others as plain logs.
 */
namespace Assets.Scripts.Enums
{
    public enum DebugTypeEnum
    {
        Info,
        Warning,
        Error
    }
}
