/*
 * Shows or hides the four blackjack action buttons. ShowActiveButtons lets each button set its own
 * state from the available actions, and split and double also receive the game data.
 * DeactivateButtons hides all four directly.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class BlackjackDecisionInterface : MonoBehaviour
{
    [SerializeField]
    private HitButton m_HitButton;
    [SerializeField]
    private StandButton m_StandButton;
    [SerializeField]
    private SplitButton m_SplitButton;
    [SerializeField]
    private DoubleButton m_DoubleButton;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ShowActiveButtons(List<BlackjackAction> actions, BlackjackPlayerInfo playerInfo, BlackjackGameData gameData)
    {
        m_HitButton.ActivateButton(actions);
        m_StandButton.ActivateButton(actions);
        m_SplitButton.ActivateButton(actions, gameData);
        m_DoubleButton.ActivateButton(actions, gameData);
    }

    /// <summary>
    /// Hides the buttons by deactivating their objects rather than going through each button's own
    /// logic.
    /// </summary>
    public void DeactivateButtons()
    {
        m_HitButton.gameObject.SetActive(false);
        m_StandButton.gameObject.SetActive(false);
        m_SplitButton.gameObject.SetActive(false);
        m_DoubleButton.gameObject.SetActive(false);
    }
}
