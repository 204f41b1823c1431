/*
 * Tests enemy behaviour in small levels: patrolling guards and walls, and player-detecting
 * chargers and stalkers. Each enemy is built by Enemy<T> as a prefab and placed by a spawn tile
 * object, through Patrol for patrollers or Detector for detectors. Tests then watch it through its
 * MoveableObject's OnReachedTileEvent and current tile while the engine runs. Coordinates follow
 * LevelTest: Tile(x, y) with y counted up from the bottom layout row, so in a two-row layout the
 * first string is y = 1.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EnemyTests : PuzzleTest
{
    /// <summary>
    /// An enemy's prefab: it walks in steps (its walk clip raises Move, then Stop) and has attack
    /// and death clips.
    /// </summary>
    private static T Enemy<T>(int visibleTiles = 1, bool steps = true) where T : MoveableStepAnimationController
    {
        GameObject go = new GameObject(typeof(T).Name);
        T enemy = go.AddComponent<T>();
        AnimationClip walk = new AnimationClip { length = 0.4f, loop = true };
        // With steps false, the walk clip raises no Move or Stop events; the detector tests pass
        // false for chargers.
        if (steps)
        {
            walk.AddEvent(new AnimationEvent { time = 0f, functionName = "OnAnimationEvent", stringParameter = "Move" });
            walk.AddEvent(new AnimationEvent { time = 0.3f, functionName = "OnAnimationEvent", stringParameter = "Stop" });
        }
        Dictionary<string, AnimationClip> clips = Clips("Attack", "AttackHit", "Die", "DeathAnimationOver", "Idle", "Idled");
        clips["Walk"] = walk;
        Engine.SetField(enemy, "animationController", Art.Mecanim(Art.Child(go, "Sprite"), clips));
        // A step speed of 60; the guard test expects to see both 60 and 300 as move speeds.
        Engine.SetField(enemy, "stepAnimationMovementSpeed", 60f);
        // visibleTilesLength is set only for enemies that detect the player.
        if (enemy is PlayerDetectingEnemyController)
        {
            Engine.SetField(enemy, "visibleTilesLength", visibleTiles);
        }
        return enemy;
    }

    /// <summary>
    /// Puts a patrol spawn on spawnTile whose prefab is an Enemy&lt;T&gt;, with the patrol points
    /// in the given order and the given behaviour.
    /// </summary>
    private static void Patrol<T>(TileRoot spawnTile, PatrollingObjectController.PatrolBehaviour behaviour, params TileRoot[] points) where T : PatrollingObjectController
    {
        PatrollingSpawnTileObject spawn = On<PatrollingSpawnTileObject>(spawnTile, "PatrolSpawn");
        Engine.SetField(spawn, "spawnPrefab", Engine.BuildPrefab(() => Enemy<T>()));
        Engine.SetField(spawn, "patrolPoints", new List<TileRoot>(points));
        Engine.SetField(spawn, "patrolBehaviour", behaviour);
    }

    /// <summary>
    /// Puts a detector spawn on spawnTile that faces `facing` and builds an Enemy&lt;T&gt; that
    /// sees visibleTiles tiles.
    /// </summary>
    private static void Detector<T>(TileRoot spawnTile, MoveDirection facing, int visibleTiles, bool steps = true) where T : PlayerDetectingEnemyController
    {
        PlayerDetectorSpawnTileObject spawn = On<PlayerDetectorSpawnTileObject>(spawnTile, "DetectorSpawn");
        Engine.SetField(spawn, "spawnPrefab", Engine.BuildPrefab(() => Enemy<T>(visibleTiles, steps)));
        Engine.SetField(spawn, "spawnDirection", facing);
    }

    /// <summary>
    /// Returns null when no enemy of that type exists, for example after it has been killed.
    /// </summary>
    private static TileRoot TileOf<T>() where T : Component
    {
        T enemy = Object.FindObjectOfType<T>();
        return enemy == null ? null : enemy.GetComponent<MoveableObject>().CurrentTileRoot;
    }

    /// <summary>
    /// Subscribes to the first T found and returns every tile it reaches during the run.
    /// </summary>
    private List<TileRoot> Visits<T>(float seconds) where T : Component
    {
        List<TileRoot> visits = new List<TileRoot>();
        Object.FindObjectOfType<T>().GetComponent<MoveableObject>().OnReachedTileEvent += visits.Add;
        Engine.Run(seconds);
        return visits;
    }

    [Fact]
    public void AGuardPingPongsBetweenItsPointsInSteps()
    {
        PlayAlone("Patrol", new[] { "....", "S..." }, null, level =>
            Patrol<PatrollingGuardController>(Tile(1, 1), PatrollingObjectController.PatrolBehaviour.PingPong, Tile(1, 1), Tile(3, 1)));
        MoveableObject guard = Object.FindObjectOfType<PatrollingGuardController>().GetComponent<MoveableObject>();
        HashSet<float> speeds = new HashSet<float>();
        guard.OnMoveableObjectMoved += moved => speeds.Add(guard.moveSpeed);

        // Drops the middle tile (2,1), leaving only the endpoints (1,1) and (3,1); consecutive
        // entries must differ, which shows the guard alternates between them.
        List<TileRoot> points = Visits<PatrollingGuardController>(8f).FindAll(tile => tile != Tile(2, 1));

        Assert.True(points.Count >= 4);
        for (int i = 1; i < points.Count; i++)
        {
            Assert.NotEqual(points[i - 1], points[i]);
        }
        // The guard moves at two speeds, 300 and 60, each seen on some move.
        Assert.Equal(new HashSet<float> { 300f, 60f }, speeds);
    }

    [Fact]
    public void AGuardAtTheLastPointOfAPingPongWhosePreviousPointIsBlockedTurnsBackToIt()
    {
        SpikeTileObject spikes = null;
        PlayAlone("PingPongEnd", new[] { ".....", "S" }, null, level =>
        {
            spikes = Spikes(Tile(1, 1), PowerState.Off);
            // The guard patrols (0,1), (1,1), (4,1), and the spikes sit on (1,1) and start off.
            Patrol<PatrollingGuardController>(Tile(0, 1), PatrollingObjectController.PatrolBehaviour.PingPong, Tile(0, 1), Tile(1, 1), Tile(4, 1));
        });
        PatrollingGuardController guard = Object.FindObjectOfType<PatrollingGuardController>();
        Assert.True(Engine.RunUntil(() => TileOf<PatrollingGuardController>() == Tile(2, 1), 10f));

        // The spikes are raised only after the guard has passed (1,1) on its way to (4,1), so the
        // point before its last one is now blocked.
        spikes.SetPoweredState(PowerState.On, false);
        Assert.True(Engine.RunUntil(() => TileOf<PatrollingGuardController>() == Tile(4, 1), 10f));

        // At (4,1), the guard still targets index 1, the blocked (1,1), as its next point.
        Assert.Equal(1, Engine.GetField<int>(guard, "targetPatrolPointIndex"));
    }

    [Fact]
    public void APatrollingWallLoopsItsPointsAndBlocksThePlayerWhereItStands()
    {
        // The wall loops around a 2x2 square, (1,1) → (2,1) → (2,0) → (1,0), next to the player's
        // spawn at (0,0).
        PlayAlone("Walls", new[] { "...", "S.." }, null, level =>
            Patrol<PatrollingWallController>(Tile(1, 1), PatrollingObjectController.PatrolBehaviour.Loop, Tile(1, 1), Tile(2, 1), Tile(2, 0), Tile(1, 0)));

        List<TileRoot> visits = Visits<PatrollingWallController>(6f);
        TileRoot wallAt = TileOf<PatrollingWallController>();
        List<TileRoot> loop = new List<TileRoot> { Tile(1, 1), Tile(2, 1), Tile(2, 0), Tile(1, 0) };

        Assert.True(visits.Count >= 5);
        for (int i = 1; i < visits.Count; i++)
        {
            // Each visit must be the next point in loop order, wrapping around: after (1,0) at
            // index 3 comes (3 + 1) % 4 = 0, which is (1,1).
            Assert.Equal(loop[(loop.IndexOf(visits[i - 1]) + 1) % 4], visits[i]);
        }
        MoveableObject wall = Object.FindObjectOfType<PatrollingWallController>().GetComponent<MoveableObject>();
        // Exactly one of the four loop tiles has the wall as its occupant.
        Assert.Single(loop.FindAll(tile => tile.Occupant == (object)wall));
    }

    [Fact]
    public void AGuardWhoseNextPointHoldsThePlayerAttacksIntoGameOver()
    {
        PlayAlone("Attack", new[] { "....", "S..." }, null, level =>
            Patrol<PatrollingGuardController>(Tile(0, 1), PatrollingObjectController.PatrolBehaviour.Loop, Tile(0, 1), Tile(1, 1), Tile(2, 1)));
        Walk(Tile(2, 0));
        // The player steps onto (2,1), one of the guard's loop points, and within 5 s the HUD's
        // GameOver is shown.
        Walk(Tile(2, 1));

        Engine.Run(5f);

        Assert.True(Find<Transform>(Level.GetComponentInChildren<LevelHUD>(), "GameOver").gameObject.activeSelf);
    }

    [Fact]
    public void SpikesRisingUnderAGuardKillIt()
    {
        PlayAlone("Kill", new[] { "^W", "S." }, null, level =>
        {
            // The spikes on the guard's first point start off and are linked to the switch at
            // (1,0).
            SpikeTileObject spikes = Spikes(Tile(0, 1), PowerState.Off);
            Switch(Tile(1, 0), spikes);
            Patrol<PatrollingGuardController>(Tile(0, 1), PatrollingObjectController.PatrolBehaviour.Loop, Tile(0, 1), Tile(1, 1));
        });
        bool guardAtStart = Object.FindObjectOfType<PatrollingGuardController>() != null;

        // The player walks to the switch tile, and within 2 s no guard remains.
        Walk(Tile(1, 0));
        Engine.Run(2f);

        Assert.True(guardAtStart);
        Assert.Null(Object.FindObjectOfType<PatrollingGuardController>());
    }

    [Fact]
    public void ADetectorSetUpOnThePlayersSpawnDoesNotSeeThePlayerBehindAnOccupiedTile()
    {
        PlayAlone("Sight", new[] { "D.^S." }, null, level =>
        {
            // The charger at (0,0) faces east and sees 4 tiles; its walk clip has no step events.
            Detector<PlayerChargingEnemyController>(Tile(0, 0), MoveDirection.East, 4, false);
            // Raised spikes on (2,0) stand between the charger and the player's later position at
            // (4,0).
            Spikes(Tile(2, 0), PowerState.On);
        });
        PlayerChargingEnemyController charger = Object.FindObjectOfType<PlayerChargingEnemyController>();
        TileRoot[] watched = Engine.GetField<List<TileRoot>>(charger, "currentlyMonitoringTiles").ToArray();
        List<TileRoot> charged = new List<TileRoot>();
        charger.GetComponent<MoveableObject>().OnReachedTileEvent += charged.Add;

        Walk(Tile(4, 0));
        Engine.Run(2f);

        // The monitored list holds all four tiles, including those behind the spikes, yet the
        // charger never moves.
        Assert.Equal(new[] { Tile(1, 0), Tile(2, 0), Tile(3, 0), Tile(4, 0) }, watched);
        Assert.Equal(Tile(0, 0), TileOf<PlayerChargingEnemyController>());
        Assert.Empty(charged);
    }

    [Fact]
    public void AChargerChargesToItsFarthestWatchedTilePausesAndRetreatsSlower()
    {
        PlayAlone("Charge", new[] { "....", "D...", "S..." }, null, level =>
            Detector<PlayerChargingEnemyController>(Tile(0, 1), MoveDirection.East, 3, false));
        MoveableObject charger = Object.FindObjectOfType<PlayerChargingEnemyController>().GetComponent<MoveableObject>();
        float speed = charger.moveSpeed;

        Walk(Tile(2, 0));
        TapTile(Tile(2, 2));
        Assert.True(Engine.RunUntil(() => charger.CurrentTileRoot == Tile(3, 1), 5f));
        // 0.6 s after reaching its farthest watched tile, the charger is retreating at a lower
        // speed.
        Engine.Run(0.6f);
        float retreatSpeed = charger.moveSpeed;
        Engine.Run(6f);

        Assert.Equal(Tile(0, 1), charger.CurrentTileRoot);
        Assert.True(retreatSpeed < speed);
        // Back at (0,1), the charger has its original speed again.
        Assert.Equal(speed, charger.moveSpeed);
    }

    [Fact]
    public void AChargerThatSeesThePlayerWhileRetreatingChargesAtFullSpeed()
    {
        PlayAlone("Recharge", new[] { "....", "D...", "S..." }, null, level =>
            Detector<PlayerChargingEnemyController>(Tile(0, 1), MoveDirection.East, 3, false));
        MoveableObject charger = Object.FindObjectOfType<PlayerChargingEnemyController>().GetComponent<MoveableObject>();
        float speed = charger.moveSpeed;
        Walk(Tile(2, 0));
        TapTile(Tile(2, 2));
        Assert.True(Engine.RunUntil(() => charger.CurrentTileRoot == Tile(3, 1), 5f));

        // While the charger retreats, the player moves via (1,2) to (1,1), into its watched row.
        TapTile(Tile(1, 2));
        Engine.RunUntil(() => PlayerTile == Tile(1, 2), 2f);
        TapTile(Tile(1, 1));
        Assert.True(Engine.RunUntil(() => charger.CurrentTileRoot == Tile(2, 1), 5f, 1f / 60f));

        Assert.Equal(Tile(1, 1), PlayerTile);
        // The renewed charge runs at the original speed, not the slower retreat speed.
        Assert.Equal(speed, charger.moveSpeed);
    }

    [Fact]
    public void AStalkerFollowsThePlayersTrailAndGivesUpWhenThePlayerWarps()
    {
        PlayAlone("Stalk", new[] { "D...  .", "S...  ." }, null, level =>
        {
            Detector<PlayerStalkingEnemyController>(Tile(0, 1), MoveDirection.East, 3);
            WarpTileObject from = Warp(Tile(3, 0));
            WarpTileObject to = Warp(Tile(6, 0));
            from.targetWarpTile = to;
            to.targetWarpTile = from;
        });
        Walk(Tile(2, 0));
        List<TileRoot> followed = new List<TileRoot>();
        Object.FindObjectOfType<PlayerStalkingEnemyController>().GetComponent<MoveableObject>().OnReachedTileEvent += followed.Add;

        // The player enters the stalker's row at (2,1), moves to (3,1), then steps onto the warp
        // at (3,0).
        TapTile(Tile(2, 1));
        Engine.RunUntil(() => PlayerTile == Tile(2, 1), 3f);
        TapTile(Tile(3, 1));
        Engine.RunUntil(() => PlayerTile == Tile(3, 1), 3f);
        TapTile(Tile(3, 0));
        Engine.Run(8f);

        Assert.Contains(Tile(1, 1), followed);
        Assert.Equal(Tile(6, 0), PlayerTile);
        // The stalker followed at least to (1,1); once the player warped to (6,0), it went back to
        // (0,1).
        Assert.Equal(Tile(0, 1), TileOf<PlayerStalkingEnemyController>());
    }

    [Fact]
    public void AStalkerThatStopsFacingThePlayerAttacks()
    {
        PlayAlone("StalkAttack", new[] { "D...", "S..." }, null, level =>
            Detector<PlayerStalkingEnemyController>(Tile(0, 1), MoveDirection.East, 3));
        Walk(Tile(2, 0));

        Walk(Tile(2, 1));
        Engine.Run(3f);

        // The stalker stops on (1,1) and the HUD shows GameOver.
        Assert.Equal(Tile(1, 1), TileOf<PlayerStalkingEnemyController>());
        Assert.True(Find<Transform>(Level.GetComponentInChildren<LevelHUD>(), "GameOver").gameObject.activeSelf);
    }

    [Fact]
    public void AfterALevelResetEverySpawnedPieceIsBackOnItsTileAndEnemiesPatrolTheirWholePath()
    {
        PlayAlone("ResetPieces", new[] { "....", "....", "S..." }, null, level =>
        {
            // Each patroller has two endpoints; a breakable wall spawns at (2,0) facing west, and
            // a block spawns at (3,0).
            Patrol<PatrollingWallController>(Tile(1, 2), PatrollingObjectController.PatrolBehaviour.Loop, Tile(1, 2), Tile(3, 2));
            Patrol<PatrollingGuardController>(Tile(1, 1), PatrollingObjectController.PatrolBehaviour.PingPong, Tile(1, 1), Tile(3, 1));
            Spawner(Tile(2, 0), BreakableWall(), MoveDirection.West);
            Spawner(Tile(3, 0), Block(), MoveDirection.None);
        });
        PatrollingGuardController first = Object.FindObjectOfType<PatrollingGuardController>();

        CmdSystem.Execute("reset");
        Level.GetComponentInChildren<LevelHUD>().ContinueButtonPressed();
        // The old guard reads as null once Unity has destroyed it, so this waits until it has been
        // replaced by a new one.
        Assert.True(Engine.RunUntil(() => first == null && Object.FindObjectOfType<PatrollingGuardController>() != null, 3f, 1f / 60f));
        HashSet<TileRoot> visits = new HashSet<TileRoot>();
        foreach (PatrollingObjectController enemy in Object.FindObjectsOfType<PatrollingObjectController>())
        {
            // Subscribes every patroller after the reset, so the visits come only from the new
            // enemies.
            enemy.GetComponent<MoveableObject>().OnReachedTileEvent += tile => visits.Add(tile);
        }
        Engine.Run(6f);

        Assert.Equal(Object.FindObjectOfType<BreakableWall>(), Tile(2, 0).Occupant);
        Assert.Equal(Tile(3, 0), Object.FindObjectOfType<PushableTileObject>().CurrentTile);
        Assert.Superset(new HashSet<TileRoot> { Tile(1, 1), Tile(3, 1), Tile(1, 2), Tile(3, 2) }, visits);
        // Only two patrollers exist, so the reset did not leave copies of the enemies.
        Assert.Equal(2, Object.FindObjectsOfType<PatrollingObjectController>().Length);
    }
}
