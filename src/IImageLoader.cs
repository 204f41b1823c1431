/*
 * Declares an image loader that reports whether an image is managed or downloaded, and delivers
 * the loaded Texture2D through a callback.
 */
using UnityEngine;

public delegate void ImageLoadCompleteDelegate(Texture2D loadedTexture);
	
public interface IImageLoader
{
	bool IsManagedImage(string imageName);
	bool IsImageDownloaded(string imageName);
	void LoadImage(string imageName, ImageLoadCompleteDelegate loadCompleteCallback);
}
