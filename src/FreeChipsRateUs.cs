/*
 * Offers a one-time chip reward for opening the store page, tracked under
 * FreeChipsMenu.SAVE_KEY_RATEUS. OnClick stores "clicked", credits the chips and opens
 * GameManager's store URL. The next GameEvents.OnGameActivated while the card is active changes
 * the key to "rewarded" and sends reward particles to the chip counter; when they arrive, the card
 * shrinks and deactivates. CheckForKey keeps the card hidden once the key exists in any state.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class FreeChipsRateUs : MonoBehaviour
{
    public Text chipAmountText;
    public MoveParticlesComp rewardParticles;

    /// <summary>
    /// The cluster value minus one indexes this table, e.g. cluster 3 pays 20000 chips; cluster
    /// values outside 1 to 6 have no entry.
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
        CheckForKey();
    }

    private void CheckForKey()
    {
        if (Singleton<SaveAndLoadProxy>.Instance.HasKey(FreeChipsMenu.SAVE_KEY_RATEUS))
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);
        
        chipAmountText.text = UITools.ShortFormatNumber(GetRewardAmount(), true, 10000, 3) + " " + LanguageManager.GetText("FREE");
    }

    int GetRewardAmount()
    {
        int index = (int)WorldManager.Instance.GetActiveCluster() - 1;
        return _chipsAmountPerCluster[index];
    }
    
    public void OnClick()
    {
        if (Singleton<SaveAndLoadProxy>.Instance.HasKey(FreeChipsMenu.SAVE_KEY_RATEUS))
            return;

        // The key is written before the chips are added, so the HasKey guard above stops any
        // repeat payment.
        Singleton<SaveAndLoadProxy>.Instance.Save(FreeChipsMenu.SAVE_KEY_RATEUS, "clicked");
        
        int reward = GetRewardAmount();
        PlayerManager.Instance.UserChips += reward;
        GameEvents.RatedUs();
        GameEvents.FreeChipsEarned(reward);
        GameEvents.Source(SourceType.FREE_RATE_US, ShopProductCurrencyType.CHIPS, reward);
        Application.OpenURL(GameManager.Instance.StoreURL);
    }

    void OnGameActivated(int obj)
    {
        if (gameObject.activeSelf)
        {
            if (Singleton<SaveAndLoadProxy>.Instance.HasKey(FreeChipsMenu.SAVE_KEY_RATEUS))
            {
                // Only the "clicked" state plays particles, and writing "rewarded" first makes
                // later activations do nothing. The chips were already credited in OnClick, so the
                // particles only show the reward.
                if (Singleton<SaveAndLoadProxy>.Instance.Load(FreeChipsMenu.SAVE_KEY_RATEUS) == "clicked")
                {
                    Singleton<SaveAndLoadProxy>.Instance.Save(FreeChipsMenu.SAVE_KEY_RATEUS, "rewarded");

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
                    gameObject.SetActive(false);
                });
        }
    }
}
