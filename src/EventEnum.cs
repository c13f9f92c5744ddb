/// <summary>
/// Event names carried by buttons and tutorial actions, such as SelectMap on Ready.
/// </summary>
public enum EventEnum
{
    SelectMap,
    Continue,
    EnableTrigger
}
