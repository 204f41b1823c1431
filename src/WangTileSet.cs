using UnityEngine;
using System;

/// <summary>
/// A set of edge-coloured tiles; neighbours must share the colour on their touching edges.
/// </summary>
public class WangTileSet : ScriptableObject
{
    [SerializeField] private WangTile[] tiles;

    public Vector2 TileSize
    {
        get
        {
            // Size comes from the first tile's texture; all tiles are expected to share it.
            if (tiles != null && tiles.Length > 0 && tiles[0] != null && tiles[0].WangTexture != null)
            {
                return new Vector2(tiles[0].WangTexture.width, tiles[0].WangTexture.height);
            }
            else
            {
                DebugUtils.LogError(string.Format("Wang Tile set {0} not set up correctly", name), 1);
                // (-1, -1) signals a broken set; callers using it as a divisor get meaningless
                // sizes.
                return new Vector2(-1, -1);
            }
        }
    }

    // NOTE: Returns a random texture that makes the next tile a valid tile in a wang tileset.
    // When the North tile is null, that means we're on the edge and only the west edge should be used.
    // When the West tile is set to null, that means we're on the edge and only the North edge should be used.
    // The "north" tile is the one at y-1, which lies below in bottom-up texture coordinates, so its
    // north edge touches this tile's south edge.
    private WangTile FindValidTile(WangTile northTile, WangTile westTile)
    {
        // Both neighbours null only happens at [0,0], which is handled before this is called.
        WangTile[] validTiles = Array.FindAll(tiles, tile =>
        {
            if (northTile == null)
            {
                return tile.WestColour == westTile.EastColour;
            }
            else if (westTile == null)
            {
                return tile.SouthColour == northTile.NorthColour;
            }
            else
            {
                return tile.SouthColour == northTile.NorthColour && tile.WestColour == westTile.EastColour;
            }
        });

        // A set with no tile for these colours gets any tile, with an edge that does not match.
        if (validTiles.Length == 0)
        {
            validTiles = tiles;
        }
        return validTiles[UnityEngine.Random.Range(0, validTiles.Length)];
    }

    public Texture2D MakeTiledTexture(int tileWidth, int tileHeight)
    {
        // Arguments are tile counts, not pixels: 16 by 8 tiles of 256 px gives a 4096 by 2048
        // texture.
        Texture2D texture = new Texture2D(tileWidth * (int) TileSize.x, tileHeight * (int) TileSize.y);
        texture.wrapMode = TextureWrapMode.Repeat;
        return TileTexture(texture);
    }

    public Texture2D TileTexture(Texture2D textureToTile)
    {
        // Integer division, so leftover pixels at the right or top stay unfilled.
        var tileWidth = textureToTile.width / (int)TileSize.x;
        var tileHeight = textureToTile.height / (int)TileSize.y;

        WangTile[,] wangTileMatrix = new WangTile[tileWidth, tileHeight];

        // Columns are filled left to right and each column bottom-up, so west and "north"
        // neighbours at lower indices already exist.
        for (int xTileIndex = 0; xTileIndex < tileWidth; xTileIndex++)
        {
            for (int yTileIndex = 0; yTileIndex < tileHeight; yTileIndex++)
            {
                if (xTileIndex == 0 && yTileIndex == 0)
                {
                    // The first tile is unconstrained.
                    wangTileMatrix[0, 0] = tiles[UnityEngine.Random.Range(0, tiles.Length)];
                }
                else
                {
                    WangTile previousNorthTile = yTileIndex - 1 < 0 ? null : wangTileMatrix[xTileIndex, yTileIndex - 1];
                    WangTile previousWestTile = xTileIndex - 1 < 0 ? null : wangTileMatrix[xTileIndex - 1, yTileIndex];

                    wangTileMatrix[xTileIndex, yTileIndex] = FindValidTile(previousNorthTile, previousWestTile);

                }

                var pixelColours = wangTileMatrix[xTileIndex, yTileIndex].WangTexture.GetPixels();

                textureToTile.SetPixels(
                    xTileIndex * wangTileMatrix[xTileIndex, yTileIndex].WangTexture.width, 
                    yTileIndex * wangTileMatrix[xTileIndex, yTileIndex].WangTexture.height, 
                    wangTileMatrix[xTileIndex, yTileIndex].WangTexture.width,
                    wangTileMatrix[xTileIndex, yTileIndex].WangTexture.height,
                    pixelColours);

            }
        }

        // Apply uploads the pixel changes to the GPU; without it the texture shows nothing.
        textureToTile.Apply();
        return textureToTile;
    }
}
