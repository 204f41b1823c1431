/*
 * Plays the game through its world map the way a player would, on top of WorldTest: StartGame
 * boots the services and waits for the map to accept input, Swipe and TapInterceptor move between
 * and enter giants, and Engine.Run or RunUntil advance frames until a condition holds. Levels
 * entered from the map come from RegisterTinyLevel and hand back a fixed completion, so the tests
 * check what DataManager stores and what the map, stars and narrator show after. Other tests build
 * single parts by hand without booting the map.
 */
using System.IO;
using Prime31;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WorldMapTests : WorldTest
{
    [Fact]
    public void TheStartBindsTheServicesAndShowsTheWorldMapAtTheVillage()
    {
        StartGame();

        Assert.True(ServiceLocator.Has<DataManager>() && ServiceLocator.Has<PopupManager>() && ServiceLocator.Has<BRATEVELAdManager>());
        Assert.Null(Object.FindObjectOfType<InitializationManager>());
        Assert.True(Location("Village").gameObject.activeSelf);
        Assert.False(Location("Hope").gameObject.activeSelf);
        Assert.True(ServiceLocator.Get<AudioManager>().Music.IsPlaying("Overworld"));
        // No "Unknown command" may appear in the log, so deleteplayerprefs has to be a registered
        // command once the game has started.
        CmdSystem.Execute("deleteplayerprefs");
        Assert.DoesNotContain("Unknown command", Log);
    }

    [Fact]
    public void ASwipeMovesToTheNextLocationWhoseFirstVisitDialoguePlaysOnce()
    {
        StartGame();
        Material sky = ServiceLocator.Get<SkyController>().GetComponentInChildren<SpriteRenderer>().sharedMaterial;
        float skyBefore = sky.GetFloat("_RampLerp");

        // Two swipes to the right from the village land on Curiosity, still unvisited, so its
        // first-visit narration opens.
        Swipe(true);
        Swipe(true);
        string firstVisit = NarratorLine();
        FinishNarration();
        // Leaving and coming back must not replay the dialogue: with the flag now set, the
        // narrator stays hidden after the return, as the last assert checks.
        Swipe(false);
        Swipe(true);

        Assert.NotEqual(skyBefore, sky.GetFloat("_RampLerp"));
        Assert.True(Location("Curiosity").gameObject.activeSelf);
        Assert.False(Location("Anger").gameObject.activeSelf);
        Assert.Equal("Curiosity sleeps here.", firstVisit);
        Assert.True(Data.CheckDialogueFlag("Curiosity_first_visit"));
        Assert.False(ServiceLocator.Get<GiantsDialogueManager>().GetComponentInChildren<GiantsNarrationDialogueContext>(true).gameObject.activeSelf);
    }

    [Fact]
    public void ALevelChosenOnAGiantReturnsWithItsCompletionAndItsTierNarrative()
    {
        // Setting Curiosity's first-visit flag before start skips that narration, so the swipes
        // reach the giant with nothing to dismiss.
        StartGame(data => data.SetDialogueFlag("Curiosity_first_visit"));
        // CuriosityLevel1 reports 0.75 as soon as it is displayed and pops back through Loading,
        // which reloads the world map.
        RegisterTinyLevel("CuriosityLevel1", 0.75f);
        Swipe(true);
        Swipe(true);

        TapInterceptor();
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<NebulaController>() != null, 10f));
        NebulaStar star = Find<NebulaStar>(Object.FindObjectOfType<NebulaController>(), "Star1");
        Assert.True(Engine.RunUntil(() => NarratorLine() == "The wonder grows stronger.", 20f));
        FinishNarration();

        // A completion of 0.75 is Med, so the Low and Med parts of Star1 are lit and High is not;
        // tiers add up rather than replace each other.
        Assert.True(Find<Transform>(star, "Low").gameObject.activeSelf && Find<Transform>(star, "Med").gameObject.activeSelf);
        Assert.False(Find<Transform>(star, "High").gameObject.activeSelf);
        // The prefab asset in Resources keeps Low off, so tiers are set on the placed instance and
        // never written into the asset.
        Assert.False(Find<Transform>(Resources.Load<GameObject>("CuriosityNebula").transform, "Low").gameObject.activeSelf);
        Assert.Equal(0.75f, Data.GetLevelCompletionPercentage(Giants.Curiosity, 0));
        Assert.Equal(LevelCompletionTier.Med, Data.GetLevelCompletionTier(giants[0].levels[0]));
        Assert.Equal(1, Data.NumCompletedLevels(Giants.Curiosity));
    }

    [Fact]
    public void ANebulaShownAfterAStarsProgressGrewLightsItsNewTiers()
    {
        giants = Services.Giants();
        Bind(Services.DataManager(giants));
        Scenes.Register(giants);
        Engine.Frame(0.1f);
        // The level stands at 0.25 when the nebula is instantiated; it is then deactivated so the
        // rise to 1 happens while it is hidden.
        Data.SetLevelComplete(Giants.Curiosity, 0, 0.25f);
        GameObject nebula = (GameObject)Object.Instantiate(Resources.Load<GameObject>("CuriosityNebula"));
        nebula.SetActive(false);

        Data.SetLevelComplete(Giants.Curiosity, 0, 1f);
        // Turning it back on must pick up the new value and light High, which a star reading
        // progress only when first created would not.
        nebula.SetActive(true);

        Assert.True(Find<Transform>(Find<NebulaStar>(nebula.transform, "Star1"), "High").gameObject.activeSelf);
    }

    [Fact]
    public void AMusicFadeRisesAlongTheVolumeCurveToItsEnd()
    {
        AudioManager audio = Bind(Services.AudioManager());
        audio.Initialize();
        Engine.Frame(0.1f);
        audio.Music.PlayAndFade(Art.SilentClip("Theme", 60f), 1f, true, 0, 0.5f);
        AudioSource source = System.Array.Find(audio.Music.GetComponents<AudioSource>(), playing => playing.clip != null);
        Engine.Run(0.5f);
        // Volume is sampled halfway through the first run and again a second later; it must be
        // above zero at first and higher at the end.
        float midway = source.volume;
        Engine.Run(1f);

        Assert.True(midway > 0f && midway < source.volume);
    }

    [Fact]
    public void AWangTileAboveAnotherSharesItsTouchingEdge()
    {
        WangTile bottom = ScriptableObject.CreateInstance<WangTile>();
        WangTile top = ScriptableObject.CreateInstance<WangTile>();
        foreach (WangTile tile in new[] { bottom, top })
        {
            Texture2D texture = new Texture2D(1, 1);
            texture.SetPixels(0, 0, 1, 1, new[] { tile == top ? Color.white : Color.black });
            Engine.SetField(tile, "wangTexture", texture);
            Engine.SetField(tile, "northColour", WangTile.WangTileEdge.Red);
        }
        // Only the top tile's south edge is Red, matching the Red north edge both tiles have, so
        // any tile placed above another must be the white one.
        Engine.SetField(bottom, "southColour", WangTile.WangTileEdge.Blue);
        Engine.SetField(top, "southColour", WangTile.WangTileEdge.Red);
        WangTileSet tileSet = ScriptableObject.CreateInstance<WangTileSet>();
        Engine.SetField(tileSet, "tiles", new[] { bottom, top });

        Color[] column = tileSet.MakeTiledTexture(1, 8).GetPixels();

        // GetPixels starts at the bottom row, so index 0 is the first tile, which may be either;
        // every pixel from index 1 on sits above another tile and must be white.
        Assert.All(column[1..], pixel => Assert.Equal(Color.white, pixel));
    }

    [Fact]
    public void ALockedOrFinishedGiantOpensNoLevel()
    {
        StartGame();
        // The first tap comes at a giant with fresh progress and the second after "progress 2" at
        // the next one along; between them the log must hold both refusals.
        Swipe(true);
        TapInterceptor();
        Engine.Run(1f);
        CmdSystem.Execute("progress 2");
        Swipe(true);
        FinishNarration();
        TapInterceptor();
        Engine.Run(1f);

        Assert.Contains("Giant not unlocked.", Log);
        Assert.Contains("Giant is already complete!", Log);
        Assert.NotNull(map);
    }

    [Fact]
    public void AwakeningHopeRevealsItThenNewGamePlusPlaysTheEpilogueAndResets()
    {
        StartGame(data =>
        {
            CmdSystem.Execute("progress 9");
            data.SetLevelComplete(Giants.Hope, 0, 0.5f);
            data.SetDialogueFlag("Hope_first_visit");
        });
        RegisterTinyLevel("HopeLevel2", 1f);
        Swipe(false);
        Swipe(false);
        Swipe(false);
        TapInterceptor();

        // The landmark shows the completion of its level throughout the awakening.
        float faintest = 1f;
        Assert.True(Engine.RunUntil(() =>
        {
            // The map is reloaded around the level, so the sprite is read only while a map exists;
            // faintest keeps the lowest alpha seen.
            if (map != null)
            {
                faintest = Mathf.Min(faintest, Find<SpriteRenderer>(Location("Hope"), "AwakeSprite").color.a);
            }
            return NarratorLine() == "The light fills the sky.";
        }, 40f));
        Assert.Null(Object.FindObjectOfType<LoadingViewController>());
        FinishNarration();
        Assert.True(Engine.RunUntil(() => NarratorLine() == "Every giant is awake.", 20f));
        FinishNarration();
        Engine.Run(8f);

        // The landmark never fell below 0.5, the completion given to Hope's level 0 during setup.
        Assert.Equal(0.5f, faintest);
        Assert.False(Data.IsLevelComplete(Giants.Hope, 1));
        Assert.False(Data.IsLevelComplete(Giants.Curiosity, 0));
        Assert.False(Data.CheckDialogueFlag("Hope_first_visit"));
        Assert.True(Location("Village").gameObject.activeSelf);
        Assert.False(Location("Hope").gameObject.activeSelf);
    }

    [Fact]
    public void SavedPropsStandInTheirSlotsAndVillagersShowTheLastAwakenedGiant()
    {
        // Progress is raised, a prop_well goes into slot 1 and prefs are saved, so the second
        // StartGame restores them after its reset.
        StartGame(data => CmdSystem.Execute("progress 2"));
        CmdSystem.Execute("setprop 1 prop_well");
        CmdSystem.Execute("saveplayerprefs");

        StartGame();
        VillagerController villager = Find<VillagerController>(map, "Villager1");
        VillagerController standing = Object.Instantiate(villager);
        Engine.SetField(standing, "confinedArea", null);
        Engine.Frame(0.1f);

        Assert.Equal("PropWell(Clone)", Find<VillagePropSlot>(map, "MediumSlot").transform.GetChild(0).name);
        Assert.True(Find<Transform>(villager, "Curious").gameObject.activeSelf);
        Assert.True(Find<Transform>(standing, "Apathy").gameObject.activeSelf);
        Assert.False(Find<Transform>(villager, "Apathy").gameObject.activeSelf);
    }

    [Fact]
    public void TheTwitterBoardLogsInAndShowsTweetsWithTheirDistance()
    {
        string tweets = Path.Combine(dataPath, "tweets.json");
        File.WriteAllText(tweets, "[{\"text\":\"Feeling hopeful #projgiants\",\"entities\":{\"urls\":[],\"user_mentions\":[]},\"coordinates\":{\"coordinates\":[-0.13,51.51]}}," +
            "{\"text\":\"Unrelated post\",\"entities\":{\"urls\":[],\"user_mentions\":[]},\"coordinates\":null}]");
        TwitterCombo.TweetsFile = tweets;
        StartGame();
        // Tweet coordinates list longitude first, so the tweet at 51.51, -0.13 lies about 1.3 km
        // from the device at 51.5, -0.12, which the expected text gives as 1km.
        Input.location.SetDeviceLocation(51.5f, -0.12f);

        Find<EventSystemListener>(map, "TwitterButton").OnPointerClick(null);
        Engine.Run(16f);
        TwitterCombo.logout();

        Assert.Equal("Feeling hopeful #projgiants\n1km From Here", Find<Text>(Find<TwitterDisplay>(map, "Tweet1"), "Text").text);
    }

    [Fact]
    public void PopupsShowByPriorityAndADismissedOneIsDestroyed()
    {
        StartGame();
        PopupManager popups = ServiceLocator.Get<PopupManager>();
        bool dismissed = false;
        Popup first = PopupFactory.CreateSimplePopup("First", () => dismissed = true);
        Popup low = PopupFactory.CreateSimplePopup("Low");
        Popup high = PopupFactory.CreateConfirmationPopup("High", () => { });
        popups.ShowPopup(100, first, true);
        popups.ShowPopup(10, low, true);
        popups.ShowPopup(200, high, true);
        Engine.Run(1.5f);

        ((SimplePopup)first).Dismiss();
        Engine.Run(1.5f);

        Assert.True(dismissed);
        // Unity's overloaded == reports a destroyed object as null, so this shows the popup was
        // destroyed even though the reference is still held.
        Assert.True(first == null);
        // With First gone, the priority 200 popup is shown while the priority 10 one stays
        // inactive.
        Assert.True(high.gameObject.activeSelf);
        Assert.False(low.gameObject.activeSelf);
    }
}

