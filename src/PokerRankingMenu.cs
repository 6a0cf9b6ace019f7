/*
 * Shows a poker leaderboard that ranks every player by stack size, and animates it in and out with
 * DOTween. Poker room events (start, new round, end game) drive Init, which sorts the players,
 * fills up to entries.Count rows and fills a separate row for the human player. Language changes
 * rebuild the header text. Show snaps everything hidden on first use, then runs ShowRoutine to
 * slide and fade the header, rows, player row and podium images in staggered order. Hide stops
 * that routine and runs HideRoutine, which reverses it and ends in base.Hide. numberOfPlayers, set
 * by Init, decides how many rows ShowRoutine animates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.U2D;

public class PokerRankingMenu : BaseMenu
{
    public CanvasGroup background;
    public LayoutGroup verticalLayoutGroup;
    public Image first;
    public Image second;
    public Image third;
    public Text header;
    public Text subHeader;
    /// <summary>
    /// Set by HideAll, so Show applies the instant hidden offset only on its first call unless a
    /// hide is interrupted.
    /// </summary>
    private bool firstTimeDone = false;
    /// <summary>
    /// Set by SetupPlayers and cleared by OnEndGame, so the first Init of the next game runs
    /// SetupPlayers again.
    /// </summary>
    private bool playerSetup = false;
    public PokerRankingEntry playerEntry;
    private List<PokerPlayerInfo> allPlayers;
    public List<PokerRankingEntry> entries;
    /// <summary>
    /// Resting x positions are captured in Awake before any offset is applied; ShowRoutine tweens
    /// rows back to these values, while the hide paths push them +100 from wherever they are.
    /// </summary>
    private float startPosX;
    private float playerPosX;
    /// <summary>
    /// Starts at -1, so a ShowRoutine before any Init animates no list rows and gives the player
    /// row a delay of 0.05 * 0 = 0.
    /// </summary>
    private int numberOfPlayers = -1;
    /// <summary>
    /// Holds the last count of table plus other-table players, so LanguageChanged can rebuild the
    /// subheader without game data.
    /// </summary>
    private int currentPlayerCount = 0;
    private Coroutine showRoutine;
    private Coroutine hideRoutine;

    private void Awake()
    {
        PokerEventHandler.PokerRoomNewRoundEvent += OnNewRound;
        PokerEventHandler.PokerRoomStartEvent += OnPokerStart;
        PokerEventHandler.PokerRoomEndGameEvent += OnEndGame;
        LanguageManager.OnLanguageChanged += LanguageChanged;

        // Reads entries[0], so entries must be non-empty when the object awakes.
        startPosX = entries[0].GetComponent<RectTransform>().anchoredPosition.x;

        playerPosX = playerEntry.GetComponent<RectTransform>().anchoredPosition.x;
    }

    private void LanguageChanged()
    {
        // Daily challenge spots keep their header untouched, and text is only rebuilt in the scene
        // named "Poker".
        if(Singleton<MatchManager>.Instance.CurrentSpot.spotType != SpotType.DailyChallengeSpot)
        {
            if (SceneManager.GetActiveScene().name == "Poker")
            {
                header.text = LanguageManager.GetText(Singleton<MatchManager>.Instance.CurrentMatchInfo.spotId) + " " + LanguageManager.GetText("TOP_10");
                subHeader.text = currentPlayerCount + "/" + Singleton<MatchManager>.Instance.CurrentMatchInfo.players + " " + LanguageManager.GetText("PLAYERS").ToUpper();
                    
            }
        }
    }

    private void OnDestroy()
    {
        PokerEventHandler.PokerRoomNewRoundEvent -= OnNewRound;
        PokerEventHandler.PokerRoomStartEvent -= OnPokerStart;
        PokerEventHandler.PokerRoomEndGameEvent -= OnEndGame;
        LanguageManager.OnLanguageChanged -= LanguageChanged;
    }

    private void OnEnable()
    {
        for (int i = 0; i < verticalLayoutGroup.transform.childCount; i++)
        {
            // Rows whose name text contains "YOU" get the current user avatar, refreshed each time
            // the menu is enabled.
            if (verticalLayoutGroup.transform.GetChild(i).GetComponent<PokerRankingEntry>().playerName.text.Contains("YOU"))
            {
                verticalLayoutGroup.transform.GetChild(i).GetComponent<PokerRankingEntry>().avatar.sprite = PlayerManager.Instance.UserAvatar;
            }
        }
        playerEntry.avatar.sprite = PlayerManager.Instance.UserAvatar;
    }

    private void OnEndGame(List<PokerPlayerInfo> arg1, bool arg2)
    {
        playerSetup = false;
    }

    private void OnNewRound(PokerGameData obj)
    {
        Init(obj);
    }

    private void OnPokerStart(PokerGameData obj, PokerMemory pokerMemory, bool startedFromSaveData)
    {
        // Start events with no seated players are ignored, so Init never runs on an empty table.
        if (obj == null || obj.Players == null || obj.Players.Count == 0)
        {
            return;
        }
        Init(obj);
    }

    private void Init(PokerGameData obj)
    {
        if (!playerSetup)
        {
            SetupPlayers(obj);
        }
        // Joins this table and the other tables; its count drives the subheader and whether the
        // separate player row stays visible.
        List<PokerPlayerInfo> allSpotPlayers = new List<PokerPlayerInfo>();

        allSpotPlayers.AddRange(obj.Players);
        allSpotPlayers.AddRange(obj.OtherTablePlayers);

        allPlayers = new List<PokerPlayerInfo>();

        allPlayers.AddRange(obj.TotalPlayers);
        // Ranks by stack, highest first: stacks 500, 0, 1200 give ranks 1200→1, 500→2, 0→3.
        allPlayers = allPlayers.OrderByDescending(p => p.Stack).ToList();
        numberOfPlayers = allPlayers.Count;
        // With more players than rows, only the top entries.Count are listed. Otherwise every row
        // is deactivated before the fill loop; for example, 7 players and 10 rows gives
        // numberOfPlayers 7 and fills rows 0 to 6.
        if (numberOfPlayers > entries.Count)
        {
            numberOfPlayers = entries.Count;
        }
        else
        {
            for (int i = 0; i < entries.Count; i++)
            {
                entries[i].gameObject.SetActive(false);
            }
        }
        // update humanplayer presence
        bool foundHuman = false;
        for (int i = 0; i < numberOfPlayers; i++)
        {
            // Busted players with a zero stack keep their rank but are shown through SetInactive.
            if (allPlayers[i].Stack > 0)
            {
                entries[i].SetEntry(allPlayers[i], i + 1);
            }
            else
            {
                entries[i].SetInactive(allPlayers[i], i + 1);
            }
            if (allPlayers[i].IsHuman)
            {
                foundHuman = true;
            }
        }
        // The separate row gets the human's 1-based rank in the full sorted list, even when that
        // rank is below the listed rows.
        PokerPlayerInfo pokerPlayersInRoomPlayerInfo = allPlayers.Find(p => p.IsHuman);
        playerEntry.SetEntry(pokerPlayersInRoomPlayerInfo, allPlayers.IndexOf(pokerPlayersInRoomPlayerInfo) + 1);
        // Hidden when the spot has fewer than 10 players or when the human already appears among
        // the filled rows.
        if(allSpotPlayers.Count < 10 || foundHuman)
        {
            playerEntry.gameObject.SetActive(false);
        }
        if (Singleton<MatchManager>.Instance.CurrentSpot.spotType != SpotType.DailyChallengeSpot)
        {
            header.text = LanguageManager.GetText(Singleton<MatchManager>.Instance.CurrentMatchInfo.spotId) + " " + LanguageManager.GetText("TOP_10");
            subHeader.text = allSpotPlayers.Count + "/" + Singleton<MatchManager>.Instance.CurrentMatchInfo.players + " " + LanguageManager.GetText("PLAYERS").ToUpper();
        }
        currentPlayerCount = allSpotPlayers.Count;
    }
    private void SetupPlayers(PokerGameData obj)
    {
        allPlayers = new List<PokerPlayerInfo>();
        allPlayers.AddRange(obj.TotalPlayers);
        numberOfPlayers = Singleton<MatchManager>.Instance.CurrentMatchInfo.players;
        playerSetup = true;
    }

    public override void Show(params object[] args)
    {
        // Main spots show only the first-place podium image.
        if(Singleton<MatchManager>.Instance.CurrentSpot.spotType == SpotType.MainSpot)
        {
            second.gameObject.SetActive(false);
            third.gameObject.SetActive(false);
        }
        
        gameObject.SetActive(true);

        if (!firstTimeDone)
        {
            HideAll();
        }
        if (MenuType == TypeOfOpenMenu.ManualOpen)
        {
           
            HUD.Instance.FullScreenMenuOpenedManualCloseButton(this);
        }
        // If a hide is running, it is stopped and everything is snapped hidden, so the show tweens
        // start from the offset state.
        if (hideRoutine != null)
        {
            StopCoroutine(hideRoutine);
            HideAll();
        }
        showRoutine = StartCoroutine(ShowRoutine());
    }

    private IEnumerator ShowRoutine()
    {
        // Waiting until end of frame puts the tweens after this frame's layout and activation
        // changes.
        yield return new WaitForEndOfFrame();
        HUD.Instance.ShowCloseButton();
        menuPanel.gameObject.SetActive(true);
        background.DOFade(1, 0.1f);
        header.rectTransform.DOAnchorPosX(0, 0.15f);
        header.DOFade(1, 0.15f);
        subHeader.rectTransform.DOAnchorPosX(0, 0.15f).SetDelay(0.15f);
        subHeader.DOFade(1, 0.15f).SetDelay(0.15f);
        // 0.3 s covers the header tween (0.15 s) plus the subheader's 0.15 s delay.
        yield return new WaitForSeconds(0.3f);
        for (int i = 0; i < numberOfPlayers; i++)
        {
            RectTransform rect = entries[i].GetComponent<RectTransform>();
            // Rows are staggered by 0.05 s each; with 10 rows the last starts 0.45 s after this
            // loop.
            rect.DOAnchorPosX(startPosX, 0.15f).SetDelay(0.05f*i);           
            entries[i].canvasGroup.DOFade(entries[i].targetAlpha, 0.15f).SetDelay(0.05f * i);
        }
        RectTransform playerRect = playerEntry.GetComponent<RectTransform>();
        // The player row starts one step after the last list row, at 0.05 * (numberOfPlayers + 1).
        playerRect.DOAnchorPosX(playerPosX, 0.15f).SetDelay((0.05f * (numberOfPlayers+1)));
        playerEntry.canvasGroup.DOFade(1, 0.15f).SetDelay((0.05f * (numberOfPlayers + 1)));
        // The podium fades begin once the row stagger has elapsed, with second and third offset by
        // 0.05 s and 0.1 s.
        yield return new WaitForSeconds(numberOfPlayers * 0.05f);
        first.DOFade(1, 0.15f);
        second.DOFade(1, 0.15f).SetDelay(0.05f);
        third.DOFade(1, 0.15f).SetDelay(0.1f);
    
        yield return new WaitForSeconds(0.25f);
    }

    public override void Hide()
    {
        if (showRoutine != null)
        {
            StopCoroutine(showRoutine);
        }
        hideRoutine = StartCoroutine(HideRoutine());
    }

    private IEnumerator HideRoutine()
    {
        header.rectTransform.DOAnchorPosX(100, 0.15f);
        header.DOFade(0, 0.15f);
        subHeader.rectTransform.DOAnchorPosX(100, 0.15f);
        subHeader.DOFade(0, 0.15f);

        if(HUD.Instance != null)
        {
            HUD.Instance.chipsLabel.gameObject.SetActive(false);
        }

        // Loops over all entries, not just numberOfPlayers, with a 0.025 s stagger per row.
        for (int i = 0; i < entries.Count; i++)
        {
            RectTransform rect = entries[i].GetComponent<RectTransform>();
            rect.DOAnchorPosX(rect.anchoredPosition.x+100, 0.15f).SetDelay(0.025f * i);
            entries[i].canvasGroup.DOFade(0, 0.15f).SetDelay(0.025f * i);
        }
        first.DOFade(0, 0.15f);
        second.DOFade(0, 0.15f);
        third.DOFade(0, 0.15f);
        RectTransform playerRect = playerEntry.GetComponent<RectTransform>();
        playerRect.DOAnchorPosX(playerRect.anchoredPosition.x + 100, 0.15f).SetDelay(0.025f * (numberOfPlayers + 1));
        playerEntry.canvasGroup.DOFade(0, 0.15f).SetDelay(0.025f * (numberOfPlayers + 1));
        // Waits for the 0.15 s slide-outs, then fades the background and waits again before
        // deactivating the panel and calling base.Hide.
        yield return new WaitForSeconds(0.15f);
        background.DOFade(0, 0.1f);
        yield return new WaitForSeconds(0.15f);
        menuPanel.gameObject.SetActive(false);
        base.Hide();

    }

    private void HideAll()
    {
        // Zero-duration tweens apply at once; each call shifts elements +100 from their current x,
        // which ShowRoutine later undoes by tweening to the captured resting positions.
        header.rectTransform.DOAnchorPosX(header.rectTransform.anchoredPosition.x + 100, 0);
        header.DOFade(0, 0);
        subHeader.rectTransform.DOAnchorPosX(subHeader.rectTransform.anchoredPosition.x + 100, 0);
        subHeader.DOFade(0, 0);
        first.DOFade(0, 0);
        second.DOFade(0, 0);
        third.DOFade(0, 0);
        background.DOFade(0, 0);
        for (int i = 0; i < entries.Count; i++)
        {
            RectTransform rect = entries[i].GetComponent<RectTransform>();
            rect.DOAnchorPosX(rect.anchoredPosition.x + 100, 0);
            entries[i].canvasGroup.DOFade(0, 0);
        }
        RectTransform playerRect = playerEntry.GetComponent<RectTransform>();
        playerRect.DOAnchorPosX(playerRect.anchoredPosition.x + 100, 0);
        playerEntry.canvasGroup.DOFade(0, 0);
        firstTimeDone = true;
    }
}
