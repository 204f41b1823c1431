// The scenes and prefabs the start path loads, built in code as the game's scene files would
// make them: only the objects and serialized fields the game's code reads, with blank art.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Registers named builders for the start path's scenes and prefabs with the Engine, and holds
/// those builders. Each builder is passed as a delegate, so its objects are made only when the
/// Engine calls it for that name, and the world map reads the giants array captured at
/// registration. The world map lays LOCATIONS out left to right under a scaler and a positioner. An
/// entry becomes a GiantController when a giant's enum name matches it, and a village otherwise.
/// Each builder makes the GameObjects and hands every controller its fields through
/// Engine.SetField, using blank art and end-event clips from Art.
/// </summary>
public static class Scenes
{
    public const string LOADING = "Loading";
    public const string WORLD_MAP = "World Map";
    public const string HUD = "HUD";

    /// <summary>
    /// The order of the locations from left to right; the map starts at the village.
    /// </summary>
    public static readonly string[] LOCATIONS = { "Curiosity", "Joy", "Village", "Anger", "Anxiety", "Hope" };
    /// <summary>
    /// Distance along x between neighbouring locations. For example, index 2 ("Village") sits at x
    /// = 40 and "Hope" at index 5 sits at x = 100.
    /// </summary>
    private const float LOCATION_SPACING = 20f;

    /// <summary>
    /// Registers the scenes and prefabs of the start path for the giants' data.
    /// </summary>
    public static void Register(GiantData[] giants)
    {
        Engine.RegisterScene(LOADING, BuildLoading);
        // The lambda captures the giants array, so the map is built from whatever that array holds
        // when the scene is loaded.
        Engine.RegisterScene(WORLD_MAP, () => BuildWorldMap(giants));
        Engine.RegisterPrefab(HUD, () => Hud("HUD"));
        Engine.RegisterPrefab(PopupFactory.POPUP_SIMPLE, SimplePopup);
        Engine.RegisterPrefab(PopupFactory.POPUP_CONFIRMATION, ConfirmationPopup);
        Engine.RegisterPrefab(PopupFactory.POPUP_INPUT, InputPopup);
        Engine.RegisterPrefab("PropLantern", () => new GameObject("PropLantern"));
        Engine.RegisterPrefab("PropWell", () => new GameObject("PropWell"));
        // Registers one nebula prefab per giant, named by the giant's enum name followed by
        // "Nebula".
        foreach (GiantData giant in giants)
        {
            // The enum value is copied here so that each lambda builds the giant it was registered
            // for.
            Giants which = giant.giant;
            Engine.RegisterPrefab(which + "Nebula", () => Nebula(which));
        }
    }

    /// <summary>
    /// The boot scene: the InitializationManager with the service prefabs.
    /// </summary>
    public static void BuildBoot(List<MonoBehaviour> services)
    {
        InitializationManager boot = new GameObject("InitializationManager").AddComponent<InitializationManager>();
        // The services list is handed over as is, in the order Services.All gives it.
        Engine.SetField(boot, "servicePrefabs", services);
    }

    private static void BuildLoading()
    {
        LoadingViewController loading = new GameObject(LOADING).AddComponent<LoadingViewController>();
        GameObject constellations = Art.Child(loading.gameObject, "Constellations");
        // Two trails are placed under the constellation anchor, so the loading view finds them
        // under the object it is given.
        StarTrail[] trails = { Art.Child<StarTrail>(constellations, "Trail1"), Art.Child<StarTrail>(constellations, "Trail2") };
        Engine.SetField(loading, "constellationAnchorObject", constellations);
        Engine.SetField(loading, "loadingConstellations", trails);
    }

