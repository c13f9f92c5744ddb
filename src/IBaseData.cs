/// <summary>
/// Data stored in the database under its type's name and its Id.
/// </summary>
public interface IBaseData
{
    string Id { get; }
}
