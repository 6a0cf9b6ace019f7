/*
 * Renders a chip amount as columns of pooled chip objects. UpdateAmount first returns every chip
 * under each stack transform to the resource pool. It then asks ChipManager to split the amount
 * into per-denomination stacks and fills one stack transform per entry. Entries beyond the number
 * of stack transforms are dropped, and each column is capped at eight chips.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChipStacks : MonoBehaviour 
{
    private const int MAX_STACK_HEIGHT = 8;

    public Transform[] stacks;

    public long _lastAmount = -1;

    #region PUBLIC METHODS

    public void UpdateAmount(long amount)
    {
        RemoveStacks();

        if(amount == 0)
        {
            return;
        }

        List<StackChips> stackChips = ChipManager.Instance.GetStackChips(amount);

        // Draws at most one entry per stack transform: with 5 entries and 3 transforms, only the
        // first 3 are drawn.
        int count = stackChips.Count <= stacks.Length ? stackChips.Count : stacks.Length;

        for(int i = 0; i < count; i++)
        {
            CreateStack(stacks[i], stackChips[i], i);
        }

        // A zero amount returns before reaching this line, so _lastAmount keeps its previous value
        // in that case.
        _lastAmount = amount;
    }
    #endregion

    #region PRIVATE METHODS
    
    private void CreateStack(Transform stack, StackChips stackChips, int stackIndex)
    {
	    // For example, an amount of 12 draws 8 chips and an amount of 3 draws 3 chips, placed 25
	    // units apart at y = 0, 25 and 50.
	    int count = stackChips.amount <= MAX_STACK_HEIGHT ? (int)stackChips.amount : MAX_STACK_HEIGHT;
        for(int i = 0; i < count; i++)
	    {
	        // Pick next chip up from the pool
	        Chip chip = SpawnChip (stackChips.valueIndex);
	        
            chip.transform.SetParent(stack.transform, false);
	        chip.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 25f*i);
	    }
    }
    
    private void RemoveStacks()
    {
        for(int i = 0; i < stacks.Length; i++)
        {
	        Transform stack = stacks[i];
	    
	        int count = stack.childCount;
	        // Walks the children from last to first so that index j stays valid if despawning
	        // takes the child out of this stack.
	        for(int j = count-1; j >= 0; j--)
	        {
                DespawnChip(stack.GetChild(j).gameObject);
	        }
        }
    }

    private void DespawnChip(GameObject chip)
    {
        ResourcePool.Instance.Despawn(chip);
    }

    Chip SpawnChip(int valueIndex)
    {
       return ChipManager.Instance.SpawnChip(valueIndex);
    }
    #endregion
}
