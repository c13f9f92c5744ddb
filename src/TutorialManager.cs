/*
 * Plays tutorial scenarios from TutorialDataList. StartTutorial selects a scenario by index and
 * stores a completion callback. ContinueTutorial shows the tutorial panel and restarts the
 * coroutine. The coroutine shows each step's chat, invokes its events and waits its duration. A
 * step tagged Continue leads straight to the next step. Any other tag stops the tutorial until
 * EventManager raises that event, and then OnEventCall resumes it. After the last step the panel
 * is hidden and the completion callback runs.
 */
using System.Collections;
using System.Collections.Generic;
using QualeMex.Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.Events;

public class TutorialManager : Manager<TutorialManager>
{
    public List<TutorialScenarioData> TutorialDataList;

    private Coroutine _coroutine;
    private int _index;
    private TutorialScenarioAction _current;
    private UnityAction _onTutorialCompleted;
    public TutorialScenarioData CurrentScenarioData => _currentScenarioData;
    private TutorialScenarioData _currentScenarioData => TutorialDataList[_index];

    private TutorialPanel _tutorialPanel => GuiManager.GetPanel<TutorialPanel>();

    public override void Initialize()
    {
        EventManager.OnEventCall += OnEventCall;
        base.Initialize();
    }
    public void OnEventCall(EventEnum eventName)
    {
        // A non-null _current marks a paused step; only the event that step names resumes the
        // tutorial.
        if(_current != null
           && _currentScenarioData.CurrentScenarioAction.EventName == eventName)
            ContinueTutorial();
    }

    public void StartTutorial(int index, UnityAction onTutorialCompleted = null)
    {
        // Each start replaces the completion callback of the one before.
        _onTutorialCompleted = onTutorialCompleted;
        _index = index;
        ContinueTutorial();
    }

    public void ContinueTutorial()
    {
        GuiManager.GetPanel<TutorialPanel>().SetActive(true);
        if(_coroutine != null)
            StopCoroutine(_coroutine);
        _coroutine = StartCoroutine(TutorialEnumerator());
    }
    
    private IEnumerator TutorialEnumerator()
    {
        // The step position lives in the scenario data and is never reset here, so restarting a
        // scenario carries on after the last step it reached.
        _current = _currentScenarioData.NextScenario();
        while(_current != null)
        {
            
            _tutorialPanel.SetText(_currentScenarioData.AvatarName, _current.Chat, _currentScenarioData.AvatarSprite);
            _current.EventList.Invoke();
            yield return new WaitForSeconds(_current.Duration);
            if(_current.EventName == EventEnum.Continue)
                _current = _currentScenarioData.NextScenario();
            else
            {
                // _current stays set, so OnEventCall can resume from this step.
                StopTutorial();
                yield break;
            }
        }
        StopTutorial();
        // Clearing _current keeps later events from restarting a finished tutorial.
        _current = null;
        if(_onTutorialCompleted != null)
            _onTutorialCompleted();
    }

    public void StopTutorial()
    {
        GuiManager.GetPanel<TutorialPanel>().SetActive(false);
        StopCoroutine(_coroutine);
    }
}
