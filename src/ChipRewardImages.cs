/*
 * Shows a chip amount as a stack of fiche objects under this transform. The first nonzero amount
 * spawns the stack through FicheManager, and later amounts rewrite that same stack's value. The
 * field stack remembers the last amount shown, so an unchanged amount does no work, and Reset
 * clears it so the next Show applies again. Particle calls are passed to the stack only once it
 * exists.
 */
using UnityEngine;

public class ChipRewardImages : MonoBehaviour
{
    internal FicheStack m_ficheStack;
    private long stack;

    private void Awake()
    {
    }

    public void Show(long amount)
    {
        if (!gameObject.activeSelf)
            return;

        // An unchanged amount returns early; for example, Show(500) twice updates the stack only
        // once.
        if (stack == amount)
            return;

        Reset();
        stack = amount;

        if (amount == 0)
            return;

        if (m_ficheStack == null)
        {
            // The first nonzero amount creates the stack with arguments 10 and 5, the same values
            // the update path passes to FichesCalculator.
            m_ficheStack = FicheManager.Instance.SpawnFicheStack(amount, transform, 10, 5).GetComponent<FicheStack>();
        }
        else
        {
            m_ficheStack.SetStackValue(FichesCalculator.GetFichesStackData(amount, 10, 5));
        }

    }

    public void Show(long amount, float duration)
    {
        // A nonzero duration runs the same steps as Show(amount) but without the activeSelf check.
        if (duration == 0)
            Show(amount);
        else
        {
            if (stack == amount)
                return;

            Reset();
            stack = amount;

            if (amount == 0)
                return;

            if (m_ficheStack == null)
            {
                m_ficheStack = FicheManager.Instance.SpawnFicheStack(amount, transform, 10, 5).GetComponent<FicheStack>();
            }
            else
            {
                m_ficheStack.SetStackValue(FichesCalculator.GetFichesStackData(amount, 10, 5));
            }
        }
    }

    public void AddParticles()
    {
        if (m_ficheStack != null)
        {
            m_ficheStack.ShowParticles();
        }
    }

    public void MoveParticles(ParticleTarget target, long totalAmount)
    {
        if (m_ficheStack != null)
        {
            m_ficheStack.MoveParticles(target, totalAmount);
        }
    }

    /// <summary>
    /// Clears only the remembered amount, so any nonzero value is applied again on the next Show;
    /// the spawned stack is left as it is.
    /// </summary>
    public void Reset()
    {
        stack = 0;
    }
}
