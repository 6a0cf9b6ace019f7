/*
 * Chooses a computer poker player's action each time decide is called. When the street or round
 * number changes, it fetches fresh win-chance data from ChanceCalculator and turns it into feel,
 * possibility and combined categories. A GeneralInfoObject of table rankings is built from the
 * game data, and those rankings drive the call, raise and bluff-raise tests; the chosen amount is
 * then adjusted to the minimal bet, all-in thresholds and RaiseValues steps. Init must run first,
 * because it creates the config, behavior and raise helpers and stores the game data and memory.
 * Irritation held in PlayerBehavior goes up through addSteamy and down through reduceSteamy, and
 * above config levels it loosens calling and raising.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IxdeTo.PokerEngine.Core
{
	/// <summary>
	/// Per-street state (lastStateAsked, lastRoundAsked, chance_array, playerAction and the
	/// category fields) carries over between decide calls, so repeated decisions in the same street
	/// reuse the same categories.
	/// </summary>
	public class Bot : MonoBehaviour
	{
		/// <summary>
		/// Copied from the init object's Level and used only to derive negLevel and negLevelPerc.
		/// </summary>
		public int pokerLevel;
		public int styleId;
		/// <summary>
		/// Set to 10 minus pokerLevel, so level 4 gives 6; a level above 10 makes it negative.
		/// </summary>
		public int negLevel;
		/// <summary>
		/// Starts at -1 together with an empty lastStateAsked, so the first decide always sees a
		/// change and recomputes.
		/// </summary>
		public int lastRoundAsked;
		/// <summary>
		/// Index into the current street's feel thresholds that the win-feel percentage exceeds;
		/// recomputed only when the street or round changes.
		/// </summary>
		public int chanceCat;
		/// <summary>
		/// Weighted blend of chanceCat and possCat, rounded up; decideBalanceAverage,
		/// decideToBluffCall and the bluff raises all measure against it.
		/// </summary>
		public int cat;
		/// <summary>
		/// Possibility category taken from the last chance-array entry and shifted by the gap to
		/// the opponents' category.
		/// </summary>
		public int possCat;
		public long negLevelPerc;
		/// <summary>
		/// The four feel values are set together in decide from processRanking and stay fixed until
		/// the next recompute.
		/// </summary>
		private double winFeel;
		private double otherChanceFeel;
		private double oppDiff;
		private double oppDiffPerc;
		private string lastStateAsked;
		public PlayerConfig conf;
		/// <summary>
		/// Cleared when the street or round changes and refilled from ChanceCalculator;
		/// processRanking reads its first and last entries, so it must hold at least one.
		/// </summary>
		public List<InfoRO> chance_array = new List<InfoRO>();
		private bool allowTrace;
		/// <summary>
		/// Used as the 10-point scale for the rankings and as the base of the 8-point call-aim cap,
		/// not only for irritation.
		/// </summary>
		public const int CONSIDERED_BIG_IRRITATION_INCREASE = 10;
		/// <summary>
		/// Only written by setLucky and read by isLucky.
		/// </summary>
		private bool _lucky;
		/// <summary>
		/// Set by StartNewRound; wherever it is at least the big blind it replaces the big blind as
		/// the unit for blind counts.
		/// </summary>
		public long _relevantBet;
		/// <summary>
		/// Its steps are rebuilt at the start of every decide, before any raise is rounded to them.
		/// </summary>
		private RaiseValues _raiseValues;

		public PokerPlayerInfo pokerPlayerInfo;
		public PokerGameData pokerGameData;
		/// <summary>
		/// Holds nervous, irritation and altIrritation; a new instance at Init starts them from
		/// their defaults.
		/// </summary>
		private PlayerBehavior playerBehavior;
		/// <summary>
		/// Replaced whenever chance data is recomputed, which clears the bluff type and slowPlay
		/// flag for the new street or round.
		/// </summary>
		private PlayerAction playerAction;
		private PokerMemory pokerMemory;

		/// <summary>
		/// Only read by decideToBluffRaise, for its playersRaised count.
		/// </summary>
		private PokerTurnObject turnObj = new PokerTurnObject();

		public void Init(PokerPlayerInfo _initObj, PokerGameData pokerGameData, PokerMemory pokerMemory)
		{
			// Fresh helper objects on each Init, so calling Init again discards earlier irritation
			// and bluff state.
			playerBehavior = new PlayerBehavior();
			playerAction = new PlayerAction();
			_raiseValues = new RaiseValues();

			this.pokerGameData = pokerGameData;
			this.pokerMemory = pokerMemory;

			this.lastRoundAsked = -1;
			this.lastStateAsked = string.Empty;
			this.pokerLevel = _initObj.Level;

			// Example: level 3 gives negLevel 7 and negLevelPerc 70; getRaiseAmount scales raises
			// up more as negLevelPerc falls.
			this.negLevel = Bot.CONSIDERED_BIG_IRRITATION_INCREASE - this.pokerLevel;
			// Equivalent to negLevel times 10.
			this.negLevelPerc = PokerMath.RoundToLong(this.negLevel * 100.0 / 10.0);
			PlayerTypes playerType = _initObj.PlayerType;
			// Any player type not listed falls back to the tight-aggressive config.
			switch (playerType)
			{
				case PlayerTypes.thight_a:
					this.conf = (PlayerConfig)new PlayerTightAggressive(this.pokerLevel);
					break;
				case PlayerTypes.thight_p:
					this.conf = (PlayerConfig)new PlayerTightPassive(this.pokerLevel);
					break;
				case PlayerTypes.loose_a:
					this.conf = (PlayerConfig)new PlayerLooseAggressive(this.pokerLevel);
					break;
				case PlayerTypes.loose_p:
					this.conf = (PlayerConfig)new PlayerLoosePassive(this.pokerLevel);
					break;
				default:
					this.conf = (PlayerConfig)new PlayerTightAggressive(this.pokerLevel);
					break;
			}
			// The alteration changes the config created just above, so it must come after the
			// switch. Rolls below 20 make the bot nervous, rolls from 20 up to 40 make it steamy,
			// and higher rolls leave the config unchanged.
			double alterationRoll = PokerMath.RandomDouble(0.0, 100.0);
			if (alterationRoll < 20.0)
				this.makeCharacterAlteration("nervous");
			else if (alterationRoll < 40.0)
				this.makeCharacterAlteration("steamy");

			this.pokerPlayerInfo = _initObj;
		}

		/// <summary>
		/// Called per round before decide or the steamy methods, so they measure bets against this
		/// value instead of a stale one.
		/// </summary>
		public void StartNewRound(long relevantBet)
		{
			_relevantBet = relevantBet;
		}

		/// <summary>
		/// "steamy" adds 6 to the irritation gained per step in addSteamy and lowers steamyLevel by
		/// 10, so isSteamy and steamyInflPerc react sooner. "nervous" widens three nervous config
		/// values. Any other string changes nothing.
		/// </summary>
		private void makeCharacterAlteration(string __type)
		{
			if (__type == "steamy")
			{
				SteamyObject steamyObj = this.conf.steamyObj;
				steamyObj.step += 6.0;
				steamyObj.steamyLevel -= 10.0;
			}
			else
			{
				if (!(__type == "nervous"))
					return;
				NervousObject nervousObj = this.conf.nervousObj;
				nervousObj.maxUnsureRanking += 15.0;
				nervousObj.maxBaRanking += 20.0;
				nervousObj.maxBA -= 5.0;
			}
		}

		/// <summary>
		/// The lowercase names are used as keys into the config (for example
		/// "decision_balance_flop_obj"). An unknown state logs an error and returns an empty
		/// string, and the ranking and decision methods treat that as "do nothing", returning 0 or
		/// false.
		/// </summary>
		private string GetRoundStateToString(RoundState roundState)
		{
			string stateKind = string.Empty;
			switch (roundState)
			{
				case RoundState.Flop:
					stateKind = "flop";
					break;
				case RoundState.PreFlop:
					stateKind = "preflop";
					break;
				case RoundState.River:
					stateKind = "river";
					break;
				case RoundState.Turn:
					stateKind = "turn";
					break;
				default:
					Debug.LogError((object)("ERROR GetRoundStateToString -> roundState = " + (object)roundState));
					break;
			}
			return stateKind;
		}

		private List<InfoRO> GetChanceArray()
		{
			// Seat, player count, street name, own cards, table cards and excluded cards all come
			// from the current game data, so pokerGameData must already hold this decision's
			// snapshot.
			return ChanceCalculator.Instance.getInfo(pokerPlayerInfo.SeatIndex, pokerGameData.Players.Count, this.GetRoundStateToString(this.pokerGameData.RoundState), pokerPlayerInfo.HandCards, pokerGameData.TableCards, pokerGameData.CardData.GetExcludedCards());
		}

		public PlayerDecideVO decide(PokerGameData gameData)
		{
			// The steps start at most at the stack (as the user's slider does), so rounding never asks for more than all-in.
			_raiseValues.CreateSteps(gameData.bigBlindAmount, System.Math.Min(gameData.MinimalBet, pokerPlayerInfo.Stack), pokerPlayerInfo.Stack);

			// From here on every helper reads this snapshot instead of the one stored at Init.
			pokerGameData = gameData;
			bool __forceCalculation = false;
			bool willCall = false;
			bool willRaise = false;
			// Chips still owed to match the highest total bet, capped at the stack. Example:
			// highest 500, own 200, stack 150 gives 300, capped to 150.
			long toCall = this.pokerGameData.CurrentHighestTotalBet - this.pokerPlayerInfo.TotalBet;
			if (toCall > this.pokerPlayerInfo.Stack)
				toCall = this.pokerPlayerInfo.Stack;
			string __stateKind = this.GetRoundStateToString(this.pokerGameData.RoundState);
			if ((double)this.playerBehavior.nervous == 0.0)
				this.playerBehavior.nervous = 0.0;
			// Each decision lowers nervous by 20, with a floor of zero.
			this.playerBehavior.nervous -= 20.0;
			if ((double)this.playerBehavior.nervous < 0.0)
				this.playerBehavior.nervous = 0.0;
			// Built before the recompute below; none of its rankings read the category fields, so
			// the order does not change them.
			GeneralInfoObject infoObj = this.getGeneralInfoObj(toCall, __stateKind);
			// Recompute on a new street name or, within the same street, a new round number;
			// otherwise the categories from the previous call are kept.
			if (this.lastStateAsked != __stateKind)
			{
				__forceCalculation = true;
				this.chance_array = new List<InfoRO>();
			}
			else if (this.lastRoundAsked != this.pokerGameData.RoundNumber)
			{
				__forceCalculation = true;
				this.chance_array = new List<InfoRO>();
			}
			this.lastStateAsked = __stateKind;
			this.lastRoundAsked = this.pokerGameData.RoundNumber;
			if (__forceCalculation)
			{
				if (this.chance_array.Count == 0)
					this.chance_array = this.GetChanceArray();
				// Resetting playerAction here ties the bluff and slow-play flags to one street of
				// one round.
				this.playerAction = new PlayerAction();
				ProcessRankObject processRankObject = this.processRanking(this.chance_array);
				PlayerFeelObject feelObj = processRankObject.feelObj;
				this.winFeel = feelObj.winFeelPerc;
				this.otherChanceFeel = feelObj.otherChanceFeelPerc;
				this.possCat = processRankObject.possCat;
				this.oppDiff = feelObj.oppDiff;
				this.oppDiffPerc = feelObj.oppDiffPerc;
				// chanceCat must be set first, because combineFeelAndPossibility blends it with
				// possCat and also writes this.cat.
				this.chanceCat = this.processWinFeel(feelObj.winFeelPerc, __stateKind);
				this.cat = this.combineFeelAndPossibility(this.chanceCat, processRankObject.possCat, __stateKind);
			}
			long callAmount = toCall;
			if (callAmount > this.pokerPlayerInfo.Stack)
				callAmount = this.pokerPlayerInfo.Stack;
			// With nothing owed, the default is a check unless a raise or bluff replaces it.
			PokerAction action = PokerAction.CHECK;
			long betAmount = 0L;
			if (toCall != 0L)
			{
				// Facing a bet, the only choices here are call or fold.
				willCall = this.decideToCall(infoObj, __stateKind);
				if (willCall)
				{
					action = PokerAction.CALL;
					betAmount = callAmount;
					// Lowering toSpend by the call lets decideToRaise refuse a raise when calling
					// already takes the whole stack.
					infoObj.toSpend -= callAmount;
				}
				else
					action = PokerAction.FOLD;
			}
			if (action != PokerAction.FOLD)
			{
				willRaise = this.decideToRaise(infoObj, __stateKind, false);
				if (willRaise)
				{
					// The raise is added on top of the call, so betAmount is the total chips put
					// in by this action.
					int raiseAmount = this.getRaiseAmount(infoObj, __stateKind);
					if (raiseAmount > 0)
					{
						action = PokerAction.RAISE;
						betAmount += (long)raiseAmount;
					}
				}
			}
			if (action != PokerAction.RAISE)
			{
				// Also runs after a fold. A bluff amount replaces betAmount completely and is only
				// used when it is larger than the amount to call.
				long bluffBetAmount = this.decideToBluffRaise(infoObj, __stateKind, infoObj.raiseRankingBase);
				if (bluffBetAmount > toCall)
				{
					action = PokerAction.RAISE;
					betAmount = bluffBetAmount;
				}
			}
			long stack = pokerPlayerInfo.Stack;
			// Bets above 95% of the stack become all-in. Example: stack 1000 and bet 960 gives
			// 96%, so the bet becomes 1000.
			double betPercOfStack = betAmount * 100.0 / stack;
			if (betPercOfStack > 95.0)
				betAmount = stack;
			// Raises below the minimal bet are topped up when the extra is small; otherwise they
			// fall back to a check or a call.
			if (action == PokerAction.RAISE && betAmount < stack)
			{
				var minimalBet = pokerGameData.MinimalBet;
				var totalBet = betAmount;
				var betDifference = totalBet - toCall;

				if (betDifference < minimalBet)
				{
					var addedToMinimum = minimalBet - betDifference;
					var noAddingMoney = stack - betAmount;
					var addingValue = noAddingMoney >= addedToMinimum ? addedToMinimum : noAddingMoney;
					var currentInPercent = (addingValue * 100.0 / totalBet);
					var minInPercent = (addingValue * 100.0 / minimalBet);
					// Example with toCall 100 and minimal 200: a bet of 290 needs 10 more, 3.4% of
					// the bet, so it becomes 300. A bet of 150 needs 150 more, 100% and 75%, so it
					// falls back to calling 100.
					if (currentInPercent <= 10 || minInPercent < 30)
					{
						betAmount += addingValue;
					}
					else
					{
						betAmount = toCall;
						action = toCall == 0 ? PokerAction.CHECK : PokerAction.CALL;
					}
				}
			}
			if (action == PokerAction.RAISE)
			{
				// If no opponent still in the hand can cover more than the bot's total after this
				// bet, the bot pushes the whole stack.
				var shouldBeAllin = this.CheckIfRaiseCanBeAllin(pokerPlayerInfo.PlayerId, (long)betAmount);
				if (shouldBeAllin)
				{
					betAmount = (long)pokerPlayerInfo.Stack;
				}

				// Rounding comes after the all-in push; the steps never go above the stack, so an
				// all-in stays an all-in.
				betAmount = _raiseValues.GetRoundedRaiseValue(betAmount);
			}
			// A call that would leave less than one big blind behind is turned into an all-in
			// raise.
			if (action == PokerAction.CALL && (long)(this.pokerPlayerInfo.Stack - betAmount) < gameData.bigBlindAmount)
			{
				action = PokerAction.RAISE;
				betAmount = pokerPlayerInfo.Stack;//changed to all-in
			}
			// A fold always reports zero chips, whatever earlier steps set.
			if (action == PokerAction.FOLD)
				betAmount = 0L;
			return new PlayerDecideVO(action, betAmount, this.pokerPlayerInfo.PlayerId);
		}

		public bool decideShowOrHideCard()
		{
			// Shows the cards when the rounded random roll is 3 or less.
			return PokerMath.Round(PokerMath.RandomDouble(10.0)) <= 3.0;
		}

		private GeneralInfoObject getGeneralInfoObj(long __chipsNeededToCall, string __stateKind)
		{
			GeneralInfoObject generalInfoObject = new GeneralInfoObject();
			// The unit for every blind count below is the larger of the round's relevant bet and
			// the big blind.
			generalInfoObject.bigBlindBet = this._relevantBet >= this.pokerGameData.bigBlindAmount ? this._relevantBet : this.pokerGameData.bigBlindAmount;
			generalInfoObject.toCall = __chipsNeededToCall;
			generalInfoObject.toSpend = this.pokerPlayerInfo.Stack;
			// Example: 300 to call with a unit of 100 gives 3 blinds.
			generalInfoObject.blindAmountToCall = PokerMath.RoundToLong((double)generalInfoObject.toCall / (double)generalInfoObject.bigBlindBet);
			generalInfoObject.playersRaisedInTurn = this.GetPlayerRaisedInRound();
			generalInfoObject.playersTotal = this.pokerGameData.Players.Count;
			generalInfoObject.playersStillPlaying = this.GetPlayerPlayingAmount();
			generalInfoObject.playersAmount_aHead = this.getAmountPlayersAhead(this.GetPlayerIndex(this.pokerPlayerInfo));
			if (generalInfoObject.playersAmount_aHead > generalInfoObject.playersTotal)
				generalInfoObject.playersAmount_aHead = generalInfoObject.playersTotal;
			// Players still in, minus the bot and minus those still to act after it. Example: 5
			// still in with 2 ahead gives 2 before it.
			generalInfoObject.playersAmountBeforeMe = generalInfoObject.playersStillPlaying - 1 - generalInfoObject.playersAmount_aHead;
			generalInfoObject.ownTurnBet = this.pokerPlayerInfo.RoundBet;
			generalInfoObject.ownTotalRoundBet = this.pokerPlayerInfo.TotalBet;
			generalInfoObject.inAfterCall = generalInfoObject.ownTotalRoundBet + __chipsNeededToCall;
			generalInfoObject.ownTotalValueOnTable = generalInfoObject.ownTotalRoundBet + __chipsNeededToCall;
			generalInfoObject.totalTableBet = this.pokerGameData.CurrentTotalChipsInPot;
			generalInfoObject.profitOnTable = this.pokerGameData.CurrentTotalChipsInPot - generalInfoObject.ownTotalRoundBet;
			// Integer percent of pot plus call against the bot's own stake after calling. Example:
			// pot 600, call 100, own 200 gives 700*100/300 = 233.
			generalInfoObject.investPerc = (generalInfoObject.totalTableBet + __chipsNeededToCall) * 100L / generalInfoObject.ownTotalValueOnTable;
			// The call as a percent of what the bot has already put in; it is zero when nothing is
			// owed or nothing is in yet.
			if (__chipsNeededToCall == 0L || generalInfoObject.ownTotalRoundBet == 0L)
			{
				generalInfoObject.percToCall = 0.0f;
			}
			else
			{
				// The long division happens before Mathf.Round, so fractions are already cut off.
				// Example: 150 to call on 400 in gives 37.
				generalInfoObject.percToCall = Mathf.Round((float)(generalInfoObject.toCall * 100L / generalInfoObject.ownTotalRoundBet));
				// With less than one blind unit left, the call percent is capped at 50.
				if ((double)generalInfoObject.toSpend < (double)generalInfoObject.bigBlindBet && (double)generalInfoObject.percToCall > 50.0)
					generalInfoObject.percToCall = 50f;
			}
			generalInfoObject.raisedThisTurn = this.getAmountRaisedInfo().timesRaisedInTurn;
			// Each ranking is stored under a name that decideBalanceAverage reads back through
			// GetValue, so changing a field means keeping those keys in step.
			generalInfoObject.ranking_baToCall = this.rankBaToCall(generalInfoObject.blindAmountToCall, __stateKind);
			generalInfoObject.ranking_position = this.rankPosition(generalInfoObject.playersAmount_aHead, generalInfoObject.playersStillPlaying - 1);
			generalInfoObject.ranking_stillPlaying = this.rankStillPlaying(generalInfoObject.playersStillPlaying - 1, generalInfoObject.playersTotal - 1);
			// inAfterCall divided by bigBlindBet is long division, so 350 over 100 gives 3 before
			// rounding.
			generalInfoObject.ranking_alreadyEnoughIn = this.rankAlreadyEnoughIn(PokerMath.Round(generalInfoObject.inAfterCall / generalInfoObject.bigBlindBet), __stateKind);
			generalInfoObject.ranking_alreadyRaised = this.rankAlreadyRaised(generalInfoObject.playersRaisedInTurn, generalInfoObject.playersStillPlaying, __stateKind, generalInfoObject.blindAmountToCall);
			generalInfoObject.ranking_state = this.rankState(__stateKind);
			generalInfoObject.ranking_history_raise = this.rankHistoryRaise(generalInfoObject.playersStillPlaying - 1, __stateKind);
			double irritation = this.playerBehavior.irritation;
			generalInfoObject.steamyInflPerc = 0.0f;
			// Irritation at steamyLevel sets the influence to 80, and at tiltLevel to 100; call
			// aim, raise ranking and the fake-bluff roll all read it.
			if (irritation >= (double)this.conf.steamyObj.steamyLevel)
			{
				generalInfoObject.steamyInflPerc = 80f;
				if (irritation >= (double)this.conf.steamyObj.tiltLevel)
					generalInfoObject.steamyInflPerc = 100f;
			}
			return generalInfoObject;
		}

		private bool CheckIfRaiseCanBeAllin(int ownPlayerId, long __betToAdd)
		{
			// The bet is counted against other players' round bet plus stack, and players who
			// folded are ignored. The check compares PlayerId with the player id passed in.
			var ownTotalBet = pokerPlayerInfo.TotalBet + __betToAdd;
			long currentPlayerRoundBet = 0,
				currentPlayerStack = 0;

			for (int i = 0; i < pokerGameData.Players.Count; i++)
			{
				PokerPlayerInfo player = pokerGameData.Players[i];
				if (player.PlayerId == ownPlayerId)
				{
					continue;
				}

				if (player.LastAction != PokerAction.FOLD)
				{
					currentPlayerRoundBet = player.RoundBet;
					currentPlayerStack = player.Stack;
					// Example: own total after the bet is 900; an opponent with 200 in this round
					// and 800 behind can reach 1000, so the bet is not pushed to all-in.
					var totalBet = currentPlayerRoundBet + currentPlayerStack;
					if (totalBet > ownTotalBet)
					{
						return false;
					}
				}
			}

			// Also true when every opponent has folded.
			return true;
		}

		/// <summary>
		/// Walks the seats after the bot's index, wrapping to seat 0 once, and counts players whose
		/// check returns "ask". From seat 0 no wrap is needed, so the walk ends at the list's end.
		/// Example: 6 seats at index 3 visits 4, 5, 0, 1, 2. The visit count stops the loop after
		/// 20 seats.
		/// </summary>
		private int getAmountPlayersAhead(int playerIndex)
		{
			int playersAhead = 0;
			int seatsVisited = 0;
			bool wrapped = false;
			string action = string.Empty;
			for (int index = playerIndex + 1; index != playerIndex; ++index)
			{
				++seatsVisited;
				if (index >= this.pokerGameData.Players.Count)
				{
					if (!wrapped && playerIndex != 0)
					{
						index = 0;
						wrapped = true;
					}
					else
						break;
				}
				PokerPlayerInfo player = this.pokerGameData.Players[index];
				action = this.checkIfPlayerShouldBeAsked(player);
				if (action == "ask")
					++playersAhead;
				if (seatsVisited > 20)
					break;
			}
			return playersAhead;
		}

		/// <summary>
		/// Checks run in a fixed order and the first match wins; only "ask" counts as a player
		/// still to act. Example: 4 players in and 3 all-in leaves one player with chips, who is
		/// asked only if below the highest round bet and still holding chips.
		/// </summary>
		private string checkIfPlayerShouldBeAsked(PokerPlayerInfo player)
		{
			if (player.LastAction != PokerAction.FOLD)
			{
				if (this.GetPlayerPlayingAmount() == 1)
					return "winner";
				if (this.GetPlayersAllinAmount() == this.GetPlayerPlayingAmount())
					return "allInEnd";
				if (player.LastAction == PokerAction.ALLIN)
					return "allIn";
				if (this.GetPlayerPlayingAmount() - this.GetPlayersAllinAmount() <= 1)
				{
					if (player.RoundBet >= this.pokerGameData.CurrentRoundHighestBet)
						return "allInEnd";
					return player.Stack > 0L ? "ask" : "allInEnd";
				}
				if (player.Stack <= 0L)
					return "skip";
				if (player.LastAction == PokerAction.NONE)
					return "ask";
				return player.RoundBet < this.pokerGameData.CurrentRoundHighestBet ? "ask" : "nextState";
			}
			else
				return "skip";
		}

		/// <summary>
		/// Sums opponents' raises this turn and in total, skipping the bot by PlayerId;
		/// GetPlayerRaisedInRound below also counts the bot's own raises.
		/// </summary>
		private RaisedInfo getAmountRaisedInfo()
		{
			RaisedInfo raisedInfo = new RaisedInfo();
			for (int index = 0; index < this.pokerGameData.Players.Count; ++index)
			{
				PokerPlayerInfo player = this.pokerGameData.Players[index];
				if (this.pokerPlayerInfo.PlayerId != player.PlayerId)
				{
					raisedInfo.timesRaisedInTurn += player.RoundTimesRaised;
					raisedInfo.timesRaised += player.TotalTimesRaised;
				}
			}
			return raisedInfo;
		}

		/// <summary>
		/// A player whose last action is ALLIN also counts as playing, because only FOLD is
		/// excluded.
		/// </summary>
		private int GetPlayerPlayingAmount()
		{
			int playingCount = 0;
			for (int index = 0; index < this.pokerGameData.Players.Count; ++index)
			{
				if (this.pokerGameData.Players[index].LastAction != PokerAction.FOLD)
					++playingCount;
			}
			return playingCount;
		}

		private int GetPlayersAllinAmount()
		{
			int allInCount = 0;
			for (int index = 0; index < this.pokerGameData.Players.Count; ++index)
			{
				if (this.pokerGameData.Players[index].LastAction == PokerAction.ALLIN)
					++allInCount;
			}
			return allInCount;
		}

		private int GetPlayerIndex(PokerPlayerInfo pokerPlayerInfo)
		{
			return this.pokerGameData.Players.LastIndexOf(pokerPlayerInfo);
		}

		private int GetPlayerRaisedInRound()
		{
			int raisesInRound = 0;
			for (int index = 0; index < this.pokerGameData.Players.Count; ++index)
			{
				PokerPlayerInfo player = this.pokerGameData.Players[index];
				raisesInRound += player.RoundTimesRaised;
			}
			return raisesInRound;
		}

		/// <summary>
		/// Expects ascending thresholds and returns the last index whose threshold the value
		/// strictly exceeds, stopping at the first one it does not. Example with [0,2,5,9]: 6 gives
		/// 2, 0 gives 0, 10 gives 3.
		/// </summary>
		private int lookupRankingInArray(double __value, double[] __lookup_array)
		{
			if (__lookup_array == null || __lookup_array.Length == 0)
				return 0;
			int length = __lookup_array.Length;
			int rankIndex = 0;
			for (int index = 0; index < length; ++index)
			{
				if (__value > __lookup_array[index])
					rankIndex = index;
				else
					break;
			}
			return rankIndex;
		}

		/// <summary>
		/// A larger call reaches a higher threshold index, so the ranking falls from 10 toward 0.
		/// </summary>
		private double rankBaToCall(long __blindAmountToCall, string __stateKind)
		{
			if (__stateKind == string.Empty || __stateKind == "winner" || this.conf == null)
				return 0.0;
			double[] baToCallThresholds = this.conf.GetRank_State(__stateKind).ranking_baToCall_array;
			return (double)Bot.CONSIDERED_BIG_IRRITATION_INCREASE - (double)this.lookupRankingInArray((double)__blindAmountToCall, baToCallThresholds);
		}

		/// <summary>
		/// Example: 2 ahead out of 4 opponents gives 10 - 5 = 5; nobody ahead gives 10.
		/// </summary>
		private double rankPosition(int __playersHead, int __playersTotal)
		{
			double aheadShare = (double)__playersHead * (double)Bot.CONSIDERED_BIG_IRRITATION_INCREASE / (double)__playersTotal;
			double positionRank = (double)Bot.CONSIDERED_BIG_IRRITATION_INCREASE - aheadShare;
			return positionRank;
		}

		/// <summary>
		/// Example: 3 of 5 opponents still in gives 10 - 6 = 4.
		/// </summary>
		private double rankStillPlaying(int __stillPlaying, int __playersTotal)
		{
			double stillPlayingShare = (double)__stillPlaying * (double)Bot.CONSIDERED_BIG_IRRITATION_INCREASE / (double)__playersTotal;
			double stillPlayingRank = (double)Bot.CONSIDERED_BIG_IRRITATION_INCREASE - stillPlayingShare;
			return stillPlayingRank;
		}

		private double rankState(string __state)
		{
			return (double)this.conf.ranking_state_obj[__state];
		}

		/// <summary>
		/// Raises per remaining opponent, this turn and in the whole round, are each ranked as 10
		/// minus a threshold index, and the two rankings are averaged.
		/// </summary>
		private double rankHistoryRaise(int __stillPlaying, string __state)
		{
			if (__state == string.Empty || __state == "winner")
				return 0.0;
			if (this.conf.GetRank_State(__state) == null)
				return 0.0;
			RaisedInfo amountRaisedInfo = this.getAmountRaisedInfo();
			if (amountRaisedInfo == null)
				return 0.0;
			double raisesInTurnPerOpponent = amountRaisedInfo.timesRaisedInTurn != 0 ? (double)amountRaisedInfo.timesRaisedInTurn / (double)__stillPlaying : 0.0;
			double raisesInRoundPerOpponent = amountRaisedInfo.timesRaised != 0 ? (double)amountRaisedInfo.timesRaised / (double)__stillPlaying : 0.0;
			int turnRaiseRank = Bot.CONSIDERED_BIG_IRRITATION_INCREASE - this.lookupRankingInArray(raisesInTurnPerOpponent, this.conf.GetRank_State(__state).hist_raiseTurn_array);
			int roundRaiseRank = Bot.CONSIDERED_BIG_IRRITATION_INCREASE - this.lookupRankingInArray(raisesInRoundPerOpponent, this.conf.GetRank_State(__state).hist_raiseRound_array);
			return ((double)turnRaiseRank + (double)roundRaiseRank) / 2.0;
		}

		/// <summary>
		/// Returns the neutral top value 10 when there is no usable state.
		/// </summary>
		private double rankAlreadyEnoughIn(double __baInAfterCall, string __stateKind)
		{
			if (__stateKind == string.Empty || __stateKind == "winner" || this.conf.GetRank_State(__stateKind) == null)
				return 10.0;
			return (double)Bot.CONSIDERED_BIG_IRRITATION_INCREASE - (double)this.lookupRankingInArray(__baInAfterCall, this.conf.GetRank_State(__stateKind).alreadyEnoughIn_array);
		}

		/// <summary>
		/// Example: 2 raises with 4 players left gives 50%, so config index 5. A call of 3 blinds
		/// gives 3*100/7, about 42.9%, so about 0.43 of that value is returned. Calls of 7 or more
		/// blinds take the full value, and calls of 1 blind or less return 0.
		/// </summary>
		private double rankAlreadyRaised(int __amountRaisedThisTurn, int __playersLeft, string __stateKind, long __blindAmountToCall)
		{
			if (__amountRaisedThisTurn == 0 || __stateKind == string.Empty || __stateKind == "winner")
				return 0.0;
			double raisedSharePerc = PokerMath.Round((double)__amountRaisedThisTurn * 100.0 / (double)__playersLeft);
			if (raisedSharePerc > 100.0)
				raisedSharePerc = 100.0;
			long index = PokerMath.RoundToLong(raisedSharePerc / 10.0);
			double negation = this.conf.GetNegRatingAlreadyRaised_State(__stateKind)[index];
			if (__blindAmountToCall <= 1L)
				return 0.0;
			double baToCallPerc = (double)__blindAmountToCall * 100.0 / 7.0;
			return negation * (baToCallPerc <= 100.0 ? baToCallPerc : 100.0) / 100.0;
		}

		private ProcessRankObject processRanking(List<InfoRO> __ranking_array)
		{
			// Feel comes from the first chance entry and possibility from the last.
			PlayerFeelObject feelObj = this.processRankingToFeel(__ranking_array[0]);
			int ownPossCat = this.processRankingToPossibility(__ranking_array[__ranking_array.Count - 1]);
			int otherPossCat = this.processRankingToPossibility(__ranking_array[__ranking_array.Count - 1], true);
			// Example: own category 4 against opponents' 8 is a gap of -4, so own drops to 2. A
			// gap of -2 or -3 costs 1, and a gap above +3 adds 1.
			int possCatDiff = ownPossCat - otherPossCat;
			if (possCatDiff < -3)
				ownPossCat -= 2;
			else if (possCatDiff < -1)
				--ownPossCat;
			else if (possCatDiff > 3)
				++ownPossCat;
			return new ProcessRankObject(feelObj, ownPossCat);
		}

		private PlayerFeelObject processRankingToFeel(InfoRO __rankingObj)
		{
			double ownRanking = (double)__rankingObj.ownRanking;
			double otherRanking = (double)__rankingObj.otherRanking;
			double otherHigh = (double)__rankingObj.otherHigh;
			// Example: otherHigh 30 and otherRanking 120 give a win feel of 75.
			double __winFeelPerc = 100.0 - otherHigh * 100.0 / otherRanking;
			// Both ratios fall back to 0 when the own ranking is zero; otherChanceFeel grows as
			// opponents' ranking passes the bot's.
			double __otherChanceFeelPerc = ownRanking != 0.0 ? otherRanking * 100.0 / ownRanking : 0.0;
			double __oppDiffPerc = ownRanking != 0.0 ? ownRanking * 100.0 / otherRanking : 0.0;
			double __oppDiff = (double)(__rankingObj.ownRanking - __rankingObj.otherRanking);
			return new PlayerFeelObject()
			{
				winFeelPerc = __winFeelPerc,
				otherChanceFeelPerc = __otherChanceFeelPerc,
				oppDiff = __oppDiff,
				oppDiffPerc = __oppDiffPerc
			};
		}

		/// <summary>
		/// Same threshold scan as lookupRankingInArray, using the current street's feel array; an
		/// unknown street uses the preflop array.
		/// </summary>
		private int processWinFeel(double __winFeel, string __stateKind)
		{
			if (__stateKind == string.Empty || __stateKind == "winner")
				return 0;
			double[] ranking_feel_array;
			switch (__stateKind)
			{
				case "preflop":
					ranking_feel_array = this.conf.rank_preflop.ranking_feel_array;
					break;
				case "flop":
					ranking_feel_array = this.conf.rank_flop.ranking_feel_array;
					break;
				case "turn":
					ranking_feel_array = this.conf.rank_turn.ranking_feel_array;
					break;
				case "river":
					ranking_feel_array = this.conf.rank_river.ranking_feel_array;
					break;
				default:
					ranking_feel_array = this.conf.rank_preflop.ranking_feel_array;
					break;
			}
			int length = ranking_feel_array.Length;
			int feelCat = 0;
			for (int index = 0; index < length; ++index)
			{
				if (__winFeel > ranking_feel_array[index])
					feelCat = index;
				else
					break;
			}
			return feelCat;
		}

		/// <summary>
		/// Scans the config's integer thresholds with either the bot's own ranking or, when _other
		/// is set, the opponents' ranking.
		/// </summary>
		private int processRankingToPossibility(InfoRO __rankingObj, bool _other = false)
		{
			double ranking = _other ? (double)__rankingObj.otherRanking : (double)__rankingObj.ownRanking;
			int[] possibilityArray = this.conf.rankingToPossibility_array;
			int length = possibilityArray.Length;
			int possibilityCat = 0;
			for (int index = 0; index < length; ++index)
			{
				if (ranking > (double)possibilityArray[index])
					possibilityCat = index;
				else
					break;
			}
			return possibilityCat;
		}

		/// <summary>
		/// Weighted average of the two categories, rounded up and also stored in cat. Example:
		/// weights 3 and 1, feel 6, possibility 3 give 21/4 = 5.25, so 6.
		/// </summary>
		private int combineFeelAndPossibility(int __feelCat, int __possCat, string __stateKind)
		{
			int[] possibilityWeightArray = null;
			if (__stateKind == string.Empty || __stateKind == "winner")
				return 0;
			possibilityWeightArray = this.conf.GetFeelAndPosArray_State(__stateKind);
			int initialWeightTotal = 0;
			int initialWeightedTotal = 0;
			int feelWeight = 0;
			if (possibilityWeightArray != null)
				feelWeight = possibilityWeightArray[0];
			int weightTotalAfterFeel = initialWeightTotal + feelWeight;
			int weightedTotalAfterFeel = initialWeightedTotal + feelWeight * __feelCat;
			int possWeight = 0;
			if (possibilityWeightArray != null)
				possWeight = possibilityWeightArray[1];
			int weightTotal = weightTotalAfterFeel + possWeight;
			int weightedTotal = weightedTotalAfterFeel + possWeight * __possCat;
			return this.cat = PokerMath.CeilToInt((double)weightedTotal / (double)weightTotal);
		}

		private bool decideToCall(GeneralInfoObject __infoObj, string __stateKind)
		{
			if (__infoObj == null || this.conf == null || __stateKind == string.Empty || __stateKind == "winner")
				return false;
			// Automatic call when more than 90% of the bot's chips are already in. Example: 950 in
			// with 50 left is 95%.
			if ((double)__infoObj.ownTotalRoundBet * 100.0 / (double)(__infoObj.ownTotalRoundBet + pokerPlayerInfo.Stack) > 90.0)
				return true;
			// Also calls whenever something is already in and less than one blind unit remains.
			if (__infoObj.ownTotalRoundBet > 0L && pokerPlayerInfo.Stack < __infoObj.bigBlindBet)
				return true;
			double callAim = this.decideToCall_aim(__infoObj, __stateKind);
			// The config key is built from the street name, for example
			// "decision_balance_flop_obj".
			double decisionAverage = this.decideBalanceAverage(__infoObj, this.conf.decideConf["decision_balance_" + __stateKind + "_obj"], "toCall");
			if (__infoObj.ranking_alreadyRaised > 0.0)
			{
				double raiseAverage = this.decideBalanceAverage(__infoObj, this.conf.decideConf["decision_balance__raise_" + __stateKind + "_obj"], "toRaise");
				// After earlier raises the call score drops by (10 - raise score) times
				// ranking_alreadyRaised / 100. Example: raise score 4 and ranking 50 remove 3.
				decisionAverage -= (10.0 - raiseAverage) * (__infoObj.ranking_alreadyRaised / 100.0);
				if (decisionAverage < 0.0)
					decisionAverage = 0.0;
			}
			this.checkNervousChanges(__infoObj, decisionAverage, callAim);
			// A score below the aim can still lead to a call through the bluff-call test.
			return decisionAverage >= callAim || this.decideToBluffCall(__infoObj, __stateKind, decisionAverage);
		}

		private double decideToCall_aim(GeneralInfoObject __infoObj, string __stateKind)
		{
			// Example: callLimit 5 with influence 40 gives a range of 2; 6 blinds to call is 50%,
			// a shift of 1, so the aim is 5 - 1 + 1 = 5. The aim rises linearly with blinds to
			// call.
			double baToCallPerc = (double)__infoObj.blindAmountToCall * 100.0 / 12.0;
			double influenceRange = this.conf.callLimitInfluence * this.conf.callLimit / 100.0;
			double influenceShift = baToCallPerc * influenceRange / 100.0;
			double callAim = this.conf.callLimit - influenceRange / 2.0 + influenceShift;
			if (__infoObj.blindAmountToCall > 1L)
			{
				PlayerToManyCalledObject toManyCalledObject = (PlayerToManyCalledObject)null;
				switch (__stateKind)
				{
					case "preflop":
						toManyCalledObject = this.conf.toManyCalled_preflop_obj;
						break;
					case "flop":
						toManyCalledObject = this.conf.toManyCalled_flop_obj;
						break;
					case "turn":
						toManyCalledObject = this.conf.toManyCalled_turn_obj;
						break;
					case "river":
						toManyCalledObject = this.conf.toManyCalled_river_obj;
						break;
				}
				// Example: 2 players before the bot against called 4 is 50%; with infl 0.4 that is
				// 0.2; 6 blinds against ba 6 keeps the full 0.2, so an aim of 5 becomes 6.
				double beforeMePerc = (double)__infoObj.playersAmountBeforeMe * 100.0 / toManyCalledObject.called;
				double beforeMePercCapped = beforeMePerc <= 100.0 ? beforeMePerc : 100.0;
				double manyCalledInfluence = beforeMePercCapped * toManyCalledObject.infl / 100.0;
				double baPercOfCalledLimit = (double)__infoObj.blindAmountToCall * 100.0 / toManyCalledObject.ba;
				double manyCalledFactor = (baPercOfCalledLimit <= 100.0 ? baPercOfCalledLimit : 100.0) * manyCalledInfluence / 100.0;
				callAim += callAim * manyCalledFactor;
			}
			// Keeps the aim at most 8 before the steamy and memory changes.
			if (callAim > (double)Bot.CONSIDERED_BIG_IRRITATION_INCREASE - 2.0)
				callAim = (double)Bot.CONSIDERED_BIG_IRRITATION_INCREASE - 2.0;
			if ((double)__infoObj.steamyInflPerc > 0.0)
				callAim -= (double)__infoObj.steamyInflPerc * this.conf.steamyObj.InflMax_call / 100.0;
			// Memory only counts after a raise with more than one blind to call, or on any preflop
			// decision.
			if (__infoObj.playersRaisedInTurn > 0 && __infoObj.blindAmountToCall > 1L || __stateKind == "preflop")
			{
				MemoryInfo memoryInfo = this.pokerMemory.getMemoryInfo(this.pokerPlayerInfo.PlayerId, this.pokerGameData);
				if (memoryInfo != null)
				{
					float average = memoryInfo.average;
					float averageAsked = memoryInfo.averageAsked;
					double __mem_reli;
					double __maxMem;
					if (__infoObj.playersRaisedInTurn > 0)
					{
						__mem_reli = this.conf.mem_reli;
						__maxMem = this.conf.maxMem;
					}
					else
					{
						__mem_reli = this.conf.mem_reli_noRaise;
						__maxMem = this.conf.maxMem_noRaise;
					}
					// Example: averageAsked 10 against mem_reli 20 uses 50% of maxMem as the
					// memory influence.
					double askedPerc = (double)averageAsked * 100.0 / __mem_reli;
					double askedPercCapped = askedPerc > 100.0 ? 100.0 : askedPerc;
					double memInfluence = askedPercCapped * __maxMem / 100.0;
					// Opponents' average below 20 lowers the aim. Example: average 5 is 15 below,
					// 50% of 30, so the aim drops by half the influence. An average above 20
					// raises the aim at half influence, and only after a raise.
					double averageDiff = System.Math.Round((double)(20f - average));
					if (averageDiff > 0.0)
					{
						double averageDiffPerc = averageDiff * 100.0 / 30.0;
						double averageDiffPercCapped = averageDiffPerc > 100.0 ? 100.0 : averageDiffPerc;
						callAim -= averageDiffPercCapped * memInfluence / 100.0;
					}
					else if (__infoObj.playersRaisedInTurn > 0)
					{
						averageDiff *= -1.0;
						memInfluence /= 2.0;
						double averageDiffPerc = averageDiff * 100.0 / 30.0;
						double averageDiffPercCapped = averageDiffPerc > 100.0 ? 100.0 : averageDiffPerc;
						callAim += averageDiffPercCapped * memInfluence / 100.0;
					}
				}
			}
			// Final clamp to the range 0 to 8.
			if (callAim > (double)Bot.CONSIDERED_BIG_IRRITATION_INCREASE - 2.0)
				callAim = (double)Bot.CONSIDERED_BIG_IRRITATION_INCREASE - 2.0;
			else if (callAim < 0.0)
				callAim = 0.0;
			return callAim;
		}

		private bool decideToBluffCall(GeneralInfoObject __infoObj, string __stateKind, double __toCallRanking)
		{
			// Gives up at once when the call is 300% or more of the bot's stake while the
			// pot-to-stake ratio is under 110%, or when the call score is below 3.5.
			if (__stateKind == string.Empty || __stateKind == "winner" || ((double)__infoObj.investPerc < 110.0 && (double)__infoObj.percToCall >= 300.0) || __toCallRanking < 3.5)
				return false;
			double bluffCallBar = this.conf.bluffCallLimit;
			// Each player beyond three raises the bar by a twelfth. Example: bar 6 with 5 players
			// gives 7.
			if (__infoObj.playersStillPlaying > 3)
				bluffCallBar += bluffCallBar / 12.0 * (double)(__infoObj.playersStillPlaying - 3);
			// With a large pot against the bot's stake, the bar rises by 1.7 per 350% of call
			// percent.
			if ((double)__infoObj.investPerc >= 140.0)
			{
				double potOddsWeight = 1.7;
				double potOddsPerc = (double)__infoObj.percToCall * 100.0 / 350.0;
				bluffCallBar += potOddsPerc * potOddsWeight / 100.0;
			}
			long toCallPercOfStack = PokerMath.RoundToLong((double)__infoObj.toCall * 100.0 / (double)pokerPlayerInfo.Stack);
			// Cheap calls lower the bar. Example: a call of 10% of the stack is 50%, so the bar
			// drops by 0.7; a call of zero drops it by 1.4.
			if (toCallPercOfStack <= 20L)
			{
				double smallCallWeight = 1.4;
				double smallCallPerc = 100.0 - (double)toCallPercOfStack * 100.0 / 20.0;
				bluffCallBar -= smallCallPerc * smallCallWeight / 100.0;
			}
			// This state holds in playerAction and is reset when the street or hand changes.
			return (double)this.cat > bluffCallBar || (__stateKind == "river" && this.possCat > 6);
		}

		private bool decideToRaise(GeneralInfoObject __infoObj, string __stateKind, bool __force)
		{
			if (__infoObj.toSpend == 0L && !__force || __stateKind == string.Empty || __stateKind == "winner"
				|| this.conf == null || this.conf.decideConf == null)
				return false;
			// The raise score and its aim both come from the same street's raise config, and the
			// aim is scaled by the player type's raiseModifier.
			double raiseRanking = this.decideBalanceAverage(__infoObj, this.conf.decideConf["decision_balance__raise_" + __stateKind + "_obj"], "toRaise");
			double raiseAim = this.conf.decideConf["decision_balance__raise_" + __stateKind + "_obj"]["decideToRaiseAim"];
			if (this.conf != null)
				raiseAim *= this.conf.raiseModifier;
			// Slow play subtracts a random amount from the ranking. When it happens it also sets
			// playerAction.slowPlay, which then blocks bluff raises until the street or hand changes.
			double slowPlayAmount = calculateSlowPlay(raiseRanking, raiseAim, __stateKind, __infoObj);
			raiseRanking -= slowPlayAmount;
			if (raiseRanking <= 0.0)
				raiseRanking = 0.0;
			// Stored before the multi-raise cut and steamy boost; getRaiseAmount uses this value
			// as its config index.
			__infoObj.decideToRaiseRanking = raiseRanking;
			int raisedThisTurn = __infoObj.raisedThisTurn;
			if (raisedThisTurn > 1)
			{
				// Each raise made this turn cuts a tenth of the ranking, so ten or more raises
				// remove the whole ranking.
				double multiRaiseCut = raiseRanking * ((double)raisedThisTurn / Bot.CONSIDERED_BIG_IRRITATION_INCREASE);
				raiseRanking -= multiRaiseCut;
				if (raiseRanking < 0.0)
					raiseRanking = 0.0;
			}
			// Example: steamy influence 80 with InflMax_raise 2 adds 1.6.
			if ((double)__infoObj.steamyInflPerc > 0.0)
				raiseRanking += (double)__infoObj.steamyInflPerc * this.conf.steamyObj.InflMax_raise / 100.0;
			// The fully adjusted score is what decideToBluffRaise later checks against 2.
			__infoObj.raiseRankingBase = raiseRanking;
			return raiseRanking >= raiseAim;
		}

		private int getRaiseAmount(GeneralInfoObject __infoObj, string __stateKind)
		{
			if (__stateKind == string.Empty || __stateKind == "winner")
				return 0;
			// The rounded ranking indexes the street's min and max arrays, so those arrays need an
			// entry for every rounded ranking reached.
			long rankingIndex = PokerMath.RoundToLong(__infoObj.decideToRaiseRanking);
			double raiseMin = this.conf.GetRaiseAmountMin_State(__stateKind)[rankingIndex];
			double raiseSpread = this.conf.GetRaiseAmountMax_State(__stateKind)[rankingIndex] - raiseMin;
			double randomExtra = PokerMath.RandomDouble(0.0, raiseSpread);
			// Base amount in blind units, rounded to tens of chips and scaled by 1 + (100 -
			// negLevelPerc) * 0.4 / 100. Example: min 2, max 4, roll 1, unit 100 gives 300;
			// negLevelPerc 70 makes it 336.
			double scaledRaise = PokerMath.Round((raiseMin + randomExtra) * (double)__infoObj.bigBlindBet / 10.0) * 10.0 * (1.0 + (100.0 - (double)this.negLevelPerc) * 0.4 / 100.0);
			double raiseAmount = PokerMath.Round(scaledRaise);
			if (raiseAmount <= 0.0)
				raiseAmount = 0.0;
			return (int)raiseAmount;
		}

		private long decideToBluffRaise(GeneralInfoObject __infoObj, string __stateKind, double _raiseRanking)
		{
			if (__stateKind == string.Empty || __stateKind == "winner")
				return 0L;
			long __BetAmount = 0L;
			double bluffRanking = 0.0;
			PokerTurnObject pokerTurnObject = this.turnObj;
			PlayerAction playerAction = this.playerAction;
			// Any bluff already chosen as probe or steal, or a slow play, stops further bluff
			// raises until the street or hand changes.
			if (playerAction.bluff == "probe" || playerAction.bluff == "steal")
				return 0L;
			if (playerAction.slowPlay)
				return 0L;
			// Branches are tried in order and only the first match sets the bluff type and
			// ranking; playersRaised comes from turnObj.
			if (this.chanceCat >= 7 && this.otherChanceFeel > 150.0 && pokerTurnObject.playersRaised == 0)
			{
				playerAction.bluff = "probe";
				bluffRanking = 1.0;
			}
			else if (this.chanceCat >= 6.40 && this.otherChanceFeel < 140.0 && (double)PokerMath.CeilToInt(PokerMath.RandomDouble(10.0)) < this.conf.bluffConfig.smallScareMax)
			{
				playerAction.bluff = "probe";
				bluffRanking = 2.0;
			}
			else if (this.oppDiff < 0.0 && this.chanceCat >= 5 && this.otherChanceFeel < 160.0 && playerAction.bluff != "badFuture" && (double)PokerMath.CeilToInt(PokerMath.RandomDouble(5.0)) > 2.0)
			{
				// "badFuture" is not picked twice in a row. A small negative gap adds 1–3 to the
				// ranking and a gap of -8 or worse adds 3–6.
				playerAction.bluff = "badFuture";
				if (this.oppDiff > -8.0)
					bluffRanking = 1.0 + PokerMath.Round(PokerMath.RandomDouble(2.0));
				else
					bluffRanking = 3.0 + PokerMath.Round(PokerMath.RandomDouble(3.0));
			}
			else if (this.possCat > 8 && this.chanceCat <= 6)
			{
				playerAction.bluff = "goodFuture";
				bluffRanking = 2.0 + PokerMath.Round(PokerMath.RandomDouble(2.0));
			}
			else if (pokerTurnObject.playersRaised == 0 && this.cat >= 5 && (double)__infoObj.playersAmount_aHead <= (double)(-1 + PokerMath.CeilToInt(PokerMath.RandomDouble(3.0))))
			{
				// The steal happens if the roll is within stealMax, or otherwise when the pot is
				// at least 240% of the bot's stake.
				double stealRoll = PokerMath.Round(PokerMath.RandomDouble(10.0));
				if (stealRoll <= this.conf.bluffConfig.stealMax)
				{
					playerAction.bluff = "steal";
					bluffRanking = 1.0 + PokerMath.Round(PokerMath.RandomDouble(3.0));
				}
				else if ((double)__infoObj.investPerc >= 240.0)
				{
					playerAction.bluff = "steal";
					bluffRanking = 2.0 + PokerMath.Round(PokerMath.RandomDouble(3.0));
				}
			}
			else if (pokerTurnObject.playersRaised == 0 && this.cat >= 3 && (__infoObj.playersAmount_aHead < 2 && (double)PokerMath.CeilToInt(PokerMath.RandomDouble(10.0)) < this.conf.bluffConfig.riskyStealMax))
			{
				playerAction.bluff = "steal";
				bluffRanking = 1.0 + PokerMath.Round(PokerMath.RandomDouble(1.0));
			}
			else if (this.oppDiffPerc > 44.0 && this.otherChanceFeel < 500.0 && (this.otherChanceFeel >= 180.0 && pokerTurnObject.playersRaised < 2))
			{
				// Steamy influence of 80 or more adds 1 to fakeMax, and 100 adds another 1.
				double fakeRoll = PokerMath.Round(PokerMath.RandomDouble(10.0));
				double fakeMax = this.conf.bluffConfig.fakeMax;
				if (__infoObj.steamyInflPerc >= 80f)
					fakeMax += 1.0;
				if (__infoObj.steamyInflPerc == 100f)
					fakeMax += 1.0;
				if (fakeRoll <= fakeMax)
				{
					playerAction.bluff = "faking higher card";
					bluffRanking = 2.0 + PokerMath.Round(PokerMath.RandomDouble(4.0));
				}
			}
			// A weak real raise score and more than two players still to act each lower the bluff
			// ranking by 1; a ranking of 0 means no bluff amount.
			if (_raiseRanking < 2.0)
			{
				--bluffRanking;
				if (bluffRanking < 0.0)
					bluffRanking = 0.0;
			}
			if (__infoObj.playersAmount_aHead > 2)
			{
				--bluffRanking;
				if (bluffRanking < 0.0)
					bluffRanking = 0.0;
			}
			if (bluffRanking > 0.0)
				__BetAmount = this.getBluffRaiseAmount(__infoObj, __stateKind, bluffRanking);
			return __BetAmount;
		}

		private long getBluffRaiseAmount(GeneralInfoObject __infoObj, string __stateKind, double __bluffRanking)
		{
			if (__stateKind == string.Empty || __stateKind == "winner")
				return 0L;
			long rankingIndex = PokerMath.RoundToLong(__bluffRanking);
			// Per-street min and max in blind units, indexed by the rounded ranking and scaled by
			// bluffRaiseModifier. Example: min 3, max 5, extra 0.5, unit 100 gives 350.
			double raiseMin = this.conf.bluffConfig.raiseMin[__stateKind][rankingIndex] * this.conf.bluffRaiseModifier;
			double raiseSpread = this.conf.bluffConfig.raiseMax[__stateKind][rankingIndex] * this.conf.bluffRaiseModifier - raiseMin;
			double randomExtra = PokerMath.RandomDouble(raiseSpread);
			long bluffAmount = PokerMath.RoundToLong((raiseMin + randomExtra) * (double)__infoObj.bigBlindBet);
			if (bluffAmount <= 0L)
				bluffAmount = 0L;
			return bluffAmount;
		}

		private double decideBalanceAverage(
		  GeneralInfoObject __infoObj,
		  DecideBalanceObject __balanceObj,
		  string __debugName)
		{
			// The swing around cat shrinks as cat rises: cat 6 allows a spread of 2, and cat 10 or
			// more returns the fixed score 10.
			int catGap = Bot.CONSIDERED_BIG_IRRITATION_INCREASE - this.cat;
			double spread = catGap * 5 / 10.0;
			if (spread <= 0.0)
				return 10.0;
			double weightTotal = 0.0;
			double weightedTotal = 0.0;
			// Each key names a GeneralInfoObject value and each value is its weight; a config with
			// no weight returns cat unchanged.
			foreach (KeyValuePair<string, double> keyValuePair in __balanceObj)
			{
				double factorValue = __infoObj.GetValue(keyValuePair.Key);
				double weight = keyValuePair.Value;
				weightedTotal += factorValue * weight;
				weightTotal += weight;
			}
			if (weightTotal == 0.0)
				return (double)this.cat;
			double weightedAverage = weightedTotal / weightTotal;
			double averagePerc = weightedAverage * 100.0 / 10.0;
			// A weighted average of 0 to 10 maps to a swing from -spread/2 to +spread/2. Example:
			// cat 6, spread 2, average 7.5 gives 75%, so -1 + 1.5 = 0.5 and a score of 6.5.
			double swing = -1.0 * (spread / 2.0) + averagePerc * spread / 100.0;
			double roundedSwing = PokerMath.Round(swing * 100.0) / 100.0;
			double score = (double)this.cat + roundedSwing;
			if (score < 0.0)
				score = 0.0;
			return score;
		}

		private long calculateSlowPlay(double __raiseRanking, double __aim, string __state, GeneralInfoObject __infoObj)
		{
			if (__state == string.Empty || __state == "winner")
				return 0L;
			// Scores under 6 only slow play with cat and possCat high, win feel not below
			// otherChanceFeel and oppDiffPerc at least 100; scores of 6 or more skip these tests.
			if (__raiseRanking < 6.0)
			{
				if ((int)this.cat < 6 || this.winFeel < this.otherChanceFeel || (int)this.possCat < 5 || this.oppDiffPerc < 100.0)
					return 0L;
			}
			// Before the river the cut is 2 plus a random part bounded by slowPlayRandomMin. On
			// the river the cut is only a random part bounded by slowPlayRandomMax, and there is
			// no cut when nobody is still to act.
			long baseAmount = 2L;
			int maxExclusive = this.conf.slowPlayRandomMin;
			if (__state == "river")
			{
				baseAmount = 0L;
				maxExclusive = this.conf.slowPlayRandomMax;
				if (__infoObj.playersAmount_aHead == 0)
					return 0L;
			}
			long slowPlayAmount = baseAmount + PokerMath.RoundToLong(PokerMath.RandomDouble((double)maxExclusive));
			if (slowPlayAmount == 0L)
				return 0L;
			// Only a nonzero cut sets the flag, which then blocks bluff raises for the rest of the
			// street.
			this.playerAction.slowPlay = true;
			return slowPlayAmount;
		}

		public void addSteamy(bool __badBeat = false, bool _closedCards = false, bool defaultLose = false, string _reason = "")
		{
			long __relevantValue = this._relevantBet >= this.pokerGameData.bigBlindAmount ? this._relevantBet : this.pokerGameData.bigBlindAmount;
			// Example: 800 bet with a unit of 100 is 8 units; with maxBa 20 that is 40%, and with
			// stepDevider 10 that is 4 steps.
			long blindUnitsLost = PokerMath.RoundToLong((double)this.pokerPlayerInfo.TotalBet / (double)__relevantValue);
			double maxBa = !__badBeat ? this.conf.steamyObj.maxBa : this.conf.steamyObj.maxBaBadBeat;
			double lostPerc = blindUnitsLost * 100.0 / maxBa;
			double steps = PokerMath.RoundToLong(lostPerc / this.conf.steamyObj.stepDevider);
			// A loss too small to make one step still counts as half a step.
			if (steps == 0.0)
				steps = 0.5;
			double initialGain = 0.0;
			double irritationGain;
			// A bad beat takes precedence over closed cards when both flags are set.
			if (__badBeat)
				irritationGain = initialGain + steps * this.conf.steamyObj.stepBadBeat;
			else if (_closedCards)
				irritationGain = initialGain + steps * this.conf.steamyObj.stepClosed;
			else
				irritationGain = initialGain + steps * this.conf.steamyObj.step;
			// Continuing the example, 4 steps of 2 give 8, which is under 10, so it becomes 13. A
			// default loss keeps 40% of the gain, capped at 13.
			if (!defaultLose)
			{
				if (irritationGain < 10.0)
					irritationGain = PokerMath.Round(irritationGain * 1.6);
			}
			else
			{
				irritationGain = PokerMath.Round(irritationGain * 0.4);
				if (irritationGain > 13.0)
					irritationGain = 13.0;
			}
			this.playerBehavior.irritation += irritationGain;
			// altIrritation keeps only the latest gain, which didBigIrritationIncrease compares
			// with 10.
			this.playerBehavior.altIrritation = irritationGain;
			if (this.playerBehavior.irritation <= 100.0)
				return;
			this.playerBehavior.irritation = 100.0;
		}

		public void setLucky(bool p_mode)
		{
			this._lucky = p_mode;
		}

		public bool isLucky()
		{
			return this._lucky;
		}

		public bool isSteamy()
		{
			double irritation = this.playerBehavior.irritation;
			// Uses the same threshold that gives steamyInflPerc its value of 80.
			return irritation >= this.conf.steamyObj.steamyLevel;
		}

		public bool didBigIrritationIncrease()
		{
			double altIrritation = this.playerBehavior.altIrritation;
			return altIrritation >= 10.0;
		}

		public void reduceSteamy(bool __goodCall = false, string _reason = "")
		{
			double reduction = 0.0;
			if ((double)this.playerBehavior.irritation == 0.0)
				return;
			if (__goodCall)
			{
				long __relevantValue = this._relevantBet >= this.pokerGameData.bigBlindAmount ? this._relevantBet : this.pokerGameData.bigBlindAmount;
				// Example: 500 bet with a unit of 100 is 5 units, capped to 3, so the cut is 3
				// times reductionGoodCall; a bet under half a unit changes nothing.
				long blindUnitsBet = PokerMath.RoundToLong((double)this.pokerPlayerInfo.TotalBet / (double)__relevantValue);
				if (blindUnitsBet == 0L)
					return;
				if (blindUnitsBet > 3L)
					blindUnitsBet = 3L;
				reduction = this.conf.steamyObj.reductionGoodCall * (double)blindUnitsBet;
			}
			else
				reduction = this.conf.steamyObj.reduction;
			// Above steamyLevel the cut is scaled by reductionRatioWhenSteamed; irritation never
			// goes below zero.
			if ((double)this.playerBehavior.irritation > (double)this.conf.steamyObj.steamyLevel)
				reduction *= this.conf.steamyObj.reductionRatioWhenSteamed;
			this.playerBehavior.irritation -= reduction;
			if (this.playerBehavior.irritation < 0.0)
				this.playerBehavior.irritation = 0.0;
		}

		public void checkNervousChanges(GeneralInfoObject __infoObj, double __ranking, double __limit)
		{
		}
	}
}
