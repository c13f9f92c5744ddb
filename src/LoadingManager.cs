/*
 * Runs a static queue of loading steps one after another behind the loading panel. StartLoading
 * resets the position, stores the completion callback and activates the panel, which calls DoLoad
 * once it is shown. Each step waits the delay and then runs its action. A step that uses OnLoaded
 * advances only when that event fires; any other step advances right after its action returns.
 * Once the queue is used up, it is cleared, the panel is deactivated and the completion callback
 * runs once.
 */
using System.Collections;
using System.Collections.Generic;
using QualeMex.Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.Events;

public class LoadingManager : Manager<LoadingManager>
{
    private static List<LoadingData> _loadingQueueList = new List<LoadingData>();

    private static int _currentLoadingIndex = 0;

    private static float _loadingDelay = 0.0f;

    private static LoadingData _currentLoadingData => _loadingQueueList[_currentLoadingIndex];

    private UnityAction _onLoadingCompleted;

    public static void AddLoading(ILoadable load)
    {
        // The manager never queues itself.
        if(load == Instance)
            return;

        _loadingQueueList.Add(new LoadingData(load));
    }

    public static void AddLoading(string loadingName, UnityAction action, ref UnityAction onLoaded)
    {
        _loadingQueueList.Add(new LoadingData(loadingName, action, ref onLoaded));
    }

    public static void AddLoading(string loadingName, UnityAction action)
    {
        _loadingQueueList.Add(new LoadingData(loadingName, action));
    }

    public static void StartLoading(UnityAction onLoadingCompleted, float loadingDelay = .1f)
    {
        _loadingDelay = loadingDelay;
        // Resetting the index makes each run start at the head of the queue.
        _currentLoadingIndex = 0;
        Instance._onLoadingCompleted = onLoadingCompleted;
        // DoLoad runs only after the panel's activation completes.
        GuiManager.GetPanel<LoadingPanel>().Activate(DoLoad);
    }

    private static void DoLoad()
    {
        Instance.StartCoroutine(DoLoadEnumerator());
    }

    private static IEnumerator DoLoadEnumerator()
    {
        yield return new WaitForSeconds(_loadingDelay);
        if(_currentLoadingIndex < _loadingQueueList.Count)
        {
            LoadingData currentLoading = _currentLoadingData;
            if(currentLoading.UseOnLoad)
            {
                // NextLoad is subscribed before the action runs, so an action that raises OnLoaded
                // synchronously still advances the queue.
                currentLoading.OnLoaded.AddListener(NextLoad);
                currentLoading.LoadingAction();
            }
            else
            {
                currentLoading.LoadingAction();
                NextLoad();
            }
        }
        else
        {
            // The queue is emptied, so steps added afterwards make up the next run.
            _loadingQueueList.Clear();
            GuiManager.GetPanel<LoadingPanel>().Deactivate(() =>
                {
                    if(Instance._onLoadingCompleted != null)
                    {
                        Instance._onLoadingCompleted();
                        Instance._onLoadingCompleted = null;
                    }
                });
        }
    }

    private static void NextLoad()
    {
        // Clearing the listeners keeps a later OnLoaded from this step from advancing the queue a
        // second time.
        _currentLoadingData.OnLoaded.RemoveAllListeners();
        _currentLoadingIndex++;
        // The float cast avoids integer division: after 2 of 4 steps the value is 0.5, not 0.
        LoadingPanel.SetValue((float) _currentLoadingIndex / _loadingQueueList.Count);
        DoLoad();
    }
}
