using System.Collections.Generic;

public static class ListUtils
{
    /// <summary>
    /// A uniformly random element; an empty list throws.
    /// </summary>
    public static T RandomElement<T>(this List<T> list)
    {
        return list[UnityEngine.Random.Range(0, list.Count)];
    }
}
