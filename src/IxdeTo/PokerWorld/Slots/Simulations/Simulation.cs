/*
 * Runs an offline slot payout simulation. Each SimulationUser spins through its own Calculator and
 * pays bets from a chip balance. The Simulation logs aggregated statistics once every user has
 * reported completion through SimulationDone, which ignores repeat reports. Everything runs
 * synchronously inside the Simulation constructor, so the results are logged before it returns.
 */
using System.Collections.Generic;
using IxdeTo.PokerWorld.Slots.Calculations;
using UnityEngine;

namespace IxdeTo.PokerWorld.Slots.Simulations
{
    public class Simulation
    {
        public List<SimulationUser> simulationUsers = new List<SimulationUser>();
        public List<SimulationUser> simulationUsersDone = new List<SimulationUser>();

        public Simulation(int amountOfUsers, int amountOfSpinsPerUser, long startingChips, long betValue, int freeSpins)
        {
            for (int i = 0; i < amountOfUsers; i++)
            {
                var simulationUser = new SimulationUser(this, startingChips, betValue, amountOfSpinsPerUser, freeSpins);
                this.simulationUsers.Add(simulationUser);
            }

            // All users exist before any of them run, so the completion check compares against the
            // full user count.
            for (int i = 0; i < this.simulationUsers.Count; i++)
                this.simulationUsers[i].RunSimulation();
        }

        public void SimulationDone(SimulationUser user)
        {
            // A user that stops early reports on every remaining loop iteration, so repeat reports
            // are dropped here.
            if (this.simulationUsersDone.Contains(user))
                return;

            this.simulationUsersDone.Add(user);

            if (this.IsSimulationDone())
                this.SumSimulationResults();
        }

        private void SumSimulationResults()
        {
            long totalChipsStarted = 0;
            long totalChipsEnded = 0;
            long totalChipsIn = 0;
            long totalChipsOut = 0;
            long highestChips = 0;
            // Starts at the maximum value, so the first user always replaces it.
            long lowestChips = long.MaxValue;
            // Sums each user's percentage. It is divided by the user count when logged, so the
            // logged value is the average per user.
            double RTP = 0;

            long totalPositive = 0;
            long totalNegative = 0;

            for (int i = 0; i < this.simulationUsersDone.Count; i++)
            {
                var user = this.simulationUsersDone[i];

                totalChipsStarted += user.startingChips;
                totalChipsEnded += user.chips;
                totalChipsIn += user.totalBetted;
                totalChipsOut += user.totalWon;
                if (user.chips > highestChips)
                    highestChips = user.chips;

                if (user.chips <= lowestChips)
                    lowestChips = user.chips;

                var rtp = user.GetRTP();

                // Users above 100 percent count as in plus; every other user counts as in minus,
                // so the two totals add up to the user count.
                if (rtp > 100)
                    totalPositive += 1;

                if (rtp <= 100)
                    totalNegative += 1;

                RTP += rtp;
            }

            Debug.Log("<--- <b><i>Simulation Results</i></b> --->\n");
            Debug.Log("<b>Total users:</b>\n" + this.simulationUsers.Count);
            // Starting chips and bet are taken from the first user, because the constructor gives
            // every user the same values.
            Debug.Log("<b>User Starting Chips Amount:</b>\n" + UITools.StringFormatCurrency(this.simulationUsersDone[0].startingChips));
            Debug.Log("<b>User Bet Amount:</b>\n" + UITools.StringFormatCurrency(this.simulationUsersDone[0].betValue));
            Debug.Log("<b>RTP:</b>\n" + (RTP / this.simulationUsersDone.Count));
            Debug.Log("<b>Lowest Chips:</b>\n" + UITools.StringFormatCurrency(lowestChips));
            Debug.Log("<b>Highest Chips:</b>\n" + UITools.StringFormatCurrency(highestChips));
            Debug.Log("<b>Total Users in Plus:</b>\n" + totalPositive + " | Percentage: " + (100d / this.simulationUsersDone.Count) * totalPositive + "%");
            Debug.Log("<b>Total Users in Min:</b>\n" + totalNegative + " | Percentage: " + (100d / this.simulationUsersDone.Count) * totalNegative + "%");
            Debug.Log("<b>Chips in:</b>\n" + UITools.StringFormatCurrency(totalChipsIn));
            Debug.Log("<b>Chips out:</b>\n" + UITools.StringFormatCurrency(totalChipsOut));
            // Overall return across all users, weighted by chips: total won divided by total bet,
            // times 100.
            Debug.Log("<b>Percentage in/out chips:</b>\n" + ((totalChipsOut / (double)totalChipsIn) * 100) + "%");
        }

