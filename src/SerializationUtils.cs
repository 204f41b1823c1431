using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Reads typed lists and dictionaries out of MiniJSON data.
/// </summary>
public static class SerializationUtils
{
    /// <summary>
    /// Returns null when the key is missing or holds no list.
    /// </summary>
    public static List<T> DeserializeList<T>(Dictionary<string, object> dict, string key)
    {
        object value;
        if (!dict.TryGetValue(key, out value) || !(value is IList))
        {
            return null;
        }
        List<T> result = new List<T>();
        foreach (object item in (IList)value)
        {
            result.Add(DictUtils.ConvertValue<T>(item));
        }
        return result;
    }

    /// <summary>
    /// Returns null when the key is missing or holds no dictionary.
    /// </summary>
    public static Dictionary<K, V> DeserializeDictionary<K, V>(Dictionary<string, object> dict, string key)
    {
        object value;
        if (!dict.TryGetValue(key, out value) || !(value is IDictionary))
        {
            return null;
        }
        Dictionary<K, V> result = new Dictionary<K, V>();
        foreach (DictionaryEntry entry in (IDictionary)value)
        {
            result[DictUtils.ConvertValue<K>(entry.Key)] = DictUtils.ConvertValue<V>(entry.Value);
        }
        return result;
    }
}
