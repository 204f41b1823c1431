/*
 * Loads resources from an Amazon S3 bucket in Unity by building a signed GET URL for each request
 * and running one coroutine per request. Each public method only starts a coroutine. The download
 * coroutines poll a WWW request once per frame and report progress. When the request finishes,
 * they call the completion delegate with either the result and null, or null and a
 * DownloadException, and then dispose the request. HasNewerResource instead fetches the bucket
 * listing and compares the LastModified time of the matching key with the given time. Every URL
 * comes from GenerateAmazonURL, which reads bucketName and the two key fields, so these must be
 * set before any call.
 */
using System;
using System.Text;
using System.Collections;
using System.Security.Cryptography;
using UnityEngine;

public class AmazonS3ResourceLoader : AbstractResourceLoader {

	private const string AMAZON_S3_URL = "https://s3.amazonaws.com";
	private const string AMAZON_LIST_BUCKET_LIST_RESULT = "ListBucketResult";
	private const string AMAZON_LIST_BUCKET_CONTENTS = "Contents";
	private const string AMAZON_LIST_BUCKET_KEY = "Key";
	private const string AMAZON_LIST_BUCKET_LAST_MODIFIED = "LastModified";
	/// <summary>
	/// Hashtable key under which the XML parser stores an element's text, as read by GetValue
	/// below.
	/// </summary>
	private const string AMAZON_LIST_BUCKET_TEXT = "_text";

	public string bucketName;
	public string awsAccessKeyId;
	public string awsSecretKey;

	/// <summary>
	/// These three strings fill the Content-MD5, Content-Type and amz-header slots of the string
	/// that GenerateAmazonURL signs, so changing them changes every signature.
	/// </summary>
	private string contentMD5 = string.Empty;
	private string contentType = string.Empty;
	private string canonicalizedAmzHeaders = string.Empty;

	public override void HasNewerResource(string path, DateTime sinceTime, QueryCompleteDelegate queryCompletedDelegate) {
		StartCoroutine(ResourceHasModifiedSince(path, sinceTime, queryCompletedDelegate));
	}

	public override void LoadAssetBundleFromCacheOrDownload(string path, int version, DownloadCompletedDelegate<AssetBundle> onCompletionDelegate, DownloadProgressDelegate progressDelegate) {
		StartCoroutine(GetAssetBundleFromCacheOrDownload(path, version, onCompletionDelegate, progressDelegate));
	}

	public override void LoadText(string path, DownloadCompletedDelegate<string> onCompletionDelegate, DownloadProgressDelegate progressDelegate) {
		StartCoroutine(GetText(path, onCompletionDelegate, progressDelegate));
	}

	public override void LoadTexture2D(string path, DownloadCompletedDelegate<Texture2D> onCompletionDelegate, DownloadProgressDelegate progressDelegate) {
		StartCoroutine(GetTexture2D(path, onCompletionDelegate, progressDelegate));
	}

	public override void LoadAssetBundle(string path, DownloadCompletedDelegate<AssetBundle> onCompletionDelegate, DownloadProgressDelegate progressDelegate) {
		StartCoroutine(GetAssetBundle(path, onCompletionDelegate, progressDelegate));
	}

	public override void LoadBytes(string path, DownloadCompletedDelegate<byte[]> onCompletionDelegate, DownloadProgressDelegate progressDelegate) {
		StartCoroutine(GetBytes(path, onCompletionDelegate, progressDelegate));
	}

	private IEnumerator ResourceHasModifiedSince(string path, DateTime sinceTime, QueryCompleteDelegate queryCompleteDelegate) {
		// An empty path signs the bucket root itself, so the response is the bucket's XML key
		// listing rather than an object.
		WWW queryS3Bucket = new WWW(GenerateAmazonURL(string.Empty));
		yield return queryS3Bucket;

		if (string.IsNullOrEmpty(queryS3Bucket.error) && !string.IsNullOrEmpty(queryS3Bucket.text)) {
			XMLParser xmlParser = new XMLParser();
			XMLNode bucketInfoRoot = xmlParser.Parse(queryS3Bucket.text);
			XMLNodeList listBucketResult = bucketInfoRoot.GetNodeList(AMAZON_LIST_BUCKET_LIST_RESULT);
			// Takes the first ListBucketResult element and collects its Contents entries, one per
			// listed key.
			XMLNodeList contents = ((XMLNode)listBucketResult[0]).GetNodeList(AMAZON_LIST_BUCKET_CONTENTS);

			foreach (XMLNode node in contents) {
				XMLNode keyNode = (XMLNode)node.GetNodeList(AMAZON_LIST_BUCKET_KEY)[0];
				string key = keyNode.GetValue(AMAZON_LIST_BUCKET_TEXT);	
				// The path is compared exactly as passed, unlike GenerateAmazonURL, which prepends
				// a slash. A path given with a leading slash therefore never matches a listed key.
				if (path.Equals(key)) {
					XMLNode lastModifiedNode = (XMLNode)node.GetNodeList(AMAZON_LIST_BUCKET_LAST_MODIFIED)[0];
					string lastModifiedDateString = lastModifiedNode.GetValue(AMAZON_LIST_BUCKET_TEXT);	
					// DateTime.Compare compares ticks and ignores DateTimeKind, so sinceTime must
					// use the same kind of time that Parse yields for this timestamp string.
					DateTime lastModifiedDate = DateTime.Parse(lastModifiedDateString);	
					// Only a strictly later time counts as newer; an equal timestamp reports
					// false.
					if (DateTime.Compare(lastModifiedDate, sinceTime) > 0) {
						queryCompleteDelegate(true);
						queryS3Bucket.Dispose();	
						// yield break skips the false callback at the end, so the delegate runs
						// exactly once.
						yield break;
					} else {
						// Stops at the first matching key; control then falls through to the false
						// result.
						break;
					}
				}			
				
			}	
		} 
		// Reached on a request error, an empty response, a key that is not listed, or a key that
		// is not newer.
		queryCompleteDelegate(false);
		queryS3Bucket.Dispose();
	}