    private static void BuildWorldMap(GiantData[] giants)
    {
        WorldMapViewController map = new GameObject(WORLD_MAP).AddComponent<WorldMapViewController>();
        GameObject root = map.gameObject;
        Camera camera = Art.Child<Camera>(root, "WorldCamera");
        // The camera is pulled back to z = -10. It looks along +z at the z = 0 plane where the
        // locations lie.
        camera.transform.localPosition = new Vector3(0f, 0f, -10f);
        Transform bottom = Art.Child(root, "ScreenBottom").transform;
        bottom.localPosition = new Vector3(0f, -5f, 0f);
        GameObject scaler = Art.Child(root, "WorldScaler");
        // The positioner is nested under the scaler, and every location goes under the positioner.
        // Scaling and moving the world therefore affect all locations together.
        GameObject positioner = Art.Child(scaler, "WorldPositioner");

        LocationController[] locations = new LocationController[LOCATIONS.Length];
        GiantController[] giantControllers = new GiantController[giants.Length];
        for (int i = 0; i < LOCATIONS.Length; i++)
        {
            GameObject place = Art.Child(positioner, LOCATIONS[i]);
            place.transform.localPosition = new Vector3(i * LOCATION_SPACING, 0f, 0f);
            // Array.Find returns null when no giant's enum name equals the entry; that entry then
            // becomes a village.
            GiantData giant = Array.Find(giants, data => data.giant.ToString() == LOCATIONS[i]);
            locations[i] = giant == null ? Village(place) : Giant(place, giant);
            if (giant != null)
            {
                // The slot is chosen by the giant's enum value, not by its place in LOCATIONS, so
                // the array follows enum order. A giant whose name appears in no entry leaves its
                // slot null. The cast holds because Giant returns a GiantController.
                giantControllers[(int)giant.giant] = (GiantController)locations[i];
            }
        }

        Engine.SetField(map, "recognizer", root.AddComponent<TouchGestureRecognizer>());
        Engine.SetField(map, "locations", locations);
        Engine.SetField(map, "giants", giantControllers);
        Engine.SetField(map, "giantProgress", Progress(root));
        // This is a second HUD instance, separate from the registered HUD prefab, and it lives
        // under the map root.
        Engine.SetField(map, "worldHUD", ParentedHud(root));
        Engine.SetField(map, "worldScaler", scaler);
        Engine.SetField(map, "worldPositioner", positioner);
        Engine.SetField(map, "worldCamera", camera);
        Engine.SetField(map, "screenBottomAnchor", bottom);
        Engine.SetField(map, "villagerColourization", Colourization(root));
        Engine.SetField(map, "overworldMusic", Art.SilentClip("Overworld", 120f));
        Engine.SetField(map, "giantAwakenMusic", Art.SilentClip("GiantAwaken", 30f));
        Engine.SetField(map, "twitterBoard", TwitterBoard(root));
        Engine.SetField(map, "twitterButton", Art.Child<EventSystemListener>(root, "TwitterButton"));
    }

    private static LevelHUD ParentedHud(GameObject root)
    {
        LevelHUD hud = Hud("WorldHUD");
        // Passing false keeps the HUD's local transform as built instead of preserving its world
        // position.
        hud.transform.SetParent(root.transform, false);
        return hud;
    }

    private static LocationController Village(GameObject place)
    {
        VillageController village = place.AddComponent<VillageController>();
        Engine.SetField(village, "skyRamp", new Texture2D(4, 1));
        Engine.SetField(village, "firstDisplayDialogue", new DialogueData("Village", "FirstVisit", "village_first_visit"));
        VillagePropController props = Art.Child<VillagePropController>(place, "Props");
        // The small slot keeps the default size; only the medium slot has its size set.
        VillagePropSlot small = Art.Child<VillagePropSlot>(props.gameObject, "SmallSlot");
        VillagePropSlot medium = Art.Child<VillagePropSlot>(props.gameObject, "MediumSlot");
        Engine.SetField(medium, "size", VillageSlotSize.Medium);
        Engine.SetField(props, "slots", new VillagePropSlot[] { small, medium });
        for (int i = 0; i < 2; i++)
        {
            Villager(place, "Villager" + (i + 1));
        }
        return village;
    }

    private static void Villager(GameObject place, string name)
    {
        VillagerController villager = Art.Child<VillagerController>(place, name);
        BoxCollider area = villager.gameObject.AddComponent<BoxCollider>();
        area.size = new Vector3(8f, 2f, 0f);
        // The expressions are held as object so that SetField writes into the one instance that is
        // later stored on the villager, even if the type is a value type.
        object expressions = new VillagerController.VillagerExpression();
        Engine.SetField(expressions, "apathyFace", Art.Child(villager.gameObject, "Apathy"));
        GameObject[] faces = new GameObject[GiantsConstants.NUM_GIANTS];
        for (int i = 0; i < faces.Length; i++)
        {
            // Faces are named by casting each index to Emotion, one face per giant index from 0 to
            // NUM_GIANTS - 1.
            faces[i] = Art.Child(villager.gameObject, ((VillagerController.Emotion)i).ToString());
        }
        Engine.SetField(expressions, "emotionFaces", faces);
        Engine.SetField(villager, "expressions", expressions);
        Engine.SetField(villager, "confinedArea", area);
        Engine.SetField(villager, "shouldWalk", true);
        // The animator gets an empty clip table, so no trigger on it raises an event.
        Engine.SetField(villager, "animationController", Art.Mecanim(Art.Child(villager.gameObject, "Animation"), new Dictionary<string, AnimationClip>()));
    }

