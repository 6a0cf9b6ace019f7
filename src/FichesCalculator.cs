/*
 * Converts an amount of money into rows of chip sprites. The amount is first rounded by
 * RoundToNiceNumber. A loop then walks a list of chip values from its last, largest entry downward
 * and counts how many chips of each value to use, keyed by that value's index in chipValues.
 * CreateRows turns those counts into rows of at most maxRowHeight identical sprites and keeps at
 * most maxRows of them, with sprites fetched from FicheManager.Instance by index. The static
 * currentAvailable list supplies the chip values for call and raise stacks, and GetAvailableValues
 * gives a five-value window of chipValues suited to a buy-in.
 */
using System.Collections.Generic;
using UnityEngine;

public class FichesCalculator
{
    #region STATIC_FIELDS
    /// <summary>
    /// Chip values used for call and raise stacks; the raise path reads it with no null check, so
    /// it must be set before a raise stack is built.
    /// </summary>
    public static List<int> currentAvailable;
    #endregion

    #region PUBLIC_METHODS
    public static List<List<Sprite>> GetFichesStackData(long amount, int maxRowHeight = 10, int maxRows = 5, bool useAvailableFiches = false)
    {
        Dictionary<int, int> fichesStackData = new Dictionary<int, int>();
        amount = RoundToNiceNumber(amount);
        FicheType[] fichesUsed = new FicheType[ChipValues.Count];
        // Falls back to the full chipValues list unless the flag is set and currentAvailable holds
        // at least one value.
        var availableChips = useAvailableFiches && currentAvailable != null && currentAvailable.Count > 0 ? currentAvailable : ChipValues;
        var customAmounts = false;
        // Share of the remaining amount the current chip value should cover before the walk steps
        // down; it grows by percentDelta and is capped at 1 when stepping down.
        var percent = 0.55f;
        var percentDelta = 0.25f;
        long total = 0;
        long partialTotal = 0;

        var currentIndex = availableChips.Count - 1;
        // Target for the current chip value: 1000 at 0.55 gives 550.
        long currentAmount = Mathf.RoundToInt(amount * percent);

        // minIndex ends up at the largest value below the amount; repeatMax limits how far below
        // it the walk may step, after which it keeps adding that one value.
        var minIndex = currentIndex;
        var repeatMax = 5;
        if (customAmounts)
        {
            repeatMax = 3;
        }

        // The loop ends once total reaches or passes amount, so a chip that overshoots the
        // remainder is kept. A zero or negative amount skips the loop and gives an empty result.
        while (total < amount)
        {
            // Values at or above the whole amount are skipped, and minIndex follows them down.
            if (currentIndex > 0 && availableChips[currentIndex] >= amount)
            {
                currentIndex--;
                minIndex = currentIndex;
            }
            else if (currentIndex > 0 && availableChips[currentIndex] >= currentAmount)
            {
                // Values at or above the current target are skipped too; each skip raises percent
                // but does not recompute the target.
                currentIndex--;
                percent += percentDelta;
            }
            else
            {
                // Trace with all chipValues and an amount of 1000. Values of 2000 and up are
                // skipped and one 500 is taken. A second 500 would reach the target of 550, so the
                // walk moves to 100 with percent 0.8 and a target of 400 out of the remaining 500.
                // Three 100s, nine 20s and four 5s then finish at exactly 1000.
                if (currentIndex > minIndex - repeatMax && currentIndex > 0 && (partialTotal + availableChips[currentIndex]) >= currentAmount)
                {
                    percent += percentDelta;
                    if(percent > 1)
                    {
                        percent = 1;
                    }
                    currentIndex--;
                    // At index 0 the target stops updating and, since every branch above needs
                    // currentIndex > 0, the smallest chip is simply added until the total is
                    // reached.
                    if(currentIndex > 0)
                    {
                        currentAmount = Mathf.RoundToInt((amount - total) * percent);
                    }                    
                    partialTotal = 0;
                }
                if(fichesUsed[currentIndex] == null)
                {
                    fichesUsed[currentIndex] = new FicheType();
                }
                // Counts are keyed by position in chipValues, not in availableChips, so a subset
                // such as GetAvailableValues(30000) still maps 500 to index 3; a value missing
                // from chipValues is counted as index 0.
                var currentChipIndex = GetChipValueIndex(availableChips[currentIndex]);
                if(!fichesStackData.ContainsKey(currentChipIndex))
                {
                    fichesStackData.Add(currentChipIndex, 1);
                }
                else
                {
                    fichesStackData[currentChipIndex]++;
                }  
                
                partialTotal = partialTotal + availableChips[currentIndex];
                total = total + availableChips[currentIndex];
            }
        }

        var result = CreateRows(fichesStackData, maxRowHeight, maxRows);
        return result;
    }


