using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;
using Xunit;

public class AssetBundleTests : GameTest, IClassFixture<S3Server>
{
    private readonly S3Server s3;

    public AssetBundleTests(S3Server s3)
    {
        this.s3 = s3;
        WWW.Redirect("https://s3.amazonaws.com", s3.Url);
    }

    /// <summary>
    /// secret replaces the right key so that a test can sign with a wrong one.
    /// </summary>
    private static AmazonS3ResourceLoader Loader(string secret = S3Server.SECRET_KEY)
    {
        AmazonS3ResourceLoader loader = new GameObject("Loader").AddComponent<AmazonS3ResourceLoader>();
        loader.bucketName = S3Server.BUCKET;
        loader.awsAccessKeyId = S3Server.ACCESS_KEY;
        loader.awsSecretKey = secret;
        return loader;
    }

    /// <summary>
    /// The header of a PNG image of the given size.
    /// </summary>
    private static byte[] Png(int width, int height)
    {
        // Only the low byte of each size is written, so the byte casts wrap any size above 255;
        // the rest of the 33 bytes stays zero.
        byte[] png = new byte[33];
        new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' }.CopyTo(png, 0);
        png[19] = (byte)width;
        png[23] = (byte)height;
        return png;
    }

    private static byte[] Bundle(Dictionary<string, byte[]> assets)
    {
        using (MemoryStream memory = new MemoryStream())
        {
            // leaveOpen is true so the stream outlives the archive; the archive has to be disposed
            // before ToArray, because disposing writes the zip's directory.
            using (ZipArchive zip = new ZipArchive(memory, ZipArchiveMode.Create, true))
            {
                foreach (KeyValuePair<string, byte[]> asset in assets)
                {
                    using (Stream entry = zip.CreateEntry(asset.Key).Open())
                    {
                        entry.Write(asset.Value, 0, asset.Value.Length);
                    }
                }
            }
            return memory.ToArray();
        }
    }

    /// <summary>
    /// Runs frames in real time, as downloads take it, until the callback comes.
    /// </summary>
    private static T Await<T>(Action<Action<T>> start)
    {
        bool done = false;
        T result = default(T);
        // The callback stores the answer and raises the flag; it may run during start itself or on
        // a later frame.
        start(value => { result = value; done = true; });
        RunUntil(() => done);
        return result;
    }

    private static void RunUntil(Func<bool> condition)
    {
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        // Gives up after ten seconds of real time, after which the assert below fails unless the
        // condition has come true.
        while (!condition() && clock.Elapsed.TotalSeconds < 10)
        {
            // Each pass runs a 0.02-second frame and sleeps 5 ms, leaving the download threads
            // time to finish.
            Engine.Frame(0.02f);
            System.Threading.Thread.Sleep(5);
        }
        Assert.True(condition());
    }

    [Fact]
    public void TextBytesAndTexturesComeThroughSignedLinksAndAWrongKeyIsRefused()
    {
        s3.Put("notes/hello.txt", Encoding.UTF8.GetBytes("hello"));
        s3.Put("logo.png", Png(8, 4));
        AmazonS3ResourceLoader loader = Loader();

        string text = Await<string>(done => loader.LoadText("notes/hello.txt", (item, error) => done(item), null));
        // The leading slash still finds logo.png, and all 33 bytes come back.
        byte[] bytes = Await<byte[]>(done => loader.LoadBytes("/logo.png", (item, error) => done(item), null));
        Texture2D texture = Await<Texture2D>(done => loader.LoadTexture2D("logo.png", (item, error) => done(item), null));
        // A loader with the wrong secret gets an error instead of an item: a DownloadException
        // that names the 403 status.
        Exception refused = Await<Exception>(done => Loader("wrong").LoadText("logo.png", (item, error) => done(error), null));

        Assert.Equal("hello", text);
        Assert.Equal(33, bytes.Length);
        Assert.Equal(8, texture.width);
        Assert.IsType<DownloadException>(refused);
        Assert.Contains("403", refused.Message);
    }

    [Fact]
    public void ANewerResourceIsOneModifiedAfterTheGivenTime()
    {
        using (S3Server listing = new S3Server(true))
        {
            // This redirect lasts only until the next test's constructor points the URL back at
            // the shared server.
            WWW.Redirect("https://s3.amazonaws.com", listing.Url);
            listing.Put("level.txt", Encoding.UTF8.GetBytes("v2"));
            AssertNewerResource();
        }
    }

    private void AssertNewerResource()
    {
        AmazonS3ResourceLoader loader = Loader();

        // level.txt was put just now, so it counts as newer than an hour ago but not than an hour
        // ahead; a missing file answers false.
        bool newer = Await<bool>(done => loader.HasNewerResource("level.txt", DateTime.Now.AddHours(-1), answer => done(answer)));
        bool older = Await<bool>(done => loader.HasNewerResource("level.txt", DateTime.Now.AddHours(1), answer => done(answer)));
        bool missing = Await<bool>(done => loader.HasNewerResource("nothing.txt", DateTime.Now.AddHours(-1), answer => done(answer)));

        Assert.True(newer);
        Assert.False(older);
        Assert.False(missing);
    }

