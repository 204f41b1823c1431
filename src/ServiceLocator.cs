using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Holds one running instance of each service, found by its concrete type.
/// </summary>
public static class ServiceLocator
{
    private static Dictionary<Type, MonoBehaviour> services = new Dictionary<Type, MonoBehaviour>();

    /// <summary>
    /// Instantiates the prefab and registers the instance; a later binding of the same type
    /// replaces it.
    /// </summary>
    public static void BindPrefab(MonoBehaviour prefab)
    {
        MonoBehaviour service = UnitySceneUtility.InstantiatePrefab(prefab);
        services[service.GetType()] = service;
    }

    /// <summary>
    /// Returns null when no live instance is bound.
    /// </summary>
    public static T Get<T>()
    {
        MonoBehaviour service;
        if (services.TryGetValue(typeof(T), out service) && service != null)
        {
            return (T)(object)service;
        }
        return default(T);
    }

    public static bool Has<T>()
    {
        MonoBehaviour service;
        return services.TryGetValue(typeof(T), out service) && service != null;
    }
}
