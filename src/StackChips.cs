using System;
using UnityEngine;

/// <summary>
/// Plain data for one stack of chips; value and amount are Int64 so large totals fit.
/// </summary>
public class StackChips
{
    //don't need setters to these values, using public variables
    public Int64 value;
    public int valueIndex;
    public Int64 amount;

    //get the stack values
    public override string ToString()
    {
        return string.Format("value:{0}, amount:{1}", value, amount);
    }
}
