/*
 * Keeps one scene-wide instance that spawns pooled chip stacks and maps chip values to sprites and
 * back through a serialized table. Spawning takes a "FicheStack" object from the pool and fills it
 * either from a value broken into rows of sprites or from ready-made sprite rows. It then
 * optionally parents the stack and resets its scale. Despawning hands the object back to the pool,
 * and lookups scan the table in order.
 */
using System.Collections.Generic;
using GameSparks.Core;
using UnityEngine;

public class FicheManager : MonoBehaviour
{
	public static FicheManager Instance;

	[SerializeField]
	List<FicheData> m_FicheData = new List<FicheData>();

	void Awake()
	{
		// The first instance to run Awake becomes the instance, and any later copy destroys its
		// own object so only one remains.
		if (Instance != null)
		{
			Destroy(gameObject);
			return;
		}

		Instance = this;
	}

	/// <param name="maxRowHeight">Fiche height in row</param>
	/// <param name="maxRows">Total available slots for fiche stack</param>
	public GameObject SpawnFicheStack(long value, Transform attachTo = null, int maxRowHeight = 10, int maxRows = 5, bool useAvailableFiches = false)
	{
		GameObject obj = ResourcePool.Instance.Spawn("FicheStack");
		FicheStack stack = obj.GetComponent<FicheStack>();

		// A value of zero or less sets an empty stack, so a reused stack shows no chips.
		if (value > 0)
		{
			stack.SetStackValue(FichesCalculator.GetFichesStackData(value, maxRowHeight, maxRows, useAvailableFiches));
		}
		else
		{
			stack.SetStackValue(new List<List<Sprite>>());
		}

		if (attachTo != null)
		{
			// Passing false keeps the stack's local position, rotation and scale relative to the
			// new parent instead of its world placement.
			stack.transform.SetParent(attachTo, false);
		}

		stack.transform.localScale = Vector2.one; // When spawning in row - scale always has reset itself

		return obj;
	}

	public GameObject SpawnFicheStack(List<List<Sprite>> sprites, Transform attachTo = null)
	{
		GameObject obj = ResourcePool.Instance.Spawn("FicheStack");
		FicheStack stack = obj.GetComponent<FicheStack>();
		stack.SetStackValue(sprites);

		if (attachTo != null)
		{
			stack.transform.SetParent(attachTo, false);
		}

		stack.transform.localScale = Vector2.one; // When spawning in row - scale always has reset itself

		return obj;
	}

	public void DespawnFicheStack(GameObject stack)
	{
		// Skips the call when the pool is already gone, so a stack can be released safely during
		// teardown.
		if (stack != null && ResourcePool.Instance != null)
		{
			ResourcePool.Instance.Despawn(stack);
		}
	}

	public Sprite GetFicheSprite(long ficheValue)
	{
		for (int i = 0; i < m_FicheData.Count; i++)
		{
			FicheData data = m_FicheData[i];

			// Returns the first entry whose value matches. On a miss it logs and returns null.
			if (data.value == ficheValue)
			{
				return m_FicheData[i].sprite;
			}
		}

		Debug.LogError("<color=red>[FicheManager]</color> Could not find the Fiche Sprite");
		return default;
	}

	public Sprite GetFicheSprite(int index)
	{
		// There is no range check, so a bad index throws from the list.
		return m_FicheData[index].sprite;
	}

	public int GetFicheValue(Sprite ficheSprite)
	{
		for (int i = 0; i < m_FicheData.Count; i++)
		{
			FicheData data = m_FicheData[i];

			if (data.sprite == ficheSprite)
			{
				return m_FicheData[i].value;
			}
		}

		Debug.LogError("<color=red>[FicheManager]</color> Could not find the Fiche Value");
		// A return of -1 marks a sprite that is not in the table.
		return -1;
	}

	public int GetFicheValue(int index)
	{
		return m_FicheData[index].value;
	}
}
