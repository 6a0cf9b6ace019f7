/*
 * Queues personal message popups and shows them one at a time, only at moments the game marks as
 * suitable. Game, map and menu events share one gate flag, _timeToShowStuff: intros, tournament
 * starts, cluster unlock animations and certain menus close it, and the events that reopen it also
 * call DequeueMessage. EnqueueMessage either shows a message at once or queues it, dropping
 * duplicates by messageKey. DequeueMessage waits half a second and then to the end of a frame,
 * rechecking the gate each time, before showing the next queued entry. Init must run before any
 * message is enqueued, since it creates the queue and the button action table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SceneManager = UnityEngine.SceneManagement.SceneManager;
using System.Linq;

public class PersonalMessageManager : Singleton<PersonalMessageManager>
{
    /// <summary>
    /// Messages held back while one is on screen or the gate is closed; they come out in arrival
    /// order, and ExistsInQueue keeps at most one per messageKey.
    /// </summary>
    private Queue<PersonalMessageParams> _messageQueue;
    /// <summary>
    /// Set by ShowMessage and cleared only when OnMenuClosed sees PersonalMessageMenu close, so a
    /// second message waits for the first to be closed.
    /// </summary>
    private bool _showingMessage;
    /// <summary>
    /// Init sets it to false, so messages enqueued before any reopening event are held rather than
    /// shown.
    /// </summary>
    private bool _timeToShowStuff;
    private Dictionary<PersonalMessageButtonAction, Action> m_buttonActions = new Dictionary<PersonalMessageButtonAction, Action>();
    /// <summary>
    /// Returns the same dictionary instance, so callers see and can change the live table.
    /// </summary>
    public Dictionary<PersonalMessageButtonAction, Action> ButtonActions => m_buttonActions;

    /// <summary>
    /// Each navigating callback hides PersonalMessageMenu before showing its target menu.
    /// Dictionary.Add throws on a duplicate key, so a second call (for example, Init run twice)
    /// throws ArgumentException.
    /// </summary>
    private void CreateButtonActions()
    {
        m_buttonActions.Add(PersonalMessageButtonAction.CloseMessage, () => MenuManager.Instance.Hide("PersonalMessageMenu"));
        m_buttonActions.Add(PersonalMessageButtonAction.OpenNotoriousMenu, () =>
        {
            MenuManager.Instance.Hide("PersonalMessageMenu");
            MenuManager.Instance.Show<NotoriousMenu>();
        });
        m_buttonActions.Add(PersonalMessageButtonAction.OpenShopOnChips, () =>
        {
            MenuManager.Instance.Hide("PersonalMessageMenu");
            // The object array passes the shop tab plus the string "PersonalMessageMenu" to the
            // shop.
            MenuManager.Instance.Show<ShopMenu>(new object[] {ShopMenu.ShopTab.CHIPS, "PersonalMessageMenu"});
        });
        m_buttonActions.Add(PersonalMessageButtonAction.OpenShopOnTickets, () =>
        {
            MenuManager.Instance.Hide("PersonalMessageMenu");
            MenuManager.Instance.Show<ShopMenu>(new object[] { ShopMenu.ShopTab.TICKETS, "PersonalMessageMenu" });
        });
        m_buttonActions.Add(PersonalMessageButtonAction.OpenStatusSymbolMenu, () =>
        {
            MenuManager.Instance.Hide("PersonalMessageMenu");
            MenuManager.Instance.Show<StatusSymbolMenu>();
        });
        m_buttonActions.Add(PersonalMessageButtonAction.OpenObjectivesMenu, () => 
        {
            MenuManager.Instance.Hide("PersonalMessageMenu");
            MenuManager.Instance.Show<ObjectiveMenu>();
        });
        // This key maps to null, so anyone invoking a looked-up action must check for null first.
        m_buttonActions.Add(PersonalMessageButtonAction.CloseMessageWithAnimation, null);
    }

    /// <summary>
    /// OnDestroy removes the same event subscriptions made here.
    /// </summary>
    public void Init()
    {
        _messageQueue = new Queue<PersonalMessageParams>();
        _timeToShowStuff = false;
        MapEvents.OnIntroStarted += OnIntroStarted;
        MapEvents.OnWorldLoaded += OnWorldLoaded;
        GameEvents.OnTournamentStart += OnTournamentStart;
        GameEvents.OnTournamentLost += OnTournamentLost;
        MapEvents.OnClickedTrophy += OnClickedTrophy;
        MapEvents.OnStartedClusterUnlockAnimation += OnStartedClusterUnlockAnimation;
        GameEvents.OnClusterAnimationCompleted += OnClusterAnimationCompleted;
        GameEvents.OnTournamentFinished += OnTournamentFinished;
        BaseMenu.OnMenuOpened += OnMenuOpened;
        BaseMenu.OnMenuClosed += OnMenuClosed;
        CreateButtonActions();
    }

    /// <summary>
    /// Reopens the gate when a blocking menu closes. Closing PersonalMessageMenu also clears
    /// _showingMessage, which is what lets the next queued message through.
    /// </summary>
    private void OnMenuClosed(string name)
    {
        switch (name)
        {
            case "StatusSymbolMenu":
            case "NotoriousMenu":
                _timeToShowStuff = true;
                DequeueMessage();
                break;
            case "PersonalMessageMenu":
                _showingMessage = false;
                _timeToShowStuff = true;
                DequeueMessage();
                break;
            // OfferMenu only counts in the world scene with an active cluster other than CLUSTER1
            // or NONE; otherwise its closing leaves the gate untouched.
            case "OfferMenu":
                if (SceneManager.GetActiveScene().name == SceneNames.WORLD_SCENE &&
                WorldManager.Instance.GetActiveCluster() != ClusterID.CLUSTER1 &&
                WorldManager.Instance.GetActiveCluster() != ClusterID.NONE)
                {
                    _timeToShowStuff = true;
                    DequeueMessage();
                }
                break;
        }
    }

    /// <summary>
    /// Closes the gate for the same menus OnMenuClosed reopens it for, so EnqueueMessage queues
    /// instead of showing and pending dequeues give up.
    /// </summary>
    private void OnMenuOpened(string name)
    {
        switch (name)
        {
            case "StatusSymbolMenu":
            case "NotoriousMenu":
            case "PersonalMessageMenu":
                _timeToShowStuff = false;
                break;
            // Uses the same condition as in OnMenuClosed, so opening and closing OfferMenu affect
            // the gate symmetrically.
            case "OfferMenu":
                if (SceneManager.GetActiveScene().name == SceneNames.WORLD_SCENE &&
                WorldManager.Instance.GetActiveCluster() != ClusterID.CLUSTER1 &&
                WorldManager.Instance.GetActiveCluster() != ClusterID.NONE)
                {
                    _timeToShowStuff = false;
                }
                break;
        }
    }

    public override void OnDestroy()
    {
        MapEvents.OnIntroStarted -= OnIntroStarted;
        MapEvents.OnWorldLoaded -= OnWorldLoaded;
        GameEvents.OnTournamentStart -= OnTournamentStart;
        GameEvents.OnTournamentLost -= OnTournamentLost;
        MapEvents.OnClickedTrophy -= OnClickedTrophy;
        MapEvents.OnStartedClusterUnlockAnimation -= OnStartedClusterUnlockAnimation;
        // OnClusterAnimationCompleted is subscribed in Init, so this removal has a matching
        // add.
        GameEvents.OnClusterAnimationCompleted -= OnClusterAnimationCompleted;
        GameEvents.OnTournamentFinished -= OnTournamentFinished;
        BaseMenu.OnMenuOpened -= OnMenuOpened;
        BaseMenu.OnMenuClosed -= OnMenuClosed;
    }

    /// <summary>
    /// OnIntroCompleted is subscribed here, when an intro starts, rather than in Init.
    /// </summary>
    private void OnIntroStarted()
    {
        _timeToShowStuff = false;
        MapEvents.OnIntroCompleted += OnIntroCompleted;
    }

    private void OnIntroCompleted()
    {
        _timeToShowStuff = true;
        DequeueMessage();
    }

    /// <summary>
    /// When returning from the Poker scene, the gate is left as it was, and the tournament handlers
    /// reopen it instead.
    /// </summary>
    private void OnWorldLoaded()
    {
        if (SceneLoader.Instance.PreviousSceneName != "Poker")
        {
            _timeToShowStuff = true;
            DequeueMessage();
        }
    }

    private void OnTournamentStart(MatchInfo obj)
    {
        _timeToShowStuff = false;
    }

    private void OnClickedTrophy(Spot spot)
    {
        _timeToShowStuff = true;
        DequeueMessage();
    }

    private void OnStartedClusterUnlockAnimation(Spot spot)
    {
        _timeToShowStuff = false;
    }

    private void OnClusterAnimationCompleted()
    {
        _timeToShowStuff = true;
        DequeueMessage();
    }

    private void OnTournamentLost(MatchInfo arg1, int arg2)
    {
        _timeToShowStuff = true;
        DequeueMessage();
    }

    /// <summary>
    /// Reopens only if the spot has a nonzero finishedAtPosition and placeFinished is at or past
    /// it. For example, with finishedAtPosition 3, placeFinished 3 or 5 reopens the gate, but 2
    /// does not.
    /// </summary>
    private void OnTournamentFinished(MatchInfo arg1, int amountMatchesFinished, int placeFinished)
    {
        Spot spot = MatchManager.Instance.CurrentSpot;
        if (spot.data.finishedAtPosition != 0)
        {
            if (placeFinished >= spot.data.finishedAtPosition)
            {
                _timeToShowStuff = true;
                DequeueMessage();
            }
        }
    }

    /// <summary>
    /// Skips the queue and the gate, and shows even while another message is up.
    /// </summary>
    public void ForceShowMessage(PersonalMessageParams messageParams)
    {
        ShowMessage(messageParams);
    }

    /// <summary>
    /// Shows at once if nothing is on screen and the gate is open; otherwise it queues. A message
    /// whose key matches the one currently showing is still queued, since only the queue is
    /// checked.
    /// </summary>
    public void EnqueueMessage(PersonalMessageParams messageParams)
    {
        if (_showingMessage || !_timeToShowStuff)
        {
            if (ExistsInQueue(messageParams))
                return;
            _messageQueue.Enqueue(messageParams);
        }
        else
        {
            ShowMessage(messageParams);
        }
    }

    private bool ExistsInQueue(PersonalMessageParams messageParams)
    {
        // Matches on messageKey alone, so entries with the same key but different type or buttons
        // count as duplicates.
        foreach (PersonalMessageParams param in _messageQueue.ToArray())
        {
            if (param.messageKey == messageParams.messageKey)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Each call starts its own coroutine. When several start close together, only the first to
    /// reach ShowMessage shows, because ShowMessage sets _showingMessage and the later checks then
    /// stop.
    /// </summary>
    private void DequeueMessage()
    {
        StartCoroutine(DelayDequeue());
    }

    /// <summary>
    /// The gate is checked after the wait, so if another menu opens within the half second, the
    /// show is cancelled.
    /// </summary>
    private IEnumerator DelayDequeue()
    {
        yield return new UnityEngine.WaitForSeconds(0.5f);
        if (_showingMessage || !_timeToShowStuff)
            yield break;
        StartCoroutine(ShowDelayed());
    }

    private IEnumerator ShowDelayed()
    {
        // Checks again after the frame ends, because state can change during the frame; if the
        // queue is empty, nothing is shown.
        yield return new UnityEngine.WaitForEndOfFrame();
        if (_showingMessage || !_timeToShowStuff)
            yield break;
        if (_messageQueue.Count > 0)
        {
            ShowMessage(_messageQueue.Dequeue());
        }
    }

    /// <summary>
    /// The flag is set before opening the menu and stays set until OnMenuClosed sees
    /// PersonalMessageMenu close.
    /// </summary>
    private void ShowMessage(PersonalMessageParams messageParams)
    {
        _showingMessage = true;
        MenuManager.Instance.Show<PersonalMessageMenu>(messageParams.type, messageParams.messageKey, messageParams.notPlayer, 
            messageParams.rightButtonText, messageParams.rightButton, messageParams.leftButtonText, messageParams.leftButton, 
            messageParams.cityId, messageParams.messageButton, messageParams.closeButton);
    }
}