    private static LocationController Giant(GameObject place, GiantData giant)
    {
        GiantController controller = place.AddComponent<GiantController>();
        Engine.SetField(controller, "giantData", giant);
        Engine.SetField(controller, "dormantSkyRamp", new Texture2D(4, 1));
        Engine.SetField(controller, "awakenSkyRamp", new Texture2D(4, 1));
        Engine.SetField(controller, "mecanimController", Art.Mecanim(Art.Child(place, "Giant"), new Dictionary<string, AnimationClip>()));
        // For a giant whose enum name is X, the dialogue is keyed "X_first_visit".
        Engine.SetField(controller, "firstDisplayDialogue", new DialogueData(giant.giant.ToString(), "FirstVisit", giant.giant + "_first_visit"));
        Engine.SetField(controller, "awakenedGameObjects", new GameObject[] { Art.Child(place, "Awake") });
        Engine.SetField(controller, "dormantGameObjects", new GameObject[] { Art.Child(place, "Dormant") });
        Engine.SetField(controller, "giantAwkenableAssets", new AwakenableAsset[] { Awakenable(place) });
        return controller;
    }

    /// <summary>
    /// A landmark whose awake sprite fades in over its dormant one.
    /// </summary>
    private static AwakenableAsset Awakenable(GameObject place)
    {
        AwakenableAsset asset = Art.Child<AwakenableAsset>(place, "Landmark");
        // The sprite-set type is non-public, so it is reached through reflection. If no such
        // nested type exists, the null type makes Array.CreateInstance throw.
        Type setType = typeof(AwakenableAsset).GetNestedType("AwakenableSpriteSet", BindingFlags.NonPublic);
        // The array is built with the nested element type rather than as object[], so it matches
        // the type of awakenableSprites.
        Array sets = Array.CreateInstance(setType, 1);
        // Passing true allows a non-public parameterless constructor.
        object set = Activator.CreateInstance(setType, true);
        Engine.SetField(set, "awakenedSprite", Art.Child<SpriteRenderer>(asset.gameObject, "AwakeSprite"));
        Engine.SetField(set, "dormantSprite", Art.Child<SpriteRenderer>(asset.gameObject, "DormantSprite"));
        sets.SetValue(set, 0);
        Engine.SetField(asset, "awakenableSprites", sets);
        return asset;
    }

    /// <summary>
    /// The progress bar: a chunk per level of each giant, and a shard per giant.
    /// </summary>
    private static GiantProgress Progress(GameObject root)
    {
        GiantProgress progress = Art.Child<GiantProgress>(root, "GiantProgress");
        GiantProgressBars bars = Art.Child<GiantProgressBars>(progress.gameObject, "Bars");
        bars.gameObject.AddComponent<RectTransform>();
        GiantProgressShards shards = Art.Child<GiantProgressShards>(progress.gameObject, "Shards");
        // These array fields are assigned directly, the rest through SetField.
        bars.giants = new GameObject[GiantsConstants.NUM_GIANTS];
        bars.giantChunks = new GiantProgressBarChunks[GiantsConstants.NUM_GIANTS];
        shards.shards = new MecanimController[GiantsConstants.NUM_GIANTS];
        for (int g = 0; g < GiantsConstants.NUM_GIANTS; g++)
        {
            bars.giants[g] = Art.Child(bars.gameObject, ((Giants)g).ToString());
            bars.giantChunks[g] = new GiantProgressBarChunks();
            bars.giantChunks[g].chunks = new MecanimController[Services.LEVELS_PER_GIANT];
            for (int i = 0; i < Services.LEVELS_PER_GIANT; i++)
            {
                // Each giant gets LEVELS_PER_GIANT chunks: two per giant, so NUM_GIANTS × 2 in
                // all. Firing the completed trigger on a chunk raises the activate-complete event
                // after 0.5 seconds.
                bars.giantChunks[g].chunks[i] = Art.Mecanim(Art.Child(bars.giants[g], "Chunk" + (i + 1)), new Dictionary<string, AnimationClip>
                {
                    { GiantProgressBars.TRIGGER_COMPLETED, Art.Clip(0.5f, GiantProgressBars.EVENT_ACTIVATE_COMPLETE) },
                });
            }
            GameObject shardGroup = Art.Child(shards.gameObject, ((Giants)g).ToString());
            // Shard groups start inactive; only their inner shard animators are stored.
            shardGroup.SetActive(false);
            // The shard's clip is keyed by the empty trigger name and raises ShardBurstComplete
            // when it ends.
            shards.shards[g] = Art.Mecanim(Art.Child(shardGroup, "Shard"), new Dictionary<string, AnimationClip>
            {
                { string.Empty, Art.Clip(0.5f, "ShardBurstComplete") },
            });
        }
        Engine.SetField(progress, "barHandler", bars);
        Engine.SetField(progress, "shardHandler", shards);
        return progress;
    }

