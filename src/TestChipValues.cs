/*
 * Test panel that reads a buy-in and a player count from text fields and rebuilds sample chip
 * stacks. It builds the two blind stacks and four stack sizes from one shared set of chip values.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TestChipValues : MonoBehaviour 
{
    public Text buyinText;
    public Text playersText;
    public Text smallBlindText;
    public Text bigBlindText;
    public List<TestChipStack> stacks;

    private ChipStack _smallBlind;
    private ChipStack _bigBlind;

    private List<int> chipAmounts;
    private List<int> chipValues;

    /// <summary>
    /// With buyin 1000 and 4 players, the total of 4000 gives stacks of 1000, 1200, 2400 and 4000,
    /// a small blind of 25 and a big blind of 50. stacks needs at least four entries, and
    /// Convert.ToInt32 throws on text that is not an integer.
    /// </summary>
    public void UpdateStacks() 
    {
        int buyin = System.Convert.ToInt32(buyinText.text);
        int players = System.Convert.ToInt32(playersText.text);
        float totalChips = buyin * players;
        // chipValues must be filled before the blind stacks and the stack loop use it.
        UpdateAvailableValues((int)totalChips);
        chipAmounts = new List<int>();
        chipAmounts.Add(buyin);
        chipAmounts.Add((int)(totalChips * .3f));
        chipAmounts.Add((int)(totalChips * .6f));
        chipAmounts.Add((int)totalChips);

        int value = (int)GetSmallBlindAmount(buyin, 40);
        _smallBlind = UpdateChipStack(value, _smallBlind, smallBlindText.transform);
        _bigBlind = UpdateChipStack(value * 2, _bigBlind, bigBlindText.transform);
        smallBlindText.text = value.ToString();
        bigBlindText.text = (value * 2).ToString();

        for(int i = 0; i < chipAmounts.Count; i++) 
        {
            stacks[i].UpdateChips(chipAmounts[i], chipValues);
        }

    }

    private void UpdateAvailableValues(int amount) 
    {
        chipValues = ChipManager.Instance.GetAvailableValues(amount);
    }

    /// <summary>
    /// Replaces the given stack with a new one under parent and returns it, so the caller must
    /// store the result.
    /// </summary>
    ChipStack UpdateChipStack(int value, ChipStack chipStack, Transform parent) 
    {
        if (chipStack != null) {
            Destroy(chipStack.gameObject);
        }

        chipStack = ChipStackManager.Instance.InitChipStack(value, chipValues, 5, 20);
        chipStack.transform.SetParent(parent, false);
        return chipStack;
    }


    /// <summary>
    /// Divides the buy-in by the divisor and rounds down to a multiple of 25 times a step, with a
    /// minimum of one such multiple.
    /// </summary>
    private long GetSmallBlindAmount(long buyin, float smallBlindBuyinDivision) 
    {
        long smallBlind = (long)(buyin / smallBlindBuyinDivision);
        int length = smallBlind.ToString().Length;
        // For more than three digits the step is 10 × (digits − 2). For example, 2500 has 4
        // digits, so the step is 20: 2500/20 = 125, 125/25 = 5, and the result is 25 × 5 × 20 =
        // 2500.
        if (length > 3) 
        {
            double roundDivisionAmount = 10 * (length - 2);
            long divisionResult = (long)(smallBlind / roundDivisionAmount);
            long valueToUse = (long)(divisionResult / 25f);
            if (valueToUse == 0) 
            {
                valueToUse = 1;
            }
            return (long)(25f * valueToUse * roundDivisionAmount);
        }
        else 
        {
            // Short values: 1000/40 = 25 gives 25, while 500/40 = 12 truncates to 0, is raised to
            // 1 and gives 25.
            long valueToUse = (long)(smallBlind / 25f);
            if (valueToUse == 0) 
            {
                valueToUse = 1;
            }
            return (long)(25f * valueToUse);
        }
    }
}
