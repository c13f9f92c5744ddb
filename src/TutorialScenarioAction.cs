/*
 * One tutorial step: the event it waits for, its chat text, its display seconds and the events it
 * runs.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class TutorialScenarioAction
{
    public EventEnum EventName;
    [TextArea]
    public string Chat;
    public float Duration = 1.0f;
    public UnityEvent EventList;
}
