/*
 * Mirrors blackjack engine events into six on-screen text panels: one for the dealer, four for
 * player hand slots and one for round state. Awake looks up the panels by name, and Init must be
 * called to subscribe; cardData must be set before any card is shown. Each entry is prepended, so
 * the newest line sits at the top of each panel, and every entry also goes through AddToLogFile.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BlackjackDebug : MonoBehaviour {
    Text debugDealer;
    Text debugPlayer1;
    Text debugPlayer2;
    Text debugPlayer3;
    Text debugPlayer4;
    Text debugRoundState;
    [HideInInspector]
    public BlackjackCardData cardData;

    string totalLog;
    void Awake() {
        // Each named object must exist with a Text component when Awake runs, or these lookups
        // fail.
        debugDealer = GameObject.Find("DealerText").GetComponent<Text>();
        debugPlayer1 = GameObject.Find("PlayerText1").GetComponent<Text>();
        debugPlayer2 = GameObject.Find("PlayerText2").GetComponent<Text>();
        debugPlayer3 = GameObject.Find("PlayerText3").GetComponent<Text>();
        debugPlayer4 = GameObject.Find("PlayerText4").GetComponent<Text>();
        debugRoundState = GameObject.Find("RoundStateText").GetComponent<Text>();
    }

    /// <summary>
    /// Subscriptions are not made in Awake; events raised before Init are not shown.
    /// </summary>
    public void Init() {
        BlackjackEventHandler.BlackjackStartEvent += BlackjackStartEvent;
        BlackjackEventHandler.BlackjackNewRoundEvent += BlackjackNewRoundEvent;
        BlackjackEventHandler.BlackjackWaitingForBetEvent += HandleBetting;
        BlackjackEventHandler.BlackjackPlayerBetActionEvent += HandleBetAction;
        BlackjackEventHandler.BlackjackDealCardsEvent += HandleDealCards;
        BlackjackEventHandler.BlackjackWaitingForHandActionEvent += HandlePlayHands;
        BlackjackEventHandler.BlackjackHandActionEvent += HandlePlayHandAction;
        BlackjackEventHandler.BlackjackEndRoundEvent += HandleEndRound;
        BlackjackEventHandler.BankruptEvent += HandleBankrupt;
    }
    void OnDestroy() {
        BlackjackEventHandler.BlackjackStartEvent -= BlackjackStartEvent;
        BlackjackEventHandler.BlackjackNewRoundEvent -= BlackjackNewRoundEvent;
        BlackjackEventHandler.BlackjackWaitingForBetEvent -= HandleBetting;
        BlackjackEventHandler.BlackjackPlayerBetActionEvent -= HandleBetAction;
        BlackjackEventHandler.BlackjackDealCardsEvent -= HandleDealCards;
        BlackjackEventHandler.BlackjackWaitingForHandActionEvent -= HandlePlayHands;
        BlackjackEventHandler.BlackjackHandActionEvent -= HandlePlayHandAction;
        BlackjackEventHandler.BlackjackEndRoundEvent -= HandleEndRound;
        BlackjackEventHandler.BankruptEvent -= HandleBankrupt;
    }
    
    void BlackjackStartEvent(BlackjackGameData gameData, bool startedFromSave) {
        AddToLogFile("------------------------------------------- \n\n");
        AddToLogFile("BlackjackStartEvent\n");
        if (startedFromSave) {
            // The last action is read only when CurrentPlayersTurn is a valid index into Players;
            // otherwise it is left out.
            AddToPlayerDebug(0, $"Started from save; roundState:{gameData.State}, current player turn:{gameData.CurrentPlayersTurn}, hand turn:{gameData.CurrentHandTurn}" + (gameData.CurrentPlayersTurn >= gameData.Players.Count ? string.Empty : $", lastAction:{gameData.Players[gameData.CurrentPlayersTurn].LastAction}"));
            UpdateDebugPlayerText(gameData.Players[0]);
            UpdateDebugDealerText(gameData);
        }
    }

    void HandleBankrupt() {
        AddToPlayerDebug(0, $"OUT OF CHIPS!\n");
    }

    void HandleBetting(BlackjackHandInfo hand, BlackjackPlayerInfo player, BlackjackGameData gameData) {
        AddToPlayerDebug(0, $"Player chips:{player.TotalChips}\n");
        AddToPlayerDebug(0, $"Waiting for bet\n");
    }

    void HandleBetAction(BlackjackHandInfo hand, BlackjackPlayerInfo player) {
        AddToPlayerDebug(0, $"Placed $" + hand.Bet + " bet\n");
    }

    void HandleDealCards(BlackjackGameData gameData) {
        UpdateDebugDealerText(gameData);
        UpdateDebugPlayerText(gameData.Players[0]);
        // Checks only the first hand of player 0.
        if (gameData.Players[0].Hands[0].Blackjack) {
            AddToPlayerDebug(0, "Blackjack!\n");
        }
    }

    void HandlePlayHands(List<BlackjackAction> actions, BlackjackHandInfo hand, BlackjackPlayerInfo player, BlackjackGameData gameData) {
        // A split ace hand gets no action prompt, only a note.
        if (hand.Split && hand.Cards[0].Value == 1) {
            AddToPlayerDebug(gameData.CurrentHandTurn, "Split ace, stand\n");
            return;
        }

        if (hand.LowValue < 21) {
            // Index order gives the name for each action's numeric value; for example an action
            // with value 1 prints Hit. The joined text keeps a trailing comma, as in "Hit, Stand,
            // ".
            List<string> actionsStrings = new List<string> { "None", "Hit", "Stand", "Double", "Split" };
            string possibleActions = string.Empty;
            for (int i = 0; i < actions.Count; i++) {
                possibleActions += actionsStrings[(int)actions[i]] + ", ";
            }
            AddToPlayerDebug(gameData.CurrentHandTurn, $"Request action:{possibleActions}\n");
        } else if (hand.LowValue == 21) {
            AddToPlayerDebug(gameData.CurrentHandTurn, "regular 21!\n");
        } else {
            // Anything above 21 prints the busted total.
            AddToPlayerDebug(gameData.CurrentHandTurn, $"{hand.LowValue} :'(\n");
        }
    }

    void HandlePlayHandAction(BlackjackHandInfo hand, BlackjackPlayerInfo player, BlackjackGameData gameData) {
        AddToPlayerDebug(gameData.CurrentHandTurn, $"{hand.LastAction}\n");
        // Only card-changing actions reprint hands; STAND and others are just logged.
        switch (hand.LastAction) {
            case BlackjackAction.HIT:
            case BlackjackAction.DOUBLE:
                UpdateDebugPlayerText(player, gameData.CurrentHandTurn);
                break;
            case BlackjackAction.SPLIT:
                UpdateDebugPlayerText(player, gameData.CurrentHandTurn);
                // A split is shown by reprinting the current hand and the hand at the next index.
                UpdateDebugPlayerText(player, gameData.CurrentHandTurn + 1);
                break;
        }
    }

    void HandleEndRound(BlackjackGameData gameData) {
        BlackjackHandInfo dealerHand = gameData.DealerInfo.Hands[0];

        // Dealer blackjack: player 0's hands with blackjack push, all others lose.
        if (dealerHand.Blackjack) {
            for (int i = 0; i < gameData.Players[0].Hands.Count; i++) {
                if (gameData.Players[0].Hands[i].Blackjack) {
                    AddToPlayerDebug(i, "Push\n");
                } else {
                    AddToPlayerDebug(i, "Lost\n");
                }
            }
            AddToDealerDebug("Dealer blackjack!\n");
        } else if (dealerHand.Cards.Count > 2) {
            UpdateDebugDealerText(gameData);
            if (dealerHand.LowValue > 21) {
                for (int i = 0; i < gameData.Players[0].Hands.Count; i++) {
                    AddToPlayerDebug(i, $"Won!\n");
                }
                AddToDealerDebug($"Dealer bust!\n");
            } else {
                // Compares only hands that ended on STAND, using HighValue; hand slot j is used
                // for every player, so all players share the four panels.
                for (int i = 0; i < gameData.Players.Count; i++) {
                    for (int j = 0; j < gameData.Players[i].Hands.Count; j++) {
                        if (gameData.Players[i].Hands[j].LastAction == BlackjackAction.STAND) {
                            if (gameData.Players[i].Hands[j].HighValue > dealerHand.HighValue) {
                                AddToPlayerDebug(j, $"Won!\n");
                            } else if (gameData.Players[i].Hands[j].HighValue == dealerHand.HighValue) {
                                AddToPlayerDebug(j, "Push\n");
                            } else {
                                AddToPlayerDebug(j, "Lost\n");
                            }
                        }
                    }
                }
            }
        }
        if (gameData.Players[0].WonChips > 0) {
            AddToPlayerDebug(0, $"Won ${gameData.Players[0].WonChips} chips!\n");
        }
    }

    private void BlackjackNewRoundEvent(BlackjackGameData obj) {
        // A divider marks the start of each round in every panel.
        debugDealer.text = "-------------\n" + debugDealer.text;
        debugPlayer1.text = "-------------\n" + debugPlayer1.text;
        debugPlayer2.text = "-------------\n" + debugPlayer2.text;
        debugPlayer3.text = "-------------\n" + debugPlayer3.text;
        debugPlayer4.text = "-------------\n" + debugPlayer4.text;
        AddToLogFile("BlackjackNewRoundEvent");
    }

    void UpdateDebugPlayerText(BlackjackPlayerInfo player, int handIndex = -1) {
        // -1 reprints all hands; any other value reprints only that hand.
        if(handIndex == -1) {
            for (int i = 0; i < player.Hands.Count; i++) {
                string log = string.Empty;
                log += cardData.LogCards(player.Hands[i].Cards);
                log += "\n";
                AddToPlayerDebug(i, log);
            }
        } else {
            AddToPlayerDebug(handIndex, cardData.LogCards(player.Hands[handIndex].Cards) + "\n");
        }
    }

    void AddToPlayerDebug(int handIndex, string log) {
        // Indexes 0 to 3 map to the four player panels; any other index reaches only the log.
        if (handIndex == 0) {
            debugPlayer1.text = (log + debugPlayer1.text);
        }
        if(handIndex == 1) {
            debugPlayer2.text = (log + debugPlayer2.text);
        }
        if (handIndex == 2) {
            debugPlayer3.text = (log + debugPlayer3.text);
        }
        if (handIndex == 3) {
            debugPlayer4.text = (log + debugPlayer4.text);
        }

        AddToLogFile($"player hand {handIndex}: {log}");
    }

    void UpdateDebugDealerText(BlackjackGameData gameData) {
        string log = string.Empty;
        // Prints every dealer hand, one line each.
        for (int i = 0; i < gameData.DealerInfo.Hands.Count; i++) {
            log += cardData.LogCards(gameData.DealerInfo.Hands[i].Cards);
            log += "\n";
        }
        debugDealer.text = (log + debugDealer.text);
        AddToLogFile("dealer: " + log);
    }

    void AddToDealerDebug(string log) {
        debugDealer.text = (log + debugDealer.text);
        AddToLogFile("dealer: " + log);
    }

    void AddToLogFile (string log) {
    }
}
