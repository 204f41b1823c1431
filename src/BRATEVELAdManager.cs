using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// Acts as the middle man to all ad/monetization services. It is the single point of contact for any display ad calls from game code.
/// </summary>
public class BRATEVELAdManager : MonoBehaviour {
    /// <summary>
    /// Ad display result.
    /// </summary>
    public enum AdDisplayResult {
        Bad = 0, // The player closed the ad.
        Good = 1, // The player interacted with the ad.
        None = 2, // There was no ad loaded to be seen. This is to act on that, hopefully load an ad that wasn't loaded before.
        Error = 3, // There was an error while displaying. This is also used for bad loading.
    }

    /// <summary>
    /// The delegate for the callback when an ad displays
    /// </summary>
    /// <param name="adDisplayResult">Display result.</param>
    public delegate void AdDisplayResultDelegate(AdDisplayResult adDisplayResult);

    // The key for where the ad data is saved.
    private const string AD_DATA_SAVE_KEY = "AdData";
    private const string OVERALL_AD_MANAGER_SAVE_KEY = "AdManagerSavedState";

    [SerializeField, Tooltip("List of all ad services.")]
    private List<BaseBRATEVELAdService> adServices = new List<BaseBRATEVELAdService>();

    /// <summary>
    /// PopulateAdServiceLists fills these from adServices. They are serialized so the split
    /// persists without re-running it. Every entry must implement the matching interface, because
    /// the Cache and Show methods cast with as and call through the result.
    /// </summary>
    [SerializeField, HideInInspector]
    public List<BaseBRATEVELAdService> interstitialAdServices = new List<BaseBRATEVELAdService>();
    [HideInInspector, SerializeField]
    public List<BaseBRATEVELAdService> videoAdServices = new List<BaseBRATEVELAdService>();
    [SerializeField, HideInInspector]
    public List<BaseBRATEVELAdService> nonIncentivisedVideoAdServices = new List<BaseBRATEVELAdService>();

    /// <summary>
    /// Initialize all ad services and any current ad display data
    /// </summary>
    public void Initialize() {
        // Must run before any Show or Cache call. Services create their display time lists in
        // Initialize, and displaying an ad appends to those lists.
        LoadSavedAdData();
    }

    /// <summary>
    /// Saves all ad data
    /// </summary>
    private void SaveAdData() {
        // Add throws on a repeated key, so GetAdServiceName must be unique across adServices. Each
        // save rebuilds the whole dictionary and replaces what was stored.
        Dictionary<string, object> fullAdDict = new Dictionary<string, object>();
        for(int i = 0; i < adServices.Count; i++) {
            fullAdDict.Add(adServices[i].GetAdServiceName(), adServices[i].SerializeSaveData());
        }

        // Serialize and save.
        BRATEVELSaveLoadUtils.Instance.SaveEncryptedField(AD_DATA_SAVE_KEY, Json.Serialize(fullAdDict));
    }

    /// <summary>
    /// Loads and intitializes all ad services with their data
    /// </summary>
    private void LoadSavedAdData() {
        // Load and deserialize the saved ad data
        string serializedAdData = BRATEVELSaveLoadUtils.Instance.LoadEncryptedField(AD_DATA_SAVE_KEY);
        // With no stored field, or an empty one, savedData stays empty and every service is
        // initialized with null.
        Dictionary<string, object> savedData = new Dictionary<string, object>();
        if(!string.IsNullOrEmpty(serializedAdData)) {
            DictUtils.AddEntriesFromDictionary(savedData, Json.Deserialize(serializedAdData) as Dictionary<string, object>);
        }

        for(int i = 0; i < adServices.Count; i++) {
            object service;
            if(savedData.TryGetValue(adServices[i].GetAdServiceName(), out service)) {
                // A stored entry that is not a JSON object becomes null through as, so that
                // service starts as if nothing was saved.
                adServices[i].Initialize(service as Dictionary<string, object>);
            }else { // Nothing was saved for this ad service.
                adServices[i].Initialize(null);
            }
        }
    }

    /// <summary>
    /// Calls cache on all interstitial ad services if they haven't already cached.
    /// </summary>
    public void CacheInterstitialAd() {
        for(int i = 0; i < interstitialAdServices.Count; i++) {
            var intService = interstitialAdServices[i] as IXMGInterstitialAdService;
            if(!intService.HasCachedInterstitial()) {
                intService.CacheInterstitial();
            }
        }
    }

    /// <summary>
    /// Calls cache on all video ad services if they haven't already cached
    /// </summary>
    public void CacheVideoAd() {
        for(int i = 0; i < videoAdServices.Count; i++) {
            var videoService = videoAdServices[i] as IXMGVideoAdService;
            if(!videoService.HasCachedVideo()) {
                videoService.CacheVideo();
            }
        }
    }

    /// <summary>
    /// Calls cache on all Non-Incentivized video ad services if they haven't already cached.
    /// </summary>
    public void CacheNIVAd() {
        for(int i = 0; i < nonIncentivisedVideoAdServices.Count; i++) {
            var NIVservice = nonIncentivisedVideoAdServices[i] as IXMGNonIncentivisedVideoAdService;
            if(!NIVservice.HasCachedNIV()) {
                NIVservice.CacheNIV();
            }
        }
    }    

