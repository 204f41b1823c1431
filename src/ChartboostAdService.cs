using UnityEngine;
using System.Collections.Generic;
using ChartboostSDK;

/// <summary>
/// The official ad service for working with ChartBoost.
/// </summary>
public class ChartboostAdService : BaseBRATEVELAdService, IXMGInterstitialAdService, IXMGVideoAdService {
    private const string CHARTBOOST_SERVICE_NAME = "ChartboostAdService";
    #region Interstitial

    /// <summary>
    /// The times various interstitials were shown iwthin the last day.
    /// </summary>
    private List<int> interstitialDisplayTimes;
    private BRATEVELAdManager.AdDisplayResultDelegate interstitialDelegate;

    /// <summary>
    /// Negative means no limit. Otherwise the service is preferred only while fewer than this many
    /// interstitials fall within interstitialShownTimeout.
    /// </summary>
    [SerializeField, Header("----- Interstitial Ad Settings -----")]
    private int maxPreferredInterstitials = -1;

    /// <summary>
    /// Seconds; the default 24 * 60 * 60 is 86400.
    /// </summary>
    [AdTimer]
    [SerializeField]
    private int interstitialShownTimeout = (24 * 60 * 60);
    #endregion
    #region Video

    /// <summary>
    /// The times various videos were shown within the last day.
    /// </summary>
    private List<int> videoDisplayTimes;
    private BRATEVELAdManager.AdDisplayResultDelegate videoDelegate;
    private bool videoIsPlaying;

    /// <summary>
    /// Same rule for videos, measured against videoShownTimeout.
    /// </summary>
    [Header("----- Video Settings -----")]
    [SerializeField]
    private int maxPreferredVideos = -1;

    [SerializeField, AdTimer]
    private int videoShownTimeout = (24 * 60 * 60);

    private BRATEVELAdManager.AdDisplayResult videoResult = BRATEVELAdManager.AdDisplayResult.None;
    #endregion
    #region MonoBehaviours
    /// <summary>
    /// Chartboost events are static, so handlers added here must be removed in OnDestroy. Keep both
    /// lists in step, or a destroyed instance stays subscribed. Events raised before Start are not
    /// seen.
    /// </summary>
    void Start()  {
        Chartboost.didClickInterstitial += CB_DidClickInterstitial;
        Chartboost.didCloseInterstitial += CB_DidCloseInterstitial;
        Chartboost.didFailToLoadInterstitial += CB_DidFailToLoadInterstitial;

        Chartboost.didDisplayRewardedVideo += CB_DidDisplayVideo;
        Chartboost.didCompleteRewardedVideo += CB_DidCompleteVideo;
        Chartboost.didDismissRewardedVideo += CB_ClosedVideo;
        Chartboost.didFailToLoadRewardedVideo += CB_VideoError;
    }

    void OnDestroy() {
        Chartboost.didClickInterstitial -= CB_DidClickInterstitial;
        Chartboost.didCloseInterstitial -= CB_DidCloseInterstitial;
        Chartboost.didFailToLoadInterstitial -= CB_DidFailToLoadInterstitial;

        Chartboost.didDisplayRewardedVideo -= CB_DidDisplayVideo;
        Chartboost.didCompleteRewardedVideo -= CB_DidCompleteVideo;
        Chartboost.didDismissRewardedVideo -= CB_ClosedVideo;
        Chartboost.didFailToLoadRewardedVideo -= CB_VideoError;
    }
    #endregion
    #region AdServiceMethods
    /// <summary>
    /// Initialize the interstitial and video display time lists from the input data.
    /// </summary>
    /// <param name="inputData">If not null, this will contain the serialized data that was generated from SerializeSaveData().</param>
    public override void Initialize(Dictionary<string, object> inputData) {
        // Both lists are always created, so a null or partial save still leaves them usable. Saved
        // entries are copied in with AddRange rather than the saved list being kept.
        interstitialDisplayTimes = new List<int>();
        if(inputData != null) {
            List<int> interstitialTimeList = SerializationUtils.DeserializeList<int>(inputData, INTERSTITIAL_TIME_KEY);
            if(interstitialTimeList != null) {
                interstitialDisplayTimes.AddRange(interstitialTimeList);

                // Clear out anything that has been displayed over an ad timeout ago.
                CleanAdList(interstitialDisplayTimes, interstitialShownTimeout);
            }
        }

        videoDisplayTimes = new List<int>();
        if(inputData != null) {
            List<int> videoTimeList = SerializationUtils.DeserializeList<int>(inputData, VIDEO_TIME_KEY);
            if(videoTimeList != null) {
                videoDisplayTimes.AddRange(videoTimeList);

                // Clear out anything that has been displayed over an ad timeout ago.
                CleanAdList(videoDisplayTimes, videoShownTimeout);
            }
        }
    }

