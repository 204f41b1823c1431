using System.Collections.Generic;
using UnityEngine;

public class BRATEVELInterstitialService : BaseBRATEVELAdService, IXMGInterstitialAdService {
    private const string BRATEVEL_AD_SERVICE_NAME = "BRATEVELAdService";

    #region Interstitial
    /// <summary>
    /// The times various interstitials were shown within the last day.
    /// </summary>
    private List<int> interstitialDisplayTimes;

    [SerializeField]
    private BRATEVELAdFrame AdFrame;
    private BRATEVELAdManager.AdDisplayResultDelegate adClosedCallback;

    /// <summary>
    /// Negative means no limit, and 0 means never preferred. With 3 and the default timeout, the
    /// service stays preferred until it has shown 3 times within the last 86400 seconds.
    /// </summary>
    [SerializeField]
    private int maxPreferredInterstitials = -1;

    /// <summary>
    /// 24 * 60 * 60 = 86400 seconds. Display times older than this stop counting toward
    /// maxPreferredInterstitials.
    /// </summary>
    [SerializeField, AdTimer]
    private int interstitialShownTimeout = (24 * 60 * 60);
    #endregion

    #region MonoBehaviour
    void Awake() {
        // Both handlers clear the callback after calling it, so a second click or close reports
        // nothing.
        AdFrame.OnAdFrameClose += () => {
            AdFrame.gameObject.SetActive(false);

            if(adClosedCallback != null) {
                adClosedCallback(BRATEVELAdManager.AdDisplayResult.Bad);
                adClosedCallback = null;
            }
        };

        AdFrame.OnAdClicked += () => {
            AdFrame.gameObject.SetActive(false);

            if(adClosedCallback != null) {
                adClosedCallback(BRATEVELAdManager.AdDisplayResult.Good);
                adClosedCallback = null;
            }
        };

        // The frame starts hidden; only DisplayInterstitial shows it.
        AdFrame.gameObject.SetActive(false);
    }
    #endregion

    #region AdServiceMethods
    public override void Initialize(Dictionary<string, object> inputData = null) {
        if(inputData != null) {
            interstitialDisplayTimes = SerializationUtils.DeserializeList<int>(inputData, INTERSTITIAL_TIME_KEY);

            // A missing or unreadable list falls through to a fresh empty one.
            if(interstitialDisplayTimes != null) {
                CleanAdList(interstitialDisplayTimes, interstitialShownTimeout);
                return;
            }
        }

        interstitialDisplayTimes = new List<int>();
    }

    public override Dictionary<string, object> SerializeSaveData() {
        Dictionary<string, object> resultDict = new Dictionary<string, object>();

        // Update saved lists.
        resultDict.Add(INTERSTITIAL_TIME_KEY, interstitialDisplayTimes);

        return resultDict;
    }

    public override string GetAdServiceName() {
        return BRATEVEL_AD_SERVICE_NAME;
    }
    #endregion

    #region Interstitial
    /// <summary>
    /// Displays an interstitial spotlight ad.
    /// </summary>
    /// <param name="displayResultCallback">The callback for when the ad has finished showing.</param>
    public void DisplayInterstitial(BRATEVELAdManager.AdDisplayResultDelegate displayResultCallback) {
        // A callback still pending from an earlier display is replaced and never called.
        adClosedCallback = displayResultCallback;

        // Displays an ad
        AdFrame.gameObject.SetActive(true);

        interstitialDisplayTimes.Add(DateUtils.UnixTime());
    }

    /// <summary>
    /// This ad service isn't dependent upon caching, so return.
    /// </summary>
    public void CacheInterstitial() {
    }

    /// <summary>
    /// This ad service always has an interstitial available.
    /// </summary>
    public bool HasCachedInterstitial() {
        // Always true, so the manager never skips this service for lack of a cached ad. While it
        // is listed, None is never reported for interstitials.
        return true;
    }

    /// <summary>
    /// Determines whether this instance has a preferred interstitial to be displayed by the manager.
    /// </summary>
    public bool HasPreferredInterstitial() {
        return HasCachedInterstitial() && (maxPreferredInterstitials < 0 || HasPreferredAds(interstitialDisplayTimes, interstitialShownTimeout, maxPreferredInterstitials));
    }
    #endregion
}
