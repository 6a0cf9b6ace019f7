using System;
using System.Collections.Generic;
using UnityEngine;

namespace IxdeTo.PokerEngine.Core
{
	public class Bot : MonoBehaviour
	{
		public int pokerLevel;
		public int styleId;
		public int negLevel;
		public int lastRoundAsked;
		public int chanceCat;
		public int cat;
		public int possCat;
		public long negLevelPerc;
		private double winFeel;
		private double otherChanceFeel;
		private double oppDiff;
		private double oppDiffPerc;
		private string lastStateAsked;
		public PlayerConfig conf;
		public List<InfoRO> chance_array = new List<InfoRO>();
		private bool allowTrace;
		public const int CONSIDERED_BIG_IRRITATION_INCREASE = 10;
		private bool _lucky;
		public long _relevantBet;
		private RaiseValues _raiseValues;

		public PokerPlayerInfo pokerPlayerInfo;
		public PokerGameData pokerGameData;
		private PlayerBehavior playerBehavior;
		private PlayerAction playerAction;
		private PokerMemory pokerMemory;

		private PokerTurnObject turnObj = new PokerTurnObject();

		public void Init(PokerPlayerInfo _initObj, PokerGameData pokerGameData, PokerMemory pokerMemory)
		{
			playerBehavior = new PlayerBehavior();
			playerAction = new PlayerAction();
			_raiseValues = new RaiseValues();

			this.pokerGameData = pokerGameData;
			this.pokerMemory = pokerMemory;

			this.lastRoundAsked = -1;
			this.lastStateAsked = string.Empty;
			this.pokerLevel = _initObj.Level;

			// negLevel is 10 minus the level, so level 10 gives 0. negLevelPerc is the same value
			// as a percent, for example level 7 gives 30.
			this.negLevel = Bot.CONSIDERED_BIG_IRRITATION_INCREASE - this.pokerLevel;
			this.negLevelPerc = PokerMath.RoundToLong(this.negLevel * 100.0 / 10.0);
			PlayerTypes playerType = _initObj.PlayerType;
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
			// 20% of bots start nervous, 20% start steamy, and 60% are unchanged. The change is
			// made on the shared config object.
			double num = PokerMath.RandomDouble(0.0, 100.0);
			if (num < 20.0)
				this.makeCharacterAlteration("nervous");
			else if (num < 40.0)
				this.makeCharacterAlteration("steamy");

			this.pokerPlayerInfo = _initObj;
		}

		public void StartNewRound(long relevantBet)
		{
			_relevantBet = relevantBet;
		}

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

		private string GetRoundStateToString(RoundState roundState)
		{
			string empty = string.Empty;
			switch (roundState)
			{
				case RoundState.Flop:
					empty = "flop";
					break;
				case RoundState.PreFlop:
					empty = "preflop";
					break;
				case RoundState.River:
					empty = "river";
					break;
				case RoundState.Turn:
					empty = "turn";
					break;
				default:
					Debug.LogError((object)("ERROR GetRoundStateToString -> roundState = " + (object)roundState));
					break;
			}
			return empty;
		}

		private List<InfoRO> GetChanceArray()
		{
			return ChanceCalculator.Instance.getInfo(pokerPlayerInfo.SeatIndex, pokerGameData.Players.Count, this.GetRoundStateToString(this.pokerGameData.RoundState), pokerPlayerInfo.HandCards, pokerGameData.TableCards, pokerGameData.CardData.GetExcludedCards());
		}

