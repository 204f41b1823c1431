/// <summary>
/// Determines the asset bundle variant to use for the given asset bundle type.
/// </summary>
public delegate string AssetBundleVariantDeterminerDelegate(string assetBundleType);
