using UnityEngine.Events;

/// <summary>
/// A part that LoadingManager initializes in turn; it calls OnInitialized when it is ready.
/// </summary>
public interface ILoadable
{
    bool IsInitialized { get; }
    UnityAction OnInitialized { get; set; }
    void Initialize();
}