        //Fiches: This is like GetFichesStackData, but you pass available chip values manually. 
     public static List<List<Sprite>> GetFichesStackData(long amount, List<int> availableChips, int maxRowHeight = 10, int maxRows = 5)
     {
         // Runs the same walk as the first overload on the given list. Walking from the last entry
         // expects ascending values, and an empty list leaves currentIndex at −1, so a positive
         // amount throws on the first chip.
         Dictionary<int, int> fichesStackData = new Dictionary<int, int>();
         amount = RoundToNiceNumber(amount);
         FicheType[] fichesUsed = new FicheType[ChipValues.Count];
         var customAmounts = false;
         var percent = 0.55f;
         var percentDelta = 0.25f;
         long total = 0;
         long partialTotal = 0;

         var currentIndex = availableChips.Count - 1;
         long currentAmount = Mathf.RoundToInt(amount * percent);

         var minIndex = currentIndex;
         var repeatMax = 5;
         if (customAmounts)
         {
             repeatMax = 3;
         }

         while (total < amount)
         {
             if (currentIndex > 0 && availableChips[currentIndex] >= amount)
             {
                 currentIndex--;
                 minIndex = currentIndex;
             }
             else if (currentIndex > 0 && availableChips[currentIndex] >= currentAmount)
             {
                 currentIndex--;
                 percent += percentDelta;
             }
             else
             {
                 if (currentIndex > minIndex - repeatMax && currentIndex > 0 && (partialTotal + availableChips[currentIndex]) >= currentAmount)
                 {
                     percent += percentDelta;
                     if (percent > 1)
                     {
                         percent = 1;
                     }
                     currentIndex--;
                     if (currentIndex > 0)
                     {
                         currentAmount = Mathf.RoundToInt((amount - total) * percent);
                     }
                     partialTotal = 0;
                 }
                 if (fichesUsed[currentIndex] == null)
                 {
                     fichesUsed[currentIndex] = new FicheType();
                 }
                 var currentChipIndex = GetChipValueIndex(availableChips[currentIndex]);
                 if (!fichesStackData.ContainsKey(currentChipIndex))
                 {
                     fichesStackData.Add(currentChipIndex, 1);
                 }
                 else
                 {
                     fichesStackData[currentChipIndex]++;
                 }

                 partialTotal = partialTotal + availableChips[currentIndex];
                 total = total + availableChips[currentIndex];
             }
         }

         var result = CreateRows(fichesStackData, maxRowHeight, maxRows);
         return result;
     }

    //Raise fiches: This is using the currently available chip values, with up to 3 rows of up to 50 chips.
    private static List<List<Sprite>> GetRaiseFichesStackData(long amount)
    {
        // Starts at percent 0.3, steps by 0.3, and allows three steps below minIndex instead of
        // five.
        Dictionary<int, int> fichesStackData = new Dictionary<int, int>();
        amount = RoundToNiceNumber(amount);
        FicheType[] fichesUsed = new FicheType[ChipValues.Count];
        // A null currentAvailable throws at Count below, and an empty one throws on the first
        // chip.
        var availableChips = currentAvailable;
        var customAmounts = false;
        var percent = 0.3f;
        var percentDelta = 0.3f;
        long total = 0;
        long partialTotal = 0;

        var currentIndex = availableChips.Count - 1;
        long currentAmount = Mathf.RoundToInt(amount * percent);

        var minIndex = currentIndex;
        var repeatMax = 3;
        if (customAmounts)
        {
            repeatMax = 3;
        }

        while (total < amount)
        {
            if (currentIndex > 0 && availableChips[currentIndex] >= amount)
            {
                currentIndex--;
                minIndex = currentIndex;
            }
            else if (currentIndex > 0 && availableChips[currentIndex] >= currentAmount)
            {
                currentIndex--;
                percent += percentDelta;
            }
            else
            {
                if (currentIndex > minIndex - repeatMax && currentIndex > 0 && (partialTotal + availableChips[currentIndex]) >= currentAmount)
                {
                    percent += percentDelta;
                    if (percent > 1)
                    {
                        percent = 1;
                    }
                    currentIndex--;
                    if (currentIndex > 0)
                    {
                        currentAmount = Mathf.RoundToInt((amount - total) * percent);
                    }
                    partialTotal = 0;
                }
                if (fichesUsed[currentIndex] == null)
                {
                    fichesUsed[currentIndex] = new FicheType();
                }
                var currentChipIndex = GetChipValueIndex(availableChips[currentIndex]);
                if (!fichesStackData.ContainsKey(currentChipIndex))
                {
                    fichesStackData.Add(currentChipIndex, 1);
                }
                else
                {
                    fichesStackData[currentChipIndex]++;
                }

                partialTotal = partialTotal + availableChips[currentIndex];
                total = total + availableChips[currentIndex];
            }
        }

        // Raise stacks use rows of up to 50 chips and at most 3 rows.
        var result = CreateRows(fichesStackData, 50, 3);
        return result;
    }

    public static List<List<Sprite>> GetCallStackData(long amount)
    {
        // Call stacks use rows of 10 and at most 2 rows, and draw on currentAvailable when it has
        // values.
        return GetFichesStackData(amount, 10, 2, true);
    }

