/*
 * Broadcasts game events through a static UnityAction. CallEvent logs the event, records it as the
 * current one, notifies subscribers, and then runs the manager's own per-event switch.
 */
using UnityEngine;
using UnityEngine.Events;

public class EventManager : Manager<EventManager>
{
    public static UnityAction<EventEnum> OnEventCall;
    public static UnityAction<int> OnTimeChanged;
    Coroutine _eventCoroutine;
    EventEnum _currentEvent;

    public static void CallEvent(EventEnum eventName)
    {
        Instance.Debug(eventName);

        Instance._currentEvent = eventName;
        OnEventCall?.Invoke(eventName);
        Instance.OnCallEvent(eventName);
    }

 
    private void OnCallEvent(EventEnum eventName)
    {
        switch(eventName)
        {
            case EventEnum.SelectMap:   
                break;
        }
    }   
}
