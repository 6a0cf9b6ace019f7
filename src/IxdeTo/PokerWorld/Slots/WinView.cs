/*
 * Full-screen big-win overlay driven by global events. Show stores the tier in m_State, sets the
 * localized title and formatted reward, picks the burst, sizes fonts and colors, makes the view
 * visible, cancels any earlier run and starts Animate. The size, color and sound helpers all read
 * m_State, so Show must set it before they run. Animate plays tier sounds, tweens, particles and
 * fireworks, and after about 2.66s raises the completion event and hides. Pressing spin stops the
 * sounds of the last shown tier.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Slots
{
    public class WinView : MonoBehaviour
    {
        /// <summary>
        /// Fetched in Awake from this GameObject, so it needs an Image and a CanvasGroup.
        /// </summary>
        private Image m_Background;
        private CanvasGroup m_CanvasGroup;

        [SerializeField] private Text[] m_ChoppedWinTitle;

        [SerializeField] private Text m_WinTitle;
        [SerializeField] private Text m_Reward;
        [SerializeField] private CanvasGroup m_BurstHolder;
        /// <summary>
        /// Each entry pairs a tier with an object; SetBurst shows only the entries whose tier
        /// matches.
        /// </summary>
        [SerializeField] private Burst[] m_Bursts;

        [SerializeField] private Image m_Sunburst;
        [SerializeField] private Image m_Glow;
        [SerializeField] private CanvasGroup m_SunburstCG;
        [SerializeField] private ParticleSystem m_BackgroundParticles;
        [SerializeField] private MoveParticlesComp m_RewardParticles;

        [Header("Colors"), Space(25), SerializeField] private Color m_SuperColor;
        [SerializeField] private Color m_MegaColor;
        [SerializeField] private Color m_UltraColor;

        [Header("Settings"), Space(25), SerializeField] private float m_TitleBaseFontSize;
        [SerializeField] private float m_RewardBaseFontSize;

        /// <summary>
        /// Per-tier size step: at 0.1, MEGA scales by 1.1 and ULTRA by 1.2.
        /// </summary>
        [Space, Range(0f, 1f), SerializeField] private float m_IncreaseFactor = 0.1f;

        /// <summary>
        /// Last tier passed to Show. The spin handler and the size and color helpers read it.
        /// </summary>
        private WinState m_State;

        private void Awake()
        {
            m_Background = GetComponent<Image>();
            m_CanvasGroup = GetComponent<CanvasGroup>();

            // Starts hidden and reset before any event can arrive.
            SetEnabled(false);
            SetDefaultState();

            // Both handlers are removed in OnDestroy so the static events hold no reference to a
            // destroyed view.
            Events.OnShowBigWin += Show;
            Events.OnUserPressedSpin += OnUserPressedSpin;
        }

        private void OnDestroy()
        {
            Events.OnShowBigWin -= Show;
            Events.OnUserPressedSpin -= OnUserPressedSpin;
        }

        private void OnUserPressedSpin()
        {
            PlayBigWinSounds(m_State, true);
        }

        public void Show(WinState state, long winAmount)
        {
            m_State = state;
            // The key is the tier name plus "_WIN", e.g. MEGA gives "MEGA_WIN". The looked-up text
            // is then uppercased.
            m_WinTitle.text = LanguageManager.GetText(state.ToString().ToUpper() + "_WIN").ToUpper();
            m_Reward.text = UITools.StringFormatCurrency(winAmount);

            SetBurst(state);
            SetFontSizes();
            SetColors();
            SetEnabled(true);

            // Stops a run still in progress, together with its tweens and the firework coroutines,
            // so a new show restarts from SetDefaultState.
            KillAnimations();

            StartCoroutine(Animate());
        }

        private void SetColors()
        {
            var color = GetColorByState(m_State);

            m_Sunburst.color = color;
            m_Glow.color = color;
        }

        private void SetFontSizes()
        {
            // The cast truncates: a base of 45 for MEGA at 0.1 gives 49.5, which becomes 49.
            float titleFactor = m_TitleBaseFontSize * GetScaleFactor();
            float rewardFactor = m_RewardBaseFontSize * GetScaleFactor();

            m_WinTitle.fontSize = (int)titleFactor;
            m_Reward.fontSize = (int)rewardFactor;
        }

        private float GetScaleFactor()
        {
            switch (m_State)
            {
                case WinState.SUPER:
                    return 1f;
                case WinState.MEGA:
                    return 1f + m_IncreaseFactor;
                case WinState.ULTRA:
                    return 1f + m_IncreaseFactor * 2;
            }

            // Any tier without a case keeps base size.
            return 1f;
        }

        private Color GetColorByState(WinState state)
        {
            switch (m_State)
            {
                case WinState.SUPER:
                    return m_SuperColor;
                case WinState.MEGA:
                    return m_MegaColor;
                case WinState.ULTRA:
                    return m_UltraColor;
            }

            return Color.white;
        }

        /// <summary>
        /// Also the last step of Animate.
        /// </summary>
        public void Hide()
        {
            KillAnimations();
            SetEnabled(false);
        }

        private void KillAnimations()
        {
            KillTweens();

            // Stops every coroutine on the shared FireworkSpawner, not only the ones started here.
            FireworkSpawner.Instance.StopAllCoroutines();
            StopAllCoroutines();
        }

        /// <summary>
        /// At 0s: sounds play, the background fades to half alpha, the sunburst spins once per 25s
        /// and overshoots to 5× then settles to 3× the tier factor, the burst holder blows up to
        /// 30× while fading after 0.25s, and the title pops 2.5→1→0.9→1. At 0.33s the reward pops
        /// the same way, and chips and fireworks spawn. At 2.33s everything fades over 0.33s.
        /// </summary>
        private IEnumerator Animate()
        {
            // Resets scales and alphas to zero so every tween starts from the same point on each
            // show.
            SetDefaultState();

            PlayBigWinSounds(m_State, false);

            m_Background.DOFade(0.5f, 0.2f);

            m_SunburstCG.DOFade(1f, 0.33f);
            m_Sunburst.transform.DORotate(new Vector3(0f, 0f, 360f), 25f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetId("SunburstRotateTween");
            m_Sunburst.transform.DOScale(5f * GetScaleFactor(), 0.3f).SetEase(Ease.OutQuad).OnComplete(() =>
            {
                m_Sunburst.transform.DOScale(3f * GetScaleFactor(), 0.3f).SetEase(Ease.InOutQuad);
            });

            m_BurstHolder.transform.DOScale(30f, 0.5f);
            // Null-conditional, so it does nothing when no listener is attached.
            Events.OnBounceView?.Invoke();
            m_BurstHolder.DOFade(0f, 0.2f).SetDelay(0.25f);

            m_Glow.DOFade(0.2f, 0.33f);

            m_WinTitle.transform.localScale = new Vector2(2.5f, 2.5f);
            m_WinTitle.DOFade(1f, 0.1f);
            m_WinTitle.transform.DOScale(1f, 0.2f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    m_WinTitle.transform.DOScale(0.9f, 0.1f).SetEase(Ease.OutQuad).OnComplete(() =>
                    {
                        m_WinTitle.transform.DOScale(1f, 0.1f).SetEase(Ease.InQuad);
                    });
                });

            m_BackgroundParticles.gameObject.SetActive(true);
            m_BackgroundParticles.Play();

            yield return new WaitForSeconds(0.33f);

            m_Reward.transform.localScale = new Vector2(2.5f, 2.5f);
            m_Reward.DOFade(1f, 0.1f);
            m_Reward.transform.DOScale(1f, 0.2f).SetEase(Ease.Linear).OnComplete(() =>
            {
                m_Reward.transform.DOScale(0.9f, 0.1f).SetEase(Ease.OutQuad).OnComplete(() =>
                {
                    m_Reward.transform.DOScale(1f, 0.1f).SetEase(Ease.InQuad);
                });
            });

            MenuParticleManager.Instance.SpawnParticles(Vector2.zero, ParticleTarget.Chips, 100, 2f, name, false);
            FireworkSpawner.Instance.SpawnBurstWithColor(GetFireworkSpawnCount(m_State), GetColorByState(m_State));

            yield return new WaitForSeconds(2f);

            m_SunburstCG.DOFade(0f, 0.33f);
            m_Glow.DOFade(0f, 0.33f);

            m_WinTitle.DOFade(0f, 0.33f);
            m_Reward.DOFade(0f, 0.33f);

            m_Background.DOFade(0f, 0.33f);

            yield return new WaitForSeconds(0.33f);

            // Raised before Hide, while the overlay is still enabled.
            Events.OnShowBigWinCompleted?.Invoke();

            // Hide calls StopAllCoroutines, which ends this coroutine too, so it must stay the
            // final step.
            Hide();
        }

        /// <summary>
        /// Maps the tier to music and sfx names. An unmatched tier leaves both empty, so nothing
        /// plays or stops.
        /// </summary>
        private void PlayBigWinSounds(WinState winState, bool stopAudio)
        {
            string music = string.Empty;
            string sfx = string.Empty;

            switch (winState)
            {
                case WinState.SUPER:
                    music = "BigWinSuperMusic";
                    sfx = "BigWinSuperSFX";
                    break;

                case WinState.MEGA:
                    music = "BigWinMegaMusic";
                    sfx = "BigWinMegaSFX";
                    break;

                case WinState.ULTRA:
                    music = "BigWinUltraMusic";
                    sfx = "BigWinUltraSFX";
                    break;
            }

            if (music != string.Empty && sfx != string.Empty)
            {
                if (stopAudio)
                {
                    SoundManager.Instance.StopAudio(music);
                    SoundManager.Instance.StopAudio(sfx);
                }
                else
                {
                    SoundManager.Instance.PlaySound(music);
                    SoundManager.Instance.PlaySound(sfx);
                }
            }
        }

        /// <summary>
        /// DOTween keys tweens by target, so both the components and their transforms are killed to
        /// cover every tween Animate starts.
        /// </summary>
        private void KillTweens()
        {
            m_Sunburst.transform.DOKill();
            m_SunburstCG.DOKill();
            m_Background.DOKill();
            m_BurstHolder.DOKill();
            m_BurstHolder.transform.DOKill();
            m_Glow.DOKill();
            m_WinTitle.transform.DOKill();
            m_WinTitle.DOKill();
            m_Reward.transform.DOKill();
            m_Reward.DOKill();
        }

        /// <summary>
        /// A different sequence with the same ending. Zero-duration fades set alpha at once, the
        /// sunburst spins slower and grows with OutExpo, and the title and reward grow with OutBack
        /// instead of the pop chain.
        /// </summary>
        private IEnumerator LegacyAnimate()
        {
            m_Glow.DOFade(0f, 0f);
            m_Glow.transform.DOScale(GetScaleFactor(), 0f);
            m_Background.DOFade(0f, 0f);

            m_Background.DOFade(0.5f, 0.2f);
            m_WinTitle.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
            m_WinTitle.DOFade(1f, 0f);
            m_Reward.DOFade(1f, 0f);

            m_BackgroundParticles.gameObject.SetActive(true);
            m_BackgroundParticles.Play();

            yield return new WaitForSeconds(0.05f);

            m_SunburstCG.DOFade(1f, 0.33f);
            m_Glow.DOFade(0.4f, 0.33f);
            m_Sunburst.transform.DOKill();
            m_Sunburst.transform.DORotate(new Vector3(0f, 0f, 360f), 35f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetId("SunburstRotateTween");
            m_Sunburst.transform.DOScale(3f * GetScaleFactor(), 1f).SetEase(Ease.OutExpo);

            MenuParticleManager.Instance.SpawnParticles(Vector2.zero, ParticleTarget.Chips, 100, 2f, name, false);
            FireworkSpawner.Instance.SpawnBurstWithColor(GetFireworkSpawnCount(m_State), GetColorByState(m_State));

            yield return new WaitForSeconds(0.1f);

            m_Reward.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);

            yield return new WaitForSeconds(2f);

            m_SunburstCG.DOFade(0f, 0.33f);
            m_Glow.DOFade(0f, 0.33f);

            m_WinTitle.DOFade(0f, 0.33f);
            m_Reward.DOFade(0f, 0.33f);

            m_Background.DOFade(0f, 0.33f);

            yield return new WaitForSeconds(0.33f);

            Events.OnShowBigWinCompleted?.Invoke();

            Hide();
        }

        private void SetDefaultState()
        {
            m_BurstHolder.alpha = 1f;
            m_BurstHolder.transform.localScale = Vector2.zero;

            m_WinTitle.transform.localScale = Vector2.zero;
            m_Reward.transform.localScale = Vector2.zero;

            m_Sunburst.transform.DOKill();
            m_SunburstCG.alpha = 0f;
            m_Sunburst.transform.localScale = Vector2.zero;
            // Hides the glow but keeps its RGB, which SetColors then overwrites.
            m_Glow.color = new Color(m_Glow.color.r, m_Glow.color.g, m_Glow.color.b, 0f);

            m_Background.color = Color.clear;

            m_RewardParticles.gameObject.SetActive(false);

            m_BackgroundParticles.gameObject.SetActive(false);
            m_BackgroundParticles.Stop();
        }

        /// <summary>
        /// Visibility and input blocking change together, so the hidden overlay never swallows
        /// clicks.
        /// </summary>
        private void SetEnabled(bool enabled)
        {
            m_CanvasGroup.interactable = enabled;
            m_CanvasGroup.blocksRaycasts = enabled;
            m_CanvasGroup.alpha = enabled ? 1 : 0;
        }

        private int GetFireworkSpawnCount(WinState state)
        {
            switch (state)
            {
                case WinState.SUPER:
                    return 3;

                case WinState.MEGA:
                    return 5;

                case WinState.ULTRA:
                    return 10;
            }

            // An unmatched tier gets the SUPER count.
            return 3;
        }

        /// <summary>
        /// If no entry matches, every burst is hidden. If several match, all of them are shown.
        /// </summary>
        private void SetBurst(WinState state)
        {
            for (int j = 0; j < m_Bursts.Length; j++)
            {
                if (m_Bursts[j].state == state)
                {
                    m_Bursts[j].obj.SetActive(true);
                }
                else
                {
                    m_Bursts[j].obj.SetActive(false);
                }
            }
        }
    }
}
