/*
 * Adds a test control to an info popup that ends a match at once with a chosen or random
 * placement. It also applies the buy-in and passes a four-entry ranking to
 * PokerEventHandler.EndGame. It is shown only in non-release builds with cheats enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class MatchPopupCheats : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        if (GameManager.Instance.releaseBuild)
        {
            gameObject.SetActive(false);
        }
        else
        {
            if (GameManager.Instance.cheatsEnabled)
            {
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// The placement argument is 1 to 4, or -1 for a random one. The current spot and match info
    /// are stored on MatchManager before the allowed-to-play check runs. The placement is also
    /// picked before that check.
    /// </summary>
    public void Clicked(int placement)
    {
        var spot = GetComponentInParent<InfoPopup>().spot;
        MatchManager.Instance.CurrentSpot = spot;
        var matchInfo = spot.matchInfo;
        MatchManager.Instance.CurrentMatchInfo = matchInfo;

        if (placement == -1)
        {
            placement = GetRandomPlacement(spot);
        }

        if (!MatchManager.Instance.CheckAllowedToPlayMatch(spot)) return;

        PlayerManager.Instance.UserTickets -= matchInfo.buyinTickets;
        // Chips are charged only when the match costs no tickets.
        if (matchInfo.buyinTickets == 0)
        {
            PlayerManager.Instance.UserChips -= matchInfo.buyinChips;
        }
        
        // Fills four slots with placeholder players that all use PlayerId 6, then puts the user at
        // the chosen slot. For example, placement 2 puts the user at index 1, and ranks 1 to 4
        // follow list order.
        List<PokerPlayerInfo> ranking = new List<PokerPlayerInfo>()
        {
            new PokerPlayerInfo() {PlayerId = 6},
            new PokerPlayerInfo() {PlayerId = 6},
            new PokerPlayerInfo() {PlayerId = 6},
            new PokerPlayerInfo() {PlayerId = 6},
        };
        
        ranking[placement - 1] = new PokerPlayerInfo() {PlayerId = PlayerManager.Instance.UserInfo.PlayerId};

        for (int i = 0; i < ranking.Count; i++)
        {
            ranking[i].Rank = i + 1;
        }

        PokerEventHandler.EndGame(ranking, false);
    }

    int GetRandomPlacement(Spot spot)
    {
        // The thresholds are cumulative cut-offs for places 1 to 3, with place 4 taking the rest.
        // By default, a roll under 30 gives first, under 60 second, under 80 third, and anything
        // else fourth. Notorious and main spots only ever give first or second.
        int[] placementPercentages = new int[4] {30, 60, 80, 100};

        if (spot.spotType == SpotType.NotoriousSpot)
        {
            placementPercentages = new int[4] {50, 100, 100, 100};
        }

        if (spot.spotType == SpotType.MainSpot)
        {
            placementPercentages = new int[4] {30, 100, 100, 100};
        }

        // The integer overload excludes the upper bound, so rolls run from 0 to 98. For example,
        // 45 under the default table gives second place.
        int random = Random.Range(0, 99);
        if (random < placementPercentages[0])
        {
            return 1;
        }
        else if (random < placementPercentages[1])
        {
            return 2;
        }
        else if (random < placementPercentages[2])
        {
            return 3;
        }
        else
        {
            return 4;
        }
    }
}
