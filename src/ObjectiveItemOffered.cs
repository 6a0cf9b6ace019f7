using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One offered objective card in IdleWithObjectivesPanel: its text and duration, and a highlight
/// while it is the chosen one.
/// </summary>
public class ObjectiveItemOffered : MonoBehaviour
{
    [SerializeField] private Text _descriptionText;
    [SerializeField] private Text _durationText;
    [SerializeField] private GameObject _selectedHighlight;

    private ObjectiveData _objectiveData;

    public ObjectiveData GetObjectiveData
    {
        get { return _objectiveData; }
    }

    public void SetObjectiveData(ObjectiveData objectiveData)
    {
        _objectiveData = objectiveData;
        _descriptionText.text = Singleton<ObjectivesManager>.Instance.GetObjectiveText(objectiveData);
        _durationText.text = UITools.FormatTimeSeconds(objectiveData.duration);
    }

    public void SetAsSelected()
    {
        _selectedHighlight.SetActive(true);
    }

    public void Deselect()
    {
        _selectedHighlight.SetActive(false);
    }

    /// <summary>
    /// Back to the undealt look before the next deal.
    /// </summary>
    public void ResetOffer()
    {
        _selectedHighlight.SetActive(false);
    }
}
