using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Advertisements;

/// <summary>
/// The ad service for the Unity Ads network.
/// </summary>
public class UnityAdService : BaseBRATEVELAdService, IXMGInterstitialAdService {
    private const string AD_SERVICE_NAME = "UnityAds";
    /// <summary>
    /// The same zone is used for the readiness check and for Show, so both refer to one placement.
    /// </summary>
    private const string DEFAULT_AD_ZONE = "giantsAds";

    #region Interstitial

    /// <summary>
    /// The times various interstitials were shown within the last day.
    /// </summary>
    private List<int> interstitialDisplayTimes;
    private BRATEVELAdManager.AdDisplayResultDelegate interstitialDelegate;

    /// <summary>
    /// Negative means no limit, and 0 keeps this service from ever being preferred.
    /// </summary>
    [SerializeField, Header("----- Interstitial Ad Settings -----")]
    private int maxPreferredInterstitials = -1;

    /// <summary>
    /// Seconds; 24 * 60 * 60 = 86400.
    /// </summary>
    [SerializeField, AdTimer]
    private int interstitialShownTimeout = (24 * 60 * 60);
    #endregion

    #region AdServiceMethods
    /// <summary>
    /// Initialize the interstitial display time list from the input data.
    /// </summary>
    /// <param name="inputData">If not null, this will contain the serialized data that was generated from SerializeSaveData().</param>
    public override void Initialize(Dictionary<string, object> inputData) {
        // The list is always created, so a null save or a missing entry leaves it empty but
        // usable.
        interstitialDisplayTimes = new List<int>();
        if(inputData != null) {
            List<int> interstitialTimeList = SerializationUtils.DeserializeList<int>(inputData, INTERSTITIAL_TIME_KEY);
            if(interstitialTimeList != null) {
                interstitialDisplayTimes.AddRange(interstitialTimeList);

                // Clear out anything that has been displayed over an ad timeout ago.
                CleanAdList(interstitialDisplayTimes, interstitialShownTimeout);
            }
        }
    }

    /// <summary>
    /// Gets the ad service name for this.
    /// </summary>
    public override string GetAdServiceName() {
        return AD_SERVICE_NAME;
    }

    /// <summary>
    /// Saves the display times remaining.
    /// </summary>
    public override Dictionary<string, object> SerializeSaveData() {
        Dictionary<string, object> resultDict = new Dictionary<string, object>();

        // Update saved lists.
        resultDict.Add(INTERSTITIAL_TIME_KEY, interstitialDisplayTimes);

        return resultDict;
    }
    #endregion

    #region Interstitial
    /// <summary>
    /// Displays an interstitial ad.
    /// </summary>
    /// <param name="displayResultCallback">The callback for when the ad has finished showing.</param>
    public void DisplayInterstitial(BRATEVELAdManager.AdDisplayResultDelegate displayResultCallback) {
        // Replaces any pending callback. HandleShowResult does not clear it after reporting.
        interstitialDelegate = displayResultCallback;

        // Displays an ad
        Advertisement.Show(DEFAULT_AD_ZONE, new ShowOptions { resultCallback = HandleShowResult });

        // Recorded at request time, so failed or skipped shows also count toward
        // maxPreferredInterstitials.
        interstitialDisplayTimes.Add(DateUtils.UnixTime());
    }

    /// <summary>
    /// Unity doesn't allow for pre-caching. This behavior will suffice for not showing an ad if there is no ad connection.
    /// </summary>
    public void CacheInterstitial() {
    }

    /// <summary>
    /// Determines if there is an interstitial ad available for unity ads.
    /// </summary>
    public bool HasCachedInterstitial() {
        // isSupported is checked first, so IsReady is never queried where ads are unsupported.
        return Advertisement.isSupported && Advertisement.IsReady(DEFAULT_AD_ZONE);
    }

    /// <summary>
    /// Determines whether this instance has a preferred interstitial ad.
    /// </summary>
    public bool HasPreferredInterstitial() {
        return HasCachedInterstitial() && (maxPreferredInterstitials < 0 || HasPreferredAds(interstitialDisplayTimes, interstitialShownTimeout, maxPreferredInterstitials));
    }

    /// <summary>
    /// Sends a callback response if the ad is completed.
    /// </summary>
    /// <param name="result">The resulting info on how the ad showed.</param>
    void HandleShowResult(ShowResult result) {
        if(interstitialDelegate != null) {
            // Only these three results are reported; any other value leaves the callback uncalled.
            // Failed is also logged.
            switch(result) {
                case ShowResult.Finished:
                    interstitialDelegate(BRATEVELAdManager.AdDisplayResult.Good);
                    break;
                case ShowResult.Skipped:
                    interstitialDelegate(BRATEVELAdManager.AdDisplayResult.Bad);
                    break;
                case ShowResult.Failed:
                    DebugUtils.LogError("Unity Ad Error " + result.ToString());

                    interstitialDelegate(BRATEVELAdManager.AdDisplayResult.Error);
                    break;
            }
        }
    }
    #endregion
}
