using UnityEngine;

/// <summary>
/// Each ad service pairs caching, cached and preferred checks, and display through the manager's
/// result delegate.
/// </summary>
public interface IXMGInterstitialAdService
{
	void DisplayInterstitial(BRATEVELAdManager.AdDisplayResultDelegate displayResultCallback);
	void CacheInterstitial();
	
	bool HasCachedIntersititial();
	bool HasPreferredIntersititial();
}

public interface IXMGVideoAdService
{
	void DisplayVideo(BRATEVELAdManager.AdDisplayResultDelegate displayResultCallback);
	void CacheVideo();
	
	bool HasCachedVideo();
	bool HasPreferredVideo();
}

public interface IXMGNonIncentivisedVideoAdService
{
	void DisplayNIV(BRATEVELAdManager.AdDisplayResultDelegate displayResultCallback);
	void CacheNIV();
	
	bool HasCachedNIV();
	bool HasPreferredNIV();
}