    /// <summary>
    /// Fills the controller's fields itself and builds an AssetBundleManager on this object, so a
    /// test can start bundles without the game's own setup.
    /// </summary>
    private class LocalBundles : AbstractLocalAssetBundleController
    {
        public bool loaded;

        public void SetUp(AbstractResourceLoader loader, string version)
        {
            resourceLoader = loader;
            assetBundleVersion = version;
        }

        public AssetBundleManager Manager
        {
            get { return (AssetBundleManager)bundleManager; }
        }

        public override void Initialize()
        {
            AssetBundleManager manager = new AssetBundleManager(assetBundleVersion, resourceLoader, GetLocalVariantForAssetBundleType);
            manager.SetMonoHook(this);
            bundleManager = manager;
            // loaded becomes true once the icons bundle has loaded, which is what StartBundles
            // waits for.
            RegisterForAssetBundleLoadEvent("icons", () => loaded = true);
            bundleManager.LoadManifestData(null, ManifestDataDownloaded);
        }

        public override string GetLocalVariantForAssetBundleType(string assetBundleType)
        {
            // The default variant type gets the default name, and every other type, such as
            // resolution, gets x2, the variant the test uploads.
            return assetBundleType == AssetBundleConstants.DEFAULT_VARIANT_TYPE ? AssetBundleConstants.DEFAULT_VARIANT_NAME : "x2";
        }
    }

    private LocalBundles StartBundles()
    {
        LocalBundles bundles = new GameObject("Bundles").AddComponent<LocalBundles>();
        // Version 3 matches the AssetBundles/3 folder that the test uploads to.
        bundles.SetUp(Loader(), "3");
        bundles.Initialize();
        RunUntil(() => bundles.loaded);
        return bundles;
    }

    [Fact]
    public void TheManifestListsTheBundlesWhoseVariantIsCachedAndServesItsAssetsByName()
    {
        Dictionary<string, object> icons = new AssetBundleInfo("icons").Serialize();
        icons["variantType"] = "resolution";
        icons["variants"] = new List<object>
        {
            new Dictionary<string, object> { { "Header", "x2" }, { "Files", new List<object> { new Dictionary<string, object> { { "name", "logo" }, { "path", "logo.png" } }, new Dictionary<string, object> { { "name", "credits" }, { "path", "credits.txt" } } } } },
        };
        // Each entry of bundles is itself a JSON string, so the icons info is serialized twice.
        string manifest = MiniJSON.Json.Serialize(new Dictionary<string, object> { { "bundles", new List<object> { MiniJSON.Json.Serialize(icons) } } });
        s3.Put("AssetBundles/3/asset_bundle_manifest.txt", Encoding.UTF8.GetBytes(manifest));
        // The file name joins the bundle name and its x2 variant, under the Android folder.
        s3.Put("AssetBundles/3/Android/icons_x2.assetbundle", Bundle(new Dictionary<string, byte[]>
        {
            { "logo.png", Png(16, 16) },
            { "credits.txt", Encoding.UTF8.GetBytes("Made with care") },
        }));

        LocalBundles first = StartBundles();
        List<string> names = first.Manager.GetBundleNames();
        string credits = first.GetResourceByName<TextAsset>("credits").text;
        Texture2D logo = Await<Texture2D>(done => first.Manager.LoadImage("logo", texture => done(texture)));
        // A manifest that arrives later unloads the loaded bundle; one that does not parse is an
        // error and leaves the manifest read from disk.
        AssetBundle loadedIcons = Engine.GetField<Dictionary<string, AssetBundleInfo>>(first.Manager, "assetBundles")["icons"].assetBundle;
        s3.Put("AssetBundles/3/asset_bundle_manifest.txt", Encoding.UTF8.GetBytes("not a manifest"));
        Exception refreshError = Await<Exception>(done => first.Manager.LoadManifestData(null, error => done(error)));
        // With both files gone from the server, the second run can only get the manifest and the
        // bundle from files written under the data path.
        s3.Delete("AssetBundles/3/Android/icons_x2.assetbundle");
        s3.Delete("AssetBundles/3/asset_bundle_manifest.txt");

        // Reset starts a new run, and the downloaded files outlast it, as the second start shows.
        Engine.Reset();
        LocalBundles second = StartBundles();

        Assert.Equal(new List<string> { "icons" }, names);
        Assert.Equal("Made with care", credits);
        Assert.Equal(16, logo.width);
        // Unloading empties the bundle, so the old object no longer finds credits.
        Assert.Null(loadedIcons.LoadAsset("credits"));
        Assert.NotNull(refreshError);
        Assert.Equal(names, first.Manager.GetBundleNames());
        // An info that has no variants lists no files for x2.
        Assert.Empty(new AssetBundleInfo("fonts").GetFilesForVariant("x2"));
        Assert.True(second.Manager.IsBundleDownloaded("icons"));
        Assert.Equal("Made with care", second.GetResourceByName<TextAsset>("credits").text);
        Assert.Contains("There was an error downloading the manifest data", Log);
    }
}
