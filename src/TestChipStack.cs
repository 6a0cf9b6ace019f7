/*
 * Test helper that shows one chip stack for a given amount under its own transform, replacing any
 * earlier stack, and shows the amount in a text field.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TestChipStack : MonoBehaviour 
{
    public Text inputText;

    private ChipStack _chipStack;
    public int shitLoad;

	private void Start () 
    {
	}
	
	// Update is called once per frame
	private void Update () 
    {
	
	}

    private void InstantiateShitload() {
        for (int i = 0; i < shitLoad; i++) {
            GameObject go = new GameObject("Shit_" + i);
        }
    }
	
    /// <summary>
    /// The previous stack is destroyed first, so each helper holds one stack; SetParent with false
    /// keeps the new stack's local layout relative to this transform.
    /// </summary>
    public void UpdateChips(int amount, List<int> chipValues)
    {
        if (_chipStack != null) {
            Destroy(_chipStack.gameObject);
        }

        _chipStack = ChipStackManager.Instance.InitChipStack(amount, chipValues, 5, 20);
        _chipStack.transform.SetParent(transform, false);
        inputText.text = amount.ToString();
    }
}
