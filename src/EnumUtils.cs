using System;

public static class EnumUtils
{
    /// <summary>
    /// The number of values the enum declares.
    /// </summary>
    public static int GetLength<T>()
    {
        return Enum.GetValues(typeof(T)).Length;
    }
}