		public PlayerDecideVO decide(PokerGameData gameData)
		{
			// The steps start at most at the stack (as the user's slider does), so rounding never asks for more than all-in.
			_raiseValues.CreateSteps(gameData.bigBlindAmount, System.Math.Min(gameData.MinimalBet, pokerPlayerInfo.Stack), pokerPlayerInfo.Stack);

			pokerGameData = gameData;
			bool __forceCalculation = false;
			bool flag = false;
			bool flag2 = false;
			// This is the amount still needed to match the highest total bet, capped at the stack,
			// so an all-in call is never more than the chips held.
			long toCall = this.pokerGameData.CurrentHighestTotalBet - this.pokerPlayerInfo.TotalBet;
			if (toCall > this.pokerPlayerInfo.Stack)
				toCall = this.pokerPlayerInfo.Stack;
			string __stateKind = this.GetRoundStateToString(this.pokerGameData.RoundState);
			if ((double)this.playerBehavior.nervous == 0.0)
				this.playerBehavior.nervous = 0.0;
			// Nervousness drops by 20 at every decision and is held at 0 or above.
			this.playerBehavior.nervous -= 20.0;
			if ((double)this.playerBehavior.nervous < 0.0)
				this.playerBehavior.nervous = 0.0;
			GeneralInfoObject infoObj = this.getGeneralInfoObj(toCall, __stateKind);
			// Hand evaluation is cached per street and round. It is recomputed only when the
			// street or the round number changes, so later decisions on the same street reuse
			// winFeel, cat and the other cached values.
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
				// The list was just cleared above, so this always fetches a fresh chance array
				// when a recalculation is forced.
				if (this.chance_array.Count == 0)
					this.chance_array = this.GetChanceArray();
				this.playerAction = new PlayerAction();
				ProcessRankObject processRankObject = this.processRanking(this.chance_array);
				PlayerFeelObject feelObj = processRankObject.feelObj;
				this.winFeel = feelObj.winFeelPerc;
				this.otherChanceFeel = feelObj.otherChanceFeelPerc;
				this.possCat = processRankObject.possCat;
				this.oppDiff = feelObj.oppDiff;
				this.oppDiffPerc = feelObj.oppDiffPerc;
				this.chanceCat = this.processWinFeel(feelObj.winFeelPerc, __stateKind);
				this.cat = this.combineFeelAndPossibility(this.chanceCat, processRankObject.possCat, __stateKind);
			}
			long num = toCall;
			if (num > this.pokerPlayerInfo.Stack)
				num = this.pokerPlayerInfo.Stack;
			PokerAction action = PokerAction.CHECK;
			long betAmount = 0L;
			if (toCall != 0L)
			{
				flag = this.decideToCall(infoObj, __stateKind);
				if (flag)
				{
					action = PokerAction.CALL;
					betAmount = num;
					// Chips committed by the call are removed from the spendable amount before the
					// raise decision reads it.
					infoObj.toSpend -= num;
				}
				else
					action = PokerAction.FOLD;
			}
			if (action != PokerAction.FOLD)
			{
				flag2 = this.decideToRaise(infoObj, __stateKind, false);
				if (flag2)
				{
					int raiseAmount = this.getRaiseAmount(infoObj, __stateKind);
					if (raiseAmount > 0)
					{
						action = PokerAction.RAISE;
						betAmount += (long)raiseAmount;
					}
				}
			}
			// A bluff raise is tried only when no value raise was chosen. It replaces the whole
			// bet amount, and it counts only if it is more than the amount needed to call.
			if (action != PokerAction.RAISE)
			{
				long num2 = this.decideToBluffRaise(infoObj, __stateKind, infoObj.raiseRankingBase);
				if (num2 > toCall)
				{
					action = PokerAction.RAISE;
					betAmount = num2;
				}
			}
			long stack = pokerPlayerInfo.Stack;
			// A bet of more than 95% of the stack is pushed to a full all-in. With a stack of
			// 1000, a bet of 960 becomes 1000.
			double num3 = betAmount * 100.0 / stack;
			if (num3 > 95.0)
				betAmount = stack;
			if (action == PokerAction.RAISE && betAmount < stack)
			{
				var minimalBet = pokerGameData.MinimalBet;
				var totalBet = betAmount;
				var betDifference = totalBet - toCall;

				// A raise that adds less than the minimal bet over the call is topped up only when
				// the extra is small: at most 10% of the bet, or under 30% of the minimum.
				// Otherwise the bot falls back to check or call.
				if (betDifference < minimalBet)
				{
					var addedToMinimum = minimalBet - betDifference;
					var noAddingMoney = stack - betAmount;
					var addingValue = noAddingMoney >= addedToMinimum ? addedToMinimum : noAddingMoney;
					// For example, with a bet of 300, a call of 200 and a minimum of 200, the
					// extra is 100. That is 33% of the bet and 50% of the minimum, so the bot only
					// calls.
					var currentInPercent = (addingValue * 100.0 / totalBet);
					var minInPercent = (addingValue * 100.0 / minimalBet);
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
				// If no opponent still in the hand could cover the raise, the bot goes all-in
				// instead.
				var shouldBeAllin = this.CheckIfRaiseCanBeAllin(pokerPlayerInfo.PlayerId, (long)betAmount);
				if (shouldBeAllin)
				{
					betAmount = (long)pokerPlayerInfo.Stack;
				}

				// Rounding to the raise steps happens last, after the all-in check. The steps are
				// rebuilt from the current blinds and stack at the top of decide().
				betAmount = _raiseValues.GetRoundedRaiseValue(betAmount);
			}
			// A call that would leave less than one big blind behind becomes an all-in, reported
			// as RAISE with the whole stack.
			if (action == PokerAction.CALL && (long)(this.pokerPlayerInfo.Stack - betAmount) < gameData.bigBlindAmount)
			{
				action = PokerAction.RAISE;
				betAmount = pokerPlayerInfo.Stack;//changed to all-in
			}
			if (action == PokerAction.FOLD)
				betAmount = 0L;
			return new PlayerDecideVO(action, betAmount, this.pokerPlayerInfo.PlayerId);
		}

		public bool decideShowOrHideCard()
		{
			return PokerMath.Round(PokerMath.RandomDouble(10.0)) <= 3.0;
		}

