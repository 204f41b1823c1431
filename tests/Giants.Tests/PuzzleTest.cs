/*
 * Builds the puzzle pieces that tests put on tiles. Each builder takes the component from a named
 * child of the tile, fills its serialized fields by name with Engine.SetField, and gives it visual
 * prefabs and animation clips where it needs them. It returns the component so a test can wire
 * pieces together, such as the powerables a switch or lever drives. PuzzleTests calls these from
 * the setup callback it passes to PlayAlone.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builders for the puzzle pieces that test levels put on their tiles.
/// </summary>
public abstract class PuzzleTest : LevelTest
{
    /// <summary>
    /// Every builder gets its component through this helper, from the tile child named name.
    /// </summary>
    protected static T On<T>(TileRoot tile, string name) where T : Component
    {
        return Art.Child<T>(tile.gameObject, name);
    }

    protected static SwitchTileObject Switch(TileRoot tile, params AbstractPowerable[] powered)
    {
        SwitchTileObject button = On<SwitchTileObject>(tile, "Switch");
        // The params array is copied into a new list, so a switch built with no powerables drives
        // nothing; switch groups read such switches themselves.
        Engine.SetField(button, "powerableObjects", new List<AbstractPowerable>(powered));
        return button;
    }

    protected static LeverSwitch Lever(TileRoot tile, MoveDirection attach, params AbstractPowerable[] powered)
    {
        LeverSwitch lever = On<LeverSwitch>(tile, "Lever");
        Engine.SetField(lever, "tileSetUI", Prefab(lever.gameObject, "LeverVisual"));
        // attachDirection takes a MoveDirection; the lever test attaches its lever South on the
        // start tile.
        Engine.SetField(lever, "attachDirection", attach);
        Engine.SetField(lever, "powerableObjects", new List<AbstractPowerable>(powered));
        return lever;
    }

    /// <summary>
    /// A tile that appears when powered; hidden, it holds its tile.
    /// </summary>
    protected static UnlockableTileRoot Appearing(TileRoot tile)
    {
        UnlockableTileRoot appearing = On<UnlockableTileRoot>(tile, "Appearing");
        Engine.SetField(appearing, "tileSprite", Art.Child<SpriteRenderer>(appearing.gameObject, "Sprite"));
        // 0.2 s is shorter than the waits tests run after powering, such as 1.5 s in the
        // power-group test.
        Engine.SetField(appearing, "animationDuration", 0.2f);
        return appearing;
    }

    protected static SpikeTileObject Spikes(TileRoot tile, PowerState state)
    {
        SpikeTileObject spikes = On<SpikeTileObject>(tile, "Spikes");
        Engine.SetField(spikes, "spikeTilePrefab", Prefab(spikes.gameObject, "SpikeVisual", Clips("Activate", "SpikesActivated")));
        // Tests pass On for spikes that block their tile from the start and Off for spikes a
        // switch raises later.
        Engine.SetField(spikes, "powerState", state);
        return spikes;
    }

    protected static HoleTileObject Hole(TileRoot tile)
    {
        HoleTileObject hole = On<HoleTileObject>(tile, "Hole");
        Engine.SetField(hole, "holeTilePrefab", Prefab(hole.gameObject, "HoleVisual"));
        // The Bottom child's transform is stored in holeBottom.
        Engine.SetField(hole, "holeBottom", Art.Child(hole.gameObject, "Bottom").transform);
        return hole;
    }

    protected static WarpTileObject Warp(TileRoot tile)
    {
        WarpTileObject warp = On<WarpTileObject>(tile, "Warp");
        // The warp visual carries one clip and trigger for leaving and one for arriving.
        Engine.SetField(warp, "warpTileViewPrefab", Prefab(warp.gameObject, "WarpVisual", Clips("WarpOut", "TriggerWarpableOut", "WarpIn", "TriggerWarpableIn")));
        return warp;
    }

    /// <summary>
    /// A spawner of the prefab on the tile, with a tile set holding the blocks' and walls'
    /// visuals.
    /// </summary>
    protected static GiantsSpawnableSpawner Spawner(TileRoot tile, SpawnableObject prefab, MoveDirection facing)
    {
        GiantsSpawnableSpawner spawner = On<GiantsSpawnableSpawner>(tile, "Spawner");
        Engine.SetField(spawner, "spawnableObjectPrefab", prefab);
        Engine.SetField(spawner, "spawnFacingDirection", facing);
        // Every spawner gets the same kind of tile set, so a spawned block or breakable wall finds
        // its visual there.
        Engine.SetField(spawner, "spawnUsingTileSet", BlockTileSet());
        return spawner;
    }

    protected static TileSet BlockTileSet()
    {
        // Built in code at test time, not loaded as an asset, holding one pushable-block visual
        // and one breakable-wall visual.
        TileSet tileSet = ScriptableObject.CreateInstance<TileSet>();
        tileSet.pushableBlocks = new List<TileSetPrefab> { Engine.BuildPrefab(() => Prefab(new GameObject("Blocks"), "Block")) };
        BreakableBlockTileSetPrefab breakable = Engine.BuildPrefab(() =>
        {
            BreakableBlockTileSetPrefab visual = new GameObject("BreakableBlock").AddComponent<BreakableBlockTileSetPrefab>();
            Engine.SetField(visual, "prefabAnimationController", Art.Mecanim(visual.gameObject, Clips("Cube_Break", "BreakAnimOver")));
            Engine.SetField(visual, "prefabEventListener", visual.gameObject.AddComponent<EventSystemListener>());
            // Half a tile square in x and y, which gives Tap a collider to hit on the wall.
            visual.gameObject.AddComponent<BoxCollider>().size = new Vector3(TILE / 2f, TILE / 2f, 1f);
            foreach (string glyph in new[] { "northGlyph", "eastGlyph", "southGlyph", "westGlyph" })
            {
                // The four direction glyph sprites are set by field name; the breakable-wall test
                // spawns its wall facing West.
                Engine.SetField(visual, glyph, Art.Child<SpriteRenderer>(visual.gameObject, glyph));
            }
            return visual;
        });
        tileSet.breakableWallPrefabs = new List<BreakableBlockTileSetPrefab> { breakable };
        return tileSet;
    }

    protected static PushableTileObject Block()
    {
        return Engine.BuildPrefab(() =>
        {
            PushableTileObject block = new GameObject("Pushable").AddComponent<PushableTileObject>();
            // The falling component with a 0.2 s fall lets a pushed block drop into a hole within
            // the hole test's 1 s wait.
            HoleFallingObject falling = block.gameObject.AddComponent<HoleFallingObject>();
            Engine.SetField(falling, "fallTime", 0.2f);
            Art.Child<RendererSorter>(block.gameObject, "Sorter");
            return block;
        });
    }

    protected static BreakableWall BreakableWall()
    {
        return Engine.BuildPrefab(() => new GameObject("BreakableWall").AddComponent<BreakableWall>());
    }
}
