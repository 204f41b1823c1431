using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An asset bundle variant which is a component of the asset bundle group. <see cref="AssetBundleInfo"/>
/// </summary>
public class AssetBundleVariant : ISerialized 
{
    /// <summary>
    /// Data key for the header
    /// </summary>
    private const string BUNDLE_HEADER_INFORMATION_KEY = "Header";

    /// <summary>
    /// Data key for the files
    /// </summary>
    private const string FILE_SERIALIZATION_KEY = "Files";

    /// <summary>
    /// Gets the bundle header. Which is also the enum type
    /// </summary>
    /// <value>The bundle header.</value>
    public string BundleHeader 
    { 
        // Read-only; EditHeader is the only way to change the header after construction.
        get 
        {
            return bundleHeader;
        }
    }

    /// <summary>
    /// Gets or sets the files in the asset bundle
    /// </summary>
    /// <value>The files.</value>
    public List<Dictionary<string, string>> files;

    /// <summary>
    /// The bundle header a.k.a. the type of the asset bundle where the type is the resolution in general
    /// </summary>
    private string bundleHeader = string.Empty;

	/// <summary>
	/// Initializes a new instance of the <see cref="AssetBundleVariant"/> class.
	/// </summary>
    public AssetBundleVariant() 
    {
        // The header stays empty with this constructor.
        files = new List<Dictionary<string, string>>();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AssetBundleVariant"/> class.
    /// </summary>
    /// <param name="bundleHeader">Bundle header.</param>
    public AssetBundleVariant(string bundleHeader)
    {
        this.bundleHeader = bundleHeader;
        files = new List<Dictionary<string, string>>();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AssetBundleVariant"/> class.
    /// </summary>
    /// <param name="bundleHeader">Bundle header.</param>
    /// <param name="files">Files.</param>
    public AssetBundleVariant(string bundleHeader, List<Dictionary<string, string>> files)
    {
        this.bundleHeader = bundleHeader;
        // The list is stored by reference, not copied, so later changes the caller makes to it
        // show up here.
        this.files = files;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AssetBundleVariant"/> class from deserialized data
    /// </summary>
    /// <param name="serializedAssetBundleVariant">Serialized asset bundle variant.</param>
    public AssetBundleVariant(Dictionary<string, object> serializedAssetBundleVariant) 
    {
        // The "Header" key is required; files come from "Files".
        Deserialize(serializedAssetBundleVariant);
    }

    /// <summary>
    /// Edits the header / variant type of the bundle. All asset bundle variants must have a header/type, and all
    /// asset bundle variants must have unique headers.
    /// 
    /// Header names are limitied to the 3 main resolutions (and therefore the main asset bundle variants) "x1", "x2", "x3"
    /// and whatever number of custom names the developer wants such as "highres" or "lores".
    /// </summary>
    /// <param name="newHeader">New header.</param>
    public void EditHeader(string newHeader)
    {
        // Header uniqueness is not enforced here. Lookups in AssetBundleInfo take the first
        // matching header.
        bundleHeader = newHeader;
    }

    /// <summary>
    /// Adds the file to the asset bundle variant by name and path.
    /// </summary>
    /// <param name="assetName">Asset name.</param>
    /// <param name="filePath">File path.</param>
    public void AddFile(string assetName, string filePath)
    {
		// A duplicate name is logged and skipped, so the first path added wins. Deserialize goes
		// through this too, so duplicates in saved data are dropped.
		if (!HasFile(assetName))
		{
            Dictionary<string, string> nextFile = new Dictionary<string, string>();
            nextFile["name"] = assetName;
            nextFile["path"] = filePath;
			files.Add(nextFile);
		}
		else
		{
			DebugUtils.LogError("The asset, " + assetName + ", has already been added.");
		}
    }

    /// <summary>
    /// Removes the file from the asset bundle variant by filePath and asset name.
    /// </summary>
    /// <param name="assetName">Asset name.</param>
    /// <param name="filePath">File path.</param>
    public void RemoveFile(string assetName, string filePath)
    {
        int count = files.Count;
        for (int i = 0; i < count; i++)
        {
            // Only the name is compared; filePath is not used. Only the first match is removed.
            if (files[i]["name"] == assetName)
            {
                files.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// Determines whether this instance has a file by the specified file name; otherwise, <c>false</c>.
    /// </summary>
    /// <returns><c>true</c> if this instance has file the specified file name; otherwise, <c>false</c>.</returns>
    /// <param name="fileName">File name.</param>
    public bool HasFile(string fileName)
    {
		for (int i = 0; i < files.Count; i++)
		{
			// This is a linear scan. Since AddFile calls it, loading n files costs on the order of
			// n² comparisons.
			if (files[i]["name"] == fileName)
			{
				return true;
			}
		}
		return false;
    }

    /// <summary>
    /// Deserialize the specified serializedBundle including the asset bundle files.
    /// </summary>
    /// <param name="serializedBundle">Serialized bundle.</param>
    public void Deserialize(Dictionary<string, object> serializedBundleVariant) 
    {
        bundleHeader = DictUtils.AssertValueForKey<string>(serializedBundleVariant, BUNDLE_HEADER_INFORMATION_KEY);
        // Each file entry needs "name" and "path" values that cast to string.
        List<Dictionary<string, object>> fileData = SerializationUtils.DeserializeList<Dictionary<string, object>>(serializedBundleVariant, FILE_SERIALIZATION_KEY);
        files = new List<Dictionary<string, string>>(fileData.Count);
        for (int i=0; i < fileData.Count; i++)
        {
            AddFile((string)fileData[i]["name"], (string)fileData[i]["path"]);
        }
    }

    /// <summary>
    /// Serializes the asset bundle varient, the header and the files inside of the variant.
    /// </summary>
    /// <returns>The serialize.</returns>
    public Dictionary<string, object> Serialize() 
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict[BUNDLE_HEADER_INFORMATION_KEY] = bundleHeader;
        // The files list is written as is, with the same "name" and "path" keys Deserialize reads.
        dict[FILE_SERIALIZATION_KEY] = files;
        return dict;
    }
}
