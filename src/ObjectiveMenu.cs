using UnityEngine;

/// <summary>
/// The objectives screen: one panel per state of the ObjectivesManager, only the current one
/// active. Panels call GetCurrentState after each step (start, claim, continue) to move on.
/// </summary>
public class ObjectiveMenu : BaseMenu
{
    public enum ObjectiveMenuState
    {
        IdleWithObjectives,
        IdleWithoutObjectives,
        InProgress,
        Completed,
        Failed
    }

    [SerializeField] private IdleWithObjectivesPanel _idleWithObjectivesPanel;
    [SerializeField] private IdleWithoutObjectivesPanel _idleWithoutObjectivesPanel;
    [SerializeField] private ObjectiveInProgressPanel _inProgressPanel;
    [SerializeField] private ObjectiveCompletedPanel _completedPanel;
    [SerializeField] private ObjectiveFailedPanel _failedPanel;

    public override void Show(params object[] args)
    {
        base.Show(args);
        GetCurrentState();
    }

    /// <summary>
    /// Reads the manager's state and shows the matching panel. The panel is switched off first so
    /// its OnEnable runs again and reads the new data.
    /// </summary>
    public ObjectiveMenuState GetCurrentState()
    {
        ObjectivesManager manager = Singleton<ObjectivesManager>.Instance;
        ObjectiveData objective = manager.GetActiveObjective();
        ObjectiveMenuState state;

        if (objective != null)
        {
            if (manager.IsCompleted(objective))
            {
                state = ObjectiveMenuState.Completed;
            }
            else if (manager.IsFailed(objective))
            {
                state = ObjectiveMenuState.Failed;
            }
            else
            {
                state = ObjectiveMenuState.InProgress;
            }
        }
        else if (manager.AreThereNewObjectives())
        {
            state = ObjectiveMenuState.IdleWithObjectives;
        }
        else
        {
            state = ObjectiveMenuState.IdleWithoutObjectives;
        }

        _idleWithObjectivesPanel.gameObject.SetActive(false);
        _idleWithoutObjectivesPanel.gameObject.SetActive(false);
        _inProgressPanel.gameObject.SetActive(false);
        _completedPanel.gameObject.SetActive(false);
        _failedPanel.gameObject.SetActive(false);

        switch (state)
        {
            case ObjectiveMenuState.IdleWithObjectives:
                _idleWithObjectivesPanel.gameObject.SetActive(true);
                break;
            case ObjectiveMenuState.IdleWithoutObjectives:
                _idleWithoutObjectivesPanel.gameObject.SetActive(true);
                break;
            case ObjectiveMenuState.InProgress:
                _inProgressPanel.gameObject.SetActive(true);
                break;
            case ObjectiveMenuState.Completed:
                _completedPanel.gameObject.SetActive(true);
                break;
            case ObjectiveMenuState.Failed:
                _failedPanel.gameObject.SetActive(true);
                break;
        }

        return state;
    }
}
