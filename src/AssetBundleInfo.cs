using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Asset bundle info.
/// </summary>
public class AssetBundleInfo : ISerialized
{
    /// <summary>
    /// Gets or sets the asset bundle.
    /// </summary>
    /// <value>The asset bundle.</value>
    public AssetBundle assetBundle = null;

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>The name.</value>
    public string name = string.Empty;

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="AssetBundleInfo"/> is downloaded.
    /// </summary>
    /// <value><c>true</c> if downloaded; otherwise, <c>false</c>.</value>
    public bool downloaded = false;

    /// <summary>
    /// Gets or sets the version.
    /// </summary>
    /// <value>The version.</value>
    public int version = 0;

    /// <summary>
    /// Gets or sets the bundle variants.
    /// </summary>
    /// <value>The bundle variants.</value>
    public List<AssetBundleVariant> bundleVariants;

    /// <summary>
    /// Gets or sets the type of the variant.
    /// </summary>
    /// <value>The type of the variant.</value>
    public string variantType = string.Empty;

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="AssetBundleInfo"/> collect dependencies.
    /// </summary>
    /// <value><c>true</c> if collect dependencies; otherwise, <c>false</c>.</value>
    public bool collectDependencies = false;

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="AssetBundleInfo"/> complete assets.
    /// </summary>
    /// <value><c>true</c> if complete assets; otherwise, <c>false</c>.</value>
    /// <remarks>
    /// Complete assets ensures that an asset bundle contains all dependency objects.  It is recommended
    /// that this color be set to true in general, for the sake of simplicity.  Occassionally, if size of
    /// bundles require cutting down on filesize on disk, the developer may set this to false and rely
    /// on the build ordering and AssetBundleManifest to be sure that dependency bundles are downloaded.
    /// </remarks>
    public bool completeAssets = false;

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="AssetBundleInfo"/> disable write type tree.
    /// </summary>
    /// <value><c>true</c> if disable write type tree; otherwise, <c>false</c>.</value>
    public bool disableWriteTypeTree = false;

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="AssetBundleInfo"/> deterministic asset bundle.
    /// </summary>
    /// <value><c>true</c> if deterministic asset bundle; otherwise, <c>false</c>.</value>
    public bool deterministicAssetBundle = false;

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="AssetBundleInfo"/> uncompressed asset bundle.
    /// </summary>
    /// <value><c>true</c> if uncompressed asset bundle; otherwise, <c>false</c>.</value>
    public bool uncompressedAssetBundle = false;

