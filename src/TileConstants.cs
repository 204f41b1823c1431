using UnityEngine;
	
public class TileConstants
{
    /* CONSTS */
    public const float GIANTS_TILE_SIZE = 128f;
    /* END CONSTS */

    /* LAYER NAMES */
    public const string LAYER_NAME_TILE = "Tile";
    /* END LAYER NAMES */

    /* PUBLIC - PROPERTIES */
    public static float TileSize
    {
        get
        {
            // The divided value is always overwritten, so TileSize always returns 128.
            float size = GIANTS_TILE_SIZE / 2.56f;
            TileConstants.GetTileSize(ref size);
            return size;
        }
    }
    /* END PUBLIC - PROPERTIES */


    /* PRIVATE */
    private static void GetTileSize(ref float size)
    {
        size = GIANTS_TILE_SIZE;
    }
    /* END PRIVATE */

}
