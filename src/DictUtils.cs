using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Typed reads from MiniJSON dictionaries, whose numbers come back as long or double.
/// </summary>
public static class DictUtils
{
    /// <summary>
    /// A missing key is logged as an error and gives the type's default.
    /// </summary>
    public static T AssertValueForKey<T>(Dictionary<string, object> dict, string key)
    {
        object value;
        if (!dict.TryGetValue(key, out value))
        {
            Debug.LogError("Missing value for key: " + key);
            return default(T);
        }
        return ConvertValue<T>(value);
    }

    public static T GetValueForKey<T>(Dictionary<string, object> dict, string key, T defaultValue)
    {
        object value;
        if (!dict.TryGetValue(key, out value) || value == null)
        {
            return defaultValue;
        }
        return ConvertValue<T>(value);
    }

    /// <summary>
    /// Copies every entry of source into target, replacing entries with the same key.
    /// </summary>
    public static void AddEntriesFromDictionary(Dictionary<string, object> target, Dictionary<string, object> source)
    {
        if (source == null)
        {
            return;
        }
        foreach (KeyValuePair<string, object> entry in source)
        {
            target[entry.Key] = entry.Value;
        }
    }

    internal static T ConvertValue<T>(object value)
    {
        if (value == null)
        {
            return default(T);
        }
        if (value is T)
        {
            return (T)value;
        }
        return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
    }
}
