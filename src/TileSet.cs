/*
 * Asset holding the sprites and prefabs for one visual theme of a level: path and ground sprites,
 * a prefab list for each kind of level object, and a decoration atlas. Components such as the
 * giants tile controller and the warp tile pick random entries from these lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileSet : ScriptableObject
{
    private const string SPRITENAME_DECO = "_{0}";

    [Header("----- Map & Path Tiles -----")]
    public List<Sprite> pathTiles;
    public List<Sprite> groundTiles;

    [Header("----- Level Objects -----")]
    public TileSetPrefab giantShardObject;
    public List<TileSetPrefab> nonPushBlock;
    public List<TileSetPrefab> pushableBlocks;
    public List<TileSetPrefab> endTiles;
    public List<TileSetPrefab> leverPrefabs;
    public List<TileSetPrefab> buttonUIPrefabs;
    public List<BreakableBlockTileSetPrefab> breakableWallPrefabs;
    public List<TileSetPrefab> warpTilePrefabs;
    public List<TileSetPrefab> glowTilePrefabs;
    public List<TileSetPrefab> spikeTilePrefab;
    public List<TileSetPrefab> holeTilePrefab;
    public List<TileSetPrefab> hillTilePrefab;
    public List<MountainSprite> mountainSpritePrefabs;

    [Header("----- Decorations -----")]
    [SerializeField] private DecorationAtlas decorations;

    /// <summary>
    /// PathSprites and GrassSprites return the same list instances as pathTiles and groundTiles,
    /// not copies.
    /// </summary>
    public List<Sprite> PathSprites
    {
        get { return pathTiles; }
    }

    public List<Sprite> GrassSprites
    {
        get { return groundTiles; }
    }

    /// <summary>
    /// Passes the size to the decoration atlas and returns its prefab.
    /// </summary>
    public GameObject GetDecorationPrefabForSize(DecorationSize size)
    {
        return decorations.GetPrefabForSize(size);
    }
}