    /// <summary>
    /// Displays an interstitial ad if a callback is given, otherwise logs an error.
    /// </summary>
    /// <param name="adShowComplete">The callback for when the ad has finished showing.</param>
    public void ShowInterstitialAdNthCall(AdDisplayResultDelegate adShowComplete) {
        // With a null callback nothing is shown, even though ShowInterstitialAd itself accepts
        // null.
        if(adShowComplete != null) {
            ShowInterstitialAd(adShowComplete);
        } else {
            DebugUtils.LogError("ShowInterstitialAdNthCall has null callback.");
        }
    }

    /// <summary>
    /// Displays an interstitial ad.
    /// </summary>
    /// <param name="adShowComplete">The callback for when the ad has finished showing.</param>
    public void ShowInterstitialAd(AdDisplayResultDelegate adShowComplete = null) {
        List<IXMGInterstitialAdService> cachedAds = new List<IXMGInterstitialAdService>(interstitialAdServices.Count);

        // Try to find a preferred ad display from one of the ad services. Also accumulate all the cached ads for one of those ad services.
        for(int i = 0; i < interstitialAdServices.Count; i++) {
            var service = interstitialAdServices[i] as IXMGInterstitialAdService;
            if(service.HasPreferredInterstitial()) {
                service.DisplayInterstitial(adShowComplete);

                // Save after the display ad, since it was meant to be preferred.
                SaveAdData();

                return;
            } else if(service.HasCachedInterstitial()) {
                cachedAds.Add(service);
            }
        }

        // If there were any caches ads found while going through the ad services, display them.
        if(cachedAds.Count > 0) {
            cachedAds[0].DisplayInterstitial(adShowComplete);

            // Save after the display ad.
            SaveAdData();
        } else if(adShowComplete != null) { // If there was no callback, this function is useless.
            adShowComplete(AdDisplayResult.None);

            // Cache, since there was no cached ad.
            CacheInterstitialAd();
        }
    }

    /// <summary>
    /// Displays a video ad
    /// </summary>
    /// <param name="adShowComplete"></param>
    public void ShowVideoAd(AdDisplayResultDelegate adShowComplete = null) {
        List<IXMGVideoAdService> cachedAds = new List<IXMGVideoAdService>(videoAdServices.Count);

        // Try to find a preferred ad display from one of the ad services. Also accumulate all the cached ads for each of those ad services.
        for(int i = 0; i < videoAdServices.Count; i++) {
            var service = videoAdServices[i] as IXMGVideoAdService;
            if(service.HasPreferredVideo()) {
                service.DisplayVideo(adShowComplete);

                // Save after the display ad, since it was meant to be preferred.
                SaveAdData();

                return;
            } else if(service.HasCachedVideo()) {
                cachedAds.Add(service);
            }
        }

        // If there were any caches ads found while going through the ad services, display them.
        if(cachedAds.Count > 0) {
            cachedAds[0].DisplayVideo(adShowComplete);

            // Save after the display ad.
            SaveAdData();
        } else if(adShowComplete != null) { // If there was no callback, this function is useless.
            adShowComplete(AdDisplayResult.None);

            // Cache, since there was no cached ad.
            CacheVideoAd();
        }
    }

    /// <summary>
    /// Shows the nonincentivised video ad.
    /// </summary>
    /// <param name="adShowComplete">Ad show complete.</param>
    private void ShowNonincentivisedVideoAd(AdDisplayResultDelegate adShowComplete = null) {
        List<IXMGNonIncentivisedVideoAdService> cachedAds = new List<IXMGNonIncentivisedVideoAdService>(nonIncentivisedVideoAdServices.Count);

        // Try to find a preferred ad display from one of the ad services. Also accumulate all the cached ads for each of those ad services.
        for(int i = 0; i < nonIncentivisedVideoAdServices.Count; i++) {
            var service = nonIncentivisedVideoAdServices[i] as IXMGNonIncentivisedVideoAdService;
            if(service.HasPreferredNIV()) {
                service.DisplayNIV(adShowComplete);

                // Save after the display ad, since it was meant to be preferred.
                SaveAdData();

                return;
            } else if(service.HasCachedNIV()) {
                cachedAds.Add(service);
            }
        }

        // If there were any caches ads found while going through the ad services, display them.
        if(cachedAds.Count > 0) {
            cachedAds[0].DisplayNIV(adShowComplete);

            // Save after the display ad.
            SaveAdData();
        } else if(adShowComplete != null) { // If there was no callback, this function is useless.
            adShowComplete(AdDisplayResult.None);

            // Cache, since there was no cached ad.
            CacheNIVAd();
        }
    }

    /// <summary>
    /// Populates the per-type ad service lists from <c>adServices</c>.
    /// </summary>
    public void PopulateAdServiceLists() {
        // Remove services from the other ad lists if they are no longer existing in the main one.
        interstitialAdServices.RemoveAll(service => !adServices.Contains(service));
        videoAdServices.RemoveAll(service => !adServices.Contains(service));
        nonIncentivisedVideoAdServices.RemoveAll(service => !adServices.Contains(service));

        // Populate the other service lists
        for(int i = 0; i < adServices.Count; i++) {
            var service = adServices[i];

            if(service is IXMGInterstitialAdService && !interstitialAdServices.Contains(service)) {
                interstitialAdServices.Add(service);
            }
            if(service is IXMGVideoAdService && !videoAdServices.Contains(service)) {
                videoAdServices.Add(service);
            }
            if(service is IXMGNonIncentivisedVideoAdService && !nonIncentivisedVideoAdServices.Contains(service)) {
                nonIncentivisedVideoAdServices.Add(service);
            }
        }
    }
}
