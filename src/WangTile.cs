/*
 * Asset for one Wang tile: a texture plus a colour for each of its four edges. Tiles fit side by
 * side where their touching edges share a colour, which WangTileSet uses when it picks neighbours.
 */
using UnityEngine;

public class WangTile : ScriptableObject
{
    public enum WangTileEdge
    {
        Red,
        Blue,
        Green,
        Yellow,
        White,
        Black,
        Grey,
        Salmon
    }

    [SerializeField] private Texture2D wangTexture;

    [SerializeField] private WangTileEdge northColour;
    [SerializeField] private WangTileEdge eastColour;
    [SerializeField] private WangTileEdge southColour;
    [SerializeField] private WangTileEdge westColour;

    public Texture2D WangTexture { get { return wangTexture; } }
    public WangTileEdge NorthColour { get { return northColour; } }
    public WangTileEdge EastColour { get { return eastColour; } }
    public WangTileEdge SouthColour { get { return southColour; } }
    public WangTileEdge WestColour { get { return westColour; } }
}
