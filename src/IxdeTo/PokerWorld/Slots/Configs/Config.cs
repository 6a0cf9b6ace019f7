/*
 * Builds the slot machine's settings once, at construction, from a JSON text asset and hands them
 * out through getters. Each section (paylines, reels, pay table, bet tiers, free-spin interval) is
 * optional; a missing one leaves an empty list, a null pay table or a zero interval. List order
 * follows the file, and a reel's position in its list is the reel index Calculator uses. The
 * getters return the stored lists themselves, not copies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IxdeTo.PokerWorld.Slots.Configs
{
    public class Config
    {
        List<PaylineConfig>        m_PaylineConfigs = new List<PaylineConfig>();
        List<ReelConfig>           m_ReelConfigs    = new List<ReelConfig>();
        List<BetConfig>            m_betConfigs     = new List<BetConfig>();
        PayTableConfig             m_PayTableConfig;
        int                        m_TimeBetweenFreeSpins;
        JSONObject                 m_ConfigData;

        public Config(TextAsset file)
        {
            m_ConfigData = JSONObject.Create(file.text);
            ParseData(m_ConfigData);
        }

        private void ParseData(JSONObject config)
        {
            if (config.HasField("paylineConfigs"))
            {
                List<JSONObject> paylines = config["paylineConfigs"].list;
                for (int i = 0; i < paylines.Count; i++)
                {
                    m_PaylineConfigs.Add(new PaylineConfig(paylines[i]));
                }
            }
            if (config.HasField("reelConfigs"))
            {
                List<JSONObject> reels = config["reelConfigs"].list;
                for (int j = 0; j < reels.Count; j++)
                {
                    m_ReelConfigs.Add(new ReelConfig(reels[j]));
                }
            }
            if (config.HasField("payTable"))
            {
                JSONObject payTables = config["payTable"];
                m_PayTableConfig = new PayTableConfig(payTables);
            }
            if (config.HasField("betConfig"))
            {
                List<JSONObject> bets = config["betConfig"].list;
                for (int i = 0; i < bets.Count; i++)
                {
                    m_betConfigs.Add(new BetConfig(bets[i]));
                }
            }
            if (config.HasField("timeBetweenFreeSpins"))
            {
                m_TimeBetweenFreeSpins = (int)config["timeBetweenFreeSpins"].n;
            }
        }

        public List<PaylineConfig> GetPaylineConfigs()
        {
            return m_PaylineConfigs;
        }

        public PayTableConfig GetPayTableConfig()
        {
            return m_PayTableConfig;
        }

        public ReelConfig GetReelConfig(int index)
        {
            // The index is the reel position; an index out of range throws from the list indexer.
            return m_ReelConfigs[index];
        }

        public List<ReelConfig> GetReelConfigs()
        {
            return m_ReelConfigs;
        }

        public List<BetConfig> GetBetConfigs()
        {
            return m_betConfigs;
        }

        public long[] GetBetOptionsFromBalance(long balance)
        {
            // Walks from the last tier down. The last tier is the starting pick, and every earlier
            // tier whose balanceRequired is above the balance replaces it, so the result is the
            // lowest-indexed such tier, or the last tier if none qualifies. Example with
            // requirements [0, 1000, 5000]: balance 500 gives the 1000 tier and balance 2000 gives
            // the 5000 tier. At least one tier is needed, since the pick otherwise stays null when
            // bets is read.
            BetConfig closestLengthConfig = null;
            for (int i = m_betConfigs.Count - 1; i >= 0; i--)
            {
                BetConfig config = m_betConfigs[i];
                if (closestLengthConfig == null)
                {
                    closestLengthConfig = config;
                }
                else if (balance < config.balanceRequired)
                {
                    closestLengthConfig = config;
                }
            }
            return closestLengthConfig.bets;
        }

        public int GetTimeBetweenFreeSpins()
        {
            return m_TimeBetweenFreeSpins;
        }

        public bool IsBetValid(long betValue)
        {
            // True when any tier lists the exact value. The search does not stop at the first hit,
            // and with no tiers the result is false.
            bool isValid = false;
            for (int i = m_betConfigs.Count - 1; i >= 0; i--)
            {
                BetConfig config = m_betConfigs[i];
                for (int j = 0; j < config.bets.Length; j++)
                {
                    if (config.bets[j].Equals(betValue))
                    {
                        isValid = true;
                    }
                }
            }
            return isValid;
        }
    }
}
