/*
 * Holds four child glyph sprites for a breakable block and shows at most one of them, chosen by a
 * move direction. When the component is reset in the editor, it first fills the inherited
 * animation and listener references, then finds each glyph among the child sprite renderers by
 * exact object name. SetGlyphDirection hides every glyph, then enables the one for North, East,
 * South or West; any other direction value leaves all four hidden.
 */
using UnityEngine;
using System;

public class BreakableBlockTileSetPrefab : TileSetPrefab
{
    private const string NORTH_GLYPH = "Glyphs_TopRight";
    private const string EAST_GLYPH = "Glyphs_BottomRight";
    private const string SOUTH_GLYPH = "Glyphs_BottomLeft";
    private const string WEST_GLYPH = "Glyphs_TopLeft";
    [SerializeField] private SpriteRenderer northGlyph = null;
    [SerializeField] private SpriteRenderer eastGlyph = null;
    [SerializeField] private SpriteRenderer southGlyph = null;
    [SerializeField] private SpriteRenderer westGlyph = null;
    public SpriteRenderer NorthGlyph { get { return northGlyph; } }
    public SpriteRenderer EastGlyph { get { return eastGlyph; } }
    public SpriteRenderer SouthGlyph { get { return southGlyph; } }
    public SpriteRenderer WestGlyph { get { return westGlyph; } }
    protected override void Reset()
    {
        base.Reset();
        // Passing true includes inactive children, so glyphs that start disabled in the prefab are
        // still found.
        var renderers = GetComponentsInChildren<SpriteRenderer>(true);
        // Array.Find returns null when no child has exactly this name, so that glyph field stays
        // empty.
        northGlyph = Array.Find(renderers, obj => obj.name.CompareTo(NORTH_GLYPH) == 0);
        eastGlyph = Array.Find(renderers, obj => obj.name.CompareTo(EAST_GLYPH) == 0);
        southGlyph = Array.Find(renderers, obj => obj.name.CompareTo(SOUTH_GLYPH) == 0);
        westGlyph = Array.Find(renderers, obj => obj.name.CompareTo(WEST_GLYPH) == 0);
    }
    public void SetGlyphDirection(MoveDirection direction)
    {
        // All four are switched off first so that a later call with a new direction leaves only
        // the new glyph showing.
        NorthGlyph.enabled = false;
        SouthGlyph.enabled = false;
        EastGlyph.enabled = false;
        westGlyph.enabled = false;
        switch (direction)
        {
            case MoveDirection.North:
                NorthGlyph.enabled = true;
                break;
            case MoveDirection.East:
                EastGlyph.enabled = true;
                break;
            case MoveDirection.South:
                SouthGlyph.enabled = true;
                break;
            case MoveDirection.West:
                westGlyph.enabled = true;
                break;
        }

    }
}
