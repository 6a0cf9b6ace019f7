/*
 * Summary screen shown after a chest opens. ShowSummary spawns one ChestVisualReward per item from
 * a hidden prefab, then ShowAnimated fades in the title, pops the rewards in one by one and starts
 * a looping "tap to continue" pulse. CloseSummary works only once that sequence has finished. It
 * spawns chip or ticket particles when a currency reward is shown, then raises the static
 * OnChestSummaryClosed. Disabling the object kills the looping tweens and destroys the spawned
 * visuals.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine;
using IxdeTo.PokerWorld.Items;

namespace IxdeTo.PokerWorld.Chests
{
    public class ChestItemSummary : MonoBehaviour
    {
        [SerializeField]
        private Text m_Title = null;

        private RectTransform m_TitleTransform = null;

        [SerializeField]
        private Text m_HoldSubtitle = null;

        private Shadow m_HoldShadow = null;
        private RectTransform m_HoldSubtitleTransform = null;

        [SerializeField]
        private Transform m_Holder = null;

        [SerializeField]
        private ChestVisualReward m_VisualPrefab = null;

        /// <summary>
        /// Raised after closing, once any currency particle delay has passed. Because it is static,
        /// subscribers need no reference to an instance.
        /// </summary>
        public static System.Action OnChestSummaryClosed;

        private List<ChestVisualReward> m_Visuals = new List<ChestVisualReward>();

        /// <summary>
        /// Blocks CloseSummary until ShowAnimated finishes, and again after the first close, so a
        /// second tap cannot run CloseRoutine twice.
        /// </summary>
        private bool m_CanCloseSummary = false;

        /// <summary>
        /// Particles spawn 50 units above each reward's anchored position.
        /// </summary>
        private float m_ParticleSpawnOffsetY = 50f;
        /// <summary>
        /// The subtitle shadow's vertical offset loops between this value and 0.
        /// </summary>
        private float m_ShadowOffsetY = -5f;

        void Awake()
        {
            m_TitleTransform = m_Title.GetComponent<RectTransform>();
            m_HoldSubtitleTransform = m_HoldSubtitle.GetComponent<RectTransform>();
            m_HoldShadow = m_HoldSubtitle.GetComponent<Shadow>();
        }

        public void ShowSummary(List<Item> items)
        {
            m_Title.text = LanguageManager.GetText("SUMMARY").ToUpper();
            m_HoldSubtitle.text = LanguageManager.GetText("TAP_TO_CONTINUE").ToUpper();

            if (!gameObject.activeInHierarchy)
            {
                gameObject.SetActive(true);
            }

            // The template stays inactive so only clones are seen; each clone is activated on its
            // own.
            if (m_VisualPrefab.gameObject.activeInHierarchy)
            {
                m_VisualPrefab.gameObject.SetActive(false);
            }

            // Resets the title and subtitle so a repeated showing animates from the same start as
            // the first.
            SetDefaultAnimatingValues();

            for (int i = 0; i < items.Count; i++)
            {
                ChestVisualReward reward = Instantiate(m_VisualPrefab, m_Holder, false);
                m_Visuals.Add(reward);
                reward.gameObject.SetActive(true);
                // Clones start at zero scale; ShowAnimated scales them up to 0.8.
                reward.gameObject.transform.localScale = Vector3.zero;
                reward.Show(items[i]);
            }

            StartCoroutine(ShowAnimated());
        }

        private void SetDefaultAnimatingValues()
        {
            m_CanCloseSummary = false;

            m_Title.color = new Color(1f, 1f, 1f, 0f);
            // The title starts 100 units to the left and fully transparent, then slides to x = 0
            // while fading in.
            m_TitleTransform.anchoredPosition = new Vector2(-100f, m_TitleTransform.anchoredPosition.y);

            // A zero duration snaps the subtitle to y = 0 at once; it later rises to 70.
            m_HoldSubtitleTransform.DOAnchorPosY(0f, 0f, true);
            m_HoldSubtitle.color = new Color(1f, 1f, 1f, 0f);
            m_HoldSubtitle.transform.localScale = Vector3.one;
            m_HoldShadow.effectDistance = new Vector2(0f, m_ShadowOffsetY);
        }

        private IEnumerator ShowAnimated()
        {
            SoundManager.Instance.PlaySound("Bust", 0, 0.5f, 1f, false);

            m_Title.DOFade(1f, 0.2f);
            m_TitleTransform.DOAnchorPosX(0f, 0.5f, false).SetEase(Ease.OutExpo);

            yield return new WaitForSeconds(0.2f);

            // Each reward pops in 0.1 s after the previous one, so closing becomes possible after
            // about 0.2 + 0.1 × n seconds; 3 rewards give 0.5 s.
            for (int i = 0; i < m_Visuals.Count; i++)
            {
                m_Visuals[i].transform.DOScale(0.8f, 0.5f).SetEase(Ease.OutBack);
                m_Visuals[i].Fade.alpha = 1f;
                SoundManager.Instance.PlaySound("SelectObjective", 0f, 0.1f, 1f, true);
                yield return new WaitForSeconds(0.1f);
            }

            // Infinite yoyo loops; OnDisable stops them through DOKill on the transform and the
            // "ShadowTween" id.
            m_HoldSubtitle.transform.DOScale(0.97f, 0.66f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
            float yDistance = m_ShadowOffsetY;
            // Tweens a local float and copies it into the shadow's effectDistance on each update,
            // which gives the looping shadow bob.
            DOTween.To(() => yDistance, x => yDistance = x, 0f, 0.66f).OnUpdate(() =>
            {
                m_HoldShadow.effectDistance = new Vector2(0f, yDistance);
            }).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetId("ShadowTween");
            m_HoldSubtitle.DOFade(0.8f, 0.2f);
            m_HoldSubtitleTransform.DOAnchorPosY(70f, 0.5f, false).SetEase(Ease.OutExpo);

            // World music fades back in only when the active scene is the world scene.
            if (SceneLoader.Instance.GetActiveScene().name == SceneNames.WORLD_SCENE)
            {
                SoundManager.Instance.FadeIn("WorldMusic", 0.3f);
            }

            m_CanCloseSummary = true;
        }

        private void OnDisable()
        {
            m_HoldSubtitle.transform.DOKill();
            DOTween.Kill("ShadowTween", false);
            ClearSummary();
        }

        /// <summary>
        /// Kills each visual's tweens before destroying it, so no tween keeps running on a
        /// destroyed object.
        /// </summary>
        private void ClearSummary()
        {
            for (int i = m_Visuals.Count - 1; i >= 0; i--)
            {
                m_Visuals[i].KillTweens();
                Destroy(m_Visuals[i].gameObject);
                m_Visuals.RemoveAt(i);
            }
            m_Visuals.Clear();
        }

        public void CloseSummary()
        {
            // Ignored until the show sequence ends, and ignored after the first close.
            if (!m_CanCloseSummary) return;
            StartCoroutine(CloseRoutine());
            m_CanCloseSummary = false;
        }

        private IEnumerator CloseRoutine()
        {

            // With currency rewards the closed event waits 0.5 s after the particles spawn;
            // otherwise it fires at once.
            if (ContainsCurrencyItems())
            {
                SpawnParticlesForCurrencyItems();
                yield return new WaitForSeconds(0.5f);
            }

            if (OnChestSummaryClosed != null)
            {
                OnChestSummaryClosed();
            }
        }

        private void SpawnParticlesForCurrencyItems()
        {
            for (int i = 0; i < m_Visuals.Count; i++)
            {
                Vector2 spawnPosition = new Vector2(m_Visuals[i].Transform.anchoredPosition.x,
                    m_Visuals[i].Transform.anchoredPosition.y + m_ParticleSpawnOffsetY);

                // Only chip and ticket visuals spawn particles, passing the visual's Value along.
                switch (m_Visuals[i].VisualIcon.Type)
                {
                    case RewardType.CHIPS:
                        MenuParticleManager.Instance.SpawnParticles(spawnPosition, ParticleTarget.Chips, m_Visuals[i].VisualIcon.Value, 0.5f);
                        break;
                    case RewardType.TICKETS:
                        MenuParticleManager.Instance.SpawnParticles(spawnPosition, ParticleTarget.Tickets, m_Visuals[i].VisualIcon.Value, 0.5f);
                        break;
                }
            }
        }

        private bool ContainsCurrencyItems()
        {
            for (int i = 0; i < m_Visuals.Count; i++)
            {
                RewardType type = m_Visuals[i].VisualIcon.Type;
                if (type == RewardType.CHIPS || type == RewardType.TICKETS)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
