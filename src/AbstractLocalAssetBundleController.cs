/*
 * Serves assets from asset bundles through an IAssetBundleManager and lets other code wait for
 * named bundles to finish caching. When the manifest download completes, ManifestDataDownloaded
 * asks the manager to cache every bundle name it lists, and each completion runs the callbacks
 * registered under that bundle's name. Subclasses supply Initialize and the local variant choice.
 * bundleManager is not assigned in this class, so it must be set before any method that uses it is
 * called. Bucket settings and the current environment are serialized for editing in the inspector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractLocalAssetBundleController : MonoBehaviour, IAssetBundleVariantController
{

    //--------------------------------------------------------------------------
    //	Constants
    //--------------------------------------------------------------------------
    protected const string ASSET_BUNDLE_NAME_KEY = "name";
    protected const string ASSET_BUNDLE_VERSION_KEY = "version";
    protected const string ASSET_BUNDLE_BUNDLE_ID_KEY = "id";

    //--------------------------------------------------------------------------
    //	Serialized Variables
    //--------------------------------------------------------------------------
    [Header("----- Bucket Information -----")]
    [SerializeField]
    protected AssetBundleEnviroments[] assetBundleEnvironments;

    [SerializeField]
    [Header("----- Asset Bundle Versioning -----")]
    protected AssetBundleEnviroments.AssetBundleEnvironment currentAssetBundleEnvironment;

    [SerializeField]
    protected AbstractResourceLoader resourceLoader;

    //--------------------------------------------------------------------------
    //	Protected Variables
    //--------------------------------------------------------------------------
    protected IAssetBundleManager bundleManager;
    [SerializeField] protected string assetBundleVersion = string.Empty;
    protected Dictionary<string, List<Action>> bundleUpdateEventMap = new Dictionary<string, List<Action>>();

    //--------------------------------------------------------------------------
    //	Public Methods
    //--------------------------------------------------------------------------
    public T GetResourceByName<T>(string assetName) where T : class
    {
        // Lookup is passed straight to the manager; no check here that the bundle has loaded.
        return bundleManager.GetResourceByName<T>(assetName);
    }

    public abstract void Initialize();
    public abstract string GetLocalVariantForAssetBundleType(string assetBundleType);

    //--------------------------------------------------------------------------
    //	AssetBundleVariant Methods
    //--------------------------------------------------------------------------
    public string GetAssetBundleName(AssetBundleInfo assetBundleInfo)
    {
        // The name is returned unchanged, with no variant suffix added.
        return assetBundleInfo.name;
    }

    //--------------------------------------------------------------------------
    //	Protected Methods
    //--------------------------------------------------------------------------
    protected void ManifestDataDownloaded(Exception error)
    {
        if (error != null)
        {
            DebugUtils.LogError("There was an error downloading the manifest data: " + error);
        }

        // Bundles are still requested after a manifest error, using whatever names the manager
        // already holds.
        List<string> bundlesToDownload = bundleManager.GetBundleNames();
        for (int i = 0; i < bundlesToDownload.Count; i++)
        {
            bundleManager.CacheBundle(bundlesToDownload[i], null, AssetBundleDownloaded);
        }
    }

    protected void AssetBundleDownloaded(AssetBundleInfo bundleInfo, Exception error)
    {
        if (error != null)
        {
            DebugUtils.LogError("There was an error downloading an asset bundle: " + error);
        }
        else
        {
            DebugUtils.Log("Downloaded asset bundle " + bundleInfo);
        }

        // Registered callbacks run whether the download failed or not, so a listener cannot tell
        // success from failure by the call alone.
        List<Action> bundleLoadedEvents = null;
        if (bundleUpdateEventMap.TryGetValue(bundleInfo.name, out bundleLoadedEvents))
        {
            for (int i = 0; i < bundleLoadedEvents.Count; i++)
            {
                bundleLoadedEvents[i]();
            }
        }
    }

    public void RegisterForAssetBundleLoadEvent(string assetBundleName, Action bundleLoadedCallback)
    {
        // The same callback may be added more than once and then runs once per registration.
        if (bundleUpdateEventMap.ContainsKey(assetBundleName))
        {
            bundleUpdateEventMap[assetBundleName].Add(bundleLoadedCallback);
        }
        else
        {
            List<Action> newBundleCallbacksList = new List<Action>(1);
            newBundleCallbacksList.Add(bundleLoadedCallback);
            bundleUpdateEventMap[assetBundleName] = newBundleCallbacksList;
        }
    }

    public void RemoveAssetBundleLoadEvent(string assetBundleName, Action callbackToRemove)
    {
        List<Action> actionsForBundle = null;
        if (bundleUpdateEventMap.TryGetValue(assetBundleName, out actionsForBundle))
        {
            // Only the first matching entry is removed, and the list stays in the map even when it
            // becomes empty.
            actionsForBundle.Remove(callbackToRemove);
        }
    }
}
