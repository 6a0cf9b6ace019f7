/*
 * Scene component that loads the slot Config from a text asset on Awake and exposes it, with the
 * line colours and the symbol dictionary, through a static Instance; it also forwards start and
 * stop requests to the Engine. While alive it listens to InputManager key-down events and maps
 * keys to debug actions: engine state changes, a test spin, a simulation, config dumps to the
 * console and a big-win event. Subscribing in Awake and unsubscribing in OnDestroy keeps the
 * static event from calling a destroyed object.
 */
using UnityEngine;
using System.Collections.Generic;
using IxdeTo.PokerWorld.Slots.Calculations;
using IxdeTo.PokerWorld.Slots.Configs;
using IxdeTo.PokerWorld.Slots.Responses;
using IxdeTo.PokerWorld.Slots.Simulations;
using IxdeTo.PokerWorld.Slots.Symbols;

namespace IxdeTo.PokerWorld.Slots
{
    public class Controller : MonoBehaviour
    {
        [SerializeField] Engine              m_Engine = default;
        [SerializeField] TextAsset           m_ConfigFile = default;
        [SerializeField] Color[]             m_LineColors = default;
        [SerializeField] SymbolDictionary    m_SymbolDictionary = default;
        Config                               m_Config;

        public static Controller Instance;
        public Color[]                       LineColors { get { return m_LineColors; } }
        public SymbolDictionary              symbolDictionary { get { return m_SymbolDictionary; } }
        public Config                        Config { get { return m_Config; } }

        //Runtime
        private void Awake()
        {
            // Only the first Controller becomes Instance. A later one still builds its own Config
            // and listens for keys, but Calculator keeps reading the first one's Config.
            if (Instance == null)
            {
                Instance = this;
            }
            m_Config = new Config(m_ConfigFile);
            AddKeyListeners(true);
        }

        private void OnDestroy()
        {
            AddKeyListeners(false);
        }

        private void AddKeyListeners(bool add)
        {
            if (add)
            {
               InputManager.OnKeyDownInput += OnInput;
            }
            else
            {
               InputManager.OnKeyDownInput -= OnInput;
            }
        }

        private void OnInput(KeyCode key)
		{
			// Keys are tested one after another rather than with else-if; each event carries one
			// key, so at most one branch runs.
			if (key == KeyCode.Keypad1)
			{
				m_Engine.ChangeState(State.STARTING);
			}
			if (key == KeyCode.Keypad2)
			{
				m_Engine.ChangeState(State.STOPPING);
			}
			if (key == KeyCode.KeypadMinus)
			{
				// A test spin through the real path: with a non-free bet of 5000, it advances and
				// saves the reel indexes like any other spin.
				Calculator                      calculator      = new Calculator();
                SpinResponseModel responseModel = calculator.DoSpinForUser(false, 5000);
				responseModel.PrintData();
			}
			if (key == KeyCode.KeypadPlus)
			{
				Simulation simulation = new Simulation(1000000, 1, 50000, 5000, 0);
			}
            if (key == KeyCode.Keypad3)
            {
                List<PaylineConfig> paylineConfigs = m_Config.GetPaylineConfigs();
                print("<---------- Payline Config ---------->\n< Click on debug to see all values >");
                for (int i = 0; i < paylineConfigs.Count; i++)
                {
                    print(paylineConfigs[i].GetPaylineDebugString());
                    print("<-------------------->");
                }
            }
            if (key == KeyCode.Keypad4)
            {
                print("<--- Reel Config --->");
                List<ReelConfig> reels = m_Config.GetReelConfigs();
                for (int i = 0; i < reels.Count; i++)
                {
                    print(reels[i].GetReelDebugString());
                }
                print("<-------------------->");
            }
            if (key == KeyCode.Keypad5)
            {
                print("<--------- PayTable Config --------->\n< Click on debug to see all values >");
                PayTableConfig payTables  = m_Config.GetPayTableConfig();
                // This needs a payTable section in the config; without one the pay table is null
                // and this call throws.
                print(payTables.GetPayTableDebugString());
                print("<-------------------------------------->");
            }
            if (key == KeyCode.Keypad6)
            {
                print("<--- Bet Config --->");
                List<BetConfig> bets = m_Config.GetBetConfigs();
                for (int i = 0; i < bets.Count; i++)
                {
                    print("(" + i + ") " + bets[i].GetBetDebugString());
                }
                print("<-------------------->");
            }
            if (key == KeyCode.Keypad7)
            {
                int timeBetweenFreeSpins        = m_Config.GetTimeBetweenFreeSpins();
                // Integer division truncates at each step, and the value is treated as seconds:
                // 5400 prints as 90 minutes and 1 hour.
                int timeBetweenFreeSpinsMinutes = timeBetweenFreeSpins / 60;
                int timeBetweenFreeSpinsHours   = timeBetweenFreeSpinsMinutes / 60;
                print("<--- Time Between Free Spins --->");
                print("Time in Seconds: " + timeBetweenFreeSpins);
                print("Time in Minutes: " + timeBetweenFreeSpinsMinutes);
                print("Time in Hours: " + timeBetweenFreeSpinsHours);
                print("<------------------------------------>");
            }
            if (key == KeyCode.Space)
            {
				// The null-conditional call does nothing when no handler is subscribed.
				Events.OnShowBigWin?.Invoke(WinState.SUPER, 10000);
            }
        }

        public void StartSlots(GameData gameData)
        {
            // m_Engine is set in the inspector; starting and stopping only forward to it.
            m_Engine.StartSlots(gameData);
        }

        public void StopSlots()
        {
            m_Engine.StopSlots();
        }
    }
}
