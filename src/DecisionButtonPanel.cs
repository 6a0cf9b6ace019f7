/*
 * Holds the decision buttons and shows the ones for the offered actions. ShowActiveButtons stores
 * the pot total and player, which the DecisionButton presets read, opens the gesture bar with its
 * limits and enables each offered button. It never disables anything, so DeactivateButtons, which
 * hides every button and betBar, is needed between turns to clear buttons left from a previous
 * turn. SelectedBet and DeselectedBet toggle the Confirm label on bet and raise together.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DecisionButtonPanel : MonoBehaviour
{
    public GameObject fold;
    public GameObject check;
    public GameObject call;
    public GameObject raise;
    public GameObject bet;
    public GameObject allin;

    public GameObject betBar;
    public Slider betSlider;
    public Text betValue;

    public GameObject[] potButtons;

    public DecisionGestures decisionGestures;

    /// <summary>
    /// Not assigned here; it is passed to SetPlayerInfo as the slider minimum.
    /// </summary>
    [HideInInspector]
    public long highestBet;
    [HideInInspector]
    public PokerPlayerInfo pokerPlayer;
    [HideInInspector]
    public long totalChipsPot;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ShowActiveButtons(List<PokerAction> actions, PokerPlayerInfo playerInfo, long currentTotalChipsInPot)
    {
        // Stored before the buttons are enabled, because the pot presets in DecisionButton read
        // these fields.
        totalChipsPot = currentTotalChipsInPot;
        pokerPlayer = playerInfo;

        decisionGestures.Show(true);
        decisionGestures.UpdateMinMax(pokerPlayer, currentTotalChipsInPot);

        int lenActions = actions.Count;
        for (int i = 0; i < lenActions; i++)
        {
            switch (actions[i])
            {
                case PokerAction.FOLD:
                    fold.SetActive(true);
                    break;
                case PokerAction.CHECK:
                    check.SetActive(true);
                    break;
                case PokerAction.CALL:
                    call.SetActive(true);
                    break;
                case PokerAction.RAISE:
                    // The slider range is set before the button is shown.
                    raise.GetComponent<DecisionButton>().SetPlayerInfo(playerInfo, highestBet);
                    raise.SetActive(true);
                    break;
                case PokerAction.BET:
                    bet.GetComponent<DecisionButton>().SetPlayerInfo(playerInfo, highestBet);
                    bet.SetActive(true);
                    break;
                case PokerAction.ALLIN:
                    allin.SetActive(true);
                    break;
            }
        }


    }

    public void UpdateBetText()
    {
        // Shows the raw slider value without number formatting.
        betValue.text = betSlider.value.ToString();
    }

    public void DeactivateButtons()
    {
        fold.SetActive(false);
        check.SetActive(false);
        call.SetActive(false);
        raise.SetActive(false);
        bet.SetActive(false);
        allin.SetActive(false);
        betBar.SetActive(false);
    }

    public void SelectedBet()
    {
        bet.GetComponent<DecisionButton>().SelectedBet();
        raise.GetComponent<DecisionButton>().SelectedBet();
    }

    public void DeselectedBet()
    {
        bet.GetComponent<DecisionButton>().DeselectedBet();
        raise.GetComponent<DecisionButton>().DeselectedBet();
    }

}
