/*
 * Pays chips for watching rewarded ads, capped at five per time window. OnClick asks AdManager for
 * an ad when the card is unlocked. A successful OnIncentivizedFinished leads to GiveReward, which
 * opens a window on the first video, bumps the count, credits chips and plays particles. The count
 * and window end are saved through SaveAndLoadProxy, so the cap holds across sessions. UpdateInfo
 * runs on ad availability, game activation and enable; it resets the count once the window has
 * passed, then picks the locked or unlocked look.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class FreeChipsWatchVideo : MonoBehaviour
{
    public Text title;
    public Text chipAmountText;
    public ChipRewardImages chipsRewardImages;
    public Color lockedColor;
    public Color unlockedColor;
    public Button button;
    public Image buttonImage;
    public Sprite buttonLockedSprite;
    public Sprite buttonunlockedSprite;
    public GameObject disableOverlay;
    public MoveParticlesComp rewardParticles;
    
    int[] _chipsAmountPerCluster = new int[]
    {
        200,
        1200,
        4000,
        10000,
        20000,
        30000,
    };
    /// <summary>
    /// Set when an ad is requested, and cleared by GiveReward or OnEnable. An unsuccessful ad
    /// leaves it set, so clicks are ignored until the card is enabled again.
    /// </summary>
    bool _showingAd;

    const int MAX_VIDEO_COUNT = 5;
    const int MAX_VIDEO_COUNT_WHEN_CHEATING = 20;

    void Awake()
    {
        AdManager.OnIncentivizedFinished += OnIncentivizedFinished;
        AdManager.OnIncentivizedAvailable += OnIncentivizedAvailable;
        GameEvents.OnGameActivated += OnGameActivated;
        DailyChallengeManager.OnChallengeStarted += OnChallengeStarted;
    }

    void OnDestroy()
    {
        AdManager.OnIncentivizedFinished -= OnIncentivizedFinished;
        AdManager.OnIncentivizedAvailable -= OnIncentivizedAvailable;
        GameEvents.OnGameActivated -= OnGameActivated;
        DailyChallengeManager.OnChallengeStarted -= OnChallengeStarted;
    }

    void OnChallengeStarted()
    {
        if (SceneLoader.Instance.GetActiveScene().name == SceneNames.WORLD_SCENE)
        {
            chipsRewardImages.Reset();
        }
    }

    void OnGameActivated(int obj)
    {
        if (!gameObject.activeInHierarchy)
            return;

        UpdateInfo();
    }

    void OnIncentivizedFinished(bool success)
    {
        if (success)
        {
            GiveReward();
        }
    }

    void OnIncentivizedAvailable()
    {
        UpdateInfo();
    }

    void GiveReward()
    {
        if (VideosWatchCount == 0)
        {
            // Only the first video of a window sets its end, 82800 past the current RealTime;
            // later videos in the window do not extend it.
            WatchVideoIntervalTime = Singleton<TimeManager>.Instance.RealTime + 82800;
        }

        VideosWatchCount++;

        int reward = GetRewardAmount();
        // Chips are credited before the particles, so the balance changes even if the particle
        // path fails.
        PlayerManager.Instance.UserChips += reward;
        GameEvents.FreeChipsEarned(reward);
        GameEvents.Source(SourceType.FREE_WATCH_VIDEO, ShopProductCurrencyType.CHIPS, reward);

        if (rewardParticles != null)
        {
            rewardParticles.MoveParticles(ParticleTarget.Chips, reward, 0.5f);
        }
        else
        {
            //fall back solution, although this should be very rare
            MenuParticleManager.Instance.SpawnParticles(Vector2.zero, ParticleTarget.Chips, reward, 0.5f, null, true);
            throw new NullReferenceException("rewardParticles is null, now using MenuParticleManager.Instance.SpawnParticles()");
        }
        
        UpdateInfo();

        _showingAd = false;
    }

    /// <summary>
    /// Locked when no ad is ready, or while the window is open and the count has reached the
    /// maximum. Example: a count of 5 before the window end is locked; after the end, UpdateInfo
    /// resets the count and the card unlocks if an ad is ready.
    /// </summary>
    bool IsLocked()
    {
        //only show if there's an ad available
        if (!Singleton<AdManager>.Instance.IncentivedAdAvailable)
            return true;

        //Locked if we've watched X times already
        if (Singleton<TimeManager>.Instance.RealTime < WatchVideoIntervalTime)
        {
            if (VideosWatchCount >= GetMaxVideoCount())
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        return false;
    }

    int GetMaxVideoCount()
    {
        return MAX_VIDEO_COUNT;
    }

    /// <summary>
    /// Persisted under its own key, so the window survives restarts.
    /// </summary>
    int WatchVideoIntervalTime
    {
        get
        {
            return Singleton<SaveAndLoadProxy>.Instance.LoadInt("WatchVideoIntervalTime");
        }
        set
        {
            Singleton<SaveAndLoadProxy>.Instance.SaveInt("WatchVideoIntervalTime", value);
        }
    }

    int VideosWatchCount
    {
        get
        {
            return Singleton<SaveAndLoadProxy>.Instance.LoadInt("VideosWatchCount");
        }
        set
        {
            Singleton<SaveAndLoadProxy>.Instance.SaveInt("VideosWatchCount", value);
        }
    }

    void OnEnable()
    {
        // In the scene named Poker the card keeps its previous state and the ad flag is not
        // cleared.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Poker")
            return;

        UpdateInfo();

        _showingAd = false;
    }

    void OnDisable()
    {
        chipsRewardImages.Reset();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }
    
    void UpdateInfo()
    {
        //Reset count once the interval is over
        if (Singleton<TimeManager>.Instance.RealTime > WatchVideoIntervalTime)
        {
            VideosWatchCount = 0;
        }

        int rewardAmount = GetRewardAmount();
        chipsRewardImages.Show(rewardAmount);

        if (IsLocked())
        {
            ShowLocked(rewardAmount);
        }
        else
        {
            ShowUnlocked(rewardAmount);
        }
    }

    void ShowLocked(int rewardAmount)
    {
        chipAmountText.text = LanguageManager.GetText("TRY_AGAIN_LATER");
        button.interactable = false;
        buttonImage.sprite = buttonLockedSprite;
        disableOverlay.SetActive(true);
    }

    void ShowUnlocked(int rewardAmount)
    {
        chipAmountText.text = UITools.ShortFormatNumber(rewardAmount, true, 10000, 3) + " " + LanguageManager.GetText("FREE");
        button.interactable = true;
        buttonImage.sprite = buttonunlockedSprite;
        disableOverlay.SetActive(false);
        GetComponent<Button>().interactable = true;
    }

    int GetRewardAmount()
    {
        // Outside a world there is no cluster, so the reward reads 0; otherwise cluster 2, for
        // example, gives index 1 and 1200 chips.
        if (WorldManager.Instance == null)
            return 0;

        int index = (int)WorldManager.Instance.GetActiveCluster() -1  ;
        return _chipsAmountPerCluster[index];
    }

    public void OnClick()
    {
        if (_showingAd)
            return;

        if (!IsLocked())
        {
            _showingAd = true;
            Singleton<AdManager>.Instance.ShowIncentivizedAd();
        }
    }
}
