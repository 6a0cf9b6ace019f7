/*
 * Drives one row of chip slots in a stack. It fills the slots with sprites, spaces them
 * vertically, and shows or hides the whole row through a CanvasGroup's alpha. Start clones the
 * menu's chip particle template under the row, gives it the menu's path and leaves it inactive
 * until ShowParticles or MoveParticles turns it on. SetRowValue sets alpha to 1, ResetFiches sets
 * it to 0, and containsFiches reads it back.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MoveParticlesComp))]
public class FicheRow : MonoBehaviour
{
	[SerializeField]
	MoveParticlesComp m_MoveParticleComp;
	CanvasGroup m_RowCanvasGroup;

	[SerializeField]
	List<Fiche> m_Fiches = new List<Fiche>();

	/// <summary>
	/// True for any nonzero alpha. Start or SetRowEnabled must have assigned the group before this
	/// is read.
	/// </summary>
	public bool containsFiches => System.Convert.ToBoolean(m_RowCanvasGroup.alpha);

	void Start()
	{
		GameObject particles = Instantiate(MenuManager.Instance.chipParticles.gameObject, transform);
		particles.transform.localPosition = Vector3.zero;
		particles.transform.localScale = Vector3.one;
		m_MoveParticleComp = particles.GetComponent<MoveParticlesComp>();
		m_MoveParticleComp.path = MenuManager.Instance.chipParticlesPath;
		m_MoveParticleComp.gameObject.SetActive(false);
		m_RowCanvasGroup = GetComponent<CanvasGroup>();
	}

	public List<Fiche> fiches
	{
		get => m_Fiches;
		set => m_Fiches = value;
	}

	public void SetRowValue(List<Sprite> values)
	{
		for (int i = 0; i < m_Fiches.Count; i++)
		{
			// With 10 slots and 3 sprites, slots 0-2 get sprites and 3-9 are cleared. Sprites
			// beyond the slot count are ignored.
			if (i < values.Count)
			{
				m_Fiches[i].SetFicheSprite(values[i]);
			}
			else
			{
				m_Fiches[i].ClearFiche();
			}
		}

		SetRowEnabled(true);
	}

	public void SetRowEnabled(bool enabled)
	{
		// Fetched lazily because a row can be filled before its Start has run.
		if (m_RowCanvasGroup == null)
		{
			m_RowCanvasGroup = GetComponent<CanvasGroup>();
		}

		m_RowCanvasGroup.alpha = enabled == false ? 0f : 1f;
	}

	public void ResetFiches()
	{
		SetRowEnabled(false);
	}

	public void SetFicheOffsetInRow(float offsetBetweenFiches)
	{
		for (int i = 0; i < m_Fiches.Count; i++)
		{
			// Slot i sits i times the offset up, so an offset of 4 gives 0, 4, 8 and so on.
			m_Fiches[i].SetHeightOffset(i * offsetBetweenFiches);
		}
	}

	public void ShowParticles()
	{
		m_MoveParticleComp.gameObject.SetActive(true);
		m_MoveParticleComp.EnableEmmission();
	}

	public void HideParticles()
	{
		// Guards against calls made before Start created the particles.
		if (m_MoveParticleComp == null || !m_MoveParticleComp.gameObject.activeSelf) return;
		m_MoveParticleComp.gameObject.SetActive(false);
	}

	public void MoveParticles(ParticleTarget target, long amount)
	{
		m_MoveParticleComp.gameObject.SetActive(true);
		m_MoveParticleComp.MoveParticles(target, amount);
	}
}
