/*
 * Draws a chip stack by choosing one of several row presets from the serialized list, picked by
 * how many rows of sprites are supplied. SetStackValue first resets every row of every preset,
 * then activates the preset at index rowCount − 1 and fills its rows in order. Awake gives every
 * row a fixed spacing and then resets them all. The particle helpers reach every row of every
 * preset and filter by whether a row holds chips or is active.
 */
using System.Collections.Generic;
using UnityEngine;

public class FicheStack : MonoBehaviour
{
    #region FIELDS
    [SerializeField]
    List<FicheStackRowPreset> m_FicheStackPresets = new List<FicheStackRowPreset>();
    /// <summary>
    /// Largest number of rows SetStackValue accepts; a longer list returns after the reset, so
    /// nothing is shown.
    /// </summary>
    private readonly int m_MaxRows = 5;
    /// <summary>
    /// Spacing handed to each row by SetOffsets when Awake runs.
    /// </summary>
    private readonly float m_OffsetBetweenFiches = 15;
    #endregion

    #region MONOBEHAVIOUR_METHODS
    private void Awake()
    {
        Init();
    }
    #endregion

    #region PUBLIC_METHODS
    public void SetStackValue(List<List<Sprite>> values)
    {
        // Resetting comes first, so both early returns below still leave every row reset; a null
        // list throws at Count.
        ClearStack();

        if (values.Count > m_MaxRows)
        {
            return;
        }

        if (values.Count == 0)
        {
            ClearStack();
            return;
        }

        // The preset is chosen by row count: three rows of sprites use the preset at index 2, and
        // that preset's rows list needs at least three entries or rows[i] throws.
        int index = values.Count - 1;
        FicheStackRowPreset preset = m_FicheStackPresets[index];
        preset.rowParent.SetActive(true);
        for (int i = 0; i < values.Count; i++)
        {
            FicheStackRowPreset ficheRow = m_FicheStackPresets[index];
            // Row i gets the sprites of values[i], and its particles are hidden right after.
            ficheRow.rows[i].SetRowValue(values[i]);
            m_FicheStackPresets[index].rows[i].HideParticles();
        }
    }
    #endregion

    #region PRIVATE_METHODS
    void SetOffsets()
    {
        for (int i = 0; i < m_FicheStackPresets.Count; i++)
        {

            for (int j = 0; j < m_FicheStackPresets[i].rows.Count; j++)
            {
                FicheStackRowPreset ficheRow = m_FicheStackPresets[i];
                ficheRow.rows[j].SetFicheOffsetInRow(m_OffsetBetweenFiches);
            }
        }
    }

    private void DisableEnabledPresets()
    {
        // Deactivates the rowParent of each preset that is currently active, leaving inactive ones
        // untouched.
        for (int i = 0; i < m_FicheStackPresets.Count; i++)
        {
            FicheStackRowPreset preset = m_FicheStackPresets[i];
            if (preset.rowParent.gameObject != null)
            {
                FicheStackRowPreset ficheRow = m_FicheStackPresets[i];
                if (ficheRow.rowParent.activeSelf)
                    m_FicheStackPresets[i].rowParent.SetActive(false);
            }
        }
    }

    public void ClearStack()
    {
        for (int i = 0; i < m_FicheStackPresets.Count; i++)
        {
            for (int j = 0; j < m_FicheStackPresets[i].rows.Count; j++)
            {
                // reset ficherow fiches first, then hide particles.
                // Otherwise the particles don't get hidden by "ResetFiches".
                FicheStackRowPreset ficheRow = m_FicheStackPresets[i];
                ficheRow.rows[j].ResetFiches();

                FicheStackRowPreset _ficheRow = m_FicheStackPresets[i];
                _ficheRow.rows[j].HideParticles();
            }
        }
    }

    public void ShowParticles()
    {
        for (int i = 0; i < m_FicheStackPresets.Count; i++)
        {
            for (int j = 0; j < m_FicheStackPresets[i].rows.Count; j++)
            {
                FicheStackRowPreset preset = m_FicheStackPresets[i];
                // Only rows reporting containsFiches start their particles; empty rows stay as
                // they are.
                if (preset.rows[j].containsFiches)
                {
                    FicheStackRowPreset preset2 = m_FicheStackPresets[i];
                    preset2.rows[j].ShowParticles();
                }
            }
        }
    }

    public void MoveParticles(ParticleTarget target, long totalAmount)
    {
        for (int i = 0; i < m_FicheStackPresets.Count; i++)
        {
            FicheStackRowPreset preset = m_FicheStackPresets[i];
            int amoutOfRows = preset.rows.Count;
            for (int j = 0; j < m_FicheStackPresets[i].rows.Count; j++)
            {
                FicheStackRowPreset main = m_FicheStackPresets[i];
                if (main.rows[j].containsFiches)
                {
                    // Each row gets totalAmount divided by the number of rows in its preset,
                    // counting rows without chips as well; for example, 1000 over a 3-row preset
                    // gives 333 per row once the cast to long truncates.
                    var amount = (long)((float)totalAmount / (float)amoutOfRows);
                    FicheStackRowPreset preset2 = m_FicheStackPresets[i];
                    preset2.rows[j].MoveParticles(target, amount);
                }
            }
        }
    }

    public void HideParticles()
    {
        for (int i = 0; i < m_FicheStackPresets.Count; i++)
        {
            for (int j = 0; j < m_FicheStackPresets[i].rows.Count; j++)
            {
                FicheStackRowPreset preset = m_FicheStackPresets[i];
                // Checks the row's own activeSelf, not whether its preset's rowParent is active.
                if (preset.rows[j].gameObject.activeSelf)
                {
                    FicheStackRowPreset preset2 = m_FicheStackPresets[i];
                    preset2.rows[j].HideParticles();
                }
            }
        }
    }

    public int GetRowsInUse()
    {
        var rowsInUse = 0;
        // Counts rows with containsFiches set across every preset, not only the active one.
        for (int i = 0; i < m_FicheStackPresets.Count; i++)
        {
            for (int j = 0; j < m_FicheStackPresets[i].rows.Count; j++)
            {
                FicheStackRowPreset preset = m_FicheStackPresets[i];
                if (preset.rows[j].containsFiches)
                {
                    rowsInUse++;
                }
            }
        }
        return rowsInUse;
    }

    void Init()
    {
        // Offsets are applied before the reset, and both run once from Awake.
        SetOffsets();
        ClearStack();
    }
    #endregion
}
