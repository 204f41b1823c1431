/*
 * Caches and displays video ads, reporting display results via callback.
 */
using UnityEngine;

public interface IXMGVideoAdService
{
	void DisplayVideo(BRATEVELAdManager.AdDisplayResultDelegate displayResultCallback);
	void CacheVideo();
	
	bool HasCachedVideo();
	bool HasPreferredVideo();
}