    private static VillagerColourizationController Colourization(GameObject root)
    {
        VillagerColourizationController colourization = Art.Child<VillagerColourizationController>(root, "VillagerColourization");
        VillagerColourizationController.ColourizationSetting setting = new VillagerColourizationController.ColourizationSetting();
        setting.colourizationMaterial = new Material(Shader.Find("Giants/Villager"));
        setting.colourRanges = new VillagerColourizationController.GiantColourRange[GiantsConstants.NUM_GIANTS];
        for (int g = 0; g < setting.colourRanges.Length; g++)
        {
            // The ranges split 0–1 into steps of 0.2: giant 0 gets 0–0.2 and giant 4 gets 0.8–1.0.
            // A sixth giant would start at 1.0.
            setting.colourRanges[g].lowerBound = g * 0.2f;
            setting.colourRanges[g].upperBound = (g + 1) * 0.2f;
        }
        Engine.SetField(colourization, "colourSettings", new VillagerColourizationController.ColourizationSetting[] { setting });
        return colourization;
    }

    private static TwitterBoard TwitterBoard(GameObject root)
    {
        TwitterBoard board = Art.Child<TwitterBoard>(root, "TwitterBoard");
        TwitterDisplay[] displays = new TwitterDisplay[2];
        for (int i = 0; i < displays.Length; i++)
        {
            displays[i] = Art.Child<TwitterDisplay>(board.gameObject, "Tweet" + (i + 1));
            Engine.SetField(displays[i], "text", Art.Label(displays[i].gameObject, "Text"));
            // Each tweet's Tweet_Off clip raises AnimOver after 0.3 seconds.
            Engine.SetField(displays[i], "mecanimController", Art.Mecanim(Art.Child(displays[i].gameObject, "Animation"), new Dictionary<string, AnimationClip>
            {
                { "Tweet_Off", Art.Clip(0.3f, "AnimOver") },
            }));
        }
        Engine.SetField(board, "tweetDisplay", displays);
        Engine.SetField(board, "canvasGroup", board.gameObject.AddComponent<CanvasGroup>());
        // The board starts hidden, after its fields are wired.
        board.gameObject.SetActive(false);
        return board;
    }

    /// <summary>
    /// The HUD of levels and of the world map, with its fade and game-over clips.
    /// </summary>
    public static LevelHUD Hud(string name)
    {
        LevelHUD hud = new GameObject(name).AddComponent<LevelHUD>();
        GameObject go = hud.gameObject;
        Engine.SetField(hud, "pauseButton", Art.Child(go, "PauseButton"));
        Engine.SetField(hud, "eventInterceptor", Art.Child(go, "TapInterceptor"));
        GameObject pauseMenu = Art.Child(go, "PauseMenu");
        // The pause menu starts hidden, and the two volume sliders are created inside it.
        pauseMenu.SetActive(false);
        Engine.SetField(hud, "pauseMenu", pauseMenu);
        Engine.SetField(hud, "restartLevelButton", Art.Child(go, "RestartButton"));
        Engine.SetField(hud, "quitLevelButton", Art.Child(go, "QuitButton"));
        Engine.SetField(hud, "skipLevelButton", Art.Child(go, "SkipButton"));
        Engine.SetField(hud, "musicVolumeSlider", Art.Child<Slider>(pauseMenu, "MusicVolume"));
        Engine.SetField(hud, "sfxVolumeSlider", Art.Child<Slider>(pauseMenu, "SFXVolume"));
        // Each fade trigger maps to a 0.5-second clip whose end raises the matching reset event.
        MecanimController fade = Art.Mecanim(Art.Child(go, "Fade"), new Dictionary<string, AnimationClip>
        {
            { "Fade-In", Art.Clip(0.5f, "ResetFadedIn") },
            { "Fade-Out", Art.Clip(0.5f, "ResetFadedOut") },
        });
        // The fade and game-over objects start inactive.
        fade.gameObject.SetActive(false);
        MecanimController gameOver = Art.Mecanim(Art.Child(go, "GameOver"), new Dictionary<string, AnimationClip>
        {
            { "FadeToBlack", Art.Clip(0.5f, "FadeToBlackOver") },
            { "FadeFromBlack", Art.Clip(0.5f, "FadeFromBlack") },
        });
        gameOver.gameObject.SetActive(false);
        Engine.SetField(hud, "fadeAnimationController", fade);
        Engine.SetField(hud, "gameOverAnimationController", gameOver);
        Engine.SetField(hud, "fadeOutImage", Art.Child<Image>(go, "FadeImage"));
        return hud;
    }

