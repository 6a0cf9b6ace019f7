/*
 * Turns time-cheat detections into warnings and timed bans for players who have spent no money.
 * Init subscribes to scene, activation, clock and purchase events, seeds the strike counter and
 * starts the detector. When a pending detection appears outside the start screen, CheatingDetected
 * shows a first warning; a later detection after the cooldown starts a ban instead. Clock updates
 * end the ban once the estimated server time passes the cooldown, and any purchase lifts it.
 */
using System;
using System.Collections;
using UnityEngine;
using CodeStage.AntiCheat.Detectors;
using UnityEngine.SceneManagement;

public class DetectionManager : Singleton<DetectionManager> {

    #region Class_Elements
    /// <summary>
    /// Estimated online time. GetOnlineTime sets it from the time server, and each TimeManager
    /// update advances it by 1000.
    /// </summary>
    private double m_RealTimeServer = 0;

    readonly string m_TimeCheatDetectionSaveKey = "TIMECHEATDETECTION";
    /// <summary>
    /// Ban length: 86,400,000 is 86,400 of the 1000-unit steps that UpdateServerRealTime adds.
    /// </summary>
    const long TIME_BANNED = 86400000L;
    string TIME_SERVER = "pool.ntp.org";
    /// <summary>
    /// Remote-settings switch; when it is false, a detection clears any ban instead of acting.
    /// </summary>
    const string TIME_CHEAT_ACTIVE = "TIME_CHEAT_ACTIVE";

    #endregion

    #region UnityCalls
    void Init()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
        GameEvents.OnGameActivated += OnGameActivated;
        TimeManager.OnTimeValueUpdated += OnTimeValueUpdated;
        ShopManager.OnShopProductBought += OnShopProductBought;

        GetOnlineTime();
        if (Singleton<SaveAndLoadProxy>.Instance != null)
        {
            // The counter is set to 0 only when absent, so a stored strike survives restarts.
            if (!Singleton<SaveAndLoadProxy>.Instance.HasKey(m_TimeCheatDetectionSaveKey))
                Singleton<SaveAndLoadProxy>.Instance.SaveInt(m_TimeCheatDetectionSaveKey, 0);
        }

