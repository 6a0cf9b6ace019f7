/*
 * Shows a ticket count as the first n children of this transform, either at once or sliding and
 * fading in, and attaches particle effects to active tickets. Animate runs a coroutine that makes
 * the chosen children transparent, waits, and disables the layout group so tweens can move them.
 * It then staggers each slide-in from x 300, adds particles and restores layout. Children are
 * picked by index, while the particle methods use the separate tickets list.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class TicketRewardImages : MonoBehaviour
{
    public HorizontalLayoutGroup horizontalLayoutGroup;

    /// <summary>
    /// Every particle component spawned here; an entry is removed when its ticket's effect is
    /// replaced.
    /// </summary>
    List<MoveParticlesComp> particles;
    
    public List<TicketImage> tickets;
    
    void Awake()
    {
        particles = new List<MoveParticlesComp>();
    }

    public void Show(int amount)
    {
        for(int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);

            // Children below the amount are shown and the rest hidden; for example, amount 3 with
            // 5 children leaves indices 0–2 active.
            if (i < amount)
                t.gameObject.SetActive(true);
            else
            {
                if (t.gameObject.activeSelf)
                    t.gameObject.SetActive(false);
            }
        }
    }

    internal void HideAll()
    {
        for(int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);

            Image image = t.GetComponent<Image>();
            // A fade with zero duration sets alpha to 0 at once, and the objects stay active.
            image.DOFade(0, 0);
        }
    }

    public void Animate(int amount, float delay)
    {
        StartCoroutine(AnimateRoutine(amount, delay));
    }

    IEnumerator AnimateRoutine(int amount, float delay)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);

            if (i < amount)
            {
                Image image = t.GetComponent<Image>();
                // Targets start transparent so they are not seen during the delay.
                image.DOFade(0, 0);
                t.gameObject.SetActive(true);
            }
            else
            {
                if (t.gameObject.activeSelf)
                    t.gameObject.SetActive(false);
            }
        }

        yield return new WaitForSeconds(delay);

        // An enabled HorizontalLayoutGroup would keep setting child positions and override the
        // position tweens.
        horizontalLayoutGroup.enabled = false;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);

            if (i < amount)
            {
                RectTransform rt = t.GetComponent<RectTransform>();
                Image image = t.GetComponent<Image>();
                // The position the layout gave this child; the slide ends back here.
                float startX = rt.anchoredPosition.x;

                image.DOFade(0, 0);
                t.gameObject.SetActive(true);
                // Child i starts 0.1·i s late, jumps to x 300 and eases back over 0.5 s with
                // OutBack; for example, child 2 starts at 0.2 s.
                image.DOFade(1, 0.5f).SetDelay(0.1f * i);
                rt.DOAnchorPosX(300f, 0f).SetDelay(0.1f*i);
                rt.DOAnchorPosX(startX, 0.5f).SetDelay(0.1f * i).SetEase(Ease.OutBack);
            }
        }

        // Waits past the last tween; for amount 3 that is 0.8 s, after the last child's 0.2 s
        // start plus 0.5 s.
        yield return new WaitForSeconds(0.5f + 0.1f*amount);
        AddParticles();
        horizontalLayoutGroup.enabled = true;
    }

    public void MoveParticles(ParticleTarget target, long totalAmount)
    {
        // Nothing moves while this object or a parent is inactive.
        if (!gameObject.activeInHierarchy)
            return;

        // Only active tickets with particles attached move them. A ticket whose particles are null
        // is skipped.
        for (int i = 0; i < tickets.Count; i++)
            if (tickets[i].gameObject.activeSelf && tickets[i].particles != null)
                tickets[i].particles.MoveParticles(target, totalAmount);
    }

    public void AddParticles()
    {
        for (int i = 0; i < tickets.Count; i++)
        {
            if (tickets[i].particles != null)
            {
                // Any earlier effect is destroyed first, so repeated calls leave at most one
                // effect per ticket.
                particles.Remove(tickets[i].particles);
                Destroy(tickets[i].particles.gameObject);
            }

            if (tickets[i].gameObject.activeSelf)
            {
                // Clones MenuManager's ticket particle template under the ticket at local origin
                // and unit scale. It gives the clone the shared path and records it on the ticket
                // so MoveParticles can reach it.
                GameObject go = Instantiate<GameObject>(MenuManager.Instance.ticketParticles.gameObject, tickets[i].transform);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;

                MoveParticlesComp particleComp = go.GetComponent<MoveParticlesComp>();
                particles.Add(particleComp);
                particleComp.path = MenuManager.Instance.ticketParticlesPath;
                tickets[i].particles = particleComp;
            }
        }
    }
}
