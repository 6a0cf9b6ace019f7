/*
 * Plays the chest-opening sequence for a Chest and then shows a summary of its items. Show reads
 * the chest and skin from its arguments, resets the visuals, fades the world music and starts
 * AnimateRewards. That coroutine fades in the background, may hide the world layer and the
 * calendar menu, drops and shakes the chest, reveals each item and closes the chest. Closing the
 * summary raises a static event that calls Hide. Hide unsubscribes, restores the world layer when
 * allowed and fades the canvas before the base hide.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;
using IxdeTo.PokerWorld.Chests;
using IxdeTo.PokerWorld.Chests.Spines;
using IxdeTo.PokerWorld.Items;
using UnityEngine;

public class ChestPopupMenu : BaseMenu
{
    [Space(20)]
    [SerializeField]
    private CanvasGroup m_Background;

    [SerializeField]
    private ChestVisual m_ChestVisual = null;

    [SerializeField]
    private ParticleSystem m_ChestOpenParticles = null;
    
    [SerializeField]
    private ParticleSystem m_ShowItemParticles = null;

    [SerializeField]
    private ChestItemSummary m_Summary = null;

    [SerializeField]
    private List<ChestVisualReward> m_RewardVisuals = null;

    [SerializeField]
    private bool m_HideCalendarWhenActive = true;

    private Chest m_Chest;
    private SkinName m_Skin;

    /// <summary>
    /// Countdown shared by WaitForSecondsOrCancel and SkipToNext; zeroing it ends the current wait
    /// on the next frame.
    /// </summary>
    private float m_SecondsToWait;

    /// <summary>
    /// Names of menus that keep the world layer visible while they are open.
    /// </summary>
    private List<string> m_DontHideWorldWhenMenuOpen = new List<string>
    {
        nameof(CalendarMenu),
    };

    private void Awake()
    {
        // Starts the chest fully transparent so it is not seen before the first Show.
        m_ChestVisual.SetAlpha(0f, 0f);
    }

    public override void Show(params object[] args)
    {
        ChestItemSummary.OnChestSummaryClosed += SummaryClosed;

        // args[0] must be a Chest and args[1] a SkinName; the skin is reduced to black or gold.
        Chest chest = (Chest) args[0];
        m_Skin = GetBaseSkin((SkinName) args[1]);

        if (chest == null)
        {
            return;
        }

        m_Chest = chest;
        
        m_Summary.gameObject.SetActive(false);
        m_ChestOpenParticles.Stop();
        m_ChestVisual.SetAlpha(0f, 0f);
        
        for (int i = 0; i < m_RewardVisuals.Count; ++i)
        {
            m_RewardVisuals[i].Animating = false;
            if (m_RewardVisuals[i].gameObject.activeInHierarchy)
            {
                m_RewardVisuals[i].Hide();
            }
        }
        

        base.Show(args);

        //Stop music
        AudioSource music = SoundManager.Instance.GetSound("WorldMusic");
        if (music.isPlaying)
        {
            SoundManager.Instance.FadeOut(music);
        }

        // Stops any sequence still running from an earlier Show before a new one starts.
        StopAllCoroutines();
        StartCoroutine(AnimateRewards());
    }

    public override void Hide()
    {

        // Pairs with the subscription in Show, so a hidden menu no longer reacts to the summary
        // closing.
        ChestItemSummary.OnChestSummaryClosed -= SummaryClosed;

        if (CanEditCameraLayers()
            && CanHideWorld())
        {
            CameraControl.Instance.RenderLayer("World");
        }

        // base.Hide runs only after the 0.2 second canvas fade finishes.
        menuCanvas.DOFade(0, 0.2f)
            .OnComplete(() => base.Hide());
    }

    void SummaryClosed() {
        Hide();
    }

    private IEnumerator AnimateRewards()
    {
        m_Background.DOKill();
        m_Background.alpha = 0f;
        m_Background.DOFade(1f, 0.5f);

        yield return new WaitForSeconds(0.5f);

        // CanHideWorld is checked before the calendar is hidden below, so an open calendar keeps
        // the world layer visible for this chest.
        if (CanEditCameraLayers()
            && CanHideWorld())
        {
            CameraControl.Instance.HideLayer("World");
        }

        if (MenuManager.Instance.MenuOpen(nameof(CalendarMenu))
            && m_HideCalendarWhenActive)
        {
            MenuManager.Instance.Hide(nameof(CalendarMenu));
        }

        yield return StartCoroutine(DropChest());
        yield return StartCoroutine(ShakeChest());

        // The copy is reversed and consumed from the end, so items appear in their original order.
        // For items A, B, C the list becomes C, B, A, and A is shown first.
        List<Item> itemsToShow = m_Chest.items.ToList();
        itemsToShow.Reverse();

        bool toShowFirst = true;
        while (itemsToShow.Count > 0)
        {
            int lastIndex = itemsToShow.Count - 1;
            Item item = itemsToShow[lastIndex];

            yield return StartCoroutine(ShowItem(item, toShowFirst));

            // item has been shown
            toShowFirst = false;
            itemsToShow.RemoveAt(lastIndex);
        }

        m_ChestOpenParticles.Stop();
        yield return new WaitForSeconds(0.25f);

        // Not awaited: the chest fades out while the summary appears 0.1 seconds later.
        StartCoroutine(CloseChest());
        yield return new WaitForSeconds(0.1f);
        m_Summary.ShowSummary(m_Chest.items);
    }

    private IEnumerator RemoveAttachments()
    {
        m_ChestVisual.SetValues(AnimationName.ribbon_ornament_fade, m_Skin, false);
        yield return WaitForAnimation(AnimationName.ribbon_ornament_fade);
    }

    private IEnumerator DropChest()
    {
        m_ChestVisual.SetValues(AnimationName.intro, m_Skin, false);
        SoundManager.Instance.PlaySound("ChestAppear", 0f, 0.75f, 1f, false);
        SoundManager.Instance.PlaySound("Bust", 0f, -1f, 1f, false);
        yield return new WaitForEndOfFrame();
        m_ChestVisual.SetAlpha(1f, 0f);
        yield return WaitForAnimation(AnimationName.intro);
    }

    private IEnumerator ShakeChest()
    {
        m_ChestVisual.SetValues(AnimationName.idle_closed_wiggle, m_Skin, false);
        yield return new WaitForSeconds(0.667f);
    }

    private IEnumerator ShowItem(Item item, bool first)
    {
        // Two reward visuals take turns: slot 0 unless it is still animating, in which case slot
        // 1.
        int availableRewardVisualIndex = 0;
        if (m_RewardVisuals[availableRewardVisualIndex].Animating)
        {
            availableRewardVisualIndex = 1;
        }
        // The first item gets a longer delay of 0.33 seconds and the full open_glow animation;
        // later items use 0.1 seconds and open_short.
        m_RewardVisuals[availableRewardVisualIndex].Show(item, first ? 0.33f : 0.1f, true);
        SoundManager.Instance.PlaySound("ChestSparkles", 0f, 0.1f, 1f, true);
        SoundManager.Instance.PlaySound("ChestAppear", 0f, 0.2f, 1f, true);
        SoundManager.Instance.PlaySound("Bust", 0f, 0.5f, 1f, true);
        if (first)
        {
            SoundManager.Instance.PlaySound("ChestOpen", 0f, -1f, 1f, false);
            StartCoroutine(ShowItemParticlesWithDelay(0.23f));
            m_ChestOpenParticles.Play();
            m_ChestVisual.SetValues(AnimationName.open_glow, m_Skin, false);
            yield return WaitForAnimation(AnimationName.open_glow);
        }
        else
        {
            StartCoroutine(ShowItemParticlesWithDelay(0f));
            m_ChestVisual.SetValues(AnimationName.open_short, m_Skin, false);
            yield return WaitForAnimation(AnimationName.open_short);
        }

        m_ChestVisual.SetValues(AnimationName.open_idle_glow, m_Skin, true);

        // Waits up to 3 seconds, or less if SkipToNext is called, before hiding this item's
        // visual.
        yield return WaitForSecondsOrCancel(3f);
        m_RewardVisuals[availableRewardVisualIndex].Hide();
    }

    private IEnumerator ShowItemParticlesWithDelay(float delay)
    {
        // Reset and make sure it has stopped
        yield return new WaitForSeconds(delay);
        // A system still playing is stopped and deactivated first, so the burst restarts from the
        // beginning.
        if (m_ShowItemParticles.isPlaying)
        {
            m_ShowItemParticles.Stop(true);
            m_ShowItemParticles.gameObject.SetActive(false);
        }
        if (!m_ShowItemParticles.isPlaying)
        {
            m_ShowItemParticles.gameObject.SetActive(true);
            m_ShowItemParticles.Play(true);
        }
    }

    private IEnumerator CloseChest()
    {
        // The alpha fades to 0 over 0.33 seconds while the close animation plays.
        m_ChestVisual.SetValues(AnimationName.close_glow, m_Skin, false);
        m_ChestVisual.SetAlpha(0f, 0.33f);
        yield return WaitForAnimation(AnimationName.close_glow);
        m_ChestVisual.SetValues(AnimationName.idle_closed, m_Skin, false);
    }

    /// <summary>
    /// Any skin whose name contains the name of black maps to black; all others map to gold.
    /// </summary>
    public SkinName GetBaseSkin(SkinName skin)
    {
        if (skin.ToString().Contains(SkinName.black.ToString()))
        {
            return SkinName.black;
        }
        else
        {
            return SkinName.gold;
        }
    }

    public void SkipToNext()
    {
        m_SecondsToWait = 0f;
    }

    /// <summary>
    /// A new call overwrites the shared countdown, so only one such wait can run at a time.
    /// </summary>
    private IEnumerator WaitForSecondsOrCancel(float seconds)
    {
        m_SecondsToWait = seconds;
        while (m_SecondsToWait > 0f)
        {
            m_SecondsToWait -= Time.deltaTime;
            yield return null;
        }
    }

    private IEnumerator WaitForAnimation(AnimationName animation)
    {
        // Waits for the duration that ChestVisual lists for that animation.
        yield return new WaitForSeconds(m_ChestVisual.AnimationDurations[animation]);
    }

    /// <summary>
    /// Layers are only changed when a CameraControl exists and the active scene is the world scene.
    /// </summary>
    private bool CanEditCameraLayers()
    {
        if (CameraControl.Instance != null)
        {
            if (SceneLoader.Instance.GetActiveScene().name == SceneNames.WORLD_SCENE)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns false as soon as any menu named in m_DontHideWorldWhenMenuOpen is open.
    /// </summary>
    private bool CanHideWorld()
    {
        for (int i = 0; i < m_DontHideWorldWhenMenuOpen.Count; ++i)
        {
            if (MenuManager.Instance.MenuOpen(m_DontHideWorldWhenMenuOpen[i]))
            {
                return false;
            }
        }
        return true;
    }
}