	/// <summary>
	/// Initializes a new instance of the <see cref="AssetBundleInfo"/> class.
	/// </summary>
    /// <remarks>
    /// Do not name an asset bundle 'manifest.'  All capitalizations of manifest or any sequence of those letters
    /// ie MANIFEST, maniFEST, MANifest are all explicitly denied in asset bundle naming and loading.
    /// </remarks>
    public AssetBundleInfo()
    {
        // All flags start false, and the info always holds one "Default" variant with no files. A
        // bundle without resolution variants can therefore still be found through variantType
        // "Default".
        assetBundle = null;
        name = string.Empty;
        downloaded = false;
        version = 0;
        collectDependencies = false;
        completeAssets = false;
        disableWriteTypeTree = false;
        deterministicAssetBundle = false;
        uncompressedAssetBundle = false;
        bundleVariants = new List<AssetBundleVariant>();
        variantType = "Default";
        bundleVariants.Add(new AssetBundleVariant("Default"));
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AssetBundleInfo"/> class.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <remarks>
    /// Do not name an asset bundle 'manifest.'  All capitalizations of manifest or any sequence of those letters
    /// ie MANIFEST, maniFEST, MANifest are all explicitly denied in asset bundle naming and loading.
    /// </remarks>
    public AssetBundleInfo(string name)
    {
        // Same defaults as the parameterless constructor. The name is stored exactly as given.
        assetBundle = null;
        this.name = name;
        downloaded = false;
        version = 0;
        collectDependencies = false;
        completeAssets = false;
        disableWriteTypeTree = false;
        deterministicAssetBundle = false;
        uncompressedAssetBundle = false;
        bundleVariants = new List<AssetBundleVariant>();
        variantType = "Default";
        bundleVariants.Add(new AssetBundleVariant("Default"));
    }

    /// <summary>
    /// Serialize this instance.
    /// </summary>
    public Dictionary<string, object> Serialize()
    {
        // These keys must match the ones Deserialize reads. Every key except variantType and
        // variants is read there with AssertValueForKey, so dropping one breaks reloading a saved
        // manifest. assetBundle and downloaded are runtime state and are not written, so a
        // reloaded info always starts as not downloaded.
        Dictionary<string, object> bundleInfoDict = new Dictionary<string, object>();
        bundleInfoDict["name"] = name;
        bundleInfoDict["version"] = version;
        bundleInfoDict["variantType"] = variantType;
        bundleInfoDict["variants"] = SerializeAssetBundleVariants();
        bundleInfoDict["collectDependencies"] = collectDependencies;
        bundleInfoDict["completeAssets"] = completeAssets;
        bundleInfoDict["disableWriteTypeTree"] = disableWriteTypeTree;
        bundleInfoDict["deterministicAssetBundle"] = deterministicAssetBundle;
        bundleInfoDict["uncompressedAssetBundle"] = uncompressedAssetBundle;
        return bundleInfoDict;
    }

    /// <summary>
    /// Serializes the asset bundle variants.
    /// </summary>
    /// <returns>The asset bundle variants.</returns>
    public List<Dictionary<string, object>> SerializeAssetBundleVariants()
    {
        // The capacity is preset to the variant count, and the variant order is kept.
        List<Dictionary<string, object>> serializedAssetBundleVariants = new List<Dictionary<string, object>>(bundleVariants.Count);
        for (int i=0; i < bundleVariants.Count; i++)
        {
            serializedAssetBundleVariants.Add(bundleVariants[i].Serialize());
        }
        return serializedAssetBundleVariants;
    }

    /// <summary>
    /// Deserialize the specified dataDict.
    /// </summary>
    /// <param name="dataDict">Data dict.</param>
    public void Deserialize(Dictionary<string, object> dataDict)
    {
        // name and version are required. variantType falls back to its current value, which is
        // "Default" after construction.
        name = DictUtils.AssertValueForKey<string>(dataDict, "name");
        version = DictUtils.AssertValueForKey<int>(dataDict, "version");
        variantType = DictUtils.GetValueForKey<string>(dataDict, "variantType", variantType);
        // When this yields null, DeserializeVariantData keeps the existing variant list.
        List<Dictionary<string, object>> serializedAssetBundleVariants = SerializationUtils.DeserializeList<Dictionary<string, object>>(dataDict, "variants");
        DeserializeVariantData(serializedAssetBundleVariants);
        collectDependencies = DictUtils.AssertValueForKey<bool>(dataDict, "collectDependencies");
        completeAssets = DictUtils.AssertValueForKey<bool>(dataDict, "completeAssets");
        disableWriteTypeTree = DictUtils.AssertValueForKey<bool>(dataDict, "disableWriteTypeTree");
        deterministicAssetBundle = DictUtils.AssertValueForKey<bool>(dataDict, "deterministicAssetBundle");
        uncompressedAssetBundle = DictUtils.AssertValueForKey<bool>(dataDict, "uncompressedAssetBundle");
    }

    /// <summary>
    /// Deserializes the variant data.
    /// </summary>
    /// <param name="serializedAssetVariants">Serialized asset variants.</param>
    public void DeserializeVariantData(List<Dictionary<string, object>> serializedAssetVariants)
    {
        // A null list leaves the current variants untouched. Any non-null list, even an empty one,
        // replaces them all, including the "Default" one.
        if (serializedAssetVariants != null)
        {
            bundleVariants = new List<AssetBundleVariant>(serializedAssetVariants.Count);
            for (int i=0; i < serializedAssetVariants.Count; i++)
            {
                bundleVariants.Add(new AssetBundleVariant(serializedAssetVariants[i]));
            }
        }
    }

    /// <summary>
    /// Gets the file names for a variant given a variant name.
    /// </summary>
    /// <returns>The file names.</returns>
    /// <param name="assetBundleVariantTypeString">Asset bundle variant type string.</param>
    public List<Dictionary<string, string>> GetFilesForVariant(string assetBundleVariantTypeString)
    {
        // The header must equal the given string exactly, with case counted. A variant not in the
        // list has no files.
        AssetBundleVariant bundle = bundleVariants.Find((obj) => obj.BundleHeader == assetBundleVariantTypeString);
        return bundle != null ? bundle.files : new List<Dictionary<string, string>>();
    }

    /// <summary>
    /// Adds the variant and returns the index.
    /// </summary>
    /// <returns>The variant.</returns>
    /// <param name="variantName">Variant name.</param>
    public int AddVariant(string variantName)
    {
        // The new variant is appended, but the index returned is that of the first variant with
        // this header. With a duplicate name, that is the earlier variant.
        bundleVariants.Add(new AssetBundleVariant(variantName));
        return bundleVariants.FindIndex((AssetBundleVariant variant) => {
            return variant.BundleHeader.CompareTo(variantName) == 0;
        });
    }

    /// <summary>
    /// Edits the name of the variant.
    /// </summary>
    /// <param name="currentName">Current name.</param>
    /// <param name="newName">New name.</param>
    public void EditVariantName(string currentName, string newName)
    {
        // Unknown names are ignored. The new name is not compared against the other headers here.
        AssetBundleVariant variant = GetAssetBundleVariant(currentName);
        if (variant != null)
        {
            variant.EditHeader(newName);
        }
    }

    /// <summary>
    /// Deletes the variant.
    /// </summary>
    /// <param name="variant">Variant.</param>
    public void DeleteVariant(AssetBundleVariant variant)
    {
        // No Equals override exists on AssetBundleVariant, so this removes by reference, first
        // occurrence only. Nothing happens if the variant is absent.
        bundleVariants.Remove(variant);
    }

    /// <summary>
    /// Deletes the variant with the name specified.
    /// </summary>
    /// <param name="variantName">Variant name.</param>
    public void DeleteVariant(string variantName)
    {
        // Removes only the first variant with this header. Unknown names do nothing.
        AssetBundleVariant variant = GetAssetBundleVariant(variantName);
        if (variant != null)
        {
            bundleVariants.Remove(variant);
        }
    }

    /// <summary>
    /// Determines whether this instance has variants.
    /// </summary>
    /// <returns><c>true</c> if this instance has variants; otherwise, <c>false</c>.</returns>
    public bool HasVariants()
    {
        // This checks only variantType, not the variant list, so "Default" counts as having
        // variants.
        return !string.IsNullOrEmpty(variantType);
    }

    /// <summary>
    /// Gets the asset bundle variant with the bundleheader.
    /// </summary>
    /// <returns>The asset bundle variant.</returns>
    /// <param name="bundleHeader">Bundle header.</param>
    public AssetBundleVariant GetAssetBundleVariant(string bundleHeader)
    {
        // Returns null when no header matches. With duplicate headers, the first one wins.
        return bundleVariants.Find((AssetBundleVariant variant) => {
            return variant.BundleHeader == bundleHeader;
        });
    }

    /// <summary>
    /// Gets the asset bundle variant by index.
    /// </summary>
    /// <returns>The asset bundle variant.</returns>
    /// <param name="variantIndex">Variant index.</param>
    public AssetBundleVariant GetAssetBundleVariant(int variantIndex)
    {
        // An out-of-range index logs an error and returns null instead of throwing.
        if (MathUtils.Between(variantIndex, 0, bundleVariants.Count - 1))
        {
            return bundleVariants[variantIndex];
        }
        DebugUtils.LogError(string.Format("No variant found at index {0} for asset bundle group {1}", variantIndex, name));
        return null;
    }

    /// <summary>
    /// Gets the asset variant name strings.
    /// </summary>
    /// <returns>The asset variant name strings.</returns>
    public string[] GetAssetVariantNameStrings()
    {
        // The array order matches bundleVariants, so index i here is the index
        // GetAssetBundleVariant(int) expects.
        string[] output = new string[bundleVariants.Count];
        for (int i=0; i < bundleVariants.Count; i++)
        {
            output[i] = bundleVariants[i].BundleHeader;
        }
        return output;
    }

    /// <summary>
    /// Returns a <see cref="System.String"/> that represents the current <see cref="AssetBundleInfo"/>.
    /// </summary>
    /// <returns>A <see cref="System.String"/> that represents the current <see cref="AssetBundleInfo"/>.</returns>
    public override string ToString()
    {
        // Flags are shown by initials: CD collectDependencies, CA completeAssets, DWTT
        // disableWriteTypeTree, DAB deterministicAssetBundle.
        string description = "Name: " + name +
            ", Version: " + version +
            ", Downloaded: " + downloaded +
            ", Variant Type: " + variantType +
            ", CD: " + collectDependencies +
            ", CA: " + completeAssets +
            ", DWTT: " + disableWriteTypeTree +
            ", DAB: " + deterministicAssetBundle;

        return description;
    }
}
