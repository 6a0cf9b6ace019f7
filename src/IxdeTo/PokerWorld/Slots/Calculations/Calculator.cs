/*
 * Runs one slot spin end to end and keeps the reel positions between spins through
 * SaveAndLoadProxy. DoSpinForUser loads the saved indexes, draws a random step per reel, applies
 * the steps, saves the result, reads a three-row window from each reel into a grid, and scores
 * every payline on that grid. Reel strips, paylines, pay table and bet tiers all come from the
 * Config held by Controller.Instance, so a Controller must have run Awake before a Calculator is
 * built. The reel count is fixed at three, both by the default indexes and by the step count.
 */
using System;
using System.Collections.Generic;
using IxdeTo.PokerWorld.Slots.Configs;
using IxdeTo.PokerWorld.Slots.Responses;
using IxdeTo.PokerWorld.Slots.Utils;
using UnityEngine;

namespace IxdeTo.PokerWorld.Slots.Calculations
{
    public class Calculator
    {
        Config                 m_Config;
        readonly string        m_CurrentReelIndexesSaveKey = "CURRENT_REEL_INDEXES";

        public Calculator()
        {
            m_Config = Controller.Instance.Config;
        }

        /// <summary>
        /// Returns the current reel indexes and the bet options for the given balance
        /// </summary>
        public InitResponseModel InitializeSpinForUser(long balance, int freeSpins = 0)
        {
            // Returns the saved indexes without advancing them, the bet tier Config picks for the
            // balance, and freeSpins passed through unchanged.
            return new InitResponseModel(GetCurrentReelIndexes(), m_Config.GetBetOptionsFromBalance(balance), freeSpins);
        }

        public SpinResponseModel DoSpinForUser(bool freeSpin, long userBet, bool autoSpin = false)
        {
            // For a free spin the caller's bet is replaced by the free-spin value from
            // SlotsManager, so the per-line stake and the reported bet both use that value.
            if (freeSpin)
            {
                userBet = Singleton<SlotsManager>.Instance.GetFreeSpinValue;
            }

            int[]                            previousReelIndexes  = GetCurrentReelIndexes();                                                 // Fetch current reel index state
            int[]                            reelIncrementSteps   = GetSpinStepsList(3);                                                     // Create increment steps
            // Overwrites previousReelIndexes in place and returns the same array, so after this
            // line both names hold the new positions; each new index comes from MathUtils.Repeat
            // given the old index, the step and that reel's length.
            int[]                            currentReelIndexes   = IncrementReelIndexesWithRandomValues(previousReelIndexes, reelIncrementSteps); // Increment reel indexes
            // The new positions are saved before scoring, so they persist even if a later step
            // throws.
            SetCurrentReelIndexes(currentReelIndexes);                                                   // Save new reel indexes
            List<List<int>>                  currentSlotValueGrid = GetSlotValueGridFromReelIndexes(currentReelIndexes);                     // Get the values from the indexes
            PaylinesResultModel              paylineResult        = CheckPaylines(currentSlotValueGrid, userBet);                            // Process the paylines and receive the results
            long                             totalWinPayouts      = 0;
            // There is one payout per payline, in payline order, and the total is their plain sum.
            for (int i = 0; i < paylineResult.payouts.Count; i++)
            {
                totalWinPayouts += paylineResult.payouts[i];
            }
            SpinResponseModel responseModel = new SpinResponseModel(reelIncrementSteps,
                                                                    currentReelIndexes,
                                                                    paylineResult.payouts,
                                                                    paylineResult.winLengths,
                                                                    userBet,
                                                                    totalWinPayouts,
                                                                    freeSpin,
                                                                    autoSpin);

            return responseModel;
        }

        /// <summary>
        /// Fetch random increment steps for each reel
        /// </summary>
        private int[] GetSpinStepsList(int steps)
        {
            int[] incrementSteps = new int[steps];
            for (int i = 0; i < steps; i++)
            {
                // Integer Random.Range excludes its maximum, so a reel of length 20 gets a step
                // from -19 to 0; a step of 0 leaves that reel where it was.
                incrementSteps[i] = -UnityEngine.Random.Range(0, m_Config.GetReelConfig(i).GetReelLength());
            }
            return incrementSteps;
        }

        /// <summary>
        /// Process the increment steps for the reel indexes
        /// </summary>
        private int[] IncrementReelIndexesWithRandomValues(int[] reelIndexes, int[] reelIncrementSteps)
        {
            for (int reelIndex = 0; reelIndex < reelIndexes.Length; reelIndex++)
            {
                reelIndexes[reelIndex] = MathUtils.Repeat(reelIndexes[reelIndex], reelIncrementSteps[reelIndex], m_Config.GetReelConfig(reelIndex).GetReelLength());
            }
            return reelIndexes;
        }

        /// <summary>
        /// Get the current slot symbol values based on the current reel indexes
        /// </summary>
        private List<List<int>> GetSlotValueGridFromReelIndexes(int[] reelIndexes)
        {
            List<List<int>> outputValueGrid = new List<List<int>>();
            for (int reelIndex = 0; reelIndex < reelIndexes.Length; reelIndex++)
            {
                ReelConfig reelConfigForCurrentReel = m_Config.GetReelConfig(reelIndex);
                List<int>  valuesFromCurrentReel    = new List<int>();
                // The grid holds one list per reel. j runs 2, 1, 0, so each reel's list holds the
                // values at offsets -2, -1 and 0 from its saved index, in that order, and the
                // saved index itself is the last of the three rows.
                for (int j = 2; j >= 0; j--)
                {
                    int currentIndex = MathUtils.Repeat(reelIndexes[reelIndex], -j, reelConfigForCurrentReel.GetReelLength());
                    valuesFromCurrentReel.Add(reelConfigForCurrentReel.GetValueByIndex(currentIndex));
                }
                outputValueGrid.Add(valuesFromCurrentReel);
            }
            return outputValueGrid;
        }

