/*
 * Declares the loads that each concrete loader must supply and gives audio clips a shared default.
 * LoadAudioClip starts GetAudioClip on this component, and GetAudioClip polls a WWW request once
 * per frame while it reports progress. When the request finishes, it hands either the clip or a
 * DownloadException to the completion callback and then disposes the request.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Base of the resource loaders. Audio clips are loaded from the path as a URL through WWW.
/// </summary>
public abstract class AbstractResourceLoader : MonoBehaviour, IResourceLoader
{
	public abstract void HasNewerResource(string path, DateTime sinceTime, QueryCompleteDelegate queryCompletedDelegate);
	public abstract void LoadAssetBundleFromCacheOrDownload(string path, int version, DownloadCompletedDelegate<AssetBundle> onCompletionDelegate, DownloadProgressDelegate progressDelegate);
	public abstract void LoadText(string path, DownloadCompletedDelegate<string> onCompletionDelegate, DownloadProgressDelegate progressDelegate);
	public abstract void LoadTexture2D(string path, DownloadCompletedDelegate<Texture2D> onCompletionDelegate, DownloadProgressDelegate progressDelegate);
	public abstract void LoadAssetBundle(string path, DownloadCompletedDelegate<AssetBundle> onCompletionDelegate, DownloadProgressDelegate progressDelegate);
	public abstract void LoadBytes(string path, DownloadCompletedDelegate<byte[]> onCompletionDelegate, DownloadProgressDelegate progressDelegate);

	/// <summary>
	/// Returns at once, and the result arrives later through the callback. The method is virtual,
	/// so a subclass can replace the WWW path.
	/// </summary>
	public virtual void LoadAudioClip(string path, DownloadCompletedDelegate<AudioClip> onCompletionDelegate, DownloadProgressDelegate progressDelegate)
	{
		StartCoroutine(GetAudioClip(path, onCompletionDelegate, progressDelegate));
	}

	private IEnumerator GetAudioClip(string path, DownloadCompletedDelegate<AudioClip> onCompletionDelegate, DownloadProgressDelegate progressDelegate)
	{
		WWW downloadAudioClip = new WWW(path);
		// If the request is already done on the first check, progressDelegate is never called.
		while (!downloadAudioClip.isDone)
		{
			if (progressDelegate != null)
			{
				progressDelegate(downloadAudioClip.progress);
			}
			yield return new WaitForEndOfFrame();
		}
		// With no completion callback, the download still runs to its end and is disposed, but the
		// result is dropped.
		if (onCompletionDelegate != null)
		{
			// Any non-empty error string counts as a failure, and the callback then gets a null
			// clip.
			if (!string.IsNullOrEmpty(downloadAudioClip.error))
			{
				onCompletionDelegate(null, new DownloadException("Resource loader error:" + downloadAudioClip.error));
			}
			else
			{
				onCompletionDelegate(downloadAudioClip.audioClip, null);
			}
		}
		// Disposal happens only after the callback returns, so the callback reads the clip while
		// the request is still alive.
		downloadAudioClip.Dispose();
	}
}
