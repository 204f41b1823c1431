// Stand-in for the Chartboost SDK (Chartboost, CBLocation, CBImpressionError). The ad service is
// not rebuilt: by default it has no ad, so caching fails through the SDK's failure event and
// showing answers as the SDK does when nothing is loaded. Only a test's own call to
// GiveTestAds(true) makes caching succeed; a cached interstitial then shows and is closed or
// clicked by the viewer, a cached rewarded video is displayed, completed and dismissed, each
// event a frame later as the SDK sends them.
using System;
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");
        private readonly string location;

        private CBLocation(string location)
        {
            this.location = location;
        }

        public override string ToString()
        {
            return location;
        }
    }

    public enum CBImpressionError { Internal, NoAdFound }

    public class Chartboost
    {
        public static event Action<CBLocation> didClickInterstitial;
        public static event Action<CBLocation> didCloseInterstitial;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
        public static event Action<CBLocation> didDisplayRewardedVideo;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static event Action<CBLocation> didDismissRewardedVideo;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;

        private static bool adsAvailable;
        private static bool viewerClicks;
        private static bool interstitialCached;
        private static bool videoCached;

        /// <summary>
        /// A test's call: whether the ad network has ads to give from now on, and whether the
        /// viewer clicks a shown interstitial rather than closing it.
        /// </summary>
        public static void GiveTestAds(bool available, bool clicks = false)
        {
            adsAvailable = available;
            viewerClicks = clicks;
            interstitialCached &= available;
            videoCached &= available;
        }

        public static void cacheInterstitial(CBLocation location)
        {
            if (adsAvailable)
            {
                interstitialCached = true;
            }
            else
            {
                Engine.Post(() => Raise(didFailToLoadInterstitial, location, CBImpressionError.NoAdFound));
            }
        }

        public static bool hasInterstitial(CBLocation location)
        {
            return interstitialCached;
        }

        public static void showInterstitial(CBLocation location)
        {
            if (!interstitialCached)
            {
                Engine.Post(() => Raise(didFailToLoadInterstitial, location, CBImpressionError.NoAdFound));
                return;
            }
            interstitialCached = false;
            Action<CBLocation> viewerAction = viewerClicks ? didClickInterstitial : didCloseInterstitial;
            Engine.Post(() =>
            {
                if (viewerAction != null)
                {
                    viewerAction(location);
                }
            });
        }

        public static void cacheRewardedVideo(CBLocation location)
        {
            if (adsAvailable)
            {
                videoCached = true;
            }
            else
            {
                Engine.Post(() => Raise(didFailToLoadRewardedVideo, location, CBImpressionError.NoAdFound));
            }
        }

        public static bool hasRewardedVideo(CBLocation location)
        {
            return videoCached;
        }

        public static void showRewardedVideo(CBLocation location)
        {
            if (!videoCached)
            {
                Engine.Post(() => Raise(didFailToLoadRewardedVideo, location, CBImpressionError.NoAdFound));
                return;
            }
            videoCached = false;
            Engine.Post(() =>
            {
                if (didDisplayRewardedVideo != null)
                {
                    didDisplayRewardedVideo(location);
                }
                if (didCompleteRewardedVideo != null)
                {
                    didCompleteRewardedVideo(location, 1);
                }
                if (didDismissRewardedVideo != null)
                {
                    didDismissRewardedVideo(location);
                }
            });
        }

        private static void Raise(Action<CBLocation, CBImpressionError> evt, CBLocation location, CBImpressionError error)
        {
            if (evt != null)
            {
                evt(location, error);
            }
        }
    }
}