        /// <summary>
        /// Process every payline in the slot machine
        /// </summary>
        private PaylinesResultModel CheckPaylines(List<List<int>> currentSlotValues, long userBet)
        {
            // payouts and winLengths get exactly one entry per payline config, so their positions
            // line up with GetPaylineConfigs().
            PaylinesResultModel result = new PaylinesResultModel();
            result.payouts     = new List<long>();
            result.winLengths  = new List<int>();
            List<PaylineConfig> paylineConfigs = m_Config.GetPaylineConfigs();
            for (int i = 0; i < paylineConfigs.Count; i++)
            {
                CheckPayline(paylineConfigs[i], currentSlotValues, result.payouts, result.winLengths, userBet);
            }
            return result;
        }

        /// <summary>
        /// Process one payline
        /// </summary>
        private void CheckPayline(PaylineConfig paylineConfig, List<List<int>> currentSlotValues, List<long> payouts, List<int> winLengths, long userBet)
        {
            // The matrix is read as one list per reel, each flagging which of that reel's rows the
            // line crosses; its sizes must fit the three-reel, three-row grid or the indexer
            // throws.
            List<List<bool>> paylineMatrix    = paylineConfig.payline;
            List<int>        paylineSymbols   = new List<int>();
            bool             breakOutOfLoop   = false;
            int              paylineMatrixLen = paylineMatrix.Count;
            for (int reelIndex = 0; reelIndex < paylineMatrixLen; reelIndex++)
            {
                if (breakOutOfLoop)
                {
                    break;
                }
                List<bool> row = paylineMatrix[reelIndex];
                for (int rowIndex = 0; rowIndex < row.Count; rowIndex++)
                {
                    if (!row[rowIndex])
                    {
                        continue;
                    }
                    // The first flagged cell on reel 0 starts the run. A second flagged cell on
                    // reel 0 fails the test below, because one symbol is already collected while
                    // reelIndex is 0, and it ends the walk.
                    if (reelIndex == 0 && paylineSymbols.Count <= 0)
                    {
                        paylineSymbols.Add(currentSlotValues[reelIndex][rowIndex]);
                        continue;
                    }
                    // A cell extends the run only if exactly one symbol was taken from each
                    // earlier reel and it matches the previous symbol. Any other flagged cell
                    // stops the walk for all later reels, so only an unbroken left-to-right run
                    // counts. Example: middle-row symbols 4, 4, 7 give [4, 4] and a win length of
                    // 2.
                    if (paylineSymbols.Count > 0 && paylineSymbols.Count == reelIndex && paylineSymbols[reelIndex - 1] == currentSlotValues[reelIndex][rowIndex])
                    {
                        paylineSymbols.Add(currentSlotValues[reelIndex][rowIndex]);
                    }
                    else
                    {
                        breakOutOfLoop = true;
                        break;
                    }
                }
            }
            winLengths.Add(paylineSymbols.Count);
            // Each line is paid from an equal share of the bet, and integer division drops the
            // remainder: a bet of 5000 gives 250 per line over 20 paylines and 1666 over 3.
            long addPayout = CalculatePayoutForLineAndSymbol(paylineSymbols, userBet / m_Config.GetPaylineConfigs().Count);
            payouts.Add(addPayout);
        }

        /// <summary>
        /// Calculate the payout
        /// </summary>
        private long CalculatePayoutForLineAndSymbol(List<int> paylineSlotValues, long userBet)
        {
            // Uses the run's first symbol and its length, so even a one-symbol run pays whatever
            // the table lists at position 0. Example: payouts [0, 2, 10] for symbol 4 and a run of
            // two give 2 × 250 = 500.
            long payout = m_Config.GetPayTableConfig().GetPayoutBySymbolAndLineCount(paylineSlotValues[0], paylineSlotValues.Count);
            return payout * userBet;
        }

        /// <summary>
        /// Loads data and returns reel indexes, if there is no data, return default
        /// </summary>
        private int[] GetCurrentReelIndexes()
        {
            string loadedReelIndexes = Singleton<SaveAndLoadProxy>.Instance.Load(m_CurrentReelIndexesSaveKey);
            // An empty or missing save yields new int[3], with all reels at index 0; otherwise the
            // stored JSON is parsed and its reelIndexes array is returned.
            if (string.IsNullOrEmpty(loadedReelIndexes) == false)
            {
                ReelIndexesSaveData data;
                data = JsonUtility.FromJson<ReelIndexesSaveData>(Singleton<SaveAndLoadProxy>.Instance.Load(m_CurrentReelIndexesSaveKey));
                return data.reelIndexes;
            }
            return new int[3];
        }

        /// <summary>
        /// Save current reel indexes
        /// </summary>
        private void SetCurrentReelIndexes(int[] reelIndexes)
        {
            ReelIndexesSaveData data = new ReelIndexesSaveData(reelIndexes);
            // Stored as JSON under the same key GetCurrentReelIndexes reads, so the next spin
            // starts from these positions.
            Singleton<SaveAndLoadProxy>.Instance.Save(m_CurrentReelIndexesSaveKey, JsonUtility.ToJson(data));
        }
    }
}
