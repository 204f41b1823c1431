using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Asset bundle manager. An asset bundle manager acts as a lookup table for downloading and retrieving
/// asset bundles.
/// <para>
/// 
/// All asset bundles are assigned a variant type as well as a collection of files related to that
/// variant type. For example, an image asset bundle may contains a single logo image, but the
/// asset bundle can contain different image resolution of that same image. The variant type
/// would be the image resolution, or 'x1', 'x2', or 'x3'. The collection of files contained
/// in the asset bundle is {"x1": 'logo_x1.png', "x2": "logo_x2.png", "x3": "logo_x3.png"}.
/// </para>
/// <para>
/// Not every asset bundle needs a variant type or any files at all. For example, if a font
/// asset bundle is used somewhere at [even] all resolutions, then there can only be a single 
/// asset bundle for the font and the type, "Default" type, should be used, and the files are
/// are empty.
/// 
/// The AssetBundleManager needs a variant type determination method. Its responsibility is to determine
/// which type of file to load depending on aspects of the application. For example,
/// the VariantTypeDeterminer can be implemented to check the screen resolution to determine
/// whether the screen resolution is @2x or @3x and then send back the correct variant type.
/// </para>
/// </summary>
public class AssetBundleManager : IAssetBundleManager, IImageLoader
{
    /// <summary>
    /// The save key for the manifest data.
    /// </summary>
    private const string MANIFEST_SAVE_KEY = "MANIFEST_DATA";

    /// <summary>
    /// The resource loader.
    /// </summary>
    protected IResourceLoader resourceLoader;

    /// <summary>
    /// The mono hook.
    /// </summary>
    protected MonoBehaviour monoHook;

    /// <summary>
    /// The determine asset variant method.
    /// </summary>
    protected AssetBundleVariantDeterminerDelegate determineAssetVariantMethod;

    /// <summary>
    /// The asset bundles. Map of bundle names to bundle info objects.
    /// </summary>
    protected Dictionary<string, AssetBundleInfo> assetBundles = new Dictionary<string, AssetBundleInfo>();

    /// <summary>
    /// A map of file names to bundle names per variant where the variant is determined by the AssetBundleInfo
    /// </summary>
    protected Dictionary<string, AssetBundle> fileNameToBundleMap = new Dictionary<string, AssetBundle>();

    /// <summary>
    /// The un-downloaded file name to bundle name map. Used to confirm the path to a file name, to be downloaded.
    /// </summary>
    protected Dictionary<string, string> fileNameToBundleNameMap = new Dictionary<string, string>();

    /// <summary>
    /// The version of the bundle
    /// </summary>
    protected string bundleVersion = string.Empty;

	/// <summary>
	/// Initializes a new instance of the <see cref="AssetBundleManager"/> class.
	/// </summary>
    /// <param name="version">bundle version.</param>
    /// <param name="resourceLoader">An IResourceLoader implementation</param>
    /// <param name="determineVariantMethod">A method which determines which variant type for an asset bundle to use.</param>
    public AssetBundleManager(string version, IResourceLoader resourceLoader, AssetBundleVariantDeterminerDelegate determineVariantMethod)
    {
        // monoHook is not set here. SetMonoHook must be called before LoadImage, which starts its
        // coroutine on it.
        SetBundleVersion(version);
        SetResourceLoader(resourceLoader);
        SetAssetVariantDeterminer(determineVariantMethod);
    }

    /// <summary>
    /// Sets the variant determiner method which defines how asset variants should be handled. For example
    /// retina display where the screen resolution is large, the image asset bundle with certain asset image
    /// files at higher resolution (for example) should be loaded.
    /// </summary>
    /// <param name="variantDeterminer">Variant determiner.</param>
    public void SetAssetVariantDeterminer(AssetBundleVariantDeterminerDelegate variantDeterminer)
    {
        determineAssetVariantMethod = variantDeterminer;
    }

    /// <summary>
    /// Updates the bundle version information. This is used anytime the server side information previously version to the used one has changed.
    /// For example if an asset was fixed or updated. This new version forces all new asset bundles to be downloaded and the previous versions
    /// to be purged.
    /// </summary>
    /// <param name="version">Version.</param>
    public void SetBundleVersion(string version)
    {
        // This affects only paths built afterwards: the manifest path in UpdateManifest and bundle
        // paths in DownloadBundle. Loaded bundles and the saved manifest are not touched here.
        bundleVersion = version;
    }

