using UnityEngine;
using System;

public class GrassTile : MonoBehaviour, ITileSetModifiable
{
    /* SERIALIZED */
    [SerializeField]
    private SpriteRenderer grassSprite;
    /* END SERIALIZED */

    /* MONOBEHAVIOUR METHODS */
    private void Awake() { }
    /* END MONOBEHAVIOUR METHODS */

    /* PUBLIC - METHODS */
    public void ApplyTileSet(TileSet tileSet)
    {
        var grassSprites = tileSet.GrassSprites;
        // An empty grass list throws here, since Range(0,0) returns 0.
        this.grassSprite.sprite = grassSprites[UnityEngine.Random.Range(0, grassSprites.Count)];
    }
    /* END PUBLIC - METHODS */
}
