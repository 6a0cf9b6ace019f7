/*
 * Holds the outcome of one slot spin. All values are set through the constructor and are read-only
 * afterwards, apart from userWentBankrupt. PrintData writes the values to the Unity console for
 * debugging.
 */
using System.Collections.Generic;
using UnityEngine;

namespace IxdeTo.PokerWorld.Slots.Responses
{
    /// <summary>
    /// This object models how a response should look like from the server.
    /// </summary>
    public class SpinResponseModel
    {
        public SpinResponseModel(int[] movePositions, int[] newSlotIndexes, List<long> winAmounts, List<int> winLengths, long betAmount, long totalWinAmount, bool freeSpin, bool autoSpin)
        {
            this.movePositions = movePositions;
            this.newSlotIndexes = newSlotIndexes;
            this.winAmounts = winAmounts;
            this.winLengths = winLengths;
            this.betAmount = betAmount;
            this.totalWinAmount = totalWinAmount;
            this.freeSpin = freeSpin;
            this.autoSpin = autoSpin;
        }

        public int[] movePositions { get; private set; }    //current movement index after spin.
        public List<long> winAmounts { get; private set; }
        public List<int> winLengths { get; private set; }

        public int[] newSlotIndexes { get; private set; }
        public long betAmount { get; private set; }
        public long totalWinAmount { get; private set; }
        public bool freeSpin { get; private set; }
        public bool autoSpin { get; private set; }

        /// <summary>
        /// The only property with a public setter, so it can be flagged after the response is
        /// built.
        /// </summary>
        public bool userWentBankrupt { get; set; }


        /// <summary>
        /// Needs non-null movePositions, winAmounts and winLengths, and at least three
        /// newSlotIndexes, or it throws. autoSpin and userWentBankrupt are not logged.
        /// </summary>
        public void PrintData()
        {
            // Each collection is converted to a string list so that string.Join can print it
            // comma-separated.
            var movePositionStrings = new List<string>();
            for (var i = 0; i < this.movePositions.Length; i++)
                movePositionStrings.Add(this.movePositions[i].ToString());

            var winAmountsStrings = new List<string>();
            for (var i = 0; i < this.winAmounts.Count; i++)
                winAmountsStrings.Add(this.winAmounts[i].ToString());

            var winLengthStrings = new List<string>();
            for (var i = 0; i < this.winLengths.Count; i++)
                winLengthStrings.Add(this.winLengths[i].ToString());

            // The b and i tags are Unity rich text and show as bold and italic in the console.
            Debug.Log("<--- <b><i>Spin Results</i></b> --->\n");
            Debug.Log("<b>movePositions:</b>\n" + string.Join(", ", movePositionStrings.ToArray()));
            Debug.Log("<b>winAmounts:</b>\n" + string.Join(", ", winAmountsStrings.ToArray()));
            Debug.Log("<b>winLengths:</b>\n" + string.Join(", ", winLengthStrings.ToArray()));
            // Only the first three entries are printed, so any further indexes are left out of the
            // log.
            Debug.Log("<b>newSlotIndexes:</b>\n" + this.newSlotIndexes[0] + " | " + this.newSlotIndexes[1] + " | " + this.newSlotIndexes[2]);
            Debug.Log("<b>betAmount:</b>\n" + this.betAmount);
            Debug.Log("<b>totalWinAmount:</b>\n" + this.totalWinAmount);
            Debug.Log("<b>freeSpin:</b>\n" + this.freeSpin);
        }
    }
}
