using System;

/// <summary>
/// The condition on one rival of the notorious list, checked by
/// NotoriousList.IsChallengeRequirementFulfilled.
/// </summary>
[Serializable]
public class ChallengeRequirement
{
    public ChallengeRequirementType type;
    public string name;
    public int amount;
}
