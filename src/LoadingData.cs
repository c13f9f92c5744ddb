using UnityEngine.Events;

/// <summary>
/// One step of the loading queue. A step that uses OnLoad is done when OnLoaded fires; the others are
/// done as soon as their action returns.
/// </summary>
public class LoadingData
{
    public string LoadingName;
    public bool UseOnLoad;
    public UnityAction LoadingAction;
    public UnityEvent OnLoaded = new UnityEvent();

    public LoadingData(ILoadable load)
    {
        LoadingName = load.GetType().Name;
        UseOnLoad = true;
        LoadingAction = load.Initialize;
        load.OnInitialized += OnLoaded.Invoke;
    }

    public LoadingData(string loadingName, UnityAction action, ref UnityAction onLoaded)
    {
        LoadingName = loadingName;
        UseOnLoad = true;
        LoadingAction = action;
        onLoaded += OnLoaded.Invoke;
    }

    public LoadingData(string loadingName, UnityAction action)
    {
        LoadingName = loadingName;
        LoadingAction = action;
    }
}
