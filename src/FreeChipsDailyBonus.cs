/*
 * Runs a daily bonus that fills up over a saved time window, except in the Poker scene. The start
 * time, end time and target amount live in the save proxy, so progress carries across sessions.
 * SetCounter creates a 24-hour window if none exists and sets the target from the active world
 * cluster. StartCounter then derives the collectable amount from the elapsed time. HeartBeat adds
 * one second's share each second until the target is reached, and OnClick pays out the whole chips
 * and starts a fresh window.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FreeChipsDailyBonus : MonoBehaviour
{
    private float _amountToCollect;
    private float _amountToAdd;
    private int _targetAmountToCollect;

    public Text chipsAmountText;
    public ChipRewardImages chipsRewardImages;
    public MoveParticlesComp rewardParticles;
    public Slider progressBar;
    public Text timeLeftUntilFull;

    private int[] _chipsAmountPerCluster = new int[] {1000, 6000, 20000, 50000, 100000, 150000};
    private int _clusterIndex = -1;

    void Awake()
    {
        progressBar.interactable = false;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnEnable()
    {
       SetCounter();
    }

    private void OnSceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        // Only the first load of the world scene is handled; the handler then unsubscribes and
        // refreshes the counter.
        if (arg0.name == SceneNames.WORLD_SCENE)
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            SetCounter();
        }
    }

    public void SetCounter()
    {
        if(SceneManager.GetActiveScene().name == "Poker")
        {
            return;
        }

        if(Singleton<SaveAndLoadProxy>.Instance.HasKey("DailyBonusStartTime") == false)
        {
           SetNewSaveData();
        }
        
        SetTargetAmount();  
        StartCounter();

        if (gameObject.activeInHierarchy)
        {
            chipsRewardImages.Show(_targetAmountToCollect);
        }
        ShowChipAmountText();
    }

    private void StartCounter()
    {
        // Example: 12 hours into a 24-hour window with a 6000 target, percentageAmount is 0.5,
        // _amountToCollect is 3000, and _amountToAdd is 6000 / 86400, about 0.07 per second. Past
        // the end time the fraction exceeds 1, and the amount is capped to the target below.
        float percentageAmount = (float)(TimeManager.Instance.RealTime - StartTime) / (float)(EndTime - StartTime);
        _targetAmountToCollect = TargetAmount;
        _amountToCollect = percentageAmount * _targetAmountToCollect;
        _amountToAdd = (float)_targetAmountToCollect / (float)(EndTime - StartTime);

        progressBar.value = _amountToCollect / TargetAmount;

        int timeLeft = EndTime - TimeManager.Instance.RealTime;
        if (timeLeft > 0)
        {
            timeLeftUntilFull.text = "IN " + TimeSpan.FromSeconds(timeLeft);
            timeLeftUntilFull.color = UITools.COLOR_BLUE;
        }
        else
        {
            timeLeftUntilFull.text = "COLLECT NOW";
            timeLeftUntilFull.color = UITools.COLOR_RED;
        }

        // HeartBeat repeats every second only while the target is unmet; cancelling first keeps a
        // second repeat from stacking when StartCounter runs again.
        if (_amountToCollect < TargetAmount)
        {
            CancelInvoke("HeartBeat");
            InvokeRepeating("HeartBeat", 1, 1);
        }
        else
        {
            _amountToCollect = TargetAmount;
        }
    }

    void OnDisable()
    {
        chipsRewardImages.Reset();
        CancelInvoke("HeartBeat");
    }

    void HeartBeat()
    {
        if (_amountToCollect < TargetAmount)
        {
            _amountToCollect += _amountToAdd;
        }
        else
        {
            _amountToCollect = TargetAmount;
        }

        progressBar.value = _amountToCollect / TargetAmount;

        int timeLeft = EndTime - TimeManager.Instance.RealTime;
        if (timeLeft > 0)
        {
            timeLeftUntilFull.text = "IN " + TimeSpan.FromSeconds(timeLeft);
            timeLeftUntilFull.color = UITools.COLOR_BLUE;
        }
        else
        {
            timeLeftUntilFull.text = LanguageManager.GetText("COLLECT_NOW");
            timeLeftUntilFull.color = UITools.COLOR_RED;
        }

        ShowChipAmountText(); 
    }

    private void ShowChipAmountText()
    {
        chipsAmountText.text = UITools.ShortFormatNumber((long)_amountToCollect, true, 10000) + " / " + UITools.ShortFormatNumber(_targetAmountToCollect);
    }

    private void SetNewSaveData()
    {
        StartTime = TimeManager.Instance.RealTime;
        EndTime = TimeManager.Instance.RealTime + 86400;
        SetTargetAmount();
    }

    private void SetTargetAmount()
    {
        if(WorldManager.Instance == null)
        {
            return;
        }

        // Clusters count from 1, so cluster 1 maps to 1000 chips and cluster 6 to 150000. The
        // saved target is only rewritten when the cluster differs from the one this instance last
        // saw.
        int clusterIndex = (int)WorldManager.Instance.GetActiveCluster() - 1;
        if (_clusterIndex != clusterIndex)
        {
            _clusterIndex = clusterIndex;
            TargetAmount = _chipsAmountPerCluster[_clusterIndex];
        }
    }

    /// <summary>
    /// StartTime, EndTime and TargetAmount read or write the save proxy on every access; the two
    /// times are in TimeManager.RealTime seconds.
    /// </summary>
    private int StartTime
    {
        get{return Singleton<SaveAndLoadProxy>.Instance.LoadInt("DailyBonusStartTime");}
        set{Singleton<SaveAndLoadProxy>.Instance.SaveInt("DailyBonusStartTime", value);}
    }
    private int EndTime
    {
        get{return Singleton<SaveAndLoadProxy>.Instance.LoadInt("DailyBonusEndTime");}
        set{Singleton<SaveAndLoadProxy>.Instance.SaveInt("DailyBonusEndTime", value);}
    }
    private int TargetAmount
    {
        get{return Singleton<SaveAndLoadProxy>.Instance.LoadInt("DailyBonusTargetAmount");}
        set{Singleton<SaveAndLoadProxy>.Instance.SaveInt("DailyBonusTargetAmount", value);}
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Truncates the collected amount to whole chips and does nothing at 0. Otherwise the chips go
    /// to the player and are passed to GameEvents and the reward particles. A new 24-hour window
    /// then starts from now, so a partly filled bar is spent and refills from empty.
    /// </summary>
    public void OnClick()
    {
        if (_amountToCollect > TargetAmount)
        {
            _amountToCollect = TargetAmount;
        }

        long chips = (long)_amountToCollect;

        if(chips == 0)
        {
            return;
        }
        _amountToCollect = 0;

        PlayerManager.Instance.UserChips += chips;
        GameEvents.Source(SourceType.FREE_DAILY_BONUS, ShopProductCurrencyType.CHIPS, (int)chips);
        rewardParticles.MoveParticles(ParticleTarget.Chips, chips);
        GameEvents.FreeChipsEarned(chips);


        CancelInvoke("HeartBeat");
        SetNewSaveData();
        StartCounter(); 
        ShowChipAmountText();
    }
}