    /// <summary>
    /// Sets the resource loader that this instance should use. <see cref="IResourceLoader"/>
    /// </summary>
    /// <param name="resourceLoader">Resource loader.</param>
    public void SetResourceLoader(IResourceLoader resourceLoader)
    {
        this.resourceLoader = resourceLoader;
    }

    /// <summary>
    /// Loads the manifest file which contains all meta information about the asset bundle, such as the dependcy order,
    /// the size of the files, and hash information. This method loads the downloaded file if exists, and then makes a
    /// call to download the manifest file.
    /// </summary>
    /// <param name="callback">Callback.</param>
    public void LoadManifestData(DownloadProgressDelegate progressCallback, DownloadDoneDelegate dlDone)
    {
        // The cached or built-in manifest is parsed first, so lookups work at once. The server
        // copy then replaces it when it arrives. dlDone reports only the server request, with its
        // error.
        LoadManifestDataFromDisk();
        UpdateManifest(progressCallback, dlDone);
    }

    /// <summary>
    /// Sets the mono hook for the instance so that coroutines are possible.
    /// </summary>
    /// <param name="monoHook">Mono hook.</param>
    public void SetMonoHook(MonoBehaviour monoHook)
    {
        this.monoHook = monoHook;
    }

    /// <summary>
    /// Gets the bundle names.
    /// </summary>
    /// <returns>The bundle names.</returns>
    public List<string> GetBundleNames()
    {
        // The order follows Dictionary enumeration, which is unspecified.
        List<string> names = new List<string>();
        foreach (KeyValuePair<string, AssetBundleInfo> bundleKVPair in assetBundles)
        {
            names.Add(bundleKVPair.Key);
        }
        return names;
    }

    /// <summary>
    /// Determines which is bundle downloaded.
    /// </summary>
    /// <returns><c>true</c> if is bundle downloaded the specified bundleName; otherwise, <c>false</c>.</returns>
    /// <param name="bundleName">Bundle name.</param>
    /// <remarks>
    /// Do not name an asset bundle 'manifest.'  All capitalizations of manifest or any sequence of those letters
    /// ie MANIFEST, maniFEST, MANifest are all explicitly denied in asset bundle naming and loading.
    /// </remarks>
    public bool IsBundleDownloaded(string bundleName)
    {
        if (HasBundle(bundleName))
        {
            // Returns false both for unknown names and for listed bundles not yet downloaded.
            return assetBundles[bundleName].downloaded;
        }
        return false;
    }

    /// <summary>
    /// Determines whether this instance has a bundle by the name specified.
    /// </summary>
    /// <returns><c>true</c> if this instance has bundle by name; otherwise, <c>false</c>.</returns>
    /// <param name="name">Name.</param>
    /// <remarks>
    /// Do not name an asset bundle 'manifest.'  All capitalizations of manifest or any sequence of those letters
    /// ie MANIFEST, maniFEST, MANifest are all explicitly denied in asset bundle naming and loading.
    /// </remarks>
    public bool HasBundle(string name)
    {
        return assetBundles.ContainsKey(name);
    }

    /// <summary>
    /// Gets the name of the bundle by the file name provided. Files are assigned to an asset bundle group which could contain
    /// up to 9 variants of that bundle such as different image resolutions.
    /// </summary>
    /// <returns>The bundle name by file name.</returns>
    /// <param name="fileName">Name.</param>
    public string GetBundleNameForFileName(string fileName)
    {
        // This map covers every file listed for the chosen variant, downloaded or not. Returns
        // null when the file is not listed.
        if (fileNameToBundleNameMap.ContainsKey(fileName))
        {
            return fileNameToBundleNameMap[fileName];
        }
        return null;
    }

