/*
 * Turns interstitial ads into a trigger for a configured offer. Start localizes the offer, sets
 * its id to its type name, subscribes to ad, scene and remote-settings events, and reads the
 * remote setting stored under that same type name. After a shown interstitial, with a remote
 * setting present and no active offer, it activates the offer through OfferManager without a popup
 * when the ad count fits the interval. The popup is then shown on the next world scene load. The
 * component needs OfferManager on the same GameObject.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

[RequireComponent(typeof(OfferManager))]
public class RemoveAdsOfferTrigger : MonoBehaviour
{
    [SerializeField]
    private OfferData _offerData;

    private OfferManager _offerManager;
    private RemoveAdsOfferRemoteSetting _remoteSetting;
    private bool _offerAddedToShopButNotShownYet; 

    void Start()
    {
        _offerManager = GetComponent<OfferManager>();

        _offerData.title = LanguageManager.GetText(_offerData.titleKey);
        _offerData.subTitle = LanguageManager.GetText(_offerData.subTitleKey);

        // The id equals the type name, which is also the remote settings key and the id ShowOffer
        // looks up.
        _offerData.id = _offerData.type.ToString();

        HandleListeners(true);
        GetRemoteData();
    }

    void OnDestroy()
    {
        HandleListeners(false);
    }

    void HandleListeners(bool add)
    {
        if(add)
        {
            AdManager.OnInterstitialFinished += OnInterstitialFinished;
            SceneManager.sceneLoaded += OnSceneLoaded;
            RemoteSettings.Updated += RemoteSettings_Updated;
        }
        else
        {
            AdManager.OnInterstitialFinished -= OnInterstitialFinished;
            SceneManager.sceneLoaded -= OnSceneLoaded;
            RemoteSettings.Updated -= RemoteSettings_Updated;
        }
    }

    void RemoteSettings_Updated()
    {
        GetRemoteData();
    }

    void GetRemoteData()
    {
        // Cleared first so a missing or empty remote value disables the trigger in
        // OnInterstitialFinished.
        _remoteSetting = null;
        string json = RemoteSettings.GetString(_offerData.type.ToString());
        if (!String.IsNullOrEmpty(json))
        {
            _remoteSetting = JsonUtility.FromJson<RemoveAdsOfferRemoteSetting>(json);

            _offerData.minShopProductIndex = _remoteSetting.minShopProductIndex;
            _offerData.increasePercentage = _remoteSetting.increasePercentage;
        }
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode arg1)
    {
        if (scene.name == SceneNames.WORLD_SCENE && _offerAddedToShopButNotShownYet)
        {
            ShowOffer();
        }

        // Cleared on every scene load, so the popup is shown only if the next scene loaded is the
        // world scene.
        _offerAddedToShopButNotShownYet = false;
    }

    void OnInterstitialFinished(bool showedAd)
    {
        if (_remoteSetting == null)
        {
            return;
        }

        if (!showedAd)
        {
            return;
        }

        // Any running offer of any type blocks this one.
        if (_offerManager.HasActiveOffer())
        {
            return;
        }

        // With interval N, fires on ad counts 1, N+1, 2N+1 and so on; an interval of 0 keeps the
        // trigger off.
        if (_remoteSetting.intervalShowAds != 0 && (AdManager.Instance.InterstitialShownCount - 1) % _remoteSetting.intervalShowAds == 0)
        {
            CreateOfferAndAddToShop();
        }
    }

    private void CreateOfferAndAddToShop()
    {
        _offerAddedToShopButNotShownYet = true;
        // Activated without a popup; the popup waits for the world scene.
        _offerManager.ActivateOffer(_offerData, false);
    }

    private void ShowOffer()
    {
        _offerManager.ShowOfferPopup(_offerData.type.ToString());
    }
}
