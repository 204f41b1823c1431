/*
 * Applies a tile set by giving the tile sprite a random sprite from the set's path tiles.
 */
using UnityEngine;

public class GiantsTileUIController : MonoBehaviour, ITileSetModifiable
{
    [SerializeField] private SpriteRenderer tileSprite;
    [SerializeField] private SpriteRenderer highlightSprite;

    public void ApplyTileSet(TileSet tileSetToApply)
    {
        tileSprite.sprite = tileSetToApply.pathTiles.RandomElement();
    }
}