    /// <summary>
    /// Determines whether this instance has a cached resource by name the specified name.
    /// </summary>
    /// <returns><c>true</c> if this instance has a cached resource by name the specified name; otherwise, <c>false</c>.</returns>
    /// <param name="name">Name.</param>
    public bool HasResourceByName(string name, bool checkUnloadedBundles)
    {
        // true searches all listed files; false searches only files whose bundle is loaded. The
        // keys are copied into a new list on every call.
        List<string> resourceNames;
        if (checkUnloadedBundles)
        {
            resourceNames = new List<string>(fileNameToBundleNameMap.Keys);
        }
        else
        {
            resourceNames = new List<string>(fileNameToBundleMap.Keys);
        }

        if (resourceNames.Contains(name))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Gets the a cached resource by name where the type of the object is unknown at compile time and not anticipated.
    /// </summary>
    /// <returns>The resource by name.</returns>
    /// <param name="name">Name.</param>
    public object GetResourceByName(string name)
    {
        // Only files in loaded bundles are found. The result is null otherwise, and also when
        // LoadAsset finds nothing under that name.
        if (fileNameToBundleMap.ContainsKey(name))
        {
            AssetBundle bundle = fileNameToBundleMap[name];
            var result = bundle.LoadAsset(name);
            return result;
        }
        return null;
    }

    /// <summary>
    /// Gets the a cached resource by name where the type of the object that should be loaded is known at compile time and
    /// should be cast to that object type.
    /// </summary>
    /// <returns>The resource by name.</returns>
    /// <param name="name">Name.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public T GetResourceByName<T>(string name) where T : class
    {
        if (fileNameToBundleMap.ContainsKey(name))
        {
            AssetBundle bundle = fileNameToBundleMap[name];
            // "as T" yields null rather than throwing when the loaded object is not a T.
            T result = bundle.LoadAsset(name, typeof(T)) as T;
            return result;
        }
        return null;
    }

    /// <summary>
    /// Caches the bundle.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="progressCallback">Progress callback.</param>
    /// <param name="dlDone">Dl done.</param>
    /// <remarks>
    /// Do not name an asset bundle 'manifest.'  All capitalizations of manifest or any sequence of those letters
    /// ie MANIFEST, maniFEST, MANifest are all explicitly denied in asset bundle naming and loading.
    /// </remarks>
    public void CacheBundle(string name, DownloadProgressDelegate progressCallback, BundleDownloadDoneDelegate dlDone)
    {
        // The dictionary indexer throws KeyNotFoundException for a name not in the manifest, so
        // check HasBundle first.
        DownloadBundle(assetBundles[name], progressCallback, dlDone);
    }

    /// <summary>
    /// Caches the bundle.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="progressCallback">Progress callback.</param>
    /// <param name="dlDone">Dl done.</param>
    /// <remarks>
    /// Do not name an asset bundle 'manifest.'  All capitalizations of manifest or any sequence of those letters
    /// ie MANIFEST, maniFEST, MANifest are all explicitly denied in asset bundle naming and loading.
    /// </remarks>
    public void CacheBundle(string[] name, DownloadProgressDelegate progressCallback, BundleDownloadDoneDelegate dlDone)
    {
        // All downloads start at once and share both callbacks. dlDone therefore runs once per
        // bundle, with that bundle's info.
        int length = name.Length;
        for (int i = 0; i < length; i++)
        {
            DownloadBundle(assetBundles[name[i]], progressCallback, dlDone);
        }
    }

    /// <summary>
    /// Unloads the asset bundles.
    /// </summary>
    public void UnloadAssetBundles()
    {
        // Unload(false) releases the bundle but keeps assets already loaded from it alive.
        // fileNameToBundleNameMap is left as is, so IsManagedImage still returns true afterwards.
        foreach(KeyValuePair<string, AssetBundleInfo> info in assetBundles) {
            AssetBundleInfo bundleInfo = info.Value;
            if (bundleInfo.downloaded)
            {
                bundleInfo.assetBundle.Unload(false);
                bundleInfo.assetBundle = null;
                bundleInfo.downloaded = false;
            }
        }
        fileNameToBundleMap.Clear();
    }

    /// <summary>
    /// Determines whether this instance is managed image the specified imageName.
    /// </summary>
    /// <returns><c>true</c> if this instance is a managed image the specified imageName; otherwise, <c>false</c>.</returns>
    public bool IsManagedImage(string imageName)
    {
        return HasResourceByName(imageName, true);
    }

    /// <summary>
    /// Determines whether this instance is image downloaded the specified imageName.
    /// </summary>
    /// <returns><c>true</c> if this instance is image downloaded the specified imageName; otherwise, <c>false</c>.</returns>
    public bool IsImageDownloaded(string imageName)
    {
        return HasResourceByName(imageName, false);
    }

    /// <summary>
    /// Loads the image.
    /// </summary>
    /// <param name="imageName">Image name.</param>
    /// <param name="loadCompleteCallback">Load complete callback.</param>
    public void LoadImage(string imageName, ImageLoadCompleteDelegate loadCompleteCallback)
    {
        // LoadImageCoroutine exits without calling anything when the callback is null.
        monoHook.StartCoroutine(LoadImageCoroutine(imageName, loadCompleteCallback));
    }

    /// <summary>
    /// Builds the file to bundle map. This is the lookup table for quickly finding file by name, fast cached resource retrieval.
    /// </summary>
    private void BuildFileToBundleMap()
    {
        // Both maps are rebuilt from scratch, using the variant the determiner picks now for each
        // bundle. A file name listed in several bundles maps to whichever bundle is enumerated
        // last.
        fileNameToBundleMap.Clear();
        fileNameToBundleNameMap.Clear();
        Dictionary<string, AssetBundleInfo>.ValueCollection bundles = assetBundles.Values;
        foreach (AssetBundleInfo bundle in bundles)
        {
            // The determiner runs once per bundle on every rebuild. It must therefore be set
            // before any manifest is parsed; a header that is not among that bundle's variants
            // maps none of its files.
            List<Dictionary<string, string>> files = bundle.GetFilesForVariant(determineAssetVariantMethod(bundle.variantType));
            foreach (Dictionary<string, string> file in files)
            {
                // Files of bundles not yet downloaded go only into the name map. That is what lets
                // IsManagedImage see them before download.
                if (bundle.downloaded)
                {
                    fileNameToBundleMap[file["name"]] = bundle.assetBundle;
                }
                fileNameToBundleNameMap[file["name"]] = bundle.name;
            }
        }
    }

    /// <summary>
    /// Loads the manifest data from disk.
    /// </summary>
    private void LoadManifestDataFromDisk()
    {
        // A saved copy takes precedence over the built-in one. The built-in manifest is used only
        // when nothing is saved, and it is then saved so later launches read the saved copy.
        string manifestData = BRATEVELSaveLoadUtils.Instance.LoadEncryptedField(MANIFEST_SAVE_KEY, string.Empty);
        if (!string.IsNullOrEmpty(manifestData))
        {
           ParseManifestFile(manifestData);
        }
        else
        {
            // This expects a TextAsset named asset_bundle_manifest in a Resources folder.
            TextAsset manifestAsset = Resources.Load("asset_bundle_manifest") as TextAsset;
            if (!string.IsNullOrEmpty(manifestAsset.text))
            {
                ParseManifestFile(manifestAsset.text);
                SaveManifestDataToDisk();
            }
        }
    }

    /// <summary>
    /// Updates the manifest from the server.
    /// </summary>
    /// <param name="progressCallback">Progress callback.</param>
    /// <param name="dlDone">Dl done.</param>
    private void UpdateManifest(DownloadProgressDelegate progressCallback, DownloadDoneDelegate dlDone)
    {
        // Example: bundleVersion "3" gives "AssetBundles/3/asset_bundle_manifest.txt".
        string manifestPath = "AssetBundles/" + bundleVersion + "/asset_bundle_manifest.txt";
        resourceLoader.LoadText(manifestPath, delegate(string downloadedItem, System.Exception error)
        {
            if (error == null)
            {
                // The in-memory and saved manifests are replaced only when the server copy parses;
                // otherwise the copy loaded from disk stays in use. dlDone runs in every case and
                // gets null on success, else the download or parse error.
                try
                {
                    ParseManifestFile(downloadedItem);
                    SaveManifestDataToDisk();
                }
                catch (System.Exception parseError)
                {
                    error = parseError;
                }
            }
            dlDone(error);
        }, progressCallback);
    }

    /// <summary>
    /// Saves the manifest data to disk.
    /// </summary>
    private void SaveManifestDataToDisk()
    {
        // Each bundle is serialized to its own JSON string, so "bundles" is a list of strings
        // rather than objects. ParseManifestFile expects exactly this shape.
        Dictionary<string, object> dict = new Dictionary<string, object>();
        List<string> savedAssetBundles = new List<string>();
        foreach (KeyValuePair<string, AssetBundleInfo> assetBundle in assetBundles)
        {
            savedAssetBundles.Add(MiniJSON.Json.Serialize(assetBundle.Value.Serialize()));
        }
        dict["bundles"] = savedAssetBundles;
        BRATEVELSaveLoadUtils.Instance.SaveEncryptedField(MANIFEST_SAVE_KEY, MiniJSON.Json.Serialize(dict));
    }

    /// <summary>
    /// Parses the manifest file.
    /// </summary>
    /// <param name="json">Json.</param>
    private void ParseManifestFile(string json)
    {
        // Once the whole manifest has parsed, every info is replaced by a new one marked not
        // downloaded; a manifest that fails to parse leaves the current infos as they are. After a
        // re-parse, loaded AssetBundles are unloaded, and fileNameToBundleMap comes back empty
        // until bundles are downloaded again.
        Dictionary<string, AssetBundleInfo> parsedAssetBundles = new Dictionary<string, AssetBundleInfo>();
        Dictionary<string, object> manifestDict = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
        List<object> assetBundlesJson = DictUtils.AssertValueForKey<List<object>>(manifestDict, "bundles");
        int count = assetBundlesJson.Count;
        for (int i = 0; i < count; i++)
        {    
            AssetBundleInfo nextAssetBundle = new AssetBundleInfo();
            // Each entry must be a JSON string holding one bundle object, for the server file as
            // well as the saved copy.
            nextAssetBundle.Deserialize(MiniJSON.Json.Deserialize(assetBundlesJson[i] as string) as Dictionary<string, object>);
            // When names repeat, the later entry replaces the earlier one after the warning.
            if (parsedAssetBundles.ContainsKey(nextAssetBundle.name))
            {
                Debug.LogWarning("Warning! Duplicate asset bundle names detected for name: " + nextAssetBundle.name);
            }
            parsedAssetBundles[nextAssetBundle.name] = nextAssetBundle;
        }
        UnloadAssetBundles();
        assetBundles = parsedAssetBundles;
        BuildFileToBundleMap();
    }

    /// <summary>
    /// Downloads the bundle.
    /// </summary>
    /// <param name="bundleInfo">Bundle info.</param>
    /// <param name="progressCallback">Progress callback.</param>
    /// <param name="dlDone">Dl done.</param>
    private void DownloadBundle(AssetBundleInfo bundleInfo, DownloadProgressDelegate progressCallback, BundleDownloadDoneDelegate dlDone)
    {
        string platformFolder = string.Empty;
#if UNITY_IOS
        platformFolder = "iOS";
#else
        platformFolder = "Android";
#endif
        string fileType = determineAssetVariantMethod(bundleInfo.variantType);
        // Example: name "icons", determiner result "x2", bundleVersion "3" gives
        // "AssetBundles/3/Android/icons_x2.assetbundle".
        string bundleName = bundleInfo.name + "_" + fileType;
        string path = "AssetBundles/" + bundleVersion + "/" + platformFolder + "/" + bundleName + ".assetbundle";
        resourceLoader.LoadAssetBundleFromCacheOrDownload(path, 
            bundleInfo.version,
            delegate(AssetBundle bundle, System.Exception error) {
            if (error == null)
            {
                bundleInfo.assetBundle = bundle;
                bundleInfo.downloaded = true;
                // This puts this info back under its name, replacing any info created by a
                // re-parse during the download. It then rebuilds both maps so the bundle's files
                // become loadable.
                assetBundles[bundleInfo.name] = bundleInfo;
                BuildFileToBundleMap();
            }

            dlDone(bundleInfo, error);
        }, progressCallback);
    }

    /// <summary>
    /// Loads the image coroutine.
    /// </summary>
    /// <returns>The image coroutine.</returns>
    /// <param name="imageName">Image name.</param>
    /// <param name="imageLoadCallback">Image load callback.</param>
    private IEnumerator LoadImageCoroutine(string imageName, ImageLoadCompleteDelegate imageLoadCallback)
    {
        // Without a callback, nothing is loaded at all.
        if (imageLoadCallback == null)
        {
            yield break;
        }

        Texture2D loadedTexture = null;
        // Images that are not in a loaded bundle, or are not a Texture2D, reach the callback as
        // null rather than as an error.
        if (fileNameToBundleMap.ContainsKey(imageName))
        {
            AssetBundle bundle = fileNameToBundleMap[imageName];
            AssetBundleRequest loadImageRequest = bundle.LoadAssetAsync(imageName, typeof(Texture2D));
            yield return loadImageRequest;
            loadedTexture = loadImageRequest.asset as Texture2D;
        }

        imageLoadCallback(loadedTexture);
    }
}
