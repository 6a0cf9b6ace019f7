/*
 * Offers a one-time chip reward for opening the configured page link, and tracks its progress
 * under one saved key. OnClick stores "clicked", credits the chips at once and opens the link. The
 * next GameEvents.OnGameActivated while the card is active moves the key to "rewarded" and sends
 * reward particles to the chip counter. When they land, OnParticleReachedChips shrinks the card,
 * raises OnLikedUs and deactivates it. Show keeps the card hidden once the key exists in either
 * state.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class FreeChipsLikeUs : MonoBehaviour
{
    /// <summary>
    /// Must stay equal to FreeChipsMenu.SAVE_KEY_LIKEUS, since both name the same saved entry.
    /// </summary>
    string SaveKey
    {
        get
        {
            return "saveKeyLikeUs";
        }
    }

    /// <summary>
    /// Raised from the hide tween's completion, after the card has shrunk, once this card's reward
    /// particles arrive.
    /// </summary>
    public static Action OnLikedUs;

    public Text chipAmountText;
    public MoveParticlesComp rewardParticles;

    /// <summary>
    /// Reward per world cluster, indexed by the cluster value minus one.
    /// </summary>
    int[] _chipsAmountPerCluster = new int[]
    {
        1000,
        6000,
        20000,
        50000,
        100000,
        150000,
    };

    void Start()
    {
        GameEvents.OnGameActivated += OnGameActivated;
        MoveParticlesComp.ParticleReachedChips += OnParticleReachedChips;
    }

    void OnDestroy()
    {
        GameEvents.OnGameActivated -= OnGameActivated;
        MoveParticlesComp.ParticleReachedChips -= OnParticleReachedChips;
    }

    public void Show()
    {
        if (Singleton<SaveAndLoadProxy>.Instance.HasKey(SaveKey))
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);

        chipAmountText.text = UITools.ShortFormatNumber(GetRewardAmount(), true, 10000, 3) + " " + LanguageManager.GetText("FREE");
    }

    int GetRewardAmount()
    {
        // Cluster 1 maps to index 0 and 1000 chips, and cluster 6 to index 5 and 150000; the table
        // covers cluster values 1 to 6.
        int index = (int)WorldManager.Instance.GetActiveCluster() - 1;
        return _chipsAmountPerCluster[index];
    }

    public void OnClick()
    {
        if (Singleton<SaveAndLoadProxy>.Instance.HasKey(SaveKey))
            return;

        // Saving before crediting means a second click returns at the HasKey guard above instead
        // of paying again.
        Singleton<SaveAndLoadProxy>.Instance.Save(SaveKey, "clicked");

        int reward = GetRewardAmount();
        PlayerManager.Instance.UserChips += reward;
        GameEvents.LikedUs();
        GameEvents.FreeChipsEarned(reward);
        GameEvents.Source(SourceType.FREE_LIKE_US, ShopProductCurrencyType.CHIPS, reward);
        Application.OpenURL(GameConfig.FACEBOOK_URL);
    }

    void OnGameActivated(int obj)
    {
        if (gameObject.activeSelf)
        {
            if (Singleton<SaveAndLoadProxy>.Instance.HasKey(SaveKey))
            {
                if (Singleton<SaveAndLoadProxy>.Instance.Load(SaveKey) == "clicked")
                {
                    Singleton<SaveAndLoadProxy>.Instance.Save(SaveKey, "rewarded");

                    //this can happen if OnGameActivated dispatches on the Login scene
                    if (WorldManager.Instance != null)
                    {
                        rewardParticles.MoveParticles(ParticleTarget.Chips, GetRewardAmount(), 0.5f);
                    }
                }
            }
        }
    }

    void OnParticleReachedChips(object sender, ParticleEventArgs e)
    {
        if (sender == rewardParticles)
        {
            //hide
            transform.DOScale(0f, 0.33f)
                .SetEase(Ease.InOutExpo)
                .OnComplete(() =>
                {
                    if (OnLikedUs != null)
                    {
                        OnLikedUs();
                    }

                    gameObject.SetActive(false);
                });
        }
    }
}