        bool IsSimulationDone()
        {
            return this.simulationUsersDone.Count == this.simulationUsers.Count;
        }
    }

    public class SimulationUser
    {
        public long chips { get; private set; }
        public long startingChips { get; private set; }
        public long betValue { get; private set; }
        public int spinsToPerform { get; private set; }
        public int[] wheelIndexes { get; private set; }
        public int spinsPerformed { get; private set; }
        public long totalWon { get; private set; }
        public int freeSpins { get; private set; }
        public long totalBetted { get; private set; }

        private Simulation m_Simulation;
        private Calculator m_Calculator;

        public SimulationUser(Simulation simulation, long chips, long betValue, int spinsToPerform, int freeSpins)
        {
            this.m_Simulation = simulation;
            this.chips = chips;
            this.startingChips = chips;
            this.betValue = betValue;
            this.spinsToPerform = spinsToPerform;
            this.freeSpins = freeSpins;
            this.wheelIndexes = new int[3];
            this.spinsPerformed = 0;
            this.totalWon = 0;
            this.totalBetted = 0;

            this.m_Calculator = new Calculator();
        }

        public void RunSimulation()
        {
            // Runs one call more than spinsToPerform. Example: 100 spins give 101 calls, and the
            // last one meets the guard and reports completion.
            for (int spins = 0; spins <= this.spinsToPerform; spins++)
                this.SimulateSpin();
        }

        private void SimulateSpin()
        {
            // A user also stops when the bet exceeds the remaining chips.
            if (this.spinsPerformed >= this.spinsToPerform || this.betValue > this.chips)
            {
                this.m_Simulation.SimulationDone(this);
                return;
            }

            this.spinsPerformed += 1;

            var isFreeSpin = false;
            
            // Free spins are used up first, and they cost no chips and add nothing to totalBetted.
            if (this.freeSpins > 0)
            {
                isFreeSpin = true;
                this.freeSpins -= 1;
            }
            
            if (!isFreeSpin)
            {
                this.chips -= this.betValue;
                this.totalBetted += this.betValue;
            }

            var response = this.m_Calculator.DoSpinForUser(isFreeSpin, this.betValue, false);

            this.wheelIndexes = response.newSlotIndexes;

            // Winnings are credited on paid and free spins alike.
            this.chips += response.totalWinAmount;
            this.totalWon += response.totalWinAmount;
        }

        public double GetRTP()
        {
            double totalChipsBetted = this.totalBetted;
            // Percentage of paid bets returned as winnings. Example: 1000 bet and 950 won give 95.
            var RTP = (100d / totalChipsBetted) * this.totalWon;

            return RTP;
        }
        
        public void PrintUserInformation()
        {
            Debug.Log("Chips: " + this.chips);
            Debug.Log("Starting Chips: " + this.startingChips);
            Debug.Log("Bet Value: " + this.betValue);
            Debug.Log("Spin to Perform: " + this.spinsToPerform);
            Debug.Log("Spins Performed: " + this.spinsPerformed);
            Debug.Log("Total Won: " + this.totalWon);
            Debug.Log("Free Spins: " + this.freeSpins);
            Debug.Log("Total Betted: " + this.totalBetted);
        }
    }
}
