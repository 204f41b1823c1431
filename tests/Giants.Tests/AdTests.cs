/*
 * Drives the ad manager through its in-house and Chartboost interstitial services and records each
 * AdDisplayResult it hands back. StartAds builds and initializes a manager, then runs one frame so
 * it is ready. Most answers and load errors arrive on a later frame, so tests run another frame
 * before asserting. Removing the first entry of interstitialAdServices leaves Chartboost to
 * answer, and Chartboost.GiveTestAds turns its test ads on and off.
 */
using System.Collections.Generic;
using ChartboostSDK;
using UnityEngine;
using Xunit;

public class AdTests : GameTest
{
    /// <summary>
    /// xUnit builds the class anew for each test, so each test starts with an empty list; callbacks
    /// append in the order the answers arrive.
    /// </summary>
    private readonly List<BRATEVELAdManager.AdDisplayResult> results = new List<BRATEVELAdManager.AdDisplayResult>();

    private BRATEVELAdManager StartAds()
    {
        BRATEVELAdManager ads = Bind(Services.AdManager());
        ads.Initialize();
        Engine.Frame(0.1f);
        return ads;
    }

    [Fact]
    public void ThePreferredInHouseInterstitialAnswersCloseAndClickUntilItsDailyLimit()
    {
        BRATEVELAdManager ads = StartAds();
        // true includes inactive objects, since the frame is looked up before any ad is shown,
        // while it may still be hidden.
        BRATEVELAdFrame frame = ads.GetComponentInChildren<BRATEVELAdFrame>(true);
        BRATEVELInterstitialService inHouse = ads.GetComponentInChildren<BRATEVELInterstitialService>();

        ads.ShowInterstitialAd(results.Add);
        bool shown = frame.gameObject.activeSelf;
        // Closing without clicking is answered Bad, and clicking the ad below is answered Good, as
        // the expected results show.
        frame.OnCloseButtonClicked();
        // Captured now, because the second showing and the new run would otherwise hide whether a
        // single showing already used up the preferred ad.
        bool preferredAfterOne = inHouse.HasPreferredInterstitial();
        ads.ShowInterstitialAd(results.Add);
        frame.OnAdButtonClicked();
        // Reset starts a fresh run, and the new manager still has no preferred interstitial, so
        // the used-up limit outlasts the run.
        Engine.Reset();
        bool preferredInANewRun = StartAds().GetComponentInChildren<BRATEVELInterstitialService>().HasPreferredInterstitial();

        Assert.True(shown);
        Assert.False(preferredInANewRun);
        Assert.False(frame.gameObject.activeSelf);
        Assert.False(preferredAfterOne);
        Assert.Equal(new[] { BRATEVELAdManager.AdDisplayResult.Bad, BRATEVELAdManager.AdDisplayResult.Good }, results.ToArray());
    }

    [Fact]
    public void WithNoServiceAbleToShowTheAnswerIsNoneAndCachingIsAskedFor()
    {
        BRATEVELAdManager ads = StartAds();
        // Drops the first service so that only the rest are asked; with no Chartboost test ads
        // given, none of them can show.
        ads.interstitialAdServices.RemoveAt(0);

        ads.ShowInterstitialAd(results.Add);
        Engine.Frame(0.1f);

        // The answer is None, and the failed show also asks Chartboost to cache, whose NoAdFound
        // error reaches the log.
        Assert.Equal(new[] { BRATEVELAdManager.AdDisplayResult.None }, results.ToArray());
        Assert.Contains("Chartboost interstitial load error: NoAdFound", Log);
    }

    [Fact]
    public void ChartboostAnswersAVideoOrAClickedInterstitialOnlyWhenItHasAnAd()
    {
        BRATEVELAdManager ads = StartAds();
        ads.interstitialAdServices.RemoveAt(0);
        // Before any test ads are given, the video is answered None.
        ads.ShowVideoAd(results.Add);
        Engine.Frame(0.1f);
        // With test ads given and both kinds cached, the video and the interstitial are each
        // answered Good.
        Chartboost.GiveTestAds(true, true);
        ads.CacheVideoAd();
        ads.CacheInterstitialAd();
        ads.ShowVideoAd(results.Add);
        ads.ShowInterstitialAd(results.Add);
        Engine.Frame(0.1f);
        Chartboost.GiveTestAds(false);

        Assert.Equal(new[] { BRATEVELAdManager.AdDisplayResult.None, BRATEVELAdManager.AdDisplayResult.Good, BRATEVELAdManager.AdDisplayResult.Good }, results.ToArray());
    }

    [Fact]
    public void AChartboostInterstitialAnswersOnlyItsOwnShowing()
    {
        BRATEVELAdManager ads = StartAds();
        ads.interstitialAdServices.RemoveAt(0);
        Chartboost.GiveTestAds(true);
        ads.CacheInterstitialAd();
        ads.ShowInterstitialAd(results.Add);
        Engine.Frame(0.1f);
        Chartboost.GiveTestAds(false);
        // This second load fails, yet the list still holds only the one Bad, so a failed load adds
        // no answer for the earlier showing.
        ads.CacheInterstitialAd();
        Engine.Frame(0.1f);

        Assert.Equal(new[] { BRATEVELAdManager.AdDisplayResult.Bad }, results.ToArray());
    }

    [Fact]
    public void DisplayTimesSurviveANewManagerAndOldOnesAreDropped()
    {
        int now = DateUtils.UnixTime();
        // One showing three days old (259200 seconds) and one a minute old, saved as the ad data
        // that the manager reads when it starts.
        Dictionary<string, object> saved = new Dictionary<string, object>
        {
            { "BRATEVELAdService", new Dictionary<string, object> { { BaseBRATEVELAdService.INTERSTITIAL_TIME_KEY, new List<int> { now - 3 * 24 * 60 * 60, now - 60 } } } },
        };
        BRATEVELSaveLoadUtils.Instance.SaveEncryptedField("AdData", MiniJSON.Json.Serialize(saved));

        BRATEVELAdManager ads = StartAds();
        object times = ads.GetComponentInChildren<BRATEVELInterstitialService>().SerializeSaveData()[BaseBRATEVELAdService.INTERSTITIAL_TIME_KEY];

        // The three-day-old time is dropped on loading, and the minute-old one is kept; that one
        // recent showing is enough to use up the preferred interstitial.
        Assert.Equal(new List<int> { now - 60 }, times);
        Assert.False(ads.GetComponentInChildren<BRATEVELInterstitialService>().HasPreferredInterstitial());
    }
}
