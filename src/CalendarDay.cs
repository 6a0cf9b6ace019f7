using System;
using IxdeTo.PokerWorld.Chests;
using IxdeTo.PokerWorld.Chests.Spines;
using UnityEngine;

/// <summary>
/// Calendar Day
/// </summary>
[Serializable]
public class CalendarDay
{
    private CalendarDayState m_State;
    
    public bool claimed;
    public CalendarObjective objective;
    public string imageUrl;
    public string dayName;
    public DateTime date;
    public Chest chest;
    public SkinName skin;
    public int index;
    public bool weekend;
    public bool special;
    public int completedInRegion;

    private bool m_ListenersEnabled;

    /// <summary>
    /// State Changed
    /// </summary>
    public CalendarDayState state
    {
        get => m_State;
        set
        {
            //Set The New State
            m_State = value;
            // Every assignment raises the event and resyncs listeners, even if the state is
            // unchanged.
            StateChanged();
        }
    }

    /// <summary>
    /// Throw State Event And Check Current Listeners Enability
    /// </summary>
    private void StateChanged()
    {
        if (CalendarEvents.OnCalendarDayStateChanged != null)
            CalendarEvents.OnCalendarDayStateChanged(this, m_State);

        // Only ACTIVE subscribes; the other listed states unsubscribe, and any other state leaves
        // listeners as they are.
        switch (state)
        {
            case CalendarDayState.ACTIVE:
                EnableListeners(true);
                break;
            case CalendarDayState.INACTIVE:
            case CalendarDayState.COMPLETED:
            case CalendarDayState.MISSED:
                EnableListeners(false);
                break;
        }
    }

    public void EnableListeners(bool enable)
    {
        // Guard keeps handlers from being attached twice or removed when never attached.
        if(enable == m_ListenersEnabled)
            return;
        
        // Subscription depends on objective.type at call time; changing the type while listening
        // would unsubscribe the wrong event and leave the old handler attached.
        switch (objective.type)
        {
            case CalendarObjectiveType.PLAY_HANDS:
                if (enable)
                    GameEvents.OnUserHandPlayed += UserPlayedHand;
                else
                    GameEvents.OnUserHandPlayed -= UserPlayedHand;
                break;
            case CalendarObjectiveType.WIN_CHIPS:
                if (enable)
                    GameEvents.OnUserChipsWon += UserWonChips;
                else
                    GameEvents.OnUserChipsWon -= UserWonChips;
                break;
            // WIN_GOLD progresses on first place in a finished tournament, not on gold amounts.
            case CalendarObjectiveType.WIN_GOLD:
                if (enable)
                    GameEvents.OnTournamentFinished += TournamentFinished;
                else
                    GameEvents.OnTournamentFinished -= TournamentFinished;
                break;
            case CalendarObjectiveType.WIN_HANDS:
                if (enable)
                    GameEvents.OnUserWonRound += UserWonRound;
                else
                    GameEvents.OnUserWonRound -= UserWonRound;
                break;
            case CalendarObjectiveType.WIN_TOURNAMENT:
                if (enable)
                    MatchManager.OnMatchWon += TournamentWon;
                else
                    MatchManager.OnMatchWon -= TournamentWon;
                break;
        }

        // Recorded even for an unmatched type, in which case nothing was subscribed.
        m_ListenersEnabled = enable;
    }
    
    /// <summary>
    /// Handle When User Play A Hand
    /// </summary>
    private void UserPlayedHand(bool userFolded)
    {
        //Handle Daily Challenge (Daily Challenge Doesn't Count)
        var match = Singleton<MatchManager>.Instance;
        // Daily challenge play never counts toward any objective.
        if (match.CurrentSpot.spotType == SpotType.DailyChallengeSpot)
            return;
        
        // ignore folded hands
        if(userFolded)
            return;
        
        //If Player Fold Return The Same Progress Else Return Progress + 1
        objective.progress++;

        Debug.Log($"[CalendarObjective] UserPlayedHand");
        ProgressUpdated();
    }

    private void UserWonChips(int amount)
    {
        //Handle Daily Challenge (Daily Challenge Doesn't Count)
        var match = Singleton<MatchManager>.Instance;
        if (match.CurrentSpot.spotType == SpotType.DailyChallengeSpot)
            return;

        //Return Progress + Amount of Chips
        objective.progress += amount;
        
        Debug.Log($"[CalendarObjective] UserWonChips");
        ProgressUpdated();
    }

    private void TournamentFinished(MatchInfo matchInfo, int amountMatchesFinished, int placeFinished)
    {
        //Handle Daily Challenge (Daily Challenge Doesn't Count)
        var match = Singleton<MatchManager>.Instance;
        if (match.CurrentSpot.spotType == SpotType.DailyChallengeSpot)
            return;
        
        //If User Finished 1st Place Count Place Else No Place == No Progress
        if (placeFinished == 1)
            objective.progress++;
        
        Debug.Log($"[CalendarObjective] TournamentFinished");
        ProgressUpdated();
    }

    private void UserWonRound()
    {
        //Handle Daily Challenge (Daily Challenge Doesn't Count)
        var match = Singleton<MatchManager>.Instance;
        if (match.CurrentSpot.spotType == SpotType.DailyChallengeSpot)
            return;

        //Return Progress + 1
        objective.progress++;
        
        Debug.Log($"[CalendarObjective] UserWonRound");
        ProgressUpdated();
    }
 
    private void TournamentWon(MatchInfo matchInfo)
    {
        //Handle Daily Challenge (Daily Challenge Doesn't Count)
        var match = Singleton<MatchManager>.Instance;
        if (match.CurrentSpot.spotType == SpotType.DailyChallengeSpot)
            return;

        //Return Progress + 1
        objective.progress++;

        Debug.Log("[CalendarObjective] TournamentWon");
        ProgressUpdated();
    }

    /// <summary>
    /// Check If Progress Is Greater Than Target To Clamp Prohrgess To Target
    /// </summary>
    private void ProgressUpdated()
    {
        // Clamped so progress never exceeds target, which keeps the button's percentage at most
        // 100.
        if (objective.progress >= objective.target)
            objective.progress = objective.target;
        
        Debug.Log($"[CalendarObjective] {objective.type.ToString()}'s Progress: {objective.progress}/{objective.target}");
        
        //Throw Event
        if (CalendarEvents.OnCalendarDayObjectiveUpdated != null)
            CalendarEvents.OnCalendarDayObjectiveUpdated(this);

        //If Is Completed Tell Manager
        if (objective.completed)
        {
            Debug.Log($"[CalendarObjective] {objective.type.ToString()} is <color=green>Completed!</color> Sending event to the manager that this day is completed!");
            
            //Throw Event
            if (CalendarEvents.OnCalendarDayObjectiveCompleted != null)
                CalendarEvents.OnCalendarDayObjectiveCompleted(this);
        }
    }

    /// <summary>
    /// Method Just To Debug
    /// </summary>
    public void DebugUpdate()
    {
        Debug.Log($"[CalendarObjective] DebugUpdate");
        //Return Progress + 1
        objective.progress++;

        ProgressUpdated();
    }
}