    /// <summary>
    /// Gets the ad service name for this.
    /// </summary>
    public override string GetAdServiceName() {
        return CHARTBOOST_SERVICE_NAME;
    }

    /// <summary>
    /// Saves the display times remaining.
    /// </summary>
    public override Dictionary<string, object> SerializeSaveData() {
        Dictionary<string, object> resultDict = new Dictionary<string, object>();

        // Update saved lists.
        resultDict.Add(INTERSTITIAL_TIME_KEY, interstitialDisplayTimes);
        resultDict.Add(VIDEO_TIME_KEY, videoDisplayTimes);

        return resultDict;
    }
    #endregion
    #region Interstitial
    /// <summary>
    /// Displays an interstitial spotlight ad.
    /// </summary>
    /// <param name="displayResultCallback">The callback for when the ad has finished showing.</param>
    public void DisplayInterstitial(BRATEVELAdManager.AdDisplayResultDelegate displayResultCallback) {
        // Replaces any callback still pending from an earlier display; that earlier callback is
        // never called.
        interstitialDelegate = displayResultCallback;

        // Displays an ad
        Chartboost.showInterstitial(CBLocation.Default);

        // The time is recorded when the show is requested, so a show that later fails still counts
        // toward maxPreferredInterstitials.
        interstitialDisplayTimes.Add(DateUtils.UnixTime());
    }

    /// <summary>
    /// Calls up the chartboost interstitial cache. There is nothing for the app to verify when this happens. The ad library will verify the load succeeds or not.
    /// </summary>
    public void CacheInterstitial() {
        Chartboost.cacheInterstitial(CBLocation.Default);
    }

    /// <summary>
    /// Checks if chartboost has a cached interstitial that can be displayed.
    /// </summary>
    public bool HasCachedInterstitial() {
        return Chartboost.hasInterstitial(CBLocation.Default);
    }

    /// <summary>
    /// Determines whether this instance has a preferred interstitial to be displayed by the manager.
    /// </summary>
    public bool HasPreferredInterstitial() {
        return HasCachedInterstitial() && (maxPreferredInterstitials < 0 || HasPreferredAds(interstitialDisplayTimes, interstitialShownTimeout, maxPreferredInterstitials));
    }

    /// <summary>
    /// On an interstitial spotlight being clicked. It is up to the chartboost settings that when an ad is clicked, if it kicks the player out of the app or not.
    /// </summary>
    /// <param name="location">The location of the ad. In the future if we want to differentiate, this will help.</param>
    void CB_DidClickInterstitial(CBLocation location) {
        // Click, close and load failure each clear the delegate after reporting, so only the first
        // of them reaches the caller. A click followed by a close reports Good only.
        if(interstitialDelegate != null) {
            interstitialDelegate(BRATEVELAdManager.AdDisplayResult.Good);
            interstitialDelegate = null;
        }
    }

    /// <summary>
    /// Callback for when the interstitial is closed.
    /// </summary>
    /// <param name="location">The location of the ad. In the future if we want to differentiate, this will help.</param>
    void CB_DidCloseInterstitial(CBLocation location) {
        if(interstitialDelegate != null) {
            interstitialDelegate(BRATEVELAdManager.AdDisplayResult.Bad);
            interstitialDelegate = null;
        }
    }