/// <summary>
/// Opens the debug level selector over a started game, with its scene assembled in code, and checks
/// that completion rates set there are saved.
/// </summary>
public class DebugLevelsTests : WorldTest
{
    private void RegisterDebugLevels()
    {
        Engine.RegisterScene("Debug Levels", () =>
        {
            DebugLevelsViewController view = new GameObject("Debug Levels").AddComponent<DebugLevelsViewController>();
            Art.Child<Canvas>(view.gameObject, "Canvas");
            LevelSelectionCell cell = Engine.BuildPrefab(() =>
            {
                LevelSelectionCell prefab = new GameObject("Cell").AddComponent<LevelSelectionCell>();
                Engine.SetField(prefab, "levelLabel", Art.Label(prefab.gameObject, "Level"));
                Engine.SetField(prefab, "completionRateLabel", Art.Label(prefab.gameObject, "Rate"));
                return prefab;
            });
            LevelSelectionHeader header = Engine.BuildPrefab(() =>
            {
                LevelSelectionHeader prefab = new GameObject("Header").AddComponent<LevelSelectionHeader>();
                Engine.SetField(prefab, "headerLabel", Art.Label(prefab.gameObject, "Text"));
                return prefab;
            });
            Engine.SetField(view, "levelsTable", Art.Child(view.gameObject, "Table").transform);
            Engine.SetField(view, "cellPrefab", cell.gameObject);
            Engine.SetField(view, "headerPrefab", header.gameObject);
            Engine.SetField(view, "giantDataToUse", giants[0]);
            Engine.SetField(view, "infoLabel", Art.Label(view.gameObject, "Info"));
            Engine.SetField(view, "legendLabel", Art.Label(view.gameObject, "Legend"));
            Engine.SetField(view, "devLevels", new string[] { "DevLevel" });
        });
    }

