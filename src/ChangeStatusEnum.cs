/// <summary>
/// Whether an entry was changed or removed.
/// </summary>
public enum ChangeStatusEnum
{
    Changed,
    Removed
}
