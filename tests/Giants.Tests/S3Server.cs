using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// The real s3rver (stubs/s3, installed with npm ci) on 127.0.0.1 with a temporary folder and one
/// bucket; it checks each signature with its own test credentials. s3rver signs a bucket's root
/// as "/bucket" where S3's documentation, and the game's loader, sign "/bucket/", so a listing
/// needs a server started to let well-formed signatures through.
/// </summary>
public sealed class S3Server : IDisposable
{
    public const string BUCKET = "assets";
    public const string ACCESS_KEY = "S3RVER";
    public const string SECRET_KEY = "S3RVER";

    private readonly Process server;
    private readonly string folder = Path.Combine(Path.GetTempPath(), "giants-s3", Guid.NewGuid().ToString("N"));
    private readonly HttpClient client = new HttpClient();

    public S3Server() : this(false)
    {
    }

    internal S3Server(bool allowMismatchedSignatures)
    {
        string root = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(root, "stubs", "s3")))
        {
            root = Path.GetDirectoryName(root);
        }
        string s3rver = Path.Combine(root, "stubs", "s3", "node_modules", "s3rver", "bin", "s3rver.js");
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Directory.CreateDirectory(folder);
        ProcessStartInfo start = new ProcessStartInfo("node", "\"" + s3rver + "\" -d \"" + folder + "\" -a 127.0.0.1 -p " + Port + " -s --configure-bucket " + BUCKET + (allowMismatchedSignatures ? " --allow-mismatched-signatures" : ""));
        start.UseShellExecute = false;
        server = Process.Start(start);
        for (int i = 0; i < 100 && !Answers(); i++)
        {
            Thread.Sleep(100);
        }
    }

    public int Port { get; private set; }

    public string Url
    {
        get { return "http://127.0.0.1:" + Port; }
    }

    /// <summary>
    /// Stores an object; s3rver takes unsigned writes.
    /// </summary>
    public void Put(string key, byte[] content)
    {
        client.PutAsync(Url + "/" + BUCKET + "/" + key, new ByteArrayContent(content)).Result.EnsureSuccessStatusCode();
    }

    public void Delete(string key)
    {
        client.DeleteAsync(Url + "/" + BUCKET + "/" + key).Result.EnsureSuccessStatusCode();
    }

    private bool Answers()
    {
        try
        {
            using (TcpClient tcp = new TcpClient("127.0.0.1", Port))
            {
                return true;
            }
        }
        catch (SocketException)
        {
            return false;
        }
    }

    public void Dispose()
    {
        server.Kill(true);
        server.WaitForExit();
        Directory.Delete(folder, true);
    }
}
