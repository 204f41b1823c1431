/*
 * Shared string constants for the asset bundle system: folder and file names, the JSON keys used
 * in the saved bundle manifest and the variant info file, default variant naming, and keys named
 * after bundle build options.
 */
using UnityEngine;

public class AssetBundleConstants 
{
    public const string ASSET_BUNDLE_ROOT = "AssetBundles/";
    public const string ASSET_BUNDLE_FILE_EXTENTION = ".assetbundle";
    public const string SAVE_FILE_NAME = "asset_bundle_manifest.txt";
    public const string VARIANT_INFO_FILE = "VariantInfo.json";

    public const string SAVE_APP_VERSION_JSON_KEY = "appVersion";
    public const string SAVE_BUNDLES_JSON_KEY = "bundles";
    /// <summary>
    /// NAME_KEY and FILE_NAME_KEY hold the same string, so they differ only in where they are used.
    /// </summary>
    public const string NAME_KEY = "name";
    public const string VERSION_KEY = "version";
    public const string FILES_KEY = "files";
    public const string FILE_NAME_KEY = "name";
    public const string FILE_PATH_KEY = "path";
    public const string VARIANTS_KEY = "variants";
    public const string VARIANT_TYPE = "variantType";

    public const string DEFAULT_VARIANT_TYPE = "Default";
    public const string DEFAULT_VARIANT_NAME = "Default";
    public const string VARIANT_SEPARATOR = "_";

    public const string CD_KEY = "collectDependencies";
    public const string CA_KEY = "completeAssets";
    public const string DWTT_KEY = "disableWriteTypeTree";
    public const string DAB_KEY = "deterministicAssetBundle";
    public const string UAB_KEY = "uncompressedAssetBundle";
}
