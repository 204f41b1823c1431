/*
 * Asset that groups decoration prefabs into four size buckets and returns a random prefab from the
 * bucket that matches a requested DecorationSize. It keeps no state beyond the serialized arrays.
 */
using System;
using UnityEngine;

public class DecorationAtlas : ScriptableObject
{
    /* SERIALIZED */
    [SerializeField]
    private GameObject[] smallDecorationPrefabs;
    [SerializeField]
    private GameObject[] mediumDecorationPrefabs;
    [SerializeField]
    private GameObject[] largeDecorationPrefabs;
    [SerializeField]
    private GameObject[] groundDecorationsPrefabs;
    /* END SERIALIZED */

    /* PUBLIC - METHODS */
    public GameObject GetPrefabForSize(DecorationSize requestedSize)
    {
        // Stays null for any size value that has no case below, as well as for an empty bucket.
        GameObject retVal = null;
        switch (requestedSize)
        {
            case DecorationSize.Small:
            {
                retVal = GetRandomGameObjectFromList(smallDecorationPrefabs);
                break;
            }
            case DecorationSize.Medium:
            {
                retVal = GetRandomGameObjectFromList(mediumDecorationPrefabs);
                break;
            }
            case DecorationSize.Large:
            {
                retVal = GetRandomGameObjectFromList(largeDecorationPrefabs);
                break;
            }
            case DecorationSize.Ground:
            {
                retVal = GetRandomGameObjectFromList(groundDecorationsPrefabs);
                break;
            }
        }
        return retVal;
    }
    /* END PUBLIC - METHODS */

    /* HELPERS */
    private GameObject GetRandomGameObjectFromList(GameObject[] array)
    {
        if(array.Length > 0)
            return array[UnityEngine.Random.Range(0, array.Length)];
        return null;
    }
    /* END HELPERS */
}