    /// <summary>
    /// A giant's nebula for the loading screen: a star per level, with an object per tier.
    /// </summary>
    private static NebulaController Nebula(Giants giant)
    {
        NebulaController nebula = new GameObject(giant + "Nebula").AddComponent<NebulaController>();
        nebula.giant = giant;
        NebulaStar[] stars = new NebulaStar[Services.LEVELS_PER_GIANT];
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i] = Art.Child<NebulaStar>(nebula.gameObject, "Star" + (i + 1));
            // One tier slot is made per LevelCompletionTier value. Every tier object starts
            // inactive and holds exactly one GameObject.
            NebulaStar.NebulaObjects[] tiers = new NebulaStar.NebulaObjects[EnumUtils.GetLength<LevelCompletionTier>()];
            for (int t = 0; t < tiers.Length; t++)
            {
                GameObject tier = Art.Child(stars[i].gameObject, ((LevelCompletionTier)t).ToString());
                tier.SetActive(false);
                tiers[t] = new NebulaStar.NebulaObjects();
                tiers[t].obj = new GameObject[] { tier };
            }
            Engine.SetField(stars[i], "stars", tiers);
        }
        Engine.SetField(nebula, "stars", stars);
        return nebula;
    }

    private static T Popup<T>(string name) where T : SlideInPopup
    {
        T popup = new GameObject(name).AddComponent<T>();
        // Every popup type gets a Content child as its container, before its own labels and
        // buttons are added.
        Engine.SetField(popup, "contentContainer", Art.Child<RectTransform>(popup.gameObject, "Content"));
        return popup;
    }

    private static UnityEngine.Object SimplePopup()
    {
        SimplePopup popup = Popup<SimplePopup>(PopupFactory.POPUP_SIMPLE);
        Engine.SetField(popup, "contentLabel", Art.Label(popup.gameObject, "Text"));
        // The GameObject is returned, not the component, as the prefab for the popup name.
        return popup.gameObject;
    }

    private static UnityEngine.Object ConfirmationPopup()
    {
        ConfirmationPopup popup = Popup<ConfirmationPopup>(PopupFactory.POPUP_CONFIRMATION);
        Engine.SetField(popup, "contentLabel", Art.Label(popup.gameObject, "Text"));
        Engine.SetField(popup, "yesNoButtons", new Button[] { Art.Child<Button>(popup.gameObject, "Yes"), Art.Child<Button>(popup.gameObject, "No") });
        return popup.gameObject;
    }

    private static UnityEngine.Object InputPopup()
    {
        InputPopup popup = Popup<InputPopup>(PopupFactory.POPUP_INPUT);
        Engine.SetField(popup, "titleLabel", Art.Label(popup.gameObject, "Title"));
        InputField input = Art.Child<InputField>(popup.gameObject, "Input");
        // The input's text component is a Text child, so the input field has a label to render
        // into.
        input.textComponent = Art.Label(input.gameObject, "Text");
        Engine.SetField(popup, "textInput", input);
        Engine.SetField(popup, "buttons", new Button[] { Art.Child<Button>(popup.gameObject, "Ok"), Art.Child<Button>(popup.gameObject, "Cancel") });
        return popup.gameObject;
    }
}
