using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Poker scene's controller: starts, resumes and stops the poker room (a plain class whose
/// steps run as this object's coroutines) and holds the table speed. Everything else talks to the
/// room through PokerEventHandler.
/// </summary>
public class PokerController : MonoBehaviour
{
    public static PokerController Instance;

    /// <summary>
    /// Deals the fixed cards of PokerCardTestData instead of a shuffled deck (for tests).
    /// </summary>
    public bool useTestDeck;

    private PokerRoom _room;
    private Coroutine _routine;
    private float _speed = 1f;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        StopPoker();
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// Starts a fresh tournament; players holds every player of it (the user first), seated at
    /// this table as far as the table size allows and at other tables for the rest.
    /// </summary>
    public void StartPoker(PokerGameData gameData, List<PokerPlayerInfo> players)
    {
        StopPoker();
        _room = new PokerRoom(this);
        _routine = StartCoroutine(_room.StartGame(gameData, players));
    }

    /// <summary>
    /// Resumes a saved tournament at the step it was saved in.
    /// </summary>
    public void StartPoker(PokerGameData savedData, PokerMemory pokerMemory)
    {
        StopPoker();
        _room = new PokerRoom(this);
        _routine = StartCoroutine(_room.ResumeGame(savedData, pokerMemory));
    }

    public void StopPoker()
    {
        if (_routine != null)
        {
            StopCoroutine(_routine);
            _routine = null;
        }

        if (_room != null)
        {
            _room.Stop();
            _room = null;
        }
    }

    /// <summary>
    /// Ends the tournament at once with the user at the given place (cheats, debug buttons, leaving
    /// the table).
    /// </summary>
    public void ForceEndPokerGame(int place, bool leftTable = false)
    {
        if (_room == null)
        {
            return;
        }

        PokerRoom room = _room;
        StopPoker();
        room.ForceEnd(place, leftTable);
    }

    public float GetSpeed()
    {
        return _speed;
    }

    /// <summary>
    /// Every wait of the room is divided by the speed; notify tells the views.
    /// </summary>
    public void SetSpeed(float speed, bool notify = false)
    {
        _speed = speed;
        if (notify)
        {
            PokerEventHandler.SpeedUpdated();
        }
    }

    /// <summary>
    /// The players seated at the table.
    /// </summary>
    public List<PokerPlayerInfo> GetPlayers()
    {
        if (_room == null || _room.GameData == null)
        {
            return new List<PokerPlayerInfo>();
        }
        return _room.GameData.Players;
    }
}
