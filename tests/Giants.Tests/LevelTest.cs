/*
 * Builds test levels from text layouts and drives them with simulated taps. RegisterLevel
 * registers a scene builder; each time that scene loads, it clears the tile map, makes a
 * LevelViewController with its gesture recognizer, movers parent and orthographic targeting
 * camera, then adds a tile for each non-space character through AddTile, whose switch adds the
 * piece for that character. PlayAlone binds the services a level needs and loads it directly,
 * while PlayFromWorldMap starts the game and reaches the level through the world map. Tap turns a
 * target's world position into a screen point through the targeting camera, so input lands on that
 * tile.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Small test levels as their input: a layout of tiles under a LevelViewController, with the
/// player's prefab and the clip tables the level's flows wait on. Layout rows run from north to
/// south: '.' a tile, 'S' the player's spawn (facing east), 'G' a glow tile, 'C' butterflies,
/// 'E' the powered end tile, 'D' a mountain sprite's dialogue, 'W' a raised wall, 'H' a hill, 'X' an exploding wall, ' ' no tile.
/// </summary>
public abstract class LevelTest : WorldTest
{
    /// <summary>
    /// World units per tile: a tile at (x, y) sits at (x * TILE, y * TILE). The camera's
    /// orthographic size of 4 * TILE is half the view height, so the view is 8 tiles tall.
    /// </summary>
    protected const float TILE = 128f;
    /// <summary>
    /// Keyed "x,y" and refilled on each scene load; Tile() throws for a space or a coordinate
    /// outside the layout.
    /// </summary>
    protected readonly Dictionary<string, TileRoot> tiles = new Dictionary<string, TileRoot>();

    protected LevelViewController Level
    {
        // Whichever level last set the static field; it is null before any level has loaded.
        get { return LevelViewController.levelController; }
    }

    protected PlayerController Player
    {
        get { return Level.Player; }
    }

    protected TileRoot Tile(int x, int y)
    {
        return tiles[x + "," + y];
    }

    protected TileRoot PlayerTile
    {
        get { return Player.GetComponent<MoveableObject>().CurrentTileRoot; }
    }

    /// <summary>
    /// Registers the level under its scene name; extra adds what a test needs to the tiles.
    /// </summary>
    protected void RegisterLevel(string name, string[] layout, Func<MoveableObjectController> playerPrefab = null, Action<LevelViewController> extra = null)
    {
        // The player prefab is built once at registration and shared by every load of the scene.
        MoveableObjectController player = Engine.BuildPrefab(playerPrefab ?? (() => TapPlayer()));
        Engine.RegisterScene(name, () =>
        {
            // Clearing the map means a reload maps coordinates to the new tiles rather than those
            // of the previous load.
            tiles.Clear();
            LevelViewController level = new GameObject(name).AddComponent<LevelViewController>();
            Transform movers = Art.Child(level.gameObject, "Movers").transform;
            Engine.SetField(level, "recognizer", level.gameObject.AddComponent<TouchGestureRecognizer>());
            Engine.SetField(level, "spawnedObjectTransform", movers);
            GameObject camera = Art.Child(level.gameObject, "Camera");
            // Tap finds the camera by this tag.
            camera.tag = "TargetingCamera";
            camera.AddComponent<TargetingCamera>();
            camera.AddComponent<Camera>().orthographicSize = 4 * TILE;
            camera.transform.localPosition = new Vector3(0f, 0f, -10f);
            for (int row = 0; row < layout.Length; row++)
            {
                for (int x = 0; x < layout[row].Length; x++)
                {
                    if (layout[row][x] != ' ')
                    {
                        // Rows are flipped so row 0 is the northmost: in a 3-row layout, row 0
                        // becomes y = 2 and row 2 becomes y = 0.
                        AddTile(level.gameObject, x, layout.Length - 1 - row, layout[row][x], player);
                    }
                }
            }
            if (extra != null)
            {
                // extra runs after every tile exists, so it can call Tile(x, y).
                extra(level);
            }
        });
    }

    /// <summary>
    /// Every tile gets a highlighter and a "x,y" entry; '.' and characters with no case here get
    /// only the bare tile.
    /// </summary>
    private void AddTile(GameObject level, int x, int y, char kind, MoveableObjectController player)
    {
        TileRoot tile = Art.Child<TileRoot>(level, "Tile" + x + "," + y);
        tile.transform.localPosition = new Vector3(x * TILE, y * TILE, 0f);
        TileHighlighter highlighter = tile.gameObject.AddComponent<TileHighlighter>();
        Engine.SetField(highlighter, "highlightSprite", Art.Child<SpriteRenderer>(tile.gameObject, "Highlight"));
        tiles[x + "," + y] = tile;
        switch (kind)
        {
            case 'S':
                PlayerSpawnTileObject spawn = Art.Child<PlayerSpawnTileObject>(tile.gameObject, "PlayerSpawn");
                Engine.SetField(spawn, "spawnPrefab", player);
                Engine.SetField(spawn, "spawnableMovementDirection", MoveDirection.East);
                break;
            case 'G':
                GlowTileObject glow = Art.Child<GlowTileObject>(tile.gameObject, "Glow");
                Engine.SetField(glow, "glowTilePrefab", Prefab(glow.gameObject, "GlowVisual"));
                TweenShaderValue grass = glow.gameObject.AddComponent<TweenShaderValue>();
                grass.enabled = false;
                Engine.SetField(glow, "grassGrowTweener", grass);
                break;
            case 'C':
                CurrencyTileObject butterflies = Art.Child<CurrencyTileObject>(tile.gameObject, "Butterflies");
                Engine.SetField(butterflies, "objectAnimator", Art.Mecanim(Art.Child(butterflies.gameObject, "Animation"), Clips("Pickup", "AnimOver")));
                // Two butterflies with a 100% spawn chance, so the pickup is always there.
                Engine.SetField(butterflies, "currencyAmount", 2);
                Engine.SetField(butterflies, "percentChanceToSpawn", 100);
                break;
            case 'E':
                EndTileObject end = Art.Child<EndTileObject>(tile.gameObject, "End");
                Engine.SetField(end, "endTileOverlayUI", Prefab(end.gameObject, "Overlay"));
                Engine.SetField(end, "giantShard", Prefab(end.gameObject, "Shard", Clips("Shard_Collected", "CollectAnimOver")));
                break;
            case 'D':
                DialogueTileObject mountain = Art.Child<DialogueTileObject>(tile.gameObject, "MountainSprite");
                // A 100% spawn chance makes the mountain sprite always appear.
                Engine.SetField(mountain, "percentChanceToSpawn", 100);
                Engine.SetField(mountain, "textToDisplay", "The mountain sprite hums.");
                break;
            case 'W':
                Art.Child<WallTileObject>(tile.gameObject, "Wall");
                break;
            case 'H':
                Art.Child<HillTileObject>(tile.gameObject, "Hill");
                break;
            case 'X':
                ExplodingWallTileObject wall = Art.Child<ExplodingWallTileObject>(tile.gameObject, "ExplodingWall");
                Engine.SetField(wall, "wallTileSetPrefab", Prefab(wall.gameObject, "WallVisual", Clips("Break", "OnExplodeAnimationOver")));
                break;
        }
    }

    /// <summary>
    /// A tile-set visual with its animation controller and click listener.
    /// </summary>
    protected static TileSetPrefab Prefab(GameObject parent, string name, Dictionary<string, AnimationClip> clips = null)
    {
        // The box collider is half a tile on each side and sits on the visual alongside its click
        // listener.
        TileSetPrefab prefab = Art.Child<TileSetPrefab>(parent, name);
        Engine.SetField(prefab, "prefabAnimationController", Art.Mecanim(prefab.gameObject, clips ?? new Dictionary<string, AnimationClip>()));
        Engine.SetField(prefab, "prefabEventListener", prefab.gameObject.AddComponent<EventSystemListener>());
        prefab.gameObject.AddComponent<BoxCollider>().size = new Vector3(TILE / 2f, TILE / 2f, 1f);
        return prefab;
    }

    /// <summary>
    /// A clip table: each trigger plays a short clip ending with its event.
    /// </summary>
    protected static Dictionary<string, AnimationClip> Clips(params string[] triggerThenEvent)
    {
        Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        // Arguments come in pairs. For example, ("Pickup", "AnimOver") maps the Pickup trigger to
        // a 0.3 s clip that raises AnimOver.
        for (int i = 0; i < triggerThenEvent.Length; i += 2)
        {
            clips[triggerThenEvent[i]] = Art.Clip(0.3f, triggerThenEvent[i + 1]);
        }
        return clips;
    }

    /// <summary>
    /// The player's prefab with the clips of its spawn, exit, overwhelm, stumble, break and
    /// lever animations.
    /// </summary>
    protected static MoveableObjectController TapPlayer()
    {
        return PlayerPrefab<GiantsTapPlayerController>();
    }

    /// <summary>
    /// Both lever clips last 0.4 s and raise LeverMoved at 0.2 s, partway through, before their own
    /// AnimOver event.
    /// </summary>
    protected static MoveableObjectController PlayerPrefab<T>() where T : PlayerController
    {
        GameObject go = new GameObject("Player");
        go.tag = "Player";
        T controller = go.AddComponent<T>();
        Dictionary<string, AnimationClip> clips = Clips("Spawn", "SpawnAnimOver", "Exit", "ExitAnimOver", "Overwhelm", "OverwhelmAnimOver",
            "HoleStumble", "HoleStumbleAnimOver", "BreakBlock", "BreakBlockAnimOver");
        foreach (string lever in new[] { "LeverPull", "LeverPush" })
        {
            AnimationClip clip = Art.Clip(0.4f, lever + "AnimOver");
            clip.AddEvent(new AnimationEvent { time = 0.2f, functionName = "OnAnimationEvent", stringParameter = "LeverMoved" });
            clips[lever] = clip;
        }
        // Reuses the animation component if T already brings one, rather than adding a second.
        GiantsPlayerObjectAnimation animation = go.GetComponent<GiantsPlayerObjectAnimation>() ?? go.AddComponent<GiantsPlayerObjectAnimation>();
        Engine.SetField(animation, "animationController", Art.Mecanim(Art.Child(go, "Sprite"), clips));
        PlayerAppearanceController appearance = go.AddComponent<PlayerAppearanceController>();
        // The hair and face holders are private nested types of PlayerAppearanceController, so
        // they are created through reflection.
        object hair = Nested("Hair");
        foreach (string part in new[] { "frontHair", "frontQuiff", "backHair", "backQuiff" })
        {
            Engine.SetField(hair, part, Art.Child<SpriteRenderer>(go, part));
        }
        object face = Nested("Face");
        Engine.SetField(face, "faceSprite", Art.Child<SpriteRenderer>(go, "Face"));
        Engine.SetField(appearance, "hairSprites", hair);
        Engine.SetField(appearance, "faceSprites", face);
        Engine.SetField(appearance, "outfitChangeParticles", Art.Child<ParticleSystem>(go, "OutfitParticles"));
        Engine.SetField(appearance, "outfitChangeTime", 0.5f);
        Engine.SetField(Art.Child<BRATEVELAtlasSpriteSelector>(go, "Torso"), "spriteName", "Torso");
        return controller;
    }

    private static object Nested(string name)
    {
        // Passing true to CreateInstance allows a non-public constructor.
        return System.Activator.CreateInstance(typeof(PlayerAppearanceController).GetNestedType(name, System.Reflection.BindingFlags.NonPublic), true);
    }

    /// <summary>
    /// Loads the level on its own, as with no navigation manager ("debug mode"), with the
    /// DataManager and the popups bound, and waits for the player's spawn to end.
    /// </summary>
    protected void PlayAlone(string name, string[] layout, Func<MoveableObjectController> playerPrefab = null, Action<LevelViewController> extra = null)
    {
        giants = Services.Giants();
        Bind(Services.DataManager(giants));
        Bind(Services.Plain<PopupManager>("PopupManager"));
        Bind(Services.NarrativeController());
        // Registers the scenes for the given giants alongside the test level.
        Scenes.Register(giants);
        RegisterLevel(name, layout, playerPrefab, extra);
        Application.LoadLevelAdditiveAsync(name);
        Engine.Run(1f);
    }

    /// <summary>
    /// Starts the game and plays the giant's first level from the world map.
    /// </summary>
    protected void PlayFromWorldMap(string[] layout, System.Action<DataManager> beforeStart = null)
    {
        StartGame(data =>
        {
            // Curiosity's first-visit flag is set before the game starts, then the caller's own
            // setup runs.
            data.SetDialogueFlag("Curiosity_first_visit");
            if (beforeStart != null)
            {
                beforeStart(data);
            }
        });
        // The test level is registered under "CuriosityLevel1", the scene this world-map path
        // loads.
        RegisterLevel("CuriosityLevel1", layout);
        Swipe(true);
        Swipe(true);
        TapInterceptor();
        // Waits up to 15 s for the level to load and for the player to gain control.
        Assert.True(Engine.RunUntil(() => Level != null && Level.Player != null && Level.Player.hasControl, 15f));
    }

    protected void TapTile(TileRoot tile)
    {
        Tap(tile.transform);
    }

    protected void Tap(Transform target)
    {
        Camera camera = GameObject.FindGameObjectWithTag("TargetingCamera").GetComponent<Camera>();
        // Taps at the screen point of the target's world position, then runs 0.1 s so the tap is
        // handled.
        Input.Tap(camera.WorldToScreenPoint(target.position));
        Engine.Run(0.1f);
    }

    protected void Walk(TileRoot tile)
    {
        TapTile(tile);
        // Waits up to 10 s for the player to stop moving, then 0.5 s more before the test goes on.
        Engine.RunUntil(() => !Player.GetComponent<MoveableObject>().IsMoving, 10f);
        Engine.Run(0.5f);
    }
}