    [Fact]
    public void TheDebugLevelSelectorSetsCompletionRatesAndSavesThem()
    {
        StartGame();
        RegisterDebugLevels();
        ServiceLocator.Get<GiantsNavigationSceneManager>().PushScene("Debug Levels", "Loading", new DebugLevelsViewController.StateData());
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<DebugLevelsViewController>() != null && Object.FindObjectOfType<LoadingViewController>() == null, 20f));
        DebugLevelsViewController view = Object.FindObjectOfType<DebugLevelsViewController>();
        LevelSelectionCell[] cells = view.GetComponentsInChildren<LevelSelectionCell>();

        // Two presses move the rate of cells[1] to Partial, which saves as 0.5 for Curiosity's
        // first level, so cells[1] is that level.
        cells[1].HandleCompletionRateButtonPressed();
        cells[1].HandleCompletionRateButtonPressed();
        string rate = cells[1].CompletionRateText;
        // Saving returns to the world map, hence the wait for Started().
        view.SaveChanges();
        Assert.True(Engine.RunUntil(() => Started(), 20f));

        Assert.Equal(1 + GiantsConstants.NUM_GIANTS * Services.LEVELS_PER_GIANT, cells.Length);
        Assert.Equal("Partial", rate);
        Assert.Equal(0.5f, Data.GetLevelCompletionPercentage(Giants.Curiosity, 0));
        Assert.False(Data.IsLevelComplete(Giants.Joy, 0));
    }
}
