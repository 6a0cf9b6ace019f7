/*
 * Holds the tuning data for one bot's play style. Most values exist once for each street: preflop,
 * flop, turn and river. The GetX_State methods turn a street name into the matching field, so
 * callers can choose a street at runtime. The smaller classes are plain holders for grouped
 * settings (ranking arrays, bluff limits, mood parameters). DecideBalanceObject sets a fixed set
 * of named weights.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IxdeTo.PokerEngine.Core
{
    /// <summary>
    /// The fields are public and the constructor takes no parameters, so a serializer can build and
    /// fill the object. Any value that is never set keeps its default: zero for numbers, null for
    /// arrays, dictionaries and nested objects.
    /// </summary>
    [System.Serializable]
    public class PlayerConfig
    {
        public string name;

        /// <summary>
        /// BotsManager's new-round code divides by this value when it works out the reference bet
        /// given to Bot.StartNewRound. A larger divider gives a smaller reference bet.
        /// </summary>
        public float relevantBetDivider;

        public float raiseModifier;
        public float bluffRaiseModifier;
        public int slowPlayRandomMin;
        public int slowPlayRandomMax;
        public double callLimit;
        public int callLimitInfluence;
        public double bluffCallLimit;
        public double maxMem;
        public double mem_reli;
        public double mem_reli_noRaise;
        public double maxMem_noRaise;
        public string lastStateAsked;

        #region Array

        public int[] rankingToPossibility_array;

        public double[] raiseAmountMin_preflop_array;
        public double[] raiseAmountMin_flop_array;
        public double[] raiseAmountMin_turn_array;
        public double[] raiseAmountMin_river_array;
        public double[] raiseAmountMax_preflop_array;
        public double[] raiseAmountMax_flop_array;
        public double[] raiseAmountMax_turn_array;
        public double[] raiseAmountMax_river_array;
        public int[] feelAndPoss_preflop_array;
        public int[] feelAndPoss_flop_array;
        public int[] feelAndPoss_turn_array;
        public int[] feelAndPoss_river_array;
        /// <summary>
        /// This is looked up by string key, and nothing here fills it.
        /// </summary>
        public Dictionary<string, int> ranking_state_obj;

        public PlayerRankObject rank_preflop;
        public PlayerRankObject rank_flop;
        public PlayerRankObject rank_turn;
        public PlayerRankObject rank_river;

        /// <summary>
        /// Maps a name to a DecideBalanceObject of weights. The keys and their contents come from
        /// outside this class.
        /// </summary>
        public Dictionary<string, DecideBalanceObject> decideConf;

        public PlayerStateObject slowPlay_obj;
        public BluffConfig bluffConfig;

        public SteamyObject steamyObj;
        public OnFireObject onFireObj;
        public NervousObject nervousObj;

        public PlayerToManyCalledObject toManyCalled_preflop_obj;
        public PlayerToManyCalledObject toManyCalled_flop_obj;
        public PlayerToManyCalledObject toManyCalled_turn_obj;
        public PlayerToManyCalledObject toManyCalled_river_obj;

        public double[] negRating_alreadyRaised_preflop;
        public double[] negRating_alreadyRaised_flop;
        public double[] negRating_alreadyRaised_turn;
        public double[] negRating_alreadyRaised_river;

        public double minCatToRaiseExtraHouse;

        #endregion Array

        public PlayerConfig()
        {
        }

        public void Debug()
        {
        }

        /// <summary>
        /// Matching is exact and case-sensitive, against "preflop", "flop", "turn" or "river". Any
        /// other string, such as "Flop", returns null, as do the four getters below. A field that
        /// was never set also returns null.
        /// </summary>
        public PlayerRankObject GetRank_State(string __stateKind)
        {
            switch (__stateKind)
            {
                case "preflop":
                    return this.rank_preflop;

                case "flop":
                    return this.rank_flop;

                case "turn":
                    return this.rank_turn;

                case "river":
                    return this.rank_river;
            }
            return null;
        }

        public double[] GetNegRatingAlreadyRaised_State(string __stateKind)
        {
            switch (__stateKind)
            {
                case "preflop":
                    return this.negRating_alreadyRaised_preflop;

                case "flop":
                    return this.negRating_alreadyRaised_flop;

                case "turn":
                    return this.negRating_alreadyRaised_turn;

                case "river":
                    return this.negRating_alreadyRaised_river;
            }
            return null;
        }

        public int[] GetFeelAndPosArray_State(string __stateKind)
        {
            switch (__stateKind)
            {
                case "preflop":
                    return this.feelAndPoss_preflop_array;

                case "flop":
                    return this.feelAndPoss_flop_array;

                case "turn":
                    return this.feelAndPoss_turn_array;

                case "river":
                    return this.feelAndPoss_river_array;
            }
            return null;
        }

        public double[] GetRaiseAmountMin_State(string __stateKind)
        {
            switch (__stateKind)
            {
                case "preflop":
                    return this.raiseAmountMin_preflop_array;

                case "flop":
                    return this.raiseAmountMin_flop_array;

                case "turn":
                    return this.raiseAmountMin_turn_array;

                case "river":
                    return this.raiseAmountMin_river_array;
            }
            return null;
        }

        public double[] GetRaiseAmountMax_State(string __stateKind)
        {
            switch (__stateKind)
            {
                case "preflop":
                    return this.raiseAmountMax_preflop_array;

                case "flop":
                    return this.raiseAmountMax_flop_array;

                case "turn":
                    return this.raiseAmountMax_turn_array;

                case "river":
                    return this.raiseAmountMax_river_array;
            }
            return null;
        }
    }

    /// <summary>
    /// Groups three values per street, held in the toManyCalled_*_obj fields: an extra amount
    /// already called, the amount to call, and an influence factor.
    /// </summary>
    public class PlayerToManyCalledObject
    {
        public double called; //how much extra bet is comming in before?!
        public double ba; // bet amount the bot have to call
        public double infl; //influence to certainty

        public PlayerToManyCalledObject(double called, double ba, double infl)
        {
            this.called = called;
            this.ba = ba;
            this.infl = infl;
        }

        public override string ToString()
        {
            // Formats numbers with the current culture. For example, called 1.5, ba 2 and infl 0.3
            // give "called:1.5, ba:2, infl:0.3" under an invariant-style culture.
            return string.Format("called:{0}, ba:{1}, infl:{2}", called, ba, infl);
        }
    }

    /// <summary>
    /// Holds one street's ranking arrays. PlayerConfig keeps one instance per street and returns it
    /// from GetRank_State.
    /// </summary>
    public class PlayerRankObject
    {
        public double[] ranking_feel_array;

        /*
		 *   double[] = b/a
		 */
        public double[] ranking_baToCall_array;

        public double[] hist_raiseTurn_array;

        public double[] hist_raiseRound_array;

        public double[] alreadyEnoughIn_array;
    }

    /// <summary>
    /// Holds one int per street. The constructor takes them in street order (preflop, flop, turn,
    /// river), so a caller that swaps arguments silently swaps streets.
    /// </summary>
    public class PlayerStateObject
    {
        public int preflop, flop, turn, river;

        public PlayerStateObject(int preflop, int flop, int turn, int river)
        {
            this.preflop = preflop;
            this.flop = flop;
            this.turn = turn;
            this.river = river;
        }
    }

    [Serializable]
    public class BluffConfig
    {
        /// <summary>
        /// These are string-keyed arrays of bounds. Callers must use the same key strings that
        /// filled them, or the lookup misses.
        /// </summary>
        public Dictionary<string, double[]> raiseMin;
        public Dictionary<string, double[]> raiseMax;
        /// <summary>
        /// Each limit has two fields, one with a Config suffix and one without. Nothing in this
        /// class links the two.
        /// </summary>
        public double stealMaxConfig, stealMax;
        public double riskyStealMaxConfig, riskyStealMax;
        public double fakeMaxConfig, fakeMax;
        public double smallScareMaxConfig, smallScareMax;

        public BluffConfig()
        {
        }
    }

    [Serializable]
    public class SteamyObject
    {
        /// <summary>
        /// Plain data read by the bot logic elsewhere. Every value defaults to 0 until set.
        /// </summary>
        public double steamyLevel;
        public double tiltLevel;
        public double step;
        public double maxBa;
        public double reduction;
        public double reductionGoodCall;
        public double reductionRatioWhenSteamed;
        public double stepBadBeat;
        public double stepClosed;
        public double maxBaBadBeat;
        public double steamyDiffMax;
        public double stepDevider;
        public double InflMax_call;
        public double InflMax_raise;

        public SteamyObject()
        {
        }
    }

    [Serializable]
    public class OnFireObject
    {
        /// <summary>
        /// Three tuning numbers, all 0 unless set.
        /// </summary>
        public double penalty;
        public double negStep;
        public double posStep;

        public OnFireObject()
        {
        }
    }

    [Serializable]
    public class NervousObject
    {
        /// <summary>
        /// Plain data, all 0 unless set.
        /// </summary>
        public double negStep;
        public double certaintyPenalty;
        public double maxUnsure;
        public double maxUnsureRanking;
        public double maxBA;
        public double maxBaRanking;
        public double nervousLevel;
        public double nervousTiltLevel;

        public NervousObject()
        {
        }
    }

    /// <summary>
    /// Is a string-to-double dictionary, so weights are read by key name. The constructor always
    /// writes the same seven keys, and any weight not given is 0. Reading a key outside these seven
    /// throws KeyNotFoundException unless a caller added it.
    /// </summary>
    public class DecideBalanceObject : Dictionary<string, double>
    {
        public DecideBalanceObject(double decideToRaiseAim = 0, double
                    ranking_baToCall = 0,
                    double ranking_position = 0,
                    double ranking_stillPlaying = 0,
                    double ranking_state = 0,
                    double ranking_history_raise = 0,
                    double ranking_alreadyEnoughIn = 0)
            : base()
        {
            // The indexer is used instead of Add, so writing the same key again overwrites it
            // rather than throwing.
            this["decideToRaiseAim"] = decideToRaiseAim;
            this["ranking_baToCall"] = ranking_baToCall;
            this["ranking_position"] = ranking_position;
            this["ranking_stillPlaying"] = ranking_stillPlaying;
            this["ranking_state"] = ranking_state;
            this["ranking_history_raise"] = ranking_history_raise;
            this["ranking_alreadyEnoughIn"] = ranking_alreadyEnoughIn;
        }
    }
}
