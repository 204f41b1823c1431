/*
 * Clones prefabs with Object.Instantiate. The overloads that take them then set the clone's local
 * position and scale.
 */
using UnityEngine;

/// <summary>
/// Instantiates prefabs under a parent, keeping the prefab's local placement unless one is given.
/// </summary>
public static class UnitySceneUtility
{
    public static T InstantiatePrefab<T>(T prefab) where T : Object
    {
        return Object.Instantiate(prefab);
    }

    public static T InstantiatePrefab<T>(T prefab, Transform parent) where T : Object
    {
        // Passing false for worldPositionStays keeps the prefab's local position, rotation and
        // scale relative to the new parent.
        return Object.Instantiate(prefab, parent, false);
    }

    public static T InstantiatePrefab<T>(T prefab, Transform parent, Vector3 localPosition) where T : Object
    {
        T instance = InstantiatePrefab(prefab, parent);
        TransformOf(instance).localPosition = localPosition;
        return instance;
    }

    public static T InstantiatePrefab<T>(T prefab, Transform parent, Vector3 localPosition, Vector3 localScale) where T : Object
    {
        T instance = InstantiatePrefab(prefab, parent, localPosition);
        TransformOf(instance).localScale = localScale;
        return instance;
    }

    private static Transform TransformOf(Object instance)
    {
        // Works for a GameObject or a Component. For any other Object type the as-casts give null
        // and NullReferenceException is thrown.
        return instance is GameObject ? (instance as GameObject).transform : (instance as Component).transform;
    }
}
