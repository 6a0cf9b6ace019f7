/*
 * Runs the computer players at a poker table by listening to the static PokerEventHandler events.
 * It builds one Bot component per non-human player, each on its own child GameObject, and keys it
 * by PlayerId in a dictionary. When the table waits on a bot, the bot decides at once, and a
 * coroutine delivers the result through PokerEventHandler.PokerDecision after a random delay. A
 * skip-round event can send a pending decision early. PokerRoomStartEvent must run before bots are
 * created, because CreateBot passes on the game data and memory it stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace IxdeTo.PokerEngine.Core
{
    public class BotsManager : MonoBehaviour
    {
        //from 0 to 1. slows bot decisions. used for debugger
        public static float timeScale = 1f;

        private PokerGameData _pokerGameInfo;
        private PokerMemory _pokerMemory;
        private Dictionary<int, Bot> _bots = new Dictionary<int, Bot>();
        /// <summary>
        /// Together with _currBotDecisionData, this tracks the one decision still waiting in
        /// DelayedDecision, so OnSkipRound can stop it and send it early.
        /// </summary>
        private Coroutine _currBotDecisionCoroutine;
        private PlayerDecideVO _currBotDecisionData;
        private int count;

        void Awake()
        {
            // Handlers are added here and removed in OnDestroy. The events are static, so a
            // destroyed manager would otherwise still be called.
            PokerEventHandler.PokerRoomStartEvent += PokerRoomStartEvent;
            PokerEventHandler.PokerRoomAddPlayersEvent += AddPlayers;
            PokerEventHandler.PokerRoomDealPlayerCards += PokerRoomDealPlayerCards;
            PokerEventHandler.PokerRoomWaitingForDecisionEvent += PokerRoomWaitingForDecisionEvent;
            PokerEventHandler.PokerRoomNewRoundEvent += PokerRoomNewRoundEvent;
            PokerEventHandler.PokerRoomEndGameEvent += OnPokerGameEnded;
            PokerEventHandler.SkipRoundEvent += OnSkipRound;
        }

        void OnDestroy()
        {
            PokerEventHandler.PokerRoomStartEvent -= PokerRoomStartEvent;
            PokerEventHandler.PokerRoomAddPlayersEvent -= AddPlayers;
            PokerEventHandler.PokerRoomDealPlayerCards -= PokerRoomDealPlayerCards;
            PokerEventHandler.PokerRoomWaitingForDecisionEvent -= PokerRoomWaitingForDecisionEvent;
            PokerEventHandler.PokerRoomNewRoundEvent -= PokerRoomNewRoundEvent;
            PokerEventHandler.PokerRoomEndGameEvent -= OnPokerGameEnded;
            PokerEventHandler.SkipRoundEvent -= OnSkipRound;
        }

        private void OnPokerGameEnded(List<PokerPlayerInfo> obj, bool leftTable)
        {
            RemoveAllBots();
        }

        private void PokerRoomStartEvent(PokerGameData obj, PokerMemory pokerMemory, bool startedFromSaveData)
        {
            this._pokerGameInfo = obj;
            this._pokerMemory = pokerMemory;
            RemoveAllBots();
            _bots.Clear();
            // A table restored from save data gets its bots now. Otherwise they are created when
            // PokerRoomAddPlayersEvent calls AddPlayers.
            if (startedFromSaveData) AddPlayers(obj.Players);
        }

        void RemoveAllBots() {
            // The loop counts down so that the child indices stay valid while children are
            // destroyed.
            _bots.Clear();
            int childCount = transform.childCount;
            for (int i = childCount - 1; i >= 0; i--)
            {
                GameObject.Destroy(transform.GetChild(i).gameObject);
            }
        }

        private void AddPlayers(List<PokerPlayerInfo> pokerPlayerList)
        {
            // Clearing first keeps Dictionary.Add from throwing on a PlayerId that was already
            // added.
            _bots.Clear();
            // Every player whose id differs from the local user's id becomes a bot.
            int humanId = PlayerManager.Instance.UserInfo.PlayerId;
            int cnt = pokerPlayerList.Count;
            for (int i = 0; i < cnt; i++)
            {
                PokerPlayerInfo player = pokerPlayerList[i];
                if (player.PlayerId != humanId) //make bot
                {
                    Bot bot = CreateBot(player, _pokerGameInfo, _pokerMemory);
                    _bots.Add(player.PlayerId, bot);
                }
            }
        }

        Bot CreateBot(PokerPlayerInfo pokerPlayerInfo,PokerGameData pokerGameInfo,PokerMemory pokerMemory)
        {
            GameObject botObj = new GameObject();
            botObj.transform.parent = transform;
            botObj.name = pokerPlayerInfo.Name;
            botObj.AddComponent<Bot>().Init(pokerPlayerInfo, pokerGameInfo, pokerMemory);
            // The component is fetched again from the new object rather than taken from
            // AddComponent's return value. The result is the same Bot that Init set up.
            return botObj.GetComponent<Bot>();
        }

        private void PokerRoomNewRoundEvent(PokerGameData obj)
        {
            // Bots whose stack has reached zero or less are dropped before new players join. Each
            // child is assumed to carry a Bot, as CreateBot makes them.
            int childCount = transform.childCount;
            for (int i = childCount - 1; i >= 0; i--)
            {
                var bot = transform.GetChild(i).GetComponent<Bot>();
                if (bot.pokerPlayerInfo.Stack <= 0)
                {
                    _bots.Remove(bot.pokerPlayerInfo.PlayerId);
                    GameObject.Destroy(bot.gameObject);
                }
            }

            //add new players
            for (int i = 0; i < obj.AddedPlayers.Count; i++)
            {
                Bot bot = CreateBot(obj.AddedPlayers[i], _pokerGameInfo, _pokerMemory);
                _bots.Add(obj.AddedPlayers[i].PlayerId, bot);
            }

            long avgStack = 0;
            for (int i = 0; i < this._pokerGameInfo.Players.Count; i++)
            {
                avgStack += this._pokerGameInfo.Players[i].Stack;
            }
            // The average stack uses long division, so it truncates. Players must not be empty
            // here, or the division throws DivideByZeroException.
            long avgHouse = avgStack / this._pokerGameInfo.Players.Count;

            //notify bots new round has started
            foreach (KeyValuePair<int, Bot> entry in _bots)
            {
                Bot bot = entry.Value;
                // The bot gets a reference bet: the big blind plus a tenth of the average stack,
                // divided by the bot's relevantBetDivider. For example, a big blind of 20, an
                // average of 1000 and a divider of 2 give (20 + 100) / 2 = 60. The cast truncates
                // any fraction.
                long lastBaRound = (long)((_pokerGameInfo.bigBlindAmount + (float)avgHouse / 10f) / bot.conf.relevantBetDivider);
                bot.StartNewRound(lastBaRound);
            }
        }

        private void PokerRoomWaitingForDecisionEvent(PokerPlayerInfo _playerInfo, float _decisionTime, PokerGameData _gameData, bool _skip)
        {
            // Turns of players with no bot, such as the human, are ignored.
            if (!_bots.ContainsKey(_playerInfo.PlayerId)) return;

            Bot bot = _bots[_playerInfo.PlayerId];
            PlayerDecideVO decisionData = bot.decide(_gameData);

            // The delay is random. The allowed time is cut by 20%, and the lower bound is a fifth
            // of the remainder. For example, 10 s becomes 8 s, and the delay falls between 1.6 s
            // and 8 s, divided by timeScale.
            _decisionTime -= _decisionTime * 0.2f;
            float min = _decisionTime / 5f;
            float botDecisionTime = UnityEngine.Random.Range(min, _decisionTime) / timeScale;
            // With skip set, the delay is zero, but the decision still goes through the coroutine.
            if (_skip) botDecisionTime = 0;

            _currBotDecisionData = decisionData;
            _currBotDecisionCoroutine = StartCoroutine(DelayedDecision(botDecisionTime, _playerInfo.PlayerId, decisionData.action, decisionData.addChips));
        }

        IEnumerator DelayedDecision(float delay, int _playerId, PokerAction _decisionId,long _chips =0)
        {
            yield return new WaitForSeconds(delay);
            // The pending state is cleared before the event fires. OnSkipRound then can't send
            // this decision a second time. And if a PokerDecision handler starts the next bot's
            // decision, that new state is not wiped afterwards.
            _currBotDecisionCoroutine = null;
            _currBotDecisionData = null;
            PokerEventHandler.PokerDecision(_playerId, _decisionId, _chips);
        }
       
        private void PokerRoomDealPlayerCards(PokerPlayerInfo _playerInfo, List<CardInfo> _cards, int playerCount)
        {
            
        }

        private void OnSkipRound()
        {
            if (_currBotDecisionCoroutine != null && _currBotDecisionData != null)
            {
                StopCoroutine(_currBotDecisionCoroutine);
                // The stopped coroutine's decision is sent at once, with the stored decision data.
                PokerEventHandler.PokerDecision(_currBotDecisionData.playerId, _currBotDecisionData.action, _currBotDecisionData.addChips);
            }
            _currBotDecisionCoroutine = null;
            _currBotDecisionData = null;
        }
    }
}
