using System;

/// <summary>
/// A download that failed, handed to the loader's completion callback.
/// </summary>
public class DownloadException : Exception
{
    public DownloadException(string message) : base(message)
    {
    }
}
