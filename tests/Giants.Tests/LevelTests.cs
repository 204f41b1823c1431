/*
 * Plays whole levels through simulated taps and swipes, then checks where the player ends up, what
 * the save data records and what the HUD shows. Each test builds a level from rows of glyph
 * strings, starts it alone or through the world map, and alternates input calls with stepping the
 * engine clock. Mid-test state is copied into locals and every assertion runs after all the steps.
 * Tile(x, y) counts rows from the last string upward, so in "....", "S.X." the S is Tile(0, 0) and
 * the X is Tile(2, 0).
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LevelTests : LevelTest
{
    /// <summary>
    /// Call only once the player exists; only tiles reached after the call are recorded.
    /// </summary>
    private List<TileRoot> Walked()
    {
        List<TileRoot> walked = new List<TileRoot>();
        // Each tile the mover reports reaching is appended in order, so a test can compare the
        // exact route.
        Player.GetComponent<MoveableObject>().OnReachedTileEvent += walked.Add;
        return walked;
    }

    [Fact]
    public void ALevelChosenOnTheWorldMapIsPlayedToItsEndAndItsCompletionSaved()
    {
        StartGame(data => data.SetDialogueFlag("Curiosity_first_visit"));
        RegisterLevel("CuriosityLevel1", new[] { ".G..", "S.GE" });
        // Two swipes on the world map and a tap on the interceptor open the level registered just
        // above.
        Swipe(true);
        Swipe(true);
        TapInterceptor();
        // Waiting for hasControl, not just for Level, keeps Walk from running before the player
        // takes input.
        Assert.True(Engine.RunUntil(() => Level != null && Level.Player != null && Level.Player.hasControl, 15f));

        Walk(Tile(3, 0));
        // Reaching the end brings up the ad frame, and it must be closed before the world map
        // starts again.
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<BRATEVELAdFrame>() != null, 5f));
        Object.FindObjectOfType<BRATEVELAdFrame>().OnCloseButtonClicked();
        Assert.True(Engine.RunUntil(() => Started(), 20f));

        // The walk from Tile(0, 0) to Tile(3, 0) crosses the G at x=2 but not the one in the top
        // row, so 1 of 2 gives 0.5.
        Assert.Equal(0.5f, Data.GetLevelCompletionPercentage(Giants.Curiosity, 0));
    }

    [Fact]
    public void ATapWalksTheShortestPathAroundWhatItCannotEnter()
    {
        PlayAlone("Around", new[] { "....", "S.X." });
        List<TileRoot> walked = Walked();

        // A touch the system cancels leaves no trace on the next tap.
        Input.Cancel(new Vector2(100f, 100f));
        Engine.Run(0.1f);
        Walk(Tile(3, 0));

        // X at (2,0) cannot be entered, so the route detours through the top row; the start tile
        // is never reported.
        Assert.Equal(new[] { Tile(1, 0), Tile(1, 1), Tile(2, 1), Tile(3, 1), Tile(3, 0) }, walked.ToArray());
    }

    [Fact]
    public void AWalkStopsBeforeAClaimedTileAndAnUnreachableTapMovesNothing()
    {
        PlayAlone("Blocked", new[] { "S.W. ." });

        // W claims x=2, so this walk stops at x=1.
        Walk(Tile(3, 0));
        TileRoot stopped = PlayerTile;
        // x=4 has no tile, so x=5 has no path and the player stays on x=1.
        Walk(Tile(5, 0));

        Assert.Equal(Tile(1, 0), stopped);
        Assert.Equal(Tile(1, 0), PlayerTile);
    }

    [Fact]
    public void InputIsLockedUntilTheSpawnClipEnds()
    {
        giants = Services.Giants();
        Engine.RegisterPrefab(Scenes.HUD, () => Scenes.Hud(Scenes.HUD));
        RegisterLevel("Spawn", new[] { "S.." });
        // Loading the level directly, without StartGame, lets the spawn clip play while input is
        // still locked.
        Application.LoadLevelAdditiveAsync("Spawn");
        Engine.Run(0.1f);

        // This tap falls inside the spawn clip, so the player must still be on the start tile one
        // second later.
        TapTile(Tile(2, 0));
        Engine.Run(1f);
        TileRoot afterEarlyTap = PlayerTile;
        Walk(Tile(2, 0));

        Assert.Equal(Tile(0, 0), afterEarlyTap);
        Assert.Equal(Tile(2, 0), PlayerTile);
    }

    [Fact]
    public void GlowTilesLightOnceAndButterfliesPayOnce()
    {
        PlayAlone("Glow", new[] { "SGCGE" });

        // The butterfly at x=2 and the glow tile at x=1 are each crossed twice; each must count
        // once, giving 2/2.
        Walk(Tile(2, 0));
        Walk(Tile(0, 0));
        Walk(Tile(2, 0));
        Walk(Tile(4, 0));
        Engine.Run(2f);

        Assert.Equal(2, Data.GetCurrency());
        Assert.Contains("Completed level Glow, Glow Tiles = 2/2", Log);
    }

    [Fact]
    public void GameOverThenContinueResetsThePlayerAndTheGlowTiles()
    {
        PlayAlone("Reset", new[] { "SG.E" });
        Walk(Tile(2, 0));
        LevelHUD hud = Level.GetComponentInChildren<LevelHUD>();

        // The reset command brings up game over, which blocks both kinds of tap below.
        CmdSystem.Execute("reset");
        bool gameOverShown = Find<Transform>(hud, "GameOver").gameObject.activeSelf;
        bool inputDuringGameOver = Player.shouldAcceptUserInput;
        TapTile(Tile(3, 0));
        Walk(Tile(3, 0));
        TileRoot afterTapsDuringGameOver = PlayerTile;
        // Continue puts the player back on the start tile and unlights the G, so the next walk to
        // the end lights it again.
        hud.ContinueButtonPressed();
        Engine.Run(3f);
        Walk(Tile(3, 0));
        Engine.Run(2f);

        Assert.True(gameOverShown);
        Assert.False(inputDuringGameOver);
        Assert.Equal(Tile(2, 0), afterTapsDuringGameOver);
        Assert.Equal(Tile(3, 0), PlayerTile);
        Assert.Contains("Glow Tiles = 1/1", Log);
        Assert.False(Find<Transform>(hud, "GameOver").gameObject.activeSelf);
    }

    [Fact]
    public void PauseStopsTimeAndReachesTheWorldMapWhichThenTakesNoSwipe()
    {
        StartGame();
        LevelHUD worldHud = Find<LevelHUD>(map, "WorldHUD");

        worldHud.OnPauseButtonPressed();
        float pausedScale = Time.timeScale;
        Swipe(true);
        // The map counts as moved only if Hope is hidden and Curiosity shown.
        bool movedWhilePaused = Find<LocationController>(map, "Hope").gameObject.activeSelf == false && Find<LocationController>(map, "Curiosity").gameObject.activeSelf;
        worldHud.OnPauseButtonPressed();
        Swipe(true);

        Assert.Equal(0f, pausedScale);
        Assert.False(movedWhilePaused);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Find<LocationController>(map, "Curiosity").gameObject.activeSelf);
    }

    [Fact]
    public void SkippingAChosenLevelReportsItsCurrentCompletion()
    {
        StartGame(data => data.SetDialogueFlag("Curiosity_first_visit"));
        RegisterLevel("CuriosityLevel1", new[] { "SGG" });
        Swipe(true);
        Swipe(true);
        TapInterceptor();
        Assert.True(Engine.RunUntil(() => Level != null && Level.Player != null && Level.Player.hasControl, 15f));
        // One of the two G tiles is lit before skipping, so the recorded completion is 0.5.
        Walk(Tile(1, 0));

        Level.GetComponentInChildren<LevelHUD>().OnSkipButtonPressed();
        Assert.True(Engine.RunUntil(() => Started(), 20f));

        Assert.Equal(0.5f, Data.GetLevelCompletionPercentage(Giants.Curiosity, 0));
    }

    [Fact]
    public void ASwipeSlidesToTheEdgeAndASwipeDuringTheSlideTurnsAtTheNextTile()
    {
        // This level uses the swipe controller, which slides the player instead of walking a
        // tapped path.
        PlayAlone("Swipe", new[] { ".....", "S...." }, () => PlayerPrefab<GiantsSwipePlayerController>());

        Input.Swipe(new Vector2(500f, 360f), new Vector2(700f, 360f), 3);
        Engine.Run(3f);
        TileRoot slid = PlayerTile;
        // Sliding back west, then swiping up 0.3 s later, must turn into the top row before
        // reaching x=0.
        Input.Swipe(new Vector2(700f, 360f), new Vector2(500f, 360f), 3);
        Engine.Run(0.3f);
        Input.Swipe(new Vector2(600f, 300f), new Vector2(600f, 500f), 3);
        Engine.Run(3f);

        Assert.Equal(Tile(4, 0), slid);
        Assert.Equal(1, Level.LevelModel.GetTileCoordinate(PlayerTile).y);
        Assert.NotEqual(0, Level.LevelModel.GetTileCoordinate(PlayerTile).x);
    }

    [Fact]
    public void TheHudResetButtonRestartsTheLevelAndQuitGoesBackWithoutACompletion()
    {
        PlayFromWorldMap(new[] { "S.GE" });
        LevelHUD hud = Level.GetComponentInChildren<LevelHUD>();
        Walk(Tile(2, 0));

        // Reset returns the player to the start tile without leaving the level; Quit must not mark
        // it complete.
        hud.OnResetButtonPressed();
        Engine.Run(2f);
        TileRoot afterReset = PlayerTile;
        hud.OnQuitButtonPressed();
        Assert.True(Engine.RunUntil(() => Started(), 20f));

        Assert.Equal(Tile(0, 0), afterReset);
        Assert.False(Data.IsLevelComplete(Giants.Curiosity, 0));
    }
}