    /// <summary>
    /// Callback for when an interstitial spotlight has load failed.
    /// </summary>
    /// <param name="location">The location of the ad. In the future if we want to differentiate, this will help.</param>
    void CB_DidFailToLoadInterstitial(CBLocation location, CBImpressionError error) {
        // Every failure is logged, but Error is reported only when a display is still waiting on
        // its callback.
        DebugUtils.LogError("Chartboost interstitial load error: " + error);
        if(interstitialDelegate != null) {
            interstitialDelegate(BRATEVELAdManager.AdDisplayResult.Error);
            interstitialDelegate = null;
        }
    }
    #endregion
    #region Video
    /// <summary>
    /// Displays a video ad
    /// </summary>
    /// <param name="displayResultCallback">The callback for when the ad has finished showing.</param>
    public void DisplayVideo(BRATEVELAdManager.AdDisplayResultDelegate displayResultCallback) {
        // Bad is the default outcome, so a video dismissed without the completion event reports
        // Bad.
        videoDelegate = displayResultCallback;
        videoResult = BRATEVELAdManager.AdDisplayResult.Bad;

        // Displays an ad
        Chartboost.showRewardedVideo(CBLocation.Default);

        // Recorded at request time, so a video that fails to show still counts toward
        // maxPreferredVideos.
        videoDisplayTimes.Add(DateUtils.UnixTime());
    }

    /// <summary>
    /// Has chartboost cache a video.
    /// </summary>
    public void CacheVideo() {
        Chartboost.cacheRewardedVideo(CBLocation.Default);
    }

    /// <summary>
    /// Determines whether this instance has a cached video ad to show.
    /// </summary>
    public bool HasCachedVideo() {
        return Chartboost.hasRewardedVideo(CBLocation.Default);
    }

    /// <summary>
    /// Determines whether this instance has a preferred video ad that should be shown.
    /// </summary>
    public bool HasPreferredVideo() {
        return HasCachedVideo() && (maxPreferredVideos < 0 || HasPreferredAds(videoDisplayTimes, videoShownTimeout, maxPreferredVideos));
    }

    /// <summary>
    /// Callback for when a video starts playing.
    /// </summary>
    /// <param name="location">The location of the ad. In the future if we want to differentiate, this will help.</param>
    void CB_DidDisplayVideo(CBLocation location) {
        // While this is set, errors are only logged and the dismiss callback reports the result.
        videoIsPlaying = true;
    }

    /// <summary>
    /// Callback for when a video has completed playing and is rewarded to the app.
    /// </summary>
    /// <param name="location">The location of the ad. In the future if we want to differentiate, this will help.</param>
    void CB_DidCompleteVideo(CBLocation location, int reward) {
        // The reward amount is not used; completion only upgrades the result that the dismiss
        // callback will report.
        videoResult = BRATEVELAdManager.AdDisplayResult.Good;
    }

    /// <summary>
    /// Callback for when a video has closed on the app.
    /// </summary>
    /// <param name="location">The location of the ad. In the future if we want to differentiate, this will help.</param>
    void CB_ClosedVideo(CBLocation location) {
        // The video is no longer playing
        videoIsPlaying = false;

        // Configure the callback out.
        if(videoDelegate != null) {
            videoDelegate(videoResult);
            videoDelegate = null;
        }
    }

    /// <summary>
    /// Callback for when a video has load failed. This includes errors when trying to show after loaded.
    /// </summary>
    /// <param name="location">The location of the ad. In the future if we want to differentiate, this will help.</param>
    void CB_VideoError(CBLocation location, CBImpressionError error) {
        // If the video is playing on an error, only log it; the close callback reports the result.
        if(videoIsPlaying) {
            DebugUtils.LogError("Chartboost Video Error: " + error.ToString());
        } else {
            // Before playback starts, the error is reported at once: NoAdFound maps to None and
            // anything else to Error. With no pending delegate the result is only stored, and the
            // next DisplayVideo resets it to Bad.
            videoResult = BRATEVELAdManager.AdDisplayResult.Error;
            if(error == CBImpressionError.NoAdFound) {
                videoResult = BRATEVELAdManager.AdDisplayResult.None;
            }

            // Configure the callback out.
            if(videoDelegate != null) {
                videoDelegate(videoResult);
                videoDelegate = null;
            }
        }
    }
    #endregion
}