	private IEnumerator GetAssetBundleFromCacheOrDownload(string path, int version, DownloadCompletedDelegate<AssetBundle> onCompletionDelegate, DownloadProgressDelegate progressDelegate) {
		string amazonURL = GenerateAmazonURL(path);
		// The version number lets Unity's cache return a stored bundle for this URL instead of
		// downloading it again.
		WWW downloadAssetBundle = WWW.LoadFromCacheOrDownload(amazonURL, version);
		while (!downloadAssetBundle.isDone) {
			if (progressDelegate != null) {
				progressDelegate(downloadAssetBundle.progress);
			}
			// Progress is reported once per frame until isDone, so the delegate may be called zero
			// times if the request finishes at once.
			yield return new WaitForEndOfFrame();
		}
		// The error is checked first, so a bundle is passed on only when the request reported no
		// error.
		if (!string.IsNullOrEmpty(downloadAssetBundle.error)) {
			if (onCompletionDelegate != null) {
				onCompletionDelegate(null, new DownloadException("AmazonS3ResourceLoader error:" + downloadAssetBundle.error));
			}
		} else if (downloadAssetBundle.assetBundle == null) {
			if (onCompletionDelegate != null) {
				onCompletionDelegate(null, new DownloadException("AmazonS3ResourceLoader error: asset bundle is empty"));
			}		
		} else {
			if (onCompletionDelegate != null) {
				onCompletionDelegate(downloadAssetBundle.assetBundle, null);
			}
		}
		downloadAssetBundle.Dispose();
	}

	private IEnumerator GetText(string path, DownloadCompletedDelegate<string> onCompletionDelegate, DownloadProgressDelegate progressDelegate) {
		string url = GenerateAmazonURL(path);
		WWW downloadText = new WWW(url);
		while (!downloadText.isDone) {
			if (progressDelegate != null) {
				progressDelegate(downloadText.progress);
			}
			yield return new WaitForEndOfFrame();
		}
		if (!string.IsNullOrEmpty(downloadText.error)) {
			if (onCompletionDelegate != null) {
				onCompletionDelegate(null, new DownloadException("AmazonS3ResourceLoader error:" + downloadText.error));
			}
		} else if (string.IsNullOrEmpty(downloadText.text)) {
			if (onCompletionDelegate != null) {
				onCompletionDelegate(null, new DownloadException("AmazonS3ResourceLoader error: text is empty"));
			}
		} else {
			if (onCompletionDelegate != null) {
				onCompletionDelegate(downloadText.text, null);
			}
		}
		downloadText.Dispose();
	}

	private IEnumerator GetTexture2D(string path, DownloadCompletedDelegate<Texture2D> onCompletionDelegate, DownloadProgressDelegate progressDelegate) {
		WWW downloadTexture2D = new WWW(GenerateAmazonURL(path));
		while (!downloadTexture2D.isDone) {
			if (progressDelegate != null) {
				progressDelegate(downloadTexture2D.progress);
			}
			yield return new WaitForEndOfFrame();
		}
		if (!string.IsNullOrEmpty(downloadTexture2D.error)) {
			if (onCompletionDelegate != null) {
				onCompletionDelegate(null, new DownloadException("AmazonS3ResourceLoader error:" + downloadTexture2D.error));
			}
		} else {
			// The texture is read once and kept, so the null check and the callback both use the
			// same object.
			Texture2D cachedTexture = downloadTexture2D.texture;
			if (cachedTexture == null) {
				if (onCompletionDelegate != null) {
					onCompletionDelegate(null, new DownloadException("AmazonS3ResourceLoader error: texture is empty"));
				}	
			} else{
				if (onCompletionDelegate != null) {
					onCompletionDelegate(cachedTexture, null);
				}
			}
		}
		downloadTexture2D.Dispose();
	}

