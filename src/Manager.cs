/*
 * Base for singleton managers that can be queued for loading. Initialize passes a message to
 * Debug, marks the manager initialized and invokes OnInitialized if it is set.
 */
using UnityEngine;
using UnityEngine.Events;
public class Manager<T> : Singleton<T>, ILoadable where T : MonoBehaviour
{
    public bool IsInitialized { get; set; }
    public bool OnlineInitialized { get; set; }
    public UnityAction OnInitialized { get; set; }
    public virtual void Initialize()
    {
        Debug($"Initialize {typeof(T).Name}");
        IsInitialized = true;
        if(OnInitialized != null)
            OnInitialized();
    }
}