		private GeneralInfoObject getGeneralInfoObj(long __chipsNeededToCall, string __stateKind)
		{
			GeneralInfoObject generalInfoObject = new GeneralInfoObject();
			// The relevant bet set in StartNewRound is used when it is at least the big blind.
			// Otherwise the big blind is used. Every "blind amount" figure below is measured in
			// this unit.
			generalInfoObject.bigBlindBet = this._relevantBet >= this.pokerGameData.bigBlindAmount ? this._relevantBet : this.pokerGameData.bigBlindAmount;
			generalInfoObject.toCall = __chipsNeededToCall;
			generalInfoObject.toSpend = this.pokerPlayerInfo.Stack;
			generalInfoObject.blindAmountToCall = PokerMath.RoundToLong((double)generalInfoObject.toCall / (double)generalInfoObject.bigBlindBet);
			generalInfoObject.playersRaisedInTurn = this.GetPlayerRaisedInRound();
			generalInfoObject.playersTotal = this.pokerGameData.Players.Count;
			generalInfoObject.playersStillPlaying = this.GetPlayerPlayingAmount();
			generalInfoObject.playersAmount_aHead = this.getAmountPlayersAhead(this.GetPlayerIndex(this.pokerPlayerInfo));
			if (generalInfoObject.playersAmount_aHead > generalInfoObject.playersTotal)
				generalInfoObject.playersAmount_aHead = generalInfoObject.playersTotal;
			// The count of active opponents who act before this bot is derived as the rest: still
			// playing, minus self, minus those still to act.
			generalInfoObject.playersAmountBeforeMe = generalInfoObject.playersStillPlaying - 1 - generalInfoObject.playersAmount_aHead;
			generalInfoObject.ownTurnBet = this.pokerPlayerInfo.RoundBet;
			generalInfoObject.ownTotalRoundBet = this.pokerPlayerInfo.TotalBet;
			generalInfoObject.inAfterCall = generalInfoObject.ownTotalRoundBet + __chipsNeededToCall;
			generalInfoObject.ownTotalValueOnTable = generalInfoObject.ownTotalRoundBet + __chipsNeededToCall;
			generalInfoObject.totalTableBet = this.pokerGameData.CurrentTotalChipsInPot;
			generalInfoObject.profitOnTable = this.pokerGameData.CurrentTotalChipsInPot - generalInfoObject.ownTotalRoundBet;
			// This divides by own chips on the table after calling. If both the total bet and the
			// amount to call are zero, this division by zero throws.
			generalInfoObject.investPerc = (generalInfoObject.totalTableBet + __chipsNeededToCall) * 100L / generalInfoObject.ownTotalValueOnTable;
			if (__chipsNeededToCall == 0L || generalInfoObject.ownTotalRoundBet == 0L)
			{
				generalInfoObject.percToCall = 0.0f;
			}
			else
			{
				// Integer division truncates before rounding. For example, toCall 150 against 100
				// already in gives 150%.
				generalInfoObject.percToCall = Mathf.Round((float)(generalInfoObject.toCall * 100L / generalInfoObject.ownTotalRoundBet));
				if ((double)generalInfoObject.toSpend < (double)generalInfoObject.bigBlindBet && (double)generalInfoObject.percToCall > 50.0)
					generalInfoObject.percToCall = 50f;
			}
			generalInfoObject.raisedThisTurn = this.getAmountRaisedInfo().timesRaisedInTurn;
			generalInfoObject.ranking_baToCall = this.rankBaToCall(generalInfoObject.blindAmountToCall, __stateKind);
			generalInfoObject.ranking_position = this.rankPosition(generalInfoObject.playersAmount_aHead, generalInfoObject.playersStillPlaying - 1);
			generalInfoObject.ranking_stillPlaying = this.rankStillPlaying(generalInfoObject.playersStillPlaying - 1, generalInfoObject.playersTotal - 1);
			// inAfterCall / bigBlindBet is integer division of longs, so the value is already
			// truncated before Round.
			generalInfoObject.ranking_alreadyEnoughIn = this.rankAlreadyEnoughIn(PokerMath.Round(generalInfoObject.inAfterCall / generalInfoObject.bigBlindBet), __stateKind);
			generalInfoObject.ranking_alreadyRaised = this.rankAlreadyRaised(generalInfoObject.playersRaisedInTurn, generalInfoObject.playersStillPlaying, __stateKind, generalInfoObject.blindAmountToCall);
			generalInfoObject.ranking_state = this.rankState(__stateKind);
			generalInfoObject.ranking_history_raise = this.rankHistoryRaise(generalInfoObject.playersStillPlaying - 1, __stateKind);
			double irritation = this.playerBehavior.irritation;
			generalInfoObject.steamyInflPerc = 0.0f;
			// Irritation at or above the steamy level adds an 80% steamy influence, and at or
			// above the tilt level it adds 100%.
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
					var totalBet = currentPlayerRoundBet + currentPlayerStack;
					if (totalBet > ownTotalBet)
					{
						return false;
					}
				}
			}