	private IEnumerator GetAssetBundle(string path, DownloadCompletedDelegate<AssetBundle> onCompletionDelegate, DownloadProgressDelegate progressDelegate) {
		WWW downloadAssetBundle = new WWW(GenerateAmazonURL(path));
		while (!downloadAssetBundle.isDone) {
			if (progressDelegate != null) {
				progressDelegate(downloadAssetBundle.progress);
			}
			yield return new WaitForEndOfFrame();
		}
		if (!string.IsNullOrEmpty(downloadAssetBundle.error)) {
			if (onCompletionDelegate != null) {
				onCompletionDelegate(null, new DownloadException("AmazonS3ResourceLoader error:" + downloadAssetBundle.error));
			}
		} else if (downloadAssetBundle.assetBundle == null) {
			if (onCompletionDelegate != null) {
				onCompletionDelegate(null, new DownloadException("AmazonS3ResourceLoader error: asset bundle is empty"));
			}		
		} else {
			if (onCompletionDelegate != null) {
				onCompletionDelegate(downloadAssetBundle.assetBundle, null);
			}
		}
		downloadAssetBundle.Dispose();
	}

	private IEnumerator GetBytes(string path, DownloadCompletedDelegate<byte[]> onCompletionDelegate, DownloadProgressDelegate progressDelegate) {
		WWW downloadBytes = new WWW(GenerateAmazonURL(path));
		while (!downloadBytes.isDone) {
			if (progressDelegate != null) {
				progressDelegate(downloadBytes.progress);
			}
			yield return new WaitForEndOfFrame();
		}
		if (!string.IsNullOrEmpty(downloadBytes.error)) {
			if (onCompletionDelegate != null) {
				// Unlike the other loaders, GetBytes puts the path into its error messages.
				onCompletionDelegate(null, new DownloadException("AmazonS3ResourceLoader error(" + path + "):" + downloadBytes.error));
			}
		} else if (downloadBytes.bytes == null) {
			if (onCompletionDelegate != null) {
				onCompletionDelegate(null, new DownloadException("AmazonS3ResourceLoader error(" + path + "): bytes is empty"));
			}		
		} else {
			if (onCompletionDelegate != null) {
				onCompletionDelegate(downloadBytes.bytes, null);
			}
		}
		downloadBytes.Dispose();
	}

	private string GenerateAmazonURL(string path) {
		// The same '+' form goes into both the signed resource and the URL, keeping the two
		// identical.
		path = path.Replace(" ", "+");
		if (!path.StartsWith("/")) {
			path = "/" + path;
		}
	
		// This builds the "/bucket/key" resource. For example, bucket "assets" and path
		// "img/a.png" give "/assets/img/a.png". A bucketName that already starts with "/" gets no
		// second slash.
		string canonicalizedResource = bucketName + path;
		if (!bucketName.StartsWith("/")) {
			canonicalizedResource = "/" + canonicalizedResource;
		}
	
		// Expires is set five minutes after now, in whole seconds since the Unix epoch. For
		// example, a difference of 1000.7 seconds floors to "1000", so the URL stops working five
		// minutes after it is built.
		DateTime epochTime = DateTime.UtcNow.AddMinutes(5d);
		DateTime epochStartTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		TimeSpan epochDiff = epochTime - epochStartTime;
		string expiresEpoch = Math.Floor(epochDiff.TotalSeconds).ToString();
	
		// The fields and their newline separators must stay in this order. S3 rebuilds the same
		// string from the request and rejects a signature that differs.
		string stringToSign = "GET\n" + contentMD5 + "\n" + contentType + "\n" + expiresEpoch + "\n" + canonicalizedAmzHeaders + canonicalizedResource;
		var encoding = new System.Text.UTF8Encoding();
		// The HMAC-SHA1 key is the UTF-8 bytes of the secret key, and a new instance is created
		// for each URL.
		var signatureHMAC = new HMACSHA1(encoding.GetBytes(awsSecretKey));
		var messageBytes = encoding.GetBytes(stringToSign.ToCharArray());
		byte[] hashed = signatureHMAC.ComputeHash(messageBytes);
		string signature =  Convert.ToBase64String(hashed);
		// Base64 output can contain '+', '/' and '=', so it is escaped before being placed in the
		// query string.
		signature = WWW.EscapeURL(signature);
	
		// The Expires value in the query must be the same string that was signed above. Otherwise
		// S3 computes a different signature.
		string s3_url = AMAZON_S3_URL + canonicalizedResource 
					+ "?AWSAccessKeyId=" + awsAccessKeyId + "&Signature=" + signature 
					+ "&Expires=" + expiresEpoch;

		return s3_url;
	}
}