        if (TimeCheatingDetector.Instance != null) {
            TimeCheatingDetector.StartDetection();
            TimeCheatingDetector.Instance.ForceCheck();
        }

    }

    private void OnShopProductBought(ShopProduct shopProduct)
    {
        if (DetectionCheck.Instance != null)
        {
            if (DetectionCheck.Instance.DetectionDataplayerIsBanned)
            {

            }
            // Any completed purchase lifts a ban.
            DetectionCheck.Instance.DetectionDataplayerIsBanned = false;
        }
        
    }

    void OnSceneLoaded(Scene arg0, LoadSceneMode arg1) {
        // Detections are acted on only outside the scene named StartScreen; until then the flag
        // stays set.
        if (arg0.name != "StartScreen" && DetectionCheck.Instance != null && DetectionCheck.Instance.DetectionDatadetectionFound) {
            CheatingDetected();
        }
    }

    void OnGameActivated(int obj) {
        // Resyncs the estimated time before the ban check.
        GetOnlineTime();
        if (SceneLoader.Instance.GetActiveScene().name != "StartScreen" && DetectionCheck.Instance != null && DetectionCheck.Instance.DetectionDatadetectionFound) {
            CheatingDetected();
        }
    }

    void OnTimeValueUpdated() {
        UpdateServerRealTime();
        CheckIfStillBanned();
    }
    #endregion

    #region OtherMethods
    void UpdateServerRealTime() { 
        m_RealTimeServer += 1000;
    }

    void CheckIfStillBanned() {
        if (DetectionCheck.Instance != null) {
            if (DetectionCheck.Instance.DetectionDataplayerIsBanned) {
                // The ban lasts until the estimated time exceeds the cooldown end written in
                // SecondTriggerDelay.
                if (m_RealTimeServer > DetectionCheck.Instance.DetectionDatacooldownEndTime)
                {
                    DetectionCheck.Instance.DetectionDataplayerIsBanned = false;
                }
            }
        }
    }

    /// <summary>
    /// With the remote switch off, or without a ShopManager, it returns and leaves the detection
    /// pending. Players who have spent money are never warned. Otherwise, strike 0 starts the
    /// warning, and strike 1 starts a ban once the stored cooldown has passed; a cooldown of 0 lets
    /// the first ban start at once. The detection flag is then cleared.
    /// </summary>
    void CheatingDetected() {

        if (!RemoteSettings.GetBool(TIME_CHEAT_ACTIVE)){
            DetectionCheck.Instance.DetectionDataplayerIsBanned = false;
            return;
        }

        if (ShopManager.Instance == null) {
            return;
        }

        if (ShopManager.Instance.TotalMoneySpend <= 0f) {
            if (Singleton<SaveAndLoadProxy>.Instance.LoadInt(m_TimeCheatDetectionSaveKey) == 0) {
                // Coroutines are started by name, so these method names must match the strings.
                StartCoroutine("FirstTriggerDelay");
                
            }
            else if (Singleton<SaveAndLoadProxy>.Instance.LoadInt(m_TimeCheatDetectionSaveKey) == 1)
            {
                if (m_RealTimeServer > DetectionCheck.Instance.DetectionDatacooldownEndTime) {
                    StartCoroutine("SecondTriggerDelay");
                }
            }
            
        }

        if (DetectionCheck.Instance != null)
        {
            DetectionCheck.Instance.DetectionDatadetectionFound = false;
        }
    }

    IEnumerator FirstTriggerDelay() {
        yield return new WaitForSeconds(0.15f);
        yield return new WaitForSeconds(0.15f);
        if (MenuManager.Instance != null) {
            MenuManager.Instance.Show<MessageMenu>(LanguageManager.GetText("TIME_CHEAT_WARNING_TITLE2").ToUpper(), LanguageManager.GetText("TIME_CHEAT_WARNING_MESSAGE2"));
        }
        // The strike becomes 1 and nothing raises it further, so each later detection after the
        // cooldown brings another ban.
        Singleton<SaveAndLoadProxy>.Instance.SaveInt(m_TimeCheatDetectionSaveKey, 1);
    }

    IEnumerator SecondTriggerDelay() {
        yield return new WaitForSeconds(0.15f);
        yield return new WaitForSeconds(0.15f);
        // The cooldown end is written before the ban flag, so CheckIfStillBanned never pairs a new
        // ban with the old cooldown.
        DetectionCheck.Instance.DetectionDatacooldownEndTime = (long)m_RealTimeServer + TIME_BANNED;
        yield return new WaitForSeconds(0.15f);
        if (MenuManager.Instance != null) {
            MenuManager.Instance.Show<MessageMenu>(LanguageManager.GetText("TIME_CHEAT_WARNING_TITLE2").ToUpper(), LanguageManager.GetText("TIME_CHEAT_WARNING_MESSAGE3"));
        }
        DetectionCheck.Instance.DetectionDataplayerIsBanned = true;
    }

    void GetOnlineTime()
    {
        if (GameManager.Instance == null)
        {
            return;
        }

        GameManager.Instance.CheckConnection(() => {}, () => {});

        if (TimeCheatingDetector.Instance != null) {
            // Replaces the running estimate with the server reading whenever the detector exists.
            m_RealTimeServer = TimeCheatingDetector.GetOnlineTime(TIME_SERVER);
        }
    }

    bool IsPenaltyActive
    {
        get
        {
            if (DetectionCheck.Instance == null) {
                return false;
            }
            if (DetectionCheck.Instance.DetectionDataplayerIsBanned == true)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// While banned, shows the free-chips-disabled dialog and returns false.
    /// </summary>
    bool IsFreeChipsAllowed()
    {
        if (IsPenaltyActive)
        {
            MenuManager.Instance.Show<DecisionMenu>(DecisionMenuType.FREE_CHIPS_DISABLED);
            return false;
        }

        return true;
    }

    #endregion
}
