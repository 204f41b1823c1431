using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The base for all ad services.
/// </summary>
public abstract class BaseBRATEVELAdService : MonoBehaviour {
    // Constants for save key entries.
    public const string INTERSTITIAL_TIME_KEY = "InterstitialTimes";
    public const string VIDEO_TIME_KEY = "VideoTimes";
    public const string NIV_TIME_KEY = "NIVTimes";

    /// <summary>
    /// Initializes the ad service.
    /// </summary>
    /// <param name="inputData">If not null, this will contain the serialized data that was generated from SerializeSaveData().</param>
    public abstract void Initialize(Dictionary<string, object> inputData = null);

    /// <summary>
    /// Generates a serialized dictionary to be saved. The framework will invoke this when an ad is displayed.
    /// </summary>
    /// <returns>The save data.</returns>
    public abstract Dictionary<string, object> SerializeSaveData();

    /// <summary>
    /// Gets the name to reference this ad service for save purposes.
    /// </summary>
    /// <returns>The ad service name.</returns>
    public abstract string GetAdServiceName();

    /// <summary>
    /// Ensures that the ad lists only contain ads that are not past the lifetime timeout.
    /// </summary>
    /// <param name="adDisplayTimes">The timestamps of when the particular ad was displayed.</param>
    /// <param name="adLifetime">The lifetime to be considered between displays.</param>
    protected virtual void CleanAdList(List<int> adDisplayTimes, int adLifetime) {
        // Go through the ads that have been shown and remove any that are past their expiration.
        adDisplayTimes.RemoveAll(timeOfAdDisplay => DateUtils.UnixTime() - timeOfAdDisplay > adLifetime);
    }

    /// <summary>
    /// Determines if there are any preferred ads based on their display times.
    /// </summary>
    /// <returns><c>true</c>, if preferred ads is enough, <c>false</c> otherwise.</returns>
    /// <param name="adList">List of timestamps of when the ads were seen.</param>
    /// <param name="adTimeout">Max time in seconds the ad was seen that will be considered.</param>
    /// <param name="preferredAdLimit">Max number of ads the player should see from this service.</param>
    protected bool HasPreferredAds(List<int> adList, int adTimeout, int preferredAdLimit) {
        // Pruning mutates the caller's list, so checking preference also drops expired timestamps.
        // An entry exactly adTimeout old is kept: at now 100000 with timeout 86400, 13600 stays
        // and 13599 is removed.
        CleanAdList(adList, adTimeout);

        // True while fewer than preferredAdLimit displays remain in the window. A limit of 0 is
        // never preferred.
        return adList.Count < preferredAdLimit;
    }
}
