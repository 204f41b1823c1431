/*
 * Declares a lookup that maps an asset bundle type name to a local variant string.
 */
using UnityEngine;

public interface IAssetBundleVariantController
{
	string GetLocalVariantForAssetBundleType(string assetBundleType);
}
