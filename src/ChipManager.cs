using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The chip denominations of the older chip-stack views (ChipStack, ChipStacks): splits amounts into
/// chips and rows, and spawns, names and colours single chips.
/// </summary>
public class ChipManager : MonoBehaviour
{
    public static ChipManager Instance;

    /// <summary>
    /// Chip values, lowest first.
    /// </summary>
    public List<int> chipValues = new List<int> { 5, 20, 100, 500, 2000, 10000, 50000, 200000, 1000000, 5000000, 20000000 };

    /// <summary>
    /// One sprite per chip value, in the same order.
    /// </summary>
    [SerializeField] private List<Sprite> m_ChipSprites = new List<Sprite>();

    /// <summary>
    /// What an amount is made of: amount chips of one value, drawn in row rowIndex.
    /// </summary>
    public class ChipType
    {
        public int amount;
        public int chipValueIndex;
        public int rowIndex;
    }

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public Chip SpawnChip(int chipValue)
    {
        GameObject go = new GameObject("Chip", typeof(RectTransform));
        go.AddComponent<Image>();
        Chip chip = go.AddComponent<Chip>();
        chip.ChipValue = chipValue;
        SetSprite(chip);
        SetName(chip);
        return chip;
    }

    public void DespawnChip(Chip chip)
    {
        if (chip != null)
        {
            Destroy(chip.gameObject);
        }
    }

    /// <summary>
    /// Up to five consecutive chip values that suit a table where this many chips are in play.
    /// </summary>
    public List<int> GetAvailableValues(long totalAmount)
    {
        int last = 0;
        for (int i = 0; i < chipValues.Count; i++)
        {
            if (chipValues[i] * 20L <= totalAmount)
            {
                last = i;
            }
        }
        int first = Mathf.Max(0, last - 4);
        last = Mathf.Min(chipValues.Count - 1, first + 4);
        return chipValues.GetRange(first, last - first + 1);
    }

    /// <summary>
    /// Splits the amount into as few chips of the given values as possible, biggest first.
    /// </summary>
    public List<ChipType> GetChipTypes(long total, List<int> values)
    {
        List<ChipType> types = new List<ChipType>();
        List<int> sorted = new List<int>(values);
        sorted.Sort();
        for (int i = sorted.Count - 1; i >= 0 && total > 0; i--)
        {
            long amount = total / sorted[i];
            if (amount <= 0)
            {
                continue;
            }
            total -= amount * sorted[i];
            types.Add(new ChipType { amount = (int)amount, chipValueIndex = GetChipValueIndex(sorted[i]) });
        }
        return types;
    }

    /// <summary>
    /// Puts the chips into rows of at most rowMaxHeight, one value per row, up to maxRows rows.
    /// </summary>
    public List<ChipType> GetChipRows(List<ChipType> types, int rowMaxHeight, int maxRows)
    {
        List<ChipType> rows = new List<ChipType>();
        for (int i = 0; i < types.Count && rows.Count < maxRows; i++)
        {
            int left = types[i].amount;
            while (left > 0 && rows.Count < maxRows)
            {
                int amount = Mathf.Min(left, rowMaxHeight);
                rows.Add(new ChipType { amount = amount, chipValueIndex = types[i].chipValueIndex, rowIndex = rows.Count });
                left -= amount;
            }
        }
        return rows;
    }

    /// <summary>
    /// Index of the value in chipValues; 0 for a value that is no chip.
    /// </summary>
    public int GetChipValueIndex(int chipValue)
    {
        int index = chipValues.IndexOf(chipValue);
        return index < 0 ? 0 : index;
    }

    /// <summary>
    /// The amount as piles of chips, one pile per value, biggest value first.
    /// </summary>
    public List<StackChips> GetStackChips(long amount)
    {
        List<StackChips> stacks = new List<StackChips>();
        for (int i = chipValues.Count - 1; i >= 0 && amount > 0; i--)
        {
            long count = amount / chipValues[i];
            if (count <= 0)
            {
                continue;
            }
            amount -= count * chipValues[i];
            stacks.Add(new StackChips { value = chipValues[i], valueIndex = i, amount = count });
        }
        return stacks;
    }

    /// <summary>
    /// Adds the second chip's value to the first, which takes the look of its new value.
    /// </summary>
    public Chip Merge(Chip chip, Chip other)
    {
        chip.ChipValue += other.ChipValue;
        SetSprite(chip);
        SetName(chip);
        return chip;
    }

    public void SetName(Chip chip)
    {
        chip.name = "Chip " + chip.ChipValue;
    }

    public void SetSprite(Chip chip)
    {
        Image image = chip.GetComponent<Image>();
        int index = GetChipValueIndex(chip.ChipValue);
        if (image != null && index < m_ChipSprites.Count)
        {
            image.sprite = m_ChipSprites[index];
        }
    }
}