    public static List<List<Sprite>> GetRaiseStackData(long amount)
    {
        return GetRaiseFichesStackData(amount);
    }

    #endregion

    #region PRIVATE_METHODS
    /// <summary>
    /// Splits each count into rows of at most maxRowHeight, so 23 chips at height 10 become rows of
    /// 10, 10 and 3. Every row is inserted at the front, so rows made later come first, and the
    /// GetRange trim keeps the rows made last.
    /// </summary>
    private static List<List<Sprite>> CreateRows(Dictionary<int, int> fichesStackData, int maxRowHeight, int maxRows)
    {
        List<List<Sprite>> ficheStackResult = new List<List<Sprite>>();
        foreach (var fiche in fichesStackData)
        {
            var fichesLeft = fiche.Value;
            while (fichesLeft > 0)
            {
                if (fichesLeft > maxRowHeight)
                {
                    ficheStackResult.Insert(0, CreateSingleRow(maxRowHeight, fiche.Key));
                    fichesLeft -= maxRowHeight;
                }
                else
                {
                    ficheStackResult.Insert(0, CreateSingleRow(fichesLeft, fiche.Key));
                    fichesLeft = 0;
                }
            }
        }
        if (ficheStackResult.Count > maxRows)
        {
            ficheStackResult = ficheStackResult.GetRange(0, maxRows);
        }

        return ficheStackResult;
    }

    /// <summary>
    /// The larger the amount, the coarser the rounding step: 123456 becomes 123000, 15049 becomes
    /// 15000, and amounts up to 10000 pass through unchanged.
    /// </summary>
    private static long RoundToNiceNumber(long amount)
    {
        if (amount > 100000000) //100 million
        {
            // Cast to long before multiplying, since the rounded quotient times one million can
            // pass the int range.
            return (long)Mathf.RoundToInt((float)amount / 1000000f) * 1000000;
        }

        if (amount > 10000000) //10 million
        {
            return Mathf.RoundToInt((float)amount / 100000f) * 100000;
        }

        if (amount > 1000000) //1 million
        {
            return Mathf.RoundToInt((float)amount / 10000f) * 10000;
        }

        if (amount > 100000) //100000
        {
            return Mathf.RoundToInt((float)amount / 1000f) * 1000;
        }

        if (amount > 10000) //10000
        {
            return Mathf.RoundToInt((float)amount / 100) * 100;
        }

        return amount;
    }

    static private List<int> chipValues = new List<int>{5, 20, 100, 500, 2000, 10000, 50000, 200000, 1000000, 5000000, 20000000};

    /// <summary>
    /// Returns five consecutive entries of chipValues, with the window moving up one value per
    /// buy-in tier: 30000 gives 20, 100, 500, 2000 and 10000, and anything above 50 million gives
    /// the top five.
    /// </summary>
    public static List<int> GetAvailableValues(long totalBuyin)
    {
        if (totalBuyin <= 10000)
        {
            return chipValues.GetRange(0, 5);
        }
        else if (totalBuyin <= 50000)
        {
            return chipValues.GetRange(1, 5);
        }
        else if (totalBuyin <= 500000)
        {
            return chipValues.GetRange(2, 5);
        }
        else if (totalBuyin <= 2000000)
        {
            return chipValues.GetRange(3, 5);
        }
        else if (totalBuyin <= 10000000)
        {
            return chipValues.GetRange(4, 5);
        }
        else if (totalBuyin <= 50000000)
        {
            return chipValues.GetRange(5, 5);
        }
        return chipValues.GetRange(6, 5);
    }

    private static List<Sprite> CreateSingleRow(int amount, int chipsValueIndex)
    {
        List<Sprite> chipsRow = new List<Sprite>();
        for (int indexInRow = 0; indexInRow < amount; indexInRow++)
        {
            chipsRow.Add(GetSprite(chipsValueIndex));
        }
        return chipsRow;
    }

    private static List<int> ChipValues
    {
        get { return chipValues; }
    }

    private static int GetChipValue(int chipValueIndex)
    {
        return FicheManager.Instance.GetFicheValue(chipValueIndex);
    }

    private static Sprite GetSprite(int chipValueIndex)
    {
        return FicheManager.Instance.GetFicheSprite(chipValueIndex);
    }

    /// <summary>
    /// Linear search that returns 0 both for the first value and for any value not in the list.
    /// </summary>
    private static int GetChipValueIndex(int chipValue)
    {
        int index = 0;
        for (int i = 0; i < ChipValues.Count; i++)
        {
            if (chipValue == ChipValues[i])
            {
                index = i;
                break;
            }
        }
        return index;
    }
    #endregion

    #region INNER_CLASSES
    /// <summary>
    /// Holder for a chip value index, a count and a row index; the one-argument constructor sets
    /// only the index.
    /// </summary>
    public class FicheType
{
    public int chipValueIndex;
    public int amount;
    public int rowIndex;

    public FicheType()
    {

    }

    public FicheType(int chipValueIndex)
    {
        this.chipValueIndex = chipValueIndex;
    }
}
#endregion
}
