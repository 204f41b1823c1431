/*
 * Caches and displays interstitial ads, reporting display results through a callback.
 */
using UnityEngine;

public interface IXMGInterstitialAdService
{
	void DisplayInterstitial(BRATEVELAdManager.AdDisplayResultDelegate displayResultCallback);
	void CacheInterstitial();
	
	bool HasCachedInterstitial();
	bool HasPreferredInterstitial();
}
