/*
 * Declares shared callback delegates and a loader that fetches text, textures, audio clips, asset
 * bundles and raw bytes by path. Each load reports progress as a float and finishes with the item
 * and an Exception. Bundle loads can also go through a cache keyed by an int version.
 */
using UnityEngine;
using System;

/// <summary>
/// Generic completion callback that passes the downloaded item of type T together with an Exception
/// for failure.
/// </summary>
public delegate void DownloadCompletedDelegate<T>(T downloadedItem, Exception error);
public delegate void DownloadDoneDelegate(Exception error);
public delegate void DownloadProgressDelegate(float progress);

public interface IResourceLoader
{
	/// <summary>
	/// Answers through a QueryCompleteDelegate boolean, not a return value, whether the resource at
	/// the path is newer than sinceTime.
	/// </summary>
	void HasNewerResource(string path, DateTime sinceTime, QueryCompleteDelegate queryCompletedDelegate);
	void LoadAssetBundleFromCacheOrDownload(string path, int version, DownloadCompletedDelegate<AssetBundle> onCompletionDelegate, DownloadProgressDelegate progressDelegate);

	void LoadText(string path, DownloadCompletedDelegate<string> onCompletionDelegate, DownloadProgressDelegate progressDelegate);
	void LoadTexture2D(string path, DownloadCompletedDelegate<Texture2D> onCompletionDelegate, DownloadProgressDelegate progressDelegate);
	void LoadAudioClip(string path, DownloadCompletedDelegate<AudioClip> onCompletionDelegate, DownloadProgressDelegate progressDelegate);
	void LoadAssetBundle(string path, DownloadCompletedDelegate<AssetBundle> onCompletionDelegate, DownloadProgressDelegate progressDelegate);
	void LoadBytes(string path, DownloadCompletedDelegate<byte[]> onCompletionDelegate, DownloadProgressDelegate progressDelegate);
}
