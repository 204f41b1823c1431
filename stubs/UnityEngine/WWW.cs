// Stand-in for UnityEngine.WWW, AssetBundle and the download cache: real HTTP through HttpClient.
// WWW.Redirect points a base URL (the S3 one the game names) at a server on this machine. The
// download cache keeps bundles by URL and version under Engine.DataPath. An asset bundle is a zip
// of named text or image assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
    public class WWW : IDisposable, IYieldWait
    {
        private static readonly HttpClient client = new HttpClient();
        private static readonly Dictionary<string, string> redirects = new Dictionary<string, string>();
        private readonly Task<KeyValuePair<string, byte[]>> request;

        public WWW(string url)
        {
            request = Fetch(Redirected(url));
        }

        private WWW(Task<KeyValuePair<string, byte[]>> request)
        {
            this.request = request;
        }

        /// <summary>
        /// Requests whose URL starts with baseUrl go to replacement instead.
        /// </summary>
        public static void Redirect(string baseUrl, string replacement)
        {
            redirects[baseUrl] = replacement;
        }

        /// <summary>
        /// Serves a bundle from the download cache (files under Engine.DataPath) when the same URL,
        /// its query aside, was cached at the same version; downloads and caches it otherwise.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            string cached = CacheFile(url.Split('?')[0], version);
            if (File.Exists(cached))
            {
                return new WWW(Task.FromResult(new KeyValuePair<string, byte[]>(null, File.ReadAllBytes(cached))));
            }
            return new WWW(FetchAndCache(Redirected(url), cached));
        }

        private static string CacheFile(string key, int version)
        {
            byte[] hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(key));
            return Path.Combine(Engine.DataPath, "Cache", Convert.ToHexString(hash) + "." + version);
        }

        private static async Task<KeyValuePair<string, byte[]>> FetchAndCache(string url, string cacheFile)
        {
            KeyValuePair<string, byte[]> result = await Fetch(url).ConfigureAwait(false);
            if (result.Key == null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(cacheFile));
                File.WriteAllBytes(cacheFile, result.Value);
            }
            return result;
        }

        public static string EscapeURL(string s)
        {
            return HttpUtility.UrlEncode(s);
        }

        public static string UnEscapeURL(string s)
        {
            return HttpUtility.UrlDecode(s);
        }

        public bool isDone
        {
            get { return request.IsCompleted; }
        }

        bool IYieldWait.Done
        {
            get { return request.IsCompleted; }
        }

        public float progress
        {
            get { return isDone ? 1f : 0f; }
        }

        public string error
        {
            get { return isDone ? request.Result.Key : null; }
        }

        public byte[] bytes
        {
            get { return isDone && request.Result.Key == null ? request.Result.Value : null; }
        }

        public string text
        {
            get { return bytes == null ? string.Empty : System.Text.Encoding.UTF8.GetString(bytes); }
        }

        public Texture2D texture
        {
            get
            {
                Texture2D loaded = new Texture2D(2, 2);
                return bytes != null && loaded.LoadImage(bytes) ? loaded : null;
            }
        }

        /// <summary>
        /// The downloaded bytes as 16-bit mono samples at 44.1 kHz.
        /// </summary>
        public AudioClip audioClip
        {
            get { return bytes == null ? null : AudioClip.Create("download", bytes.Length / 2, 1, 44100, false); }
        }

        public AssetBundle assetBundle
        {
            get { return bytes == null ? null : AssetBundle.LoadFromMemory(bytes); }
        }

        public void Dispose()
        {
        }

        private static string Redirected(string url)
        {
            foreach (KeyValuePair<string, string> redirect in redirects)
            {
                if (url.StartsWith(redirect.Key))
                {
                    return redirect.Value + url.Substring(redirect.Key.Length);
                }
            }
            return url;
        }

        /// <summary>
        /// The error is the status line for an answer that is not a success.
        /// </summary>
        private static async Task<KeyValuePair<string, byte[]>> Fetch(string url)
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(url).ConfigureAwait(false))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        return new KeyValuePair<string, byte[]>((int)response.StatusCode + " " + response.ReasonPhrase, body);
                    }
                    return new KeyValuePair<string, byte[]>(null, body);
                }
            }
            catch (Exception e)
            {
                return new KeyValuePair<string, byte[]>(e.Message, null);
            }
        }
    }

    public class AssetBundle : Object
    {
        private readonly Dictionary<string, byte[]> assets = new Dictionary<string, byte[]>();

        /// <summary>
        /// Reads a zip whose entries are the bundle's assets; null when the data is no zip.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            try
            {
                AssetBundle bundle = new AssetBundle();
                using (ZipArchive zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
                {
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        using (MemoryStream content = new MemoryStream())
                        {
                            entry.Open().CopyTo(content);
                            bundle.assets[entry.FullName] = content.ToArray();
                        }
                    }
                }
                return bundle;
            }
            catch (InvalidDataException)
            {
                return null;
            }
        }

        public Object LoadAsset(string name)
        {
            return LoadAsset(name, typeof(TextAsset));
        }

        /// <summary>
        /// Finds the entry by its name with or without extension; a Texture2D is read as an image,
        /// anything else as text.
        /// </summary>
        public Object LoadAsset(string name, Type type)
        {
            foreach (KeyValuePair<string, byte[]> asset in assets)
            {
                if (asset.Key != name && Path.GetFileNameWithoutExtension(asset.Key) != name)
                {
                    continue;
                }
                if (type == typeof(Texture2D))
                {
                    Texture2D texture = new Texture2D(2, 2);
                    texture.name = name;
                    return texture.LoadImage(asset.Value) ? texture : null;
                }
                TextAsset text = new TextAsset(System.Text.Encoding.UTF8.GetString(asset.Value));
                text.name = name;
                return text;
            }
            return null;
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            AssetBundleRequest request = new AssetBundleRequest();
            request.CompleteNextFrame(LoadAsset(name, type));
            return request;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            assets.Clear();
        }
    }
}