			return true;
		}

		private int getAmountPlayersAhead(int playerIndex)
		{
			int num1 = 0;
			int num2 = 0;
			bool flag = false;
			string action = string.Empty;
			// This walks the seats clockwise from the one after this bot and wraps once to seat 0.
			// The 20-step cap guards against an endless loop, for example when the player index is
			// -1.
			for (int index = playerIndex + 1; index != playerIndex; ++index)
			{
				++num2;
				if (index >= this.pokerGameData.Players.Count)
				{
					if (!flag && playerIndex != 0)
					{
						index = 0;
						flag = true;
					}
					else
						break;
				}
				PokerPlayerInfo player = this.pokerGameData.Players[index];
				action = this.checkIfPlayerShouldBeAsked(player);
				if (action == "ask")
					++num1;
				if (num2 > 20)
					break;
			}
			return num1;
		}

		/// <summary>
		/// The checks are ordered: the game-level end states come first, then this player's all-in,
		/// then the one-player-left-to-act case, and then the usual ask and skip rules.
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

		private int GetPlayerPlayingAmount()
		{
			int num = 0;
			for (int index = 0; index < this.pokerGameData.Players.Count; ++index)
			{
				if (this.pokerGameData.Players[index].LastAction != PokerAction.FOLD)
					++num;
			}
			return num;
		}

		private int GetPlayersAllinAmount()
		{
			int num = 0;
			for (int index = 0; index < this.pokerGameData.Players.Count; ++index)
			{
				if (this.pokerGameData.Players[index].LastAction == PokerAction.ALLIN)
					++num;
			}
			return num;
		}

		private int GetPlayerIndex(PokerPlayerInfo pokerPlayerInfo)
		{
			return this.pokerGameData.Players.LastIndexOf(pokerPlayerInfo);
		}

		private int GetPlayerRaisedInRound()
		{
			int num = 0;
			for (int index = 0; index < this.pokerGameData.Players.Count; ++index)
			{
				PokerPlayerInfo player = this.pokerGameData.Players[index];
				num += player.RoundTimesRaised;
			}
			return num;
		}

		/// <summary>
		/// This returns the last index whose threshold is strictly below the value, which assumes
		/// the thresholds are ascending. A value at or below the first threshold gives 0, as does a
		/// null or empty array.
		/// </summary>
		private int lookupRankingInArray(double __value, double[] __lookup_array)
		{
			if (__lookup_array == null || __lookup_array.Length == 0)
				return 0;
			int length = __lookup_array.Length;
			int num = 0;
			for (int index = 0; index < length; ++index)
			{
				if (__value > __lookup_array[index])
					num = index;
				else
					break;
			}
			return num;
		}

		private double rankBaToCall(long __blindAmountToCall, string __stateKind)
		{
			if (__stateKind == string.Empty || __stateKind == "winner" || this.conf == null)
				return 0.0;
			double[] array = this.conf.GetRank_State(__stateKind).ranking_baToCall_array;
			return (double)Bot.CONSIDERED_BIG_IRRITATION_INCREASE - (double)this.lookupRankingInArray((double)__blindAmountToCall, array);
		}

		private double rankPosition(int __playersHead, int __playersTotal)
		{
			// The result is 10 minus a scaled share of the players acting after this bot. If no
			// opponents remain, the division gives infinity or NaN.
			double num1 = (double)__playersHead * (double)Bot.CONSIDERED_BIG_IRRITATION_INCREASE / (double)__playersTotal;
			double num2 = (double)Bot.CONSIDERED_BIG_IRRITATION_INCREASE - num1;
			return num2;
		}

		private double rankStillPlaying(int __stillPlaying, int __playersTotal)
		{
			double num1 = (double)__stillPlaying * (double)Bot.CONSIDERED_BIG_IRRITATION_INCREASE / (double)__playersTotal;
			double num2 = (double)Bot.CONSIDERED_BIG_IRRITATION_INCREASE - num1;
			return num2;
		}

		private double rankState(string __state)
		{
			return (double)this.conf.ranking_state_obj[__state];
		}

		private double rankHistoryRaise(int __stillPlaying, string __state)
		{
			if (__state == string.Empty || __state == "winner")
				return 0.0;
			if (this.conf.GetRank_State(__state) == null)
				return 0.0;
			RaisedInfo amountRaisedInfo = this.getAmountRaisedInfo();
			if (amountRaisedInfo == null)
				return 0.0;
			// Both raise counts are averaged per remaining opponent. A zero count short-circuits,
			// so zero opponents causes no division.
			double __value1 = amountRaisedInfo.timesRaisedInTurn != 0 ? (double)amountRaisedInfo.timesRaisedInTurn / (double)__stillPlaying : 0.0;
			double __value2 = amountRaisedInfo.timesRaised != 0 ? (double)amountRaisedInfo.timesRaised / (double)__stillPlaying : 0.0;
			int num3 = Bot.CONSIDERED_BIG_IRRITATION_INCREASE - this.lookupRankingInArray(__value1, this.conf.GetRank_State(__state).hist_raiseTurn_array);
			int num4 = Bot.CONSIDERED_BIG_IRRITATION_INCREASE - this.lookupRankingInArray(__value2, this.conf.GetRank_State(__state).hist_raiseRound_array);
			return ((double)num3 + (double)num4) / 2.0;
		}

		private double rankAlreadyEnoughIn(double __baInAfterCall, string __stateKind)
		{
			if (__stateKind == string.Empty || __stateKind == "winner" || this.conf.GetRank_State(__stateKind) == null)
				return 10.0;
			return (double)Bot.CONSIDERED_BIG_IRRITATION_INCREASE - (double)this.lookupRankingInArray(__baInAfterCall, this.conf.GetRank_State(__stateKind).alreadyEnoughIn_array);
		}

		private double rankAlreadyRaised(int __amountRaisedThisTurn, int __playersLeft, string __stateKind, long __blindAmountToCall)
		{
			if (__amountRaisedThisTurn == 0 || __stateKind == string.Empty || __stateKind == "winner")
				return 0.0;
			// The share of raises per player is clamped to 100% and rounded to an index from 0 to
			// 10 in the negation table.
			double num1 = PokerMath.Round((double)__amountRaisedThisTurn * 100.0 / (double)__playersLeft);
			if (num1 > 100.0)
				num1 = 100.0;
			long index = PokerMath.RoundToLong(num1 / 10.0);
			double negation = this.conf.GetNegRatingAlreadyRaised_State(__stateKind)[index];
			if (__blindAmountToCall <= 1L)
				return 0.0;
			// The negation grows linearly up to 7 blind amounts to call and is full from there.
			// Calls of one blind amount or less give 0.
			double num2 = (double)__blindAmountToCall * 100.0 / 7.0;
			return negation * (num2 <= 100.0 ? num2 : 100.0) / 100.0;
		}

		private ProcessRankObject processRanking(List<InfoRO> __ranking_array)
		{
			// The first entry gives the feel and the last gives the possibility. If the list is
			// empty, this throws.
			PlayerFeelObject feelObj = this.processRankingToFeel(__ranking_array[0]);
			int num1 = this.processRankingToPossibility(__ranking_array[__ranking_array.Count - 1]);
			int num2 = this.processRankingToPossibility(__ranking_array[__ranking_array.Count - 1], true);
			// The own possibility is lowered by 2 when the opponents' category is more than 3
			// higher, lowered by 1 when it is 2 or 3 higher, and raised by 1 when it is more than
			// 3 lower.
			int num3 = num1 - num2;
			if (num3 < -3)
				num1 -= 2;
			else if (num3 < -1)
				--num1;
			else if (num3 > 3)
				++num1;
			return new ProcessRankObject(feelObj, num1);
		}

		private PlayerFeelObject processRankingToFeel(InfoRO __rankingObj)
		{
			double ownRanking = (double)__rankingObj.ownRanking;
			double otherRanking = (double)__rankingObj.otherRanking;
			double otherHigh = (double)__rankingObj.otherHigh;
			// winFeel is the share of the opponents' ranking above their high value. otherRanking
			// must be non-zero.
			double __winFeelPerc = 100.0 - otherHigh * 100.0 / otherRanking;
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
			int num = 0;
			for (int index = 0; index < length; ++index)
			{
				if (__winFeel > ranking_feel_array[index])
					num = index;
				else
					break;
			}
			return num;
		}

		private int processRankingToPossibility(InfoRO __rankingObj, bool _other = false)
		{
			double num = _other ? (double)__rankingObj.otherRanking : (double)__rankingObj.ownRanking;
			int[] possibilityArray = this.conf.rankingToPossibility_array;
			int length = possibilityArray.Length;
			int num2 = 0;
			for (int index = 0; index < length; ++index)
			{
				if (num > (double)possibilityArray[index])
					num2 = index;
				else
					break;
			}
			return num2;
		}

		private int combineFeelAndPossibility(int __feelCat, int __possCat, string __stateKind)
		{
			int[] possibilityWeightArray = null;
			if (__stateKind == string.Empty || __stateKind == "winner")
				return 0;
			possibilityWeightArray = this.conf.GetFeelAndPosArray_State(__stateKind);
			int __value1 = 0;
			int __value2 = 0;
			int num1 = 0;
			if (possibilityWeightArray != null)
				num1 = possibilityWeightArray[0];
			int num2 = __value1 + num1;
			int num3 = __value2 + num1 * __feelCat;
			int num4 = 0;
			if (possibilityWeightArray != null)
				num4 = possibilityWeightArray[1];
			int num5 = num2 + num4;
			int num6 = num3 + num4 * __possCat;
			// This is a weighted ceiling mean of the feel and possibility categories. For example,
			// weights 2 and 1 with feel 5 and possibility 8 give ceil(18 / 3) = 6. Zero weights
			// make it NaN. It also stores the result in cat.
			return this.cat = PokerMath.CeilToInt((double)num6 / (double)num5);
		}

		private bool decideToCall(GeneralInfoObject __infoObj, string __stateKind)
		{
			if (__infoObj == null || this.conf == null || __stateKind == string.Empty || __stateKind == "winner")
				return false;
			// Pot-committed: once more than 90% of its chips are in, or when it has money in and
			// less than one big blind left, the bot always calls.
			if ((double)__infoObj.ownTotalRoundBet * 100.0 / (double)(__infoObj.ownTotalRoundBet + pokerPlayerInfo.Stack) > 90.0)
				return true;
			if (__infoObj.ownTotalRoundBet > 0L && pokerPlayerInfo.Stack < __infoObj.bigBlindBet)
				return true;
			double __to = this.decideToCall_aim(__infoObj, __stateKind);
			double decisionAverage = this.decideBalanceAverage(__infoObj, this.conf.decideConf["decision_balance_" + __stateKind + "_obj"], "toCall");
			if (__infoObj.ranking_alreadyRaised > 0.0)
			{
				double num = this.decideBalanceAverage(__infoObj, this.conf.decideConf["decision_balance__raise_" + __stateKind + "_obj"], "toRaise");
				// When others have raised, the call score is lowered in proportion to how weak the
				// raise score is.
				decisionAverage -= (10.0 - num) * (__infoObj.ranking_alreadyRaised / 100.0);
				if (decisionAverage < 0.0)
					decisionAverage = 0.0;
			}
			this.checkNervousChanges(__infoObj, decisionAverage, __to);
			return decisionAverage >= __to || this.decideToBluffCall(__infoObj, __stateKind, decisionAverage);
		}

		private double decideToCall_aim(GeneralInfoObject __infoObj, string __stateKind)
		{
			// The call threshold starts at callLimit, shifted by ±influence/2 across 0 to 12 blind
			// amounts to call.
			double num1 = (double)__infoObj.blindAmountToCall * 100.0 / 12.0;
			double num2 = this.conf.callLimitInfluence * this.conf.callLimit / 100.0;
			double num3 = num1 * num2 / 100.0;
			double num4 = this.conf.callLimit - num2 / 2.0 + num3;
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
				// Table lookup for callers is only set for the four street names. Any other value
				// leaves it null and throws here.
				double num5 = (double)__infoObj.playersAmountBeforeMe * 100.0 / toManyCalledObject.called;
				double __value = num5 <= 100.0 ? num5 : 100.0;
				double num6 = __value * toManyCalledObject.infl / 100.0;
				double num7 = (double)__infoObj.blindAmountToCall * 100.0 / toManyCalledObject.ba;
				double num8 = (num7 <= 100.0 ? num7 : 100.0) * num6 / 100.0;
				num4 += num4 * num8;
			}
			// The threshold is capped at 8 both before and after the memory adjustment, and
			// floored at 0.
			if (num4 > (double)Bot.CONSIDERED_BIG_IRRITATION_INCREASE - 2.0)
				num4 = (double)Bot.CONSIDERED_BIG_IRRITATION_INCREASE - 2.0;
			if ((double)__infoObj.steamyInflPerc > 0.0)
				num4 -= (double)__infoObj.steamyInflPerc * this.conf.steamyObj.InflMax_call / 100.0;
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
					double num5 = (double)averageAsked * 100.0 / __mem_reli;
					double __value1 = num5 > 100.0 ? 100.0 : num5;
					double num6 = __value1 * __maxMem / 100.0;
					// An opponent memory average under 20 lowers the threshold (looser calls). An
					// average over 20 raises it by half as much, and only after a raise. The full
					// effect is reached at a difference of 30.
					double num7 = System.Math.Round((double)(20f - average));
					if (num7 > 0.0)
					{
						double num8 = num7 * 100.0 / 30.0;
						double __value1_1 = num8 > 100.0 ? 100.0 : num8;
						num4 -= __value1_1 * num6 / 100.0;
					}
					else if (__infoObj.playersRaisedInTurn > 0)
					{
						num7 *= -1.0;
						num6 /= 2.0;
						double num8 = num7 * 100.0 / 30.0;
						double __value1_1 = num8 > 100.0 ? 100.0 : num8;
						num4 += __value1_1 * num6 / 100.0;
					}
				}
			}
			if (num4 > (double)Bot.CONSIDERED_BIG_IRRITATION_INCREASE - 2.0)
				num4 = (double)Bot.CONSIDERED_BIG_IRRITATION_INCREASE - 2.0;
			else if (num4 < 0.0)
				num4 = 0.0;
			return num4;
		}

		private bool decideToBluffCall(GeneralInfoObject __infoObj, string __stateKind, double __toCallRanking)
		{
			// No bluff call against a large call relative to own stake with low pot odds, or when
			// the call score is under 3.5.
			if (__stateKind == string.Empty || __stateKind == "winner" || ((double)__infoObj.investPerc < 110.0 && (double)__infoObj.percToCall >= 300.0) || __toCallRanking < 3.5)
				return false;
			double num1 = this.conf.bluffCallLimit;
			// The bar rises by 1/12 of itself for each active player beyond 3. Good pot odds raise
			// it, and a call under 20% of the stack lowers it.
			if (__infoObj.playersStillPlaying > 3)
				num1 += num1 / 12.0 * (double)(__infoObj.playersStillPlaying - 3);
			if ((double)__infoObj.investPerc >= 140.0)
			{
				double num2 = 1.7;
				double num3 = (double)__infoObj.percToCall * 100.0 / 350.0;
				num1 += num3 * num2 / 100.0;
			}
			long num4 = PokerMath.RoundToLong((double)__infoObj.toCall * 100.0 / (double)pokerPlayerInfo.Stack);
			if (num4 <= 20L)
			{
				double num2 = 1.4;
				double num3 = 100.0 - (double)num4 * 100.0 / 20.0;
				num1 -= num3 * num2 / 100.0;
			}
			// This state holds in playerAction and is reset when the street or hand changes.
			return (double)this.cat > num1 || (__stateKind == "river" && this.possCat > 6);
		}

		private bool decideToRaise(GeneralInfoObject __infoObj, string __stateKind, bool __force)
		{
			if (__infoObj.toSpend == 0L && !__force || __stateKind == string.Empty || __stateKind == "winner"
				|| this.conf == null || this.conf.decideConf == null)
				return false;
			double raiseRanking = this.decideBalanceAverage(__infoObj, this.conf.decideConf["decision_balance__raise_" + __stateKind + "_obj"], "toRaise");
			double doRaise = this.conf.decideConf["decision_balance__raise_" + __stateKind + "_obj"]["decideToRaiseAim"];
			if (this.conf != null)
				doRaise *= this.conf.raiseModifier;
			// Slow play subtracts a random amount from the ranking. When it happens it also sets
			// playerAction.slowPlay, which then blocks bluff raises until the street or hand changes.
			double num1 = calculateSlowPlay(raiseRanking, doRaise, __stateKind, __infoObj);
			raiseRanking -= num1;
			if (raiseRanking <= 0.0)
				raiseRanking = 0.0;
			// The ranking is stored before the multi-raise cut and the steamy boost, so
			// getRaiseAmount sizes the raise from this earlier value.
			__infoObj.decideToRaiseRanking = raiseRanking;
			int raisedThisTurn = __infoObj.raisedThisTurn;
			if (raisedThisTurn > 1)
			{
				// Each raise made this turn cuts a tenth of the ranking, so ten or more raises
				// remove the whole ranking.
				double num2 = raiseRanking * ((double)raisedThisTurn / Bot.CONSIDERED_BIG_IRRITATION_INCREASE);
				raiseRanking -= num2;
				if (raiseRanking < 0.0)
					raiseRanking = 0.0;
			}
			if ((double)__infoObj.steamyInflPerc > 0.0)
				raiseRanking += (double)__infoObj.steamyInflPerc * this.conf.steamyObj.InflMax_raise / 100.0;
			// decideToBluffRaise reads this value later. If decideToRaise returned early or was
			// never called, the field keeps whatever the info object already held.
			__infoObj.raiseRankingBase = raiseRanking;
			return raiseRanking >= doRaise;
		}

		private int getRaiseAmount(GeneralInfoObject __infoObj, string __stateKind)
		{
			if (__stateKind == string.Empty || __stateKind == "winner")
				return 0;
			// decideToRaiseRanking is used as an index into the raise tables, so it must stay
			// within their length after rounding.
			long __value = PokerMath.RoundToLong(__infoObj.decideToRaiseRanking);
			double num1 = this.conf.GetRaiseAmountMin_preflop_array(__stateKind)[__value];
			double num2 = this.conf.GetRaiseAmountMax_preflop_array(__stateKind)[__value] - num1;
			double num3 = PokerMath.RandomDouble(0.0, num2);
			// The ranking picks a min/max pair from the per-state table; a random value between
			// them is scaled by the relevant big blind and rounded to a multiple of 10. The factor
			// 1 + (100 - negLevelPerc) * 0.4 / 100 grows with level: level 10 gives negLevelPerc 0
			// and a factor of 1.4, level 0 gives 100 and a factor of 1.0.
			double num4 = PokerMath.Round((num1 + num3) * (double)__infoObj.bigBlindBet / 10.0) * 10.0 * (1.0 + (100.0 - (double)this.negLevelPerc) * 0.4 / 100.0);
			double num5 = PokerMath.Round(num4);
			if (num5 <= 0.0)
				num5 = 0.0;
			return (int)num5;
		}

		private long decideToBluffRaise(GeneralInfoObject __infoObj, string __stateKind, double _raiseRanking)
		{
			if (__stateKind == string.Empty || __stateKind == "winner")
				return 0L;
			long __BetAmount = 0L;
			double num = 0.0;
			PokerTurnObject pokerTurnObject = this.turnObj;
			PlayerAction playerAction = this.playerAction;
			// Any bluff already chosen as probe or steal, or a slow play, stops further bluff
			// raises until the street or hand changes.
			if (playerAction.bluff == "probe" || playerAction.bluff == "steal")
				return 0L;
			if (playerAction.slowPlay)
				return 0L;
			if (this.chanceCat >= 7 && this.otherChanceFeel > 150.0 && pokerTurnObject.playersRaised == 0)
			{
				playerAction.bluff = "probe";
				num = 1.0;
			}
			else if (this.chanceCat >= 6.40 && this.otherChanceFeel < 140.0 && (double)PokerMath.CeilToInt(PokerMath.RandomDouble(10.0)) < this.conf.bluffConfig.smallScareMax)
			{
				playerAction.bluff = "probe";
				num = 2.0;
			}
			else if (this.oppDiff < 0.0 && this.chanceCat >= 5 && this.otherChanceFeel < 160.0 && playerAction.bluff != "badFuture" && (double)PokerMath.CeilToInt(PokerMath.RandomDouble(5.0)) > 2.0)
			{
				playerAction.bluff = "badFuture";
				if (this.oppDiff > -8.0)
					num = 1.0 + PokerMath.Round(PokerMath.RandomDouble(2.0));
				else
					num = 3.0 + PokerMath.Round(PokerMath.RandomDouble(3.0));
			}
			else if (this.possCat > 8 && this.chanceCat <= 6)
			{
				playerAction.bluff = "goodFuture";
				num = 2.0 + PokerMath.Round(PokerMath.RandomDouble(2.0));
			}
			else if (pokerTurnObject.playersRaised == 0 && this.cat >= 5 && (double)__infoObj.playersAmount_aHead <= (double)(-1 + PokerMath.CeilToInt(PokerMath.RandomDouble(3.0))))
			{
				double __value = PokerMath.Round(PokerMath.RandomDouble(10.0));
				if (__value <= this.conf.bluffConfig.stealMax)
				{
					playerAction.bluff = "steal";
					num = 1.0 + PokerMath.Round(PokerMath.RandomDouble(3.0));
				}
				else if ((double)__infoObj.investPerc >= 240.0)
				{
					playerAction.bluff = "steal";
					num = 2.0 + PokerMath.Round(PokerMath.RandomDouble(3.0));
				}
			}
			else if (pokerTurnObject.playersRaised == 0 && this.cat >= 3 && (__infoObj.playersAmount_aHead < 2 && (double)PokerMath.CeilToInt(PokerMath.RandomDouble(10.0)) < this.conf.bluffConfig.riskyStealMax))
			{
				playerAction.bluff = "steal";
				num = 1.0 + PokerMath.Round(PokerMath.RandomDouble(1.0));
			}
			else if (this.oppDiffPerc > 44.0 && this.otherChanceFeel < 500.0 && (this.otherChanceFeel >= 180.0 && pokerTurnObject.playersRaised < 2))
			{
				double __value = PokerMath.Round(PokerMath.RandomDouble(10.0));
				double num2 = this.conf.bluffConfig.fakeMax;
				if (__infoObj.steamyInflPerc >= 80f)
					num2 += 1.0;
				if (__infoObj.steamyInflPerc == 100f)
					num2 += 1.0;
				if (__value <= num2)
				{
					playerAction.bluff = "faking higher card";
					num = 2.0 + PokerMath.Round(PokerMath.RandomDouble(4.0));
				}
			}
			// A weak raise ranking and more than two players acting behind each cut the bluff size
			// by one step, but never below zero.
			if (_raiseRanking < 2.0)
			{
				--num;
				if (num < 0.0)
					num = 0.0;
			}
			if (__infoObj.playersAmount_aHead > 2)
			{
				--num;
				if (num < 0.0)
					num = 0.0;
			}
			if (num > 0.0)
				__BetAmount = this.getBluffRaiseAmount(__infoObj, __stateKind, num);
			return __BetAmount;
		}

		private long getBluffRaiseAmount(GeneralInfoObject __infoObj, string __stateKind, double __bluffRanking)
		{
			if (__stateKind == string.Empty || __stateKind == "winner")
				return 0L;
			long num1 = PokerMath.RoundToLong(__bluffRanking);
			// The bluff ranking indexes the per-street min/max tables, scaled by the modifier and
			// the relevant big blind.
			double num2 = this.conf.bluffConfig.raiseMin[__stateKind][num1] * this.conf.bluffRaiseModifier;
			double num3 = this.conf.bluffConfig.raiseMax[__stateKind][num1] * this.conf.bluffRaiseModifier - num2;
			double num4 = PokerMath.RandomDouble(num3);
			long num5 = PokerMath.RoundToLong((num2 + num4) * (double)__infoObj.bigBlindBet);
			if (num5 <= 0L)
				num5 = 0L;
			return num5;
		}

		private double decideBalanceAverage(
		  GeneralInfoObject __infoObj,
		  DecideBalanceObject __balanceObj,
		  string __debugName)
		{
			int num1 = Bot.CONSIDERED_BIG_IRRITATION_INCREASE - this.cat;
			// The spread shrinks as cat rises: (10 - cat) / 2. At cat 10 or more the early return
			// gives the maximum score of 10.
			double __value1 = num1 * 5 / 10.0;
			if (__value1 <= 0.0)
				return 10.0;
			double __value2 = 0.0;
			double num2 = 0.0;
			foreach (KeyValuePair<string, double> keyValuePair in __balanceObj)
			{
				double num3 = __infoObj.GetValue(keyValuePair.Key);
				double num4 = keyValuePair.Value;
				num2 += num3 * num4;
				__value2 += num4;
			}
			// If all the balance weights are zero, the score is just the combined category, with
			// no table factors.
			if (__value2 == 0.0)
				return (double)this.cat;
			double num5 = num2 / __value2;
			double num6 = num5 * 100.0 / 10.0;
			// This maps the weighted average (0..10 becomes 0..100 percent) onto a swing of
			// ±spread/2 around cat. With cat 4, the spread is 3. An average of 10 gives +1.5 and
			// an average of 0 gives -1.5.
			double num7 = -1.0 * (__value1 / 2.0) + num6 * __value1 / 100.0;
			double num8 = PokerMath.Round(num7 * 100.0) / 100.0;
			double num9 = (double)this.cat + num8;
			if (num9 < 0.0)
				num9 = 0.0;
			return num9;
		}

		private long calculateSlowPlay(double __raiseRanking, double __aim, string __state, GeneralInfoObject __infoObj)
		{
			if (__state == string.Empty || __state == "winner")
				return 0L;
			// A strong raise ranking (6 or more) can always be slow-played. A weaker one can be
			// slow-played only if the hand is strong in every measure.
			if (__raiseRanking < 6.0)
			{
				if ((int)this.cat < 6 || this.winFeel < this.otherChanceFeel || (int)this.possCat < 5 || this.oppDiffPerc < 100.0)
					return 0L;
			}
			long num = 2L;
			int maxExclusive = this.conf.slowPlayRandomMin;
			// On the river the fixed base of 2 drops to 0, and the random range uses the max
			// setting. Slow play is skipped when no one is left to act behind.
			if (__state == "river")
			{
				num = 0L;
				maxExclusive = this.conf.slowPlayRandomMax;
				if (__infoObj.playersAmount_aHead == 0)
					return 0L;
			}
			// The result is zero only when the base is 0 (the river) and the random draw also
			// rounds to 0.
			long num1 = num + PokerMath.RoundToLong(PokerMath.RandomDouble((double)maxExclusive));
			if (num1 == 0L)
				return 0L;
			this.playerAction.slowPlay = true;
			return num1;
		}

		public void addSteamy(bool __badBeat = false, bool _closedCards = false, bool defaultLose = false, string _reason = "")
		{
			long __relevantValue = this._relevantBet >= this.pokerGameData.bigBlindAmount ? this._relevantBet : this.pokerGameData.bigBlindAmount;
			// Irritation grows with the chips lost, measured in blind units against maxBa or
			// maxBaBadBeat, then split into steps. A zero step count still adds a half step.
			long num1 = PokerMath.RoundToLong((double)this.pokerPlayerInfo.TotalBet / (double)__relevantValue);
			double num2 = !__badBeat ? this.conf.steamyObj.maxBa : this.conf.steamyObj.maxBaBadBeat;
			double num3 = num1 * 100.0 / num2;
			double num4 = PokerMath.RoundToLong(num3 / this.conf.steamyObj.stepDevider);
			if (num4 == 0.0)
				num4 = 0.5;
			double num5 = 0.0;
			double num6;
			if (__badBeat)
				num6 = num5 + num4 * this.conf.steamyObj.stepBadBeat;
			else if (_closedCards)
				num6 = num5 + num4 * this.conf.steamyObj.stepClosed;
			else
				num6 = num5 + num4 * this.conf.steamyObj.step;
			// Small normal gains are boosted ×1.6. Default losses are damped ×0.4 and capped at
			// 13. The total is capped at 100.
			if (!defaultLose)
			{
				if (num6 < 10.0)
					num6 = PokerMath.Round(num6 * 1.6);
			}
			else
			{
				num6 = PokerMath.Round(num6 * 0.4);
				if (num6 > 13.0)
					num6 = 13.0;
			}
			this.playerBehavior.irritation += num6;
			this.playerBehavior.altIrritation = num6;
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
			return irritation >= this.conf.steamyObj.steamyLevel;
		}

		public bool didBigIrritationIncrease()
		{
			double altIrritation = this.playerBehavior.altIrritation;
			// altIrritation holds only the most recent increase. At 10 or more it counts as a big
			// increase.
			return altIrritation >= 10.0;
		}

		public void reduceSteamy(bool __goodCall = false, string _reason = "")
		{
			double __value = 0.0;
			if ((double)this.playerBehavior.irritation == 0.0)
				return;
			if (__goodCall)
			{
				long __relevantValue = this._relevantBet >= this.pokerGameData.bigBlindAmount ? this._relevantBet : this.pokerGameData.bigBlindAmount;
				long num = PokerMath.RoundToLong((double)this.pokerPlayerInfo.TotalBet / (double)__relevantValue);
				// A good call reduces irritation by up to 3 blind units' worth. The reduction is
				// scaled when the bot is steamed, and irritation is floored at 0.
				if (num == 0L)
					return;
				if (num > 3L)
					num = 3L;
				__value = this.conf.steamyObj.reductionGoodCall * (double)num;
			}
			else
				__value = this.conf.steamyObj.reduction;
			if ((double)this.playerBehavior.irritation > (double)this.conf.steamyObj.steamyLevel)
				__value *= this.conf.steamyObj.reductionRatioWhenSteamed;
			this.playerBehavior.irritation -= __value;
			if (this.playerBehavior.irritation < 0.0)
				this.playerBehavior.irritation = 0.0;
		}

		public void checkNervousChanges(GeneralInfoObject __infoObj, double __ranking, double __limit)
		{
		}
	}
}
