/*
 * Defines the contract for an asset bundle manager. It is configured with a variant determiner, a
 * bundle version and a resource loader, and it loads manifest data. Through it, resources and
 * bundles are looked up by name, bundles are cached with progress and completion callbacks, and
 * bundles are unloaded.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Completion callback for a bundle download, receiving the bundle info together with an Exception
/// for any error.
/// </summary>
public delegate void BundleDownloadDoneDelegate(AssetBundleInfo bundleInfo, Exception error);

public interface IAssetBundleManager
{
	void SetAssetVariantDeterminer(AssetBundleVariantDeterminerDelegate variantDeterminer);
	void SetBundleVersion(string version);

	void SetResourceLoader(IResourceLoader resourceLoader);
	void LoadManifestData(DownloadProgressDelegate progressCallback, DownloadDoneDelegate dlDone);

	bool HasResourceByName(string name, bool checkUnloadedBundles);
	object GetResourceByName(string name);
	T GetResourceByName<T>(string name) where T: class;
	
	List<string> GetBundleNames();
	bool HasBundle(string name);
	string GetBundleNameForFileName(string fileName);

	void CacheBundle(string name, DownloadProgressDelegate progressCallback, BundleDownloadDoneDelegate dlDone);
	/// <summary>
	/// Array overload that caches several named bundles with one shared pair of callbacks.
	/// </summary>
	void CacheBundle(string[] name, DownloadProgressDelegate progressCallback, BundleDownloadDoneDelegate dlDone);
	
	void UnloadAssetBundles();
}
