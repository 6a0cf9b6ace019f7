/*
 * Fills and animates a social panel that sets a chosen player's profile beside the local user's
 * own statistics. Show takes the player item, an optional sprite and an optional friend-of-friend
 * flag. It writes progress, statistics and trophy counts into the UI texts, picks one of two fixed
 * layouts, collapses every element and starts a coroutine that pops them back in one after
 * another. The player item is kept in a field, so NotoriousRankingExist and OnClickLastPlayedMatch
 * can read it later. The latter moves the world view to that player's last match spot and closes
 * the social menu, and disabling the object kills the running tweens.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;

public class FriendProfileMenuSocial : SocialMenuContent
{
    /// <summary>
    /// Player whose profile is on screen; assigned by Show when it gets arguments and read later by
    /// NotoriousRankingExist and OnClickLastPlayedMatch.
    /// </summary>
    PlayerItem m_FriendPlayerItem;
    /// <summary>
    /// Selects the shifted layout in Show; it is only assigned when a third argument is passed, so
    /// a call with fewer arguments keeps the value from the previous Show.
    /// </summary>
    bool m_IsFriendOfFriend;

#pragma warning disable 0649
    //---Friend info
    [Header("Friend info")]
    [SerializeField]
    GameObject m_FriendInfo;

    [SerializeField]
    Text m_FriendNameText;

    [SerializeField]
    Image m_FriendImage;

    [SerializeField]
    Button m_FriendRequestButton;

    //---Friend progress
    [Header("Friend progress")]
    [SerializeField]
    RectTransform m_FriendProgress;

    [SerializeField]
    Text m_FriendChipsText;

    [SerializeField]
    Text m_FriendTicketsText;

    [SerializeField]
    Text m_FriendLevelText;

    [SerializeField]
    Image m_FriendNotoriousRankingImage;

    [SerializeField]
    Text m_FriendLastPlayedMatchText;

    //---Friend statistics
    [Header("Friend statistics")]
    [SerializeField]
    Text m_FriendPokerMatchesWonText;

    [SerializeField]
    Text m_FriendPokerHandsWonText;

    [SerializeField]
    Text m_FriendPokerBestHandText;

    [SerializeField]
    Text m_FriendPokerBiggestPotWonText;

    [SerializeField]
    Text m_FriendObjectivesCompletedText;

    [SerializeField]
    Text m_FriendBlackjackHandsPlayedText;

    [SerializeField]
    Text m_FriendBlackjackWinRateText;

    //---Friend trophies
    [Header("Friend trophies")]
    [SerializeField]
    Text m_FriendTrophyGoldCountText;

    [SerializeField]
    Text m_FriendTrophySilverCountText;

    [SerializeField]
    Text m_FriendTrophyBronzeCountText;

    //---User statistics
    [Space(10f)]
    [Header("User statistics")]
    [SerializeField]
    Text m_UserPokerMatchesWonText;

    [SerializeField]
    Text m_UserPokerHandsWonText;

    [SerializeField]
    Text m_UserPokerBestHandText;

    [SerializeField]
    Text m_UserPokerBiggestPotWonText;

    [SerializeField]
    Text m_UserObjectivesCompletedText;

    [SerializeField]
    Text m_UserBlackjackHandsPlayedText;

    [SerializeField]
    Text m_UserBlackjackWinRateText;

    //---User trophies
    [Header("User trophies")]
    [SerializeField]
    Text m_UserTrophyGoldCountText;

    [SerializeField]
    Text m_UserTrophySilverCountText;

    [SerializeField]
    Text m_UserTrophyBronzeCountText;

    //---Animate---
    [Space(15f)]
    [Header("Animate")]
    [SerializeField]
    GameObject m_FriendImageHolder;

    [SerializeField]
    GameObject m_FriendChipsHolder;

    [SerializeField]
    GameObject m_FriendTicketsHolder;

    [SerializeField]
    GameObject m_FriendLevelHolder;

    [SerializeField]
    GameObject m_FriendNotoriousRankingHolder;

    [SerializeField]
    GameObject m_FriendLastPlayedMatchHolder;

    [SerializeField]
    RectTransform m_StatisticsHolder;

    [SerializeField]
    CanvasGroup m_StatisticsHolderCanvas;

    [SerializeField]
    RectTransform m_TrophiesHolder;

    [SerializeField]
    CanvasGroup m_TrophiesHolderCanvas;

    //---Ranking images---
    [Space(20f)]
    [SerializeField]
    List<Sprite> m_NotoriousImages = new List<Sprite>();
#pragma warning restore 0649

    //------------------------------------------------------------------

    #region SOCIAL_MENU_CONTENT

    public override void Show(params object[] args)
    {
        // With no arguments the texts from the previous Show stay as they were, and only the
        // layout and the entry animation run again.
        if (args.Length > 0)
        {
            //Assing values
            m_FriendPlayerItem = (PlayerItem)args[0];

            //Friend info
            m_FriendNameText.text = m_FriendPlayerItem.displayName;

            // The optional arguments are cast directly, so a second argument that is not a Sprite
            // or a third that is not a bool throws InvalidCastException.
            if (args.Length > 1)
                m_FriendImage.sprite = (Sprite)args[1];


            if (args.Length > 2)
                m_IsFriendOfFriend = (bool)args[2];


            // These setters read from the PlayerItem just stored, except SetStatisticsUser, which
            // reads the local user's Statistics singleton.
            SetProgress(m_FriendPlayerItem);
            SetStatisticsFriend(m_FriendPlayerItem);
            SetStatisticsUser();
            SetTrophyInfoFriend(m_FriendPlayerItem);
        }

        // The layout has to be placed before PrepareForAnimation, because that method reads each
        // holder's current local y and keeps it while moving the holder sideways.
        if (m_IsFriendOfFriend)
            AdjustPositions();
        else
            RegularPositions();

        // Collapses and hides everything before Animate starts, so the panel always enters from a
        // hidden state, even when it is shown again.
        PrepareForAnimation();

        StartCoroutine(Animate());
    }
    /// <summary>
    /// Regular positions
    /// </summary>
    private void RegularPositions()
    {
        // Base layout; AdjustPositions uses the same blocks moved up by 100 units, with the friend
        // info moved by 102.
        m_FriendInfo.transform.localPosition = new Vector3(0f, -46f, 0f);
        m_FriendProgress.anchoredPosition = new Vector2(0f, -34f);
        m_StatisticsHolder.anchoredPosition = new Vector2(0f, 0f);
        m_TrophiesHolder.anchoredPosition = new Vector2(0f, -397.5f);
    }
    /// <summary>
    /// Adjust positions for a friend of a friend
    /// </summary>
    private void AdjustPositions()
    {
        // Each block sits 100 units higher than in RegularPositions (statistics at 100 instead of
        // 0, trophies at -297.5 instead of -397.5), and the friend info sits 102 higher.
        m_FriendInfo.transform.localPosition = new Vector3(0f, 56f, 0f);
        m_FriendProgress.anchoredPosition = new Vector2(0f, 66f);
        m_StatisticsHolder.anchoredPosition = new Vector2(0f, 100f);
        m_TrophiesHolder.anchoredPosition = new Vector2(0f, -297.5f);
    }

    /// <summary>
    /// Set progress
    /// </summary>
    /// <param name="playerItem"></param>
    private void SetProgress(PlayerItem playerItem)
    {
        PlayerData playerData = playerItem.scriptData.playerData;

        //Chips
        m_FriendChipsText.text = UITools.StringFormatCurrency(playerData.Chips);

        //Tickets
        m_FriendTicketsText.text = playerData.Tickets.ToString();

        //Level
        m_FriendLevelText.text = playerData.Level.ToString();

        //Notorious ranking
        if (NotoriousRankingExist())
        {
            m_FriendNotoriousRankingHolder.SetActive(true);
            // The ranking is used directly as a list index, so the sprite list needs an entry for
            // every ranking value under 10; values of 10 or more hide the holder instead.
            m_FriendNotoriousRankingImage.sprite = m_NotoriousImages[playerData.NotoriousRanking];
        }
        else
            m_FriendNotoriousRankingHolder.SetActive(false);

        //Last played game
        string lastPlayedMatch = playerData.LastPlayedMatch;
        // Only the two boat ids get a localized, upper-cased game name; any other value, such as a
        // poker spot id, is shown exactly as stored.
        switch (lastPlayedMatch)
        {
            case "BOAT_1":
                lastPlayedMatch = LanguageManager.GetText("BLACKJACK").ToUpper();
                break;
            case "BOAT_2":
                lastPlayedMatch = LanguageManager.GetText("SLOTS").ToUpper();
                break;
        }

        m_FriendLastPlayedMatchText.text = lastPlayedMatch;
    }
    /// <summary>
    /// Set statistics for friend
    /// </summary>
    /// <param name="playerItem"></param>
    private void SetStatisticsFriend(PlayerItem playerItem)
    {
        StatisticsData playerStatistics = playerItem.scriptData.playerData.Statistics;

        // Matches and hands are shown as won/played, so 3 matches won out of 10 played reads
        // "3/10".
        m_FriendPokerMatchesWonText.text = (playerStatistics.totalMatchesWon + "/" + playerStatistics.totalMatchesPlayed);
        m_FriendPokerHandsWonText.text = (playerStatistics.totalHandsWon + "/" + playerStatistics.totalHandsPlayed);
        // A best hand of -1 means none was recorded and shows "-"; any other value is cast to
        // HandValue and looked up in LanguageManager.
        m_FriendPokerBestHandText.text = (playerStatistics.bestHandWon != -1 ? LanguageManager.GetText((HandValue)playerStatistics.bestHandWon) : "-");
        m_FriendPokerBiggestPotWonText.text = (playerStatistics.biggestPotWon.ToString());
        m_FriendObjectivesCompletedText.text = (playerStatistics.objectivesCompleted.ToString());
        m_FriendBlackjackHandsPlayedText.text = (playerStatistics.blackjackHandsPlayed != 0 ? (playerStatistics.blackjackHandsPlayed.ToString()) : "-");

        // When no hands were played, the next line writes "-" and this value is not shown.
        // Example: 7 won of 20 gives 35, shown as "35%"; 1 won of 8 gives 12.5, which Math.Round
        // turns into "12%" because by default it rounds halves to the even number.
        float blackjackWinRate = (float)playerStatistics.blackjackHandsWon / (float)playerStatistics.blackjackHandsPlayed * 100f;
        m_FriendBlackjackWinRateText.text = (playerStatistics.blackjackHandsPlayed != 0 ? (Math.Round(blackjackWinRate, 0) + "%") : "-");
    }
    /// <summary>
    /// Set statistics for user
    /// </summary>
    private void SetStatisticsUser()
    {
        // Same format as SetStatisticsFriend but taken from the local user's Statistics singleton.
        // It also writes the user's trophy counts, which the friend side gets from
        // SetTrophyInfoFriend.
        StatisticsData userStatistics = Statistics.Instance.data;

        m_UserPokerMatchesWonText.text = (userStatistics.totalMatchesWon + "/" + userStatistics.totalMatchesPlayed);
        m_UserPokerHandsWonText.text = (userStatistics.totalHandsWon + "/" + userStatistics.totalHandsPlayed);
        m_UserPokerBestHandText.text = (userStatistics.bestHandWon != -1 ? LanguageManager.GetText((HandValue)userStatistics.bestHandWon) : "-");
        m_UserPokerBiggestPotWonText.text = (userStatistics.biggestPotWon.ToString());
        m_UserObjectivesCompletedText.text = (userStatistics.objectivesCompleted.ToString());
        m_UserBlackjackHandsPlayedText.text = (userStatistics.blackjackHandsPlayed != 0 ? (userStatistics.blackjackHandsPlayed.ToString()) : "-");

        float blackjackWinRate = (float)userStatistics.blackjackHandsWon / (float)userStatistics.blackjackHandsPlayed * 100f;
        m_UserBlackjackWinRateText.text = (userStatistics.blackjackHandsPlayed != 0 ? (Math.Round(blackjackWinRate, 0) + "%") : "-");

        m_UserTrophyGoldCountText.text = (userStatistics.trophyGoldCount.ToString());
        m_UserTrophySilverCountText.text = (userStatistics.trophySilverCount.ToString());
        m_UserTrophyBronzeCountText.text = (userStatistics.trophyBronzeCount.ToString());
    }
    /// <summary>
    /// Set trophy information for friend
    /// </summary>
    /// <param name="playerItem"></param>
    private void SetTrophyInfoFriend(PlayerItem playerItem)
    {
        // Trophy counts come from the friend's Statistics object, the same one SetStatisticsFriend
        // reads.
        PlayerData playerData = playerItem.scriptData.playerData;

        //Set trophy texts
        m_FriendTrophyGoldCountText.text = (playerData.Statistics.trophyGoldCount.ToString());
        m_FriendTrophySilverCountText.text = (playerData.Statistics.trophySilverCount.ToString());
        m_FriendTrophyBronzeCountText.text = (playerData.Statistics.trophyBronzeCount.ToString());
    }

    public void Hide()
    {
        // Closes the whole social bottom menu and not just this content, so the profile panel
        // disappears with it.
        MenuManager.Instance.GetBottomMenu<SocialMenu>().Hide();
    }

    private void OnDisable()
    {
        StopCoroutine(Animate());
        // Stops the scale, slide and fade tweens on this panel's targets so none keep running
        // while it is disabled; the next Show resets their start values through
        // PrepareForAnimation.
        KillTweens();
    }

    public void OnClickLastPlayedMatch()
    {
        // Moving to a spot only works on the world map; in any other scene the click does nothing.
        Scene currentScene = SceneLoader.Instance.GetActiveScene();

        // If the active scene is not the map I'll just return since we can't move friend to his last played match
        if (currentScene.name != SceneNames.WORLD_SCENE)
            return;

        List<Spot> spots =  WorldManager.Instance.GetAllSpots();

        // Last-match ids that contain "BOAT" go to the boat spot lookup; all other ids are
        // compared with each world spot's spotId.
        if (m_FriendPlayerItem.scriptData.playerData.LastPlayedMatch.Contains("BOAT"))
        {
            // Friend last match was played in a boat
            WorldManager.Instance.GetBoatSpot(m_FriendPlayerItem.scriptData.playerData.LastPlayedMatch).ClickedSpot();
            Hide();
        }
        else
        {
            // Friend last match was played in a poker place
            for (int i = 0; i < spots.Count; i++)
            {
                if (spots[i].spotId == m_FriendPlayerItem.scriptData.playerData.LastPlayedMatch)
                {
                    Spot spot = spots[i];
                    // Scrolls the map to the matching spot over half a second and closes the menu;
                    // if no spot matches, nothing happens and the menu stays open.
                    WorldManager.Instance.ScrollTo(spot, .5f, Ease.Linear);
                    Hide();
                }
            }
        }
    }

    private bool NotoriousRankingExist()
    {
        if (m_FriendPlayerItem != null)
        {
            // Any ranking value under 10 counts as existing and has an image; a value of 10 or
            // more, or no player stored yet, means no ranking is shown.
            if (m_FriendPlayerItem.scriptData.playerData.NotoriousRanking < 10)
                return true;
            else
                return false;
        }
        else
            return false;
    }

    #endregion

    #region ANIMATION

    /// <summary>
    /// Sets the start state for Animate: the elements are scaled to zero, the statistics block
    /// moves to x -500 and the trophies block to x 500, and both are faded out. Zero-duration
    /// tweens apply these values at once.
    /// </summary>
    private void PrepareForAnimation()
    {
        //Prepare for animation
        m_FriendNameText.transform.localScale = Vector3.zero;
        m_FriendImageHolder.transform.localScale = Vector3.zero;
        m_FriendChipsHolder.transform.localScale = Vector3.zero;
        m_FriendTicketsHolder.transform.localScale = Vector3.zero;
        m_FriendLevelHolder.transform.localScale = Vector3.zero;

        // The ranking holder is only touched when it is shown; Animate and KillTweens skip it
        // under the same test.
        if (NotoriousRankingExist())
            m_FriendNotoriousRankingHolder.transform.localScale = Vector3.zero;

        m_FriendLastPlayedMatchHolder.transform.localScale = Vector3.zero;

        // Keeps the holder's current local y, so only the horizontal slide is animated.
        m_StatisticsHolder.DOAnchorPos(new Vector2(-500f, m_StatisticsHolder.transform.localPosition.y), 0f);
        m_StatisticsHolderCanvas.DOFade(0f, 0f);

        m_TrophiesHolder.DOAnchorPos(new Vector2(500f, m_TrophiesHolder.transform.localPosition.y), 0f);
        m_TrophiesHolderCanvas.DOFade(0f, 0f);
    }

    /// <summary>
    /// Targets the same objects Animate tweens, so an interrupted entry does not finish on a
    /// disabled panel.
    /// </summary>
    private void KillTweens()
    {
        m_FriendNameText.transform.DOKill();
        m_FriendImageHolder.transform.DOKill();
        m_FriendChipsHolder.transform.DOKill();
        m_FriendTicketsHolder.transform.DOKill();
        m_FriendLevelHolder.transform.DOKill();

        if (NotoriousRankingExist())
            m_FriendNotoriousRankingHolder.transform.DOKill();

        m_FriendLastPlayedMatchHolder.transform.DOKill();

        m_StatisticsHolder.DOKill();
        m_StatisticsHolderCanvas.DOKill();

        m_TrophiesHolder.DOKill();
        m_TrophiesHolderCanvas.DOKill();
    }

    /// <summary>
    /// Pops the elements in with 0.1 s gaps, then slides the statistics and trophies in. With a
    /// ranking shown, the last-played holder starts at 0.7 s, the statistics at 0.9 s and the
    /// trophies at 1.1 s; without a ranking, each starts 0.1 s earlier.
    /// </summary>
    IEnumerator Animate()
    {
        yield return new WaitForSeconds(.1f);
        //Social
        m_FriendNameText.transform.DOScale(1f, .5f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(.1f);
        m_FriendImageHolder.transform.DOScale(1f, .25f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(.1f);
        m_FriendChipsHolder.transform.DOScale(1f, .5f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(.1f);
        m_FriendTicketsHolder.transform.DOScale(1f, .5f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(.1f);
        m_FriendLevelHolder.transform.DOScale(1f, .5f).SetEase(Ease.OutBack);

        if (NotoriousRankingExist())
        {
            yield return new WaitForSeconds(.1f);
            m_FriendNotoriousRankingHolder.transform.DOScale(1f, .5f).SetEase(Ease.OutBack);
        }

        yield return new WaitForSeconds(.1f);
        m_FriendLastPlayedMatchHolder.transform.DOScale(1f, .5f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(.2f);
        //Statistics
        m_StatisticsHolderCanvas.DOFade(1f, .3f);
        // The statistics block returns to x 0 from its start at -500, fading in over 0.3 s while
        // it slides for 0.5 s.
        m_StatisticsHolder.DOAnchorPos(new Vector2(0f, m_StatisticsHolder.transform.localPosition.y), .5f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(.2f);
        //Trophies
        m_TrophiesHolderCanvas.DOFade(1, .3f);
        // The trophies block ends at x 226.5 instead of 0, coming from its start at 500.
        m_TrophiesHolder.DOAnchorPos(new Vector2(226.5f, m_TrophiesHolder.transform.localPosition.y), .5f).SetEase(Ease.OutBack);
    }

    #endregion
}
