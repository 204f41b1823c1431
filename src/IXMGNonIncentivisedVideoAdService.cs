/*
 * Caches and displays non-incentivised video ads, reporting results through a callback.
 */
using UnityEngine;

public interface IXMGNonIncentivisedVideoAdService
{
	void DisplayNIV(BRATEVELAdManager.AdDisplayResultDelegate displayResultCallback);
	void CacheNIV();
	
	bool HasCachedNIV();
	bool HasPreferredNIV();
}
