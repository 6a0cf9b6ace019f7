using UnityEngine;
using UnityEngine.UI;

/*
 * SpotInfoPopup shows when a player clicks an spot (or searches to on in the World Search)
 * It shows:
 * - the spot name
 * - the amount of players
 * - the poker variant
 * - the chips that a player will win when they win the match
 * - the tickets that a player will win when they win the match
 * - the reputation points a player will win when they win the match
 * - the buy in for the match
 * - the start button
 */
public class SpotInfoPopup : InfoPopup
{
    //top
    [Header("Top")]
    public LanguageText topText;
    public LanguageText numberOfPlayers;
    public LanguageText pokerType;

    //center
    [Header("Center")]
    public ChipRewardImages stack;
    public Image ticket;
    public Image[] tickets;
    public Transform ticketContainer;
    public Text chipReward;
    public Text repReward;

    //bottom
    [Header("Bottom")]
    public LanguageText buyIn;
    public Image buyinButton;
    public Sprite chipBuyinImage;
    public Sprite ticketBuyinImage;

    #region Show

    public override void Show(Spot spot)
    {
        this.spot = spot;

        MatchInfo info = spot.matchInfo;

        long chipsPrize = MatchManager.Instance.GetChipsPrize(spot,1) ;
        int ticketsPrize = MatchManager.Instance.GetTicketPrize(spot, 1);
        long reputationPrize = (long)MatchManager.Instance.GetReputationPrize(spot, 1);

        topText.ShowText(spot.spotId, true);

        numberOfPlayers.ShowText("X_PLAYERS", true, string.Empty, new[] { info.players.ToString() });

        pokerType.ShowText(info.pokerType.ToString(), true);

        stack.Show(chipsPrize);
        stack.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);

        if (ticketsPrize > 0)
        {
            ticketContainer.gameObject.SetActive(true);

            for (int i = 0; i < tickets.Length; i++)
            {
                tickets[i].gameObject.SetActive(false);
            }

            // Assumes the ticket prize never exceeds the number of ticket images, otherwise
            // indexing goes out of range.
            for (int i = 0; i < ticketsPrize; i++)
            {
                tickets[i].gameObject.SetActive(true);
            }
        }
        else
        {
            ticketContainer.gameObject.SetActive(false);
        }

        if (spot.matchInfo.buyinTickets > 0)
        {
            ticket.gameObject.SetActive(true);

            buyinButton.sprite = ticketBuyinImage;
        }
        else
        {
            ticket.gameObject.SetActive(false);

            buyinButton.sprite = chipBuyinImage;
        }

        if (ticketsPrize == 0)
        {
            chipReward.text = LanguageManager.GetText("WIN") + " " + UITools.ShortFormatNumber(chipsPrize);
        }
        else if (ticketsPrize == 1)
        {
            // One ticket uses the singular word; both strings are fixed and not localised.
            chipReward.text = LanguageManager.GetText("WIN") + " " + UITools.ShortFormatNumber(chipsPrize) + " <color=#FDDF7DFF>+ " + ticketsPrize + " ticket</color>";
        }
        else
        {
            chipReward.text = LanguageManager.GetText("WIN") + " " + UITools.ShortFormatNumber(chipsPrize) + " <color=#FDDF7DFF>+ " + ticketsPrize + " tickets</color>";
        }

        repReward.text = "+ " + reputationPrize;

        if (info.buyinTickets == 0)
        {
            buyIn.ShowText("BUYIN", true, " " + UITools.ShortFormatNumber(info.buyinChips));
        }
        else if (info.buyinTickets >= 1)
        {
            buyIn.ShowText("BUYIN", true, " " + info.buyinTickets + "x");
        }

        // Called last so the base sets the spot, plays the opening animation and updates the
        // question mark after the content is filled in.
        base.Show(spot);
    }

    #endregion

    #region Start

    public void StartClicked()
    {
        // Hides after the request so the spot reference is still set when its match info is read.
        MapEvents.RequestTournament(spot.matchInfo);

        Hide();
    }

    #endregion
}
