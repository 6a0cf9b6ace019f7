/*
 * Builds every tunable of a bot personality from two signs and a poker level, so
 * PlayerLooseAggressive and its siblings only choose the signs. Fill turns the level into a skill
 * factor, weighted personality offsets t and a, and a sloppiness term, then derives each setting
 * from fixed base tables, scaled per street through STATE_RAISE_FACTOR. Every array handed to the
 * config is newly built or cloned, so changing one bot's config cannot alter the static tables or
 * another bot. Nothing random is drawn: the same name, level and signs always give equal values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IxdeTo.PokerEngine.Core
{
    /// <summary>
    /// Fills a PlayerConfig with a bot's personality. tight is +1 for tight (plays fewer hands:
    /// higher thresholds) and -1 for loose; aggressive is +1 (raises more) or -1 (passive, calls
    /// more). The personality is strongest at a low poker level and weighs half as much from level
    /// 25 on, where the values come close to balanced play.
    /// Scales as Bot reads them: categories, rankings and limits run 0..10; feel and possibility
    /// thresholds are percentages; raise sizes are in the bot's relevant big blind.
    /// </summary>
    internal static class PlayerProfile
    {
        /// <summary>
        /// STATES and STATE_RAISE_FACTOR are parallel, index 0 preflop through 3 river; river sizes
        /// come out 1.5 times the preflop ones.
        /// </summary>
        private static readonly string[] STATES = { "preflop", "flop", "turn", "river" };
        private static readonly double[] STATE_RAISE_FACTOR = { 1.0, 1.2, 1.4, 1.5 };

        /// <summary>
        /// The eleven-entry tables are indexed by the 0..10 category scale; index 0 is always 0.
        /// </summary>
        private static readonly double[] FEEL = { 0, 5, 12, 20, 30, 40, 50, 60, 70, 80, 90 };
        private static readonly double[] BA_TO_CALL = { 0, 1, 2, 3, 4, 5, 7, 9, 12, 16, 22 };
        private static readonly double[] HIST_RAISE_TURN = { 0, 0.15, 0.3, 0.45, 0.6, 0.8, 1.0, 1.3, 1.6, 2.0, 2.5 };
        private static readonly double[] HIST_RAISE_ROUND = { 0, 0.25, 0.5, 0.75, 1, 1.3, 1.6, 2, 2.5, 3, 4 };
        private static readonly double[] ALREADY_ENOUGH_IN = { 0, 1, 2, 3, 5, 7, 10, 14, 20, 28, 40 };
        private static readonly double[] RAISE_MIN = { 0, 0, 0, 0.5, 0.5, 0.75, 1, 1.25, 1.5, 2, 2.5 };
        private static readonly double[] RAISE_MAX = { 0, 0, 0.5, 1, 1.25, 1.5, 2, 2.5, 3, 3.5, 4.5 };
        /// <summary>
        /// The bluff size tables have seven entries, not eleven.
        /// </summary>
        private static readonly double[] BLUFF_RAISE_MIN = { 0, 1, 1.5, 2, 2.5, 3, 3.5 };
        private static readonly double[] BLUFF_RAISE_MAX = { 0, 1.5, 2.25, 3, 3.5, 4.25, 5 };

        public static void Fill(PlayerConfig conf, string name, int pokerLevel, int tight, int aggressive)
        {
            // Level 10 gives skill 0.4 and weight 0.8, so a tight bot has t = 0.8; level 0 or
            // below gives weight 1, level 25 and above 0.5.
            double skill = Mathf.Clamp01(pokerLevel / 25f);
            double weight = 1.0 - 0.5 * skill;
            double t = tight * weight;
            double a = aggressive * weight;
            // A weak player calls too much; this fades out with skill.
            double sloppy = 1.0 - skill;

            conf.name = name;
            // Tight at level 0 gets 3.0, loose 2.0.
            conf.relevantBetDivider = (float)(2.5 + 0.5 * t);
            conf.raiseModifier = (float)(1.0 - 0.15 * a);
            conf.bluffRaiseModifier = (float)(1.0 + 0.2 * a);
            // These use the raw sign, so the slow-play range does not change with level.
            conf.slowPlayRandomMin = aggressive > 0 ? 1 : 2;
            conf.slowPlayRandomMax = aggressive > 0 ? 2 : 3;
            // Loose at level 0 gives 4.0 - 0.6 - 0.6 = 2.8; tight at level 25 gives 4.0 + 0.3 =
            // 4.3.
            conf.callLimit = 4.0 + 0.6 * t - 0.6 * sloppy;
            // Also uses the raw tight sign: a tight bot goes from 50 at level 0 to 70 from level
            // 25, a loose one from 30 to 50.
            conf.callLimitInfluence = (int)Math.Round(40.0 + 10.0 * tight + 20.0 * skill);
            conf.bluffCallLimit = 6.5 + 0.5 * t + 0.3 * a - 0.5 * sloppy;
            conf.maxMem = 0.5 + 1.5 * skill;
            conf.mem_reli = 10.0;
            conf.maxMem_noRaise = 0.3 + skill;
            conf.mem_reli_noRaise = 15.0;
            conf.lastStateAsked = string.Empty;

            // Index 0 stays 0; entry i is about 9 per step, shifted by 3t: tight at level 0 gives
            // 12, 21 ... 93.
            conf.rankingToPossibility_array = new int[11];
            for (int i = 1; i < 11; i++)
                conf.rankingToPossibility_array[i] = (int)Math.Round(i * 9 + 3 * t);

            // These pairs are the same for every personality and level.
            conf.feelAndPoss_preflop_array = new int[] { 1, 2 };
            conf.feelAndPoss_flop_array = new int[] { 2, 2 };
            conf.feelAndPoss_turn_array = new int[] { 3, 2 };
            conf.feelAndPoss_river_array = new int[] { 2, 1 };

            conf.ranking_state_obj = new Dictionary<string, int>
            {
                { "preflop", 7 }, { "flop", 6 }, { "turn", 5 }, { "river", 5 }
            };

            // Each street gets its own rank object with its own arrays.
            conf.rank_preflop = MakeRank(t);
            conf.rank_flop = MakeRank(t);
            conf.rank_turn = MakeRank(t);
            conf.rank_river = MakeRank(t);

            // Tight at level 0 gets 6.0 and loose 5.0; the call balances take 0 in the same
            // constructor position.
            double raiseAim = 5.5 + 0.5 * t;
            conf.decideConf = new Dictionary<string, DecideBalanceObject>();
            for (int s = 0; s < STATES.Length; s++)
            {
                // The keys are built from STATES, so a lookup must use exactly these strings,
                // including the double underscore in the raise key.
                conf.decideConf["decision_balance_" + STATES[s] + "_obj"] = new DecideBalanceObject(0,
                    ranking_baToCall: 3, ranking_position: 1, ranking_stillPlaying: 1, ranking_state: 1,
                    ranking_history_raise: 2, ranking_alreadyEnoughIn: 0);
                conf.decideConf["decision_balance__raise_" + STATES[s] + "_obj"] = new DecideBalanceObject(raiseAim,
                    ranking_baToCall: 2, ranking_position: 2, ranking_stillPlaying: 2, ranking_state: 1,
                    ranking_history_raise: 3, ranking_alreadyEnoughIn: 1);
            }

            // Aggressive at level 0 gets 1.25, so the largest river maximum is 4.5 × 1.5 × 1.25 ≈
            // 8.44 big blinds.
            double raiseSize = 1.0 + 0.25 * a;
            conf.raiseAmountMin_preflop_array = Scale(RAISE_MIN, STATE_RAISE_FACTOR[0] * raiseSize);
            conf.raiseAmountMin_flop_array = Scale(RAISE_MIN, STATE_RAISE_FACTOR[1] * raiseSize);
            conf.raiseAmountMin_turn_array = Scale(RAISE_MIN, STATE_RAISE_FACTOR[2] * raiseSize);
            conf.raiseAmountMin_river_array = Scale(RAISE_MIN, STATE_RAISE_FACTOR[3] * raiseSize);
            conf.raiseAmountMax_preflop_array = Scale(RAISE_MAX, STATE_RAISE_FACTOR[0] * raiseSize);
            conf.raiseAmountMax_flop_array = Scale(RAISE_MAX, STATE_RAISE_FACTOR[1] * raiseSize);
            conf.raiseAmountMax_turn_array = Scale(RAISE_MAX, STATE_RAISE_FACTOR[2] * raiseSize);
            conf.raiseAmountMax_river_array = Scale(RAISE_MAX, STATE_RAISE_FACTOR[3] * raiseSize);

            BluffConfig bluff = new BluffConfig();
            // Bluff sizes scale with the street only; aggression is not applied here but changes
            // bluffRaiseModifier.
            bluff.raiseMin = new Dictionary<string, double[]>();
            bluff.raiseMax = new Dictionary<string, double[]>();
            for (int s = 0; s < STATES.Length; s++)
            {
                bluff.raiseMin[STATES[s]] = Scale(BLUFF_RAISE_MIN, STATE_RAISE_FACTOR[s]);
                bluff.raiseMax[STATES[s]] = Scale(BLUFF_RAISE_MAX, STATE_RAISE_FACTOR[s]);
            }
            // Chances out of 10 for each kind of bluff.
            bluff.stealMax = bluff.stealMaxConfig = 2.0 + a - 0.5 * t;
            // Loose-aggressive at level 0 gets steal 3.5, risky steal 2.5, fake 1.5 and small
            // scare 3.0; tight-passive gets 0.5, 0.5, 0.5 and 1.0. Each Max field starts equal to
            // its Config twin.
            bluff.riskyStealMax = bluff.riskyStealMaxConfig = 1.5 + 0.5 * a - 0.5 * t;
            bluff.fakeMax = bluff.fakeMaxConfig = 1.0 + 0.5 * a;
            bluff.smallScareMax = bluff.smallScareMaxConfig = 2.0 + a;
            conf.bluffConfig = bluff;

            SteamyObject steamy = new SteamyObject();
            // Skill raises both thresholds, steamy from 50 to 70 and tilt from 80 to 90; step runs
            // 3..5 at level 0 and 3.5..4.5 from level 25.
            steamy.steamyLevel = 50.0 + 20.0 * skill;
            steamy.tiltLevel = 80.0 + 10.0 * skill;
            steamy.step = 4.0 + a;
            steamy.maxBa = 20.0;
            steamy.maxBaBadBeat = 12.0;
            steamy.stepDevider = 20.0;
            steamy.stepBadBeat = 8.0;
            steamy.stepClosed = 3.0;
            steamy.reduction = 4.0;
            steamy.reductionGoodCall = 3.0;
            steamy.reductionRatioWhenSteamed = 0.5;
            steamy.steamyDiffMax = 20.0;
            steamy.InflMax_call = 1.5;
            steamy.InflMax_raise = 1.0 + 0.5 * a;
            conf.steamyObj = steamy;

            // Nervousness settings depend on neither personality nor level.
            NervousObject nervous = new NervousObject();
            nervous.negStep = 20.0;
            nervous.certaintyPenalty = 1.0;
            nervous.maxUnsure = 3.0;
            nervous.maxUnsureRanking = 40.0;
            nervous.maxBA = 15.0;
            nervous.maxBaRanking = 40.0;
            nervous.nervousLevel = 50.0;
            nervous.nervousTiltLevel = 80.0;
            conf.nervousObj = nervous;

            // infl is the share the call threshold grows by when callers and a big bet come before.
            double influence = 0.25 + 0.1 * t;
            // Preflop takes 3 as the first argument where later streets take 2; influence is 0.35
            // for tight at level 0 and 0.15 for loose.
            conf.toManyCalled_preflop_obj = new PlayerToManyCalledObject(3, 6, influence);
            conf.toManyCalled_flop_obj = new PlayerToManyCalledObject(2, 6, influence);
            conf.toManyCalled_turn_obj = new PlayerToManyCalledObject(2, 6, influence);
            conf.toManyCalled_river_obj = new PlayerToManyCalledObject(2, 6, influence);

            // Percent of the raise-score gap taken off the call score when others raised, by their share.
            double negation = 0.5 + 0.2 * t;
            // Tight at level 0 has negation 0.7, so the preflop table runs 0, 7 ... 70 and the
            // river one 0, 8.4 ... 84; loose at level 0 has 0.3, preflop up to 30.
            conf.negRating_alreadyRaised_preflop = Steps(10.0 * negation);
            conf.negRating_alreadyRaised_flop = Steps(10.0 * negation);
            conf.negRating_alreadyRaised_turn = Steps(11.0 * negation);
            conf.negRating_alreadyRaised_river = Steps(12.0 * negation);
        }

        /// <summary>Tight needs a better feel for each category and fears a bet sooner.</summary>
        private static PlayerRankObject MakeRank(double t)
        {
            PlayerRankObject rank = new PlayerRankObject();
            rank.ranking_feel_array = new double[FEEL.Length];
            for (int i = 1; i < FEEL.Length; i++)
                rank.ranking_feel_array[i] = Math.Max(1.0, FEEL[i] + 4.0 * t);
            // Factor 0.8 for tight at level 0 makes the top entry 17.6 instead of 22; loose gets
            // 1.2 and 26.4.
            rank.ranking_baToCall_array = Scale(BA_TO_CALL, 1.0 - 0.2 * t);
            // Cloned so a change in one rank object never reaches the shared static tables.
            rank.hist_raiseTurn_array = (double[])HIST_RAISE_TURN.Clone();
            rank.hist_raiseRound_array = (double[])HIST_RAISE_ROUND.Clone();
            rank.alreadyEnoughIn_array = (double[])ALREADY_ENOUGH_IN.Clone();
            return rank;
        }

        private static double[] Scale(double[] values, double factor)
        {
            // A new array each call, leaving the source table unchanged.
            double[] scaled = new double[values.Length];
            for (int i = 0; i < values.Length; i++)
                scaled[i] = values[i] * factor;
            return scaled;
        }

        /// <summary>Eleven values 0, step, 2 * step ... 10 * step.</summary>
        private static double[] Steps(double step)
        {
            // Eleven entries to match the 0..10 category scale.
            double[] values = new double[11];
            for (int i = 0; i < values.Length; i++)
                values[i] = i * step;
            return values;
        }
    }
}
