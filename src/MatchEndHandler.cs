using System.Collections.Generic;

/// <summary>
/// Pays the prizes of a finished poker match by the user's place (MatchManager's split of chips,
/// tickets and reputation) and opens the end popup for the result; its OK goes back to the world.
/// </summary>
public class MatchEndHandler
{
    public void Execute(MatchInfo matchInfo, List<PokerPlayerInfo> players, bool leftTable)
    {
        // Leaving the table forfeits the match: nothing is paid and no popup is shown.
        if (leftTable)
        {
            return;
        }

        int place = -1;
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].IsHuman)
            {
                place = players[i].Rank;
            }
        }

        MatchManager matchManager = MatchManager.Instance;
        Spot spot = matchManager.CurrentSpot;
        bool matchWon = matchManager.CheckMatchWon(spot, place);

        long chipsWon = 0;
        int ticketsWon = 0;
        float reputationWon = 0f;
        if (matchWon)
        {
            chipsWon = matchManager.GetChipsPrize(spot, place);
            ticketsWon = matchManager.GetTicketPrize(spot, place);
            reputationWon = matchManager.GetReputationPrize(spot, place);

            PlayerManager.Instance.UserChips += chipsWon;
            PlayerManager.Instance.UserTickets += ticketsWon;
            PlayerManager.Instance.UserReputation += reputationWon;

            GameEvents.UserChipsWon((int)chipsWon);
            GameEvents.UserTicketsWon(ticketsWon);
            GameEvents.UserReputationWon((int)reputationWon);
        }

        object[] args = { chipsWon, reputationWon, ticketsWon, place, spot, matchWon };
        if (spot.spotType == SpotType.NotoriousSpot)
        {
            if (matchWon)
            {
                MenuManager.Instance.Show<EndNotoriousPokerPopup>(args);
            }
            else
            {
                MenuManager.Instance.Show<EndNotoriousPokerLostPopup>(args);
            }
        }
        else if (matchWon)
        {
            MenuManager.Instance.Show<EndPokerPopup>(args);
        }
        else if (spot.spotType == SpotType.MainSpot)
        {
            MenuManager.Instance.Show<EndMainPokerLostPopup>(args);
        }
        else
        {
            MenuManager.Instance.Show<EndPokerLostPopup>(args);
        }
    }
}
