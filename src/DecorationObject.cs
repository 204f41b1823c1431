/*
 * Places one decoration prefab as a child of this object, chosen by size from a TileSet, and
 * replaces any earlier child. Awake does this once from the serialized tile set when randomizing
 * is enabled.
 */
using UnityEngine;
using System;

public class DecorationObject : MonoBehaviour, ITileSetModifiable
{
    /* SERIALIZED */
    [SerializeField]
    private DecorationSize decoSize;
    [SerializeField]
    private bool shouldRandomize;

    [SerializeField, Header("----- Tileset Objects -----")]
    private TileSet tileSet;
    [SerializeField]
    private GameObject decorationChildObject;
    /* END SERIALIZED */

    
    /* MONOBEHAVIOUR METHODS */
    private void Awake()
    {
        if (this.shouldRandomize)
        {
            this.ApplyTileSet(this.tileSet);
        }
        // The serialized tile set is dropped after Awake. Later ApplyTileSet calls store their own
        // tile set.
        this.tileSet = null;
    }
    /* END MONOBEHAVIOUR METHODS */
    
    /* PUBLIC - METHODS */
    public void ApplyTileSet(TileSet tileSet)
    {
        this.tileSet = tileSet;
        if (decorationChildObject != null)
        {
            // The old child is destroyed immediately rather than at the end of the frame, so it is
            // gone before the new one is created.
            DestroyImmediate(decorationChildObject);
        }

        GameObject prefabToUse = this.tileSet.GetDecorationPrefabForSize(decoSize);
        if (prefabToUse != null)
        {
            decorationChildObject = UnitySceneUtility.InstantiatePrefab(this.tileSet.GetDecorationPrefabForSize(decoSize), this.transform);
            this.decorationChildObject.transform.Rotate(GiantsConstants.ISOMORPHIC_OBJECT_ROTATION);
        }
        else
        {
            DebugUtils.Log(String.Format("Tileset {0} does not contain a decoration of size {1}.", this.tileSet.name, this.decoSize.ToString()), DebugMessageType.Warning);
            // Cleared so that a later call does not try to destroy the object removed above.
            decorationChildObject = null;
        }
    }
    /* END PUBLIC - METHODS */
}
