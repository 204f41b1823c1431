using System;

public static class DateUtils
{
    /// <summary>
    /// Seconds since 1970-01-01 UTC.
    /// </summary>
    public static int UnixTime()
    {
        return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }
}
