/*
 * Builds a ladder of raise amounts for a slider and converts between slider fractions and amounts.
 * CreateSteps must run first: it scales the 1-2-5 multipliers by BB, picks a largest allowed step,
 * then fills sliderValues from startValue with runs of each allowed step, smaller steps first. The
 * other public methods only read that list. All three lists are static, so every instance shares
 * one ladder and each CreateSteps call replaces it.
 */
using System.Collections.Generic;
using UnityEngine;

public class RaiseValues
{
	private static List<long> stepMultipliers = new List<long>
	{
		1L, 2L, 5L, 10L, 20L, 50L, 100L, 200L, 500L, 1000L,
		2000L, 5000L, 10000L, 20000L, 50000L, 100000L, 200000L, 500000L, 1000000L, 2000000L,
		5000000L, 10000000L, 20000000L, 50000000L, 100000000L, 200000000L, 500000000L, 1000000000L, 2000000000L, 5000000000L
	};

	private static List<long> steps = new List<long>();

	private static List<long> sliderValues = new List<long>();

	public RaiseValues()
	{
	}

	public void CreateSteps(long BB, long startValue, long endValue)
	{
		long value = endValue - startValue;
		steps.Clear();
		for (int i = 0; i < stepMultipliers.Count; i++)
		{
			steps.Add(stepMultipliers[i] * BB);
		}
		long maxStep = GetMaxStep(value, BB);
		int stepFactor = (int)GetStepFactor(value, maxStep);
		int totalAdds = 0;
		long nextValue = startValue;
		sliderValues.Clear();
		sliderValues.Add(nextValue);
		int adds = 0;
		for (int j = 0; j < steps.Count; j++)
		{
			if (steps[j] <= maxStep)
			{
				// Smaller steps repeat more often: with stepFactor 10, the first step is added 11
				// times (ceil(10/1)+1), the second 6 times (ceil(10/2)+1).
				adds = (int)Mathf.Ceil((float)stepFactor / (float)(j + 1)) + 1;
				totalAdds += adds;
				for (int k = 1; k <= adds; k++)
				{
					nextValue = sliderValues[sliderValues.Count - 1] + steps[j];
					if (nextValue >= endValue)
					{
						sliderValues.Add(endValue);
						break;
					}
					sliderValues.Add(nextValue);
				}
			}
			else
			{
				break;
			}
		}
	}

	public long GetRaiseValue(float sliderPerc)
	{
		// Floors, so sliderPerc must lie in 0..1; 1 maps to the last entry.
		int index = Mathf.FloorToInt(sliderPerc * (float)(sliderValues.Count - 1));
		return sliderValues[index];
	}

	public float GetPerc(long chipsAmount)
	{
		for (int i = 0; i < sliderValues.Count; i++)
		{
			if (chipsAmount == sliderValues[i])
			{
				return GetPercByIndex(i);
			}
			if (chipsAmount < sliderValues[i])
			{
				// An amount between two entries gets the midpoint index; with 5 entries, an amount
				// between entries 1 and 2 gives 1.5/4 = 0.375. Amounts above every entry return 0.
				return GetPercByIndex((float)i - 0.5f);
			}
		}
		return 0f;
	}

	private float GetPercByIndex(float index)
	{
		return index / (float)(sliderValues.Count - 1);
	}

	public long GetRoundedRaiseValue(long raiseAmount)
	{
		for (int i = 0; i < sliderValues.Count; i++)
		{
			// Rounds up to the first entry not below the amount; an amount past the last entry
			// comes back unchanged.
			if (raiseAmount <= sliderValues[i])
			{
				return sliderValues[i];
			}
		}
		return raiseAmount;
	}

	private long GetMaxStep(float bankroll, float BB)
	{
		// idealStep reduces to bankroll/maxStepfloat; e.g. bankroll 10000, BB 100 gives maxBB
		// 10000, maxStepfloat 30/3.162 ≈ 9.49, idealStep ≈ 1054, and the nearest step chosen is
		// 1000.
		float maxBB = 100f / BB * bankroll;
		float maxStepfloat = 30f / Mathf.Pow(maxBB, 0.125f);
		float idealStep = maxBB / maxStepfloat / (100f / BB);
		// If idealStep exceeds every step, steps[0] is returned.
		long result = steps[0];
		for (int i = 0; i < steps.Count; i++)
		{
			if (idealStep < (float)steps[i] && i > 0)
			{
				if ((float)steps[i] - idealStep < idealStep - (float)steps[i - 1])
				{
					result = steps[i];
				}
				else
				{
					result = steps[i - 1];
				}
				break;
			}
		}
		return result;
	}

	private float GetStepFactor(long BR, long maxStep)
	{
		float weightedStepSum = 0f;
		for (int i = 0; i < steps.Count; i++)
		{
			if (steps[i] <= maxStep)
			{
				// Sum of step/(j+1) so that BR/weightedStepSum spreads the range over the allowed steps.
				weightedStepSum += (float)steps[i] / (i + 1);
				continue;
			}
			break;
		}
		return (float)BR / weightedStepSum;
	}

	private long SetRaiseBarStep(float _multiplier)
	{
		// Same as GetRaiseValue but rounds to the nearest index instead of flooring.
		int index = Mathf.RoundToInt(_multiplier * (float)(sliderValues.Count - 1));
		return sliderValues[index];
	}
}
