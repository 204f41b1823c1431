// The service prefabs that InitializationManager binds, with the serialized data the game's
// scenes would give them.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the giants' data and the service prefabs that InitializationManager binds. Giants makes
/// one GiantData per giant index, with LEVELS_PER_GIANT LevelData each, and the same array feeds
/// both DataManager and the world map. Each service builder wraps its construction in a lambda
/// passed to Engine.BuildPrefab, which returns the built component. It wires child objects,
/// placeholder art and counts through Engine.SetField. All calls every builder once and returns the
/// results as a list in binding order.
/// </summary>
public static class Services
{
    /// <summary>
    /// Scenes uses the same constant for progress chunks and nebula stars, so the levels, chunks
    /// and stars stay equal in number.
    /// </summary>
    public const int LEVELS_PER_GIANT = 2;

    /// <summary>
    /// The five giants with two levels each; a level's asset name is its scene's name.
    /// </summary>
    public static GiantData[] Giants()
    {
        GiantData[] giants = new GiantData[GiantsConstants.NUM_GIANTS];
        for (int g = 0; g < giants.Length; g++)
        {
            GiantData data = ScriptableObject.CreateInstance<GiantData>();
            // The array index equals the enum value, which the world map relies on when it slots
            // each giant controller.
            data.giant = (Giants)g;
            data.name = data.giant + "Data";
            data.narrationDialogueFile = data.giant.ToString();
            // The face name is built from the one-based index: giant 0 gets "Face-01" and giant 3
            // gets "Face-04".
            data.giantPlayerFace = Art.BlankSprite("Face-0" + (g + 1));
            data.giantLevelMusic = new GiantData.LevelMusic();
            data.giantLevelMusic.audio = Art.SilentClip(data.giant + "Music", 60f);
            data.levels = new LevelData[LEVELS_PER_GIANT];
            for (int i = 0; i < LEVELS_PER_GIANT; i++)
            {
                LevelData level = ScriptableObject.CreateInstance<LevelData>();
                level.giant = data.giant;
                // For a giant whose enum name is X, the levels are named "XLevel1" and "XLevel2".
                level.name = data.giant + "Level" + (i + 1);
                data.levels[i] = level;
            }
            giants[g] = data;
        }
        return giants;
    }

    public static DataManager DataManager(GiantData[] giants)
    {
        return Engine.BuildPrefab(() =>
        {
            DataManager manager = new GameObject("DataManager").AddComponent<DataManager>();
            Engine.SetField(manager, "giantData", giants);
            // Resources.Load returns null when no text asset of that name exists, and the field
            // then gets null.
            Engine.SetField(manager, "narrativeRewardTextFile", Resources.Load<TextAsset>("NarrativeRewards"));
            Engine.SetField(manager, "customizationRewardTextFile", Resources.Load<TextAsset>("CustomizationRewards"));
            Engine.SetField(manager, "villageRewardTextFile", Resources.Load<TextAsset>("VillageRewards"));
            Engine.SetField(manager, "twitterTopicsTextFile", Resources.Load<TextAsset>("TwitterTopics"));
            Engine.SetField(manager, "epilogueDialogueData", new DialogueData("Epilogue", "Epilogue", null));
            return manager;
        });
    }

    public static GiantsDialogueManager DialogueManager()
    {
        return Engine.BuildPrefab(() =>
        {
            GiantsDialogueManager manager = new GameObject("GiantsDialogueManager").AddComponent<GiantsDialogueManager>();
            // The contexts are listed with the full-screen context first and the narrator context
            // second.
            Engine.SetField(manager, "dialogueContextPrefabs", new AbstractDialogueContext[] { FullScreenContext(), NarratorContext() });
            return manager;
        });
    }

    private static AbstractDialogueContext FullScreenContext()
    {
        GameObject go = new GameObject("FullScreenDialogueCanvas");
        GameObject panel = Art.Child(go, "Panel");
        // The narration controller sits on the canvas root, while its labels and options live
        // under Panel.
        NarrationAnimationController narration = go.AddComponent<NarrationAnimationController>();
        Engine.SetField(narration, "panel", panel);
        Engine.SetField(narration, "speakerLabel", Art.Label(panel, "Speaker"));
        Engine.SetField(narration, "lineLabel", Art.Label(panel, "Line"));
        Engine.SetField(narration, "optionLabels", new Text[] { Art.Label(panel, "Option1"), Art.Label(panel, "Option2") });
        GiantsFullScreenDialogueContext context = go.AddComponent<GiantsFullScreenDialogueContext>();
        Engine.SetField(context, "narrationAnimationController", narration);
        Engine.SetField(context, "colourizableParticleEmitters", new ParticleSystem[] { Art.Child<ParticleSystem>(go, "Particles") });
        return context;
    }

    private static AbstractDialogueContext NarratorContext()
    {
        GameObject go = new GameObject("NarratorDialogueCanvas");
        // Three narrative lines are made, each with a Text child and each starting inactive.
        NarrativeLine[] lines = new NarrativeLine[3];
        for (int i = 0; i < lines.Length; i++)
        {
            lines[i] = Art.Child<NarrativeLine>(go, "Line" + (i + 1));
            Engine.SetField(lines[i], "lineLabel", Art.Label(lines[i].gameObject, "Text"));
            lines[i].gameObject.SetActive(false);
        }
        // The De-Activate trigger raises DeactivateAnimOver after 0.5 seconds.
        MecanimController animation = Art.Mecanim(Art.Child(go, "Animation"), new Dictionary<string, AnimationClip>
        {
            { "De-Activate", Art.Clip(0.5f, "DeactivateAnimOver") },
        });
        GiantsNarrationDialogueContext context = go.AddComponent<GiantsNarrationDialogueContext>();
        Engine.SetField(context, "narrativeLines", lines);
        Engine.SetField(context, "contextAnimationController", animation);
        Engine.SetField(context, "poofWait", 0.1f);
        return context;
    }

    /// <summary>
    /// The ad manager with its three services: the in-house interstitial, preferred for one
    /// display a day, then Chartboost and Unity Ads.
    /// </summary>
    public static BRATEVELAdManager AdManager()
    {
        return Engine.BuildPrefab(() =>
        {
            BRATEVELAdManager manager = new GameObject("BRATEVELAdManager").AddComponent<BRATEVELAdManager>();
            BRATEVELInterstitialService inHouse = Art.Child<BRATEVELInterstitialService>(manager.gameObject, "BRATEVELInterstitialService");
            BRATEVELAdFrame adFrame = Art.Child<BRATEVELAdFrame>(inHouse.gameObject, "AdFrame");
            Engine.SetField(adFrame, "adImage", Art.Child<Image>(adFrame.gameObject, "AdImage"));
            Engine.SetField(inHouse, "AdFrame", adFrame);
            // This caps the in-house service's preferred interstitials at one.
            Engine.SetField(inHouse, "maxPreferredInterstitials", 1);
            ChartboostAdService chartboost = Art.Child<ChartboostAdService>(manager.gameObject, "ChartboostAdService");
            UnityAdService unityAds = Art.Child<UnityAdService>(manager.gameObject, "UnityAdService");
            // The in-house service comes first in the list. PopulateAdServiceLists runs only after
            // the list is assigned.
            Engine.SetField(manager, "adServices", new List<BaseBRATEVELAdService> { inHouse, chartboost, unityAds });
            manager.PopulateAdServiceLists();
            return manager;
        });
    }

    public static GiantsNavigationSceneManager NavigationSceneManager()
    {
        return Engine.BuildPrefab(() =>
        {
            GiantsNavigationSceneManager manager = new GameObject("GiantsNavigationSceneManager").AddComponent<GiantsNavigationSceneManager>();
            // Only the loading scene is preloaded, and Program reports it afterwards through
            // CachedLoadingScene.
            Engine.SetField(manager, "preloadSceneNames", new List<string> { Scenes.LOADING });
            return manager;
        });
    }

    public static PerformanceManager PerformanceManager()
    {
        return Engine.BuildPrefab(() =>
        {
            PerformanceManager manager = new GameObject("PerformanceManager").AddComponent<PerformanceManager>();
            Engine.SetField(manager, "lowPowerDeviceIDs", new string[] { "GT-I9000" });
            return manager;
        });
    }

    /// <summary>
    /// The sky: a sprite filling the sky camera and a tiler that builds its cloud textures from
    /// one wang tile that matches itself on every edge.
    /// </summary>
    public static SkyController SkyController()
    {
        return Engine.BuildPrefab(() =>
        {
            SkyController sky = new GameObject("SkyController").AddComponent<SkyController>();
            SpriteRenderer skySprite = Art.Child<SpriteRenderer>(sky.gameObject, "Sky");
            // The sky and the cloud sprites share a size of 10.24 by 7.68 world units.
            skySprite.sprite = Art.BlankSprite("Sky", 10.24f, 7.68f);
            skySprite.sharedMaterial = new Material(Shader.Find("Giants/Sky"));
            Camera skyCamera = Art.Child<Camera>(sky.gameObject, "SkyCamera");
            skyCamera.gameObject.AddComponent<CameraScaler>();
            SkyWangTiler tiler = Art.Child<SkyWangTiler>(sky.gameObject, "Clouds");
            // This relies on the tiler's object already carrying a SpriteRenderer, since
            // GetComponent returns null otherwise.
            SpriteRenderer clouds = tiler.GetComponent<SpriteRenderer>();
            clouds.sprite = Art.BlankSprite("Clouds", 10.24f, 7.68f);
            clouds.sharedMaterial = new Material(Shader.Find("Giants/Clouds"));
            WangTile tile = ScriptableObject.CreateInstance<WangTile>();
            // The set holds one 128×128 tile, and the tiler builds every cloud texture from it.
            Engine.SetField(tile, "wangTexture", new Texture2D(128, 128));
            WangTileSet tileSet = ScriptableObject.CreateInstance<WangTileSet>();
            Engine.SetField(tileSet, "tiles", new WangTile[] { tile });
            Engine.SetField(tiler, "skyTiles", tileSet);
            TweenShaderValue tween = tiler.gameObject.AddComponent<TweenShaderValue>();
            // The tween starts disabled, and Unity does not call Update on a disabled behaviour
            // until it is enabled.
            tween.enabled = false;
            Engine.SetField(tiler, "shaderTween", tween);
            Engine.SetField(sky, "skySprite", skySprite);
            Engine.SetField(sky, "skyCamera", skyCamera);
            Engine.SetField(sky, "skyTiles", tiler);
            return sky;
        });
    }

    public static AudioManager AudioManager()
    {
        return Engine.BuildPrefab(() =>
        {
            AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
            SoundPlayer music = Art.Child<SoundPlayer>(audio.gameObject, "Music");
            SoundPlayer sfx = Art.Child<SoundPlayer>(audio.gameObject, "SFX");
            // The music player gets two audio sources and the effects player four.
            Engine.SetField(music, "defaultAudioSourceCount", 2);
            Engine.SetField(sfx, "defaultAudioSourceCount", 4);
            Engine.SetField(audio, "music", music);
            Engine.SetField(audio, "sfx", sfx);
            return audio;
        });
    }

    /// <summary>
    /// This is for services that need no fields set, only a GameObject carrying the component.
    /// </summary>
    public static T Plain<T>(string name) where T : MonoBehaviour
    {
        return Engine.BuildPrefab(() => new GameObject(name).AddComponent<T>());
    }

    /// <summary>
    /// The letterbox narrative overlay.
    /// </summary>
    public static NarrativeController NarrativeController()
    {
        return Engine.BuildPrefab(() =>
        {
            NarrativeController narrative = new GameObject("NarrativeController").AddComponent<NarrativeController>();
            Engine.SetField(narrative, "managingCanvasGroup", narrative.gameObject.AddComponent<CanvasGroup>());
            Engine.SetField(narrative, "letterBoxTop", Art.Child<Image>(narrative.gameObject, "LetterBoxTop"));
            Engine.SetField(narrative, "letterBoxBottom", Art.Child<Image>(narrative.gameObject, "LetterBoxBottom"));
            Engine.SetField(narrative, "textBackground", Art.Child<Image>(narrative.gameObject, "TextBackground"));
            Engine.SetField(narrative, "narrativeLabel", Art.Label(narrative.gameObject, "Narrative"));
            return narrative;
        });
    }

    /// <summary>
    /// Two outfits and two hair styles, named as the rewards file names them.
    /// </summary>
    public static CustomizationManager CustomizationManager()
    {
        return Engine.BuildPrefab(() =>
        {
            CustomizationManager customization = new GameObject("CustomizationManager").AddComponent<CustomizationManager>();
            BRATEVELAtlas[] outfits = new BRATEVELAtlas[2];
            PlayerHair[] hairs = new PlayerHair[2];
            // Both lists get two entries each: Outfit_1 and Outfit_2, and Hair_1 and Hair_2.
            for (int i = 0; i < 2; i++)
            {
                outfits[i] = ScriptableObject.CreateInstance<BRATEVELAtlas>();
                outfits[i].name = "Outfit_" + (i + 1);
                // Each outfit atlas is built from two blank sprites, named Torso and Hood.
                outfits[i].Construct(new List<Sprite> { Art.BlankSprite("Torso"), Art.BlankSprite("Hood") });
                hairs[i] = ScriptableObject.CreateInstance<PlayerHair>();
                hairs[i].name = "Hair_" + (i + 1);
                // Hair sprites take the hair's name plus a side, for example "Hair_1Front" and
                // "Hair_1Back".
                Engine.SetField(hairs[i], "frontHair", Art.BlankSprite(hairs[i].name + "Front"));
                Engine.SetField(hairs[i], "backHair", Art.BlankSprite(hairs[i].name + "Back"));
            }
            Engine.SetField(customization, "heroOutfits", outfits);
            Engine.SetField(customization, "heroHairs", hairs);
            return customization;
        });
    }

    /// <summary>
    /// The services in the order InitializationManager binds them.
    /// </summary>
    public static List<MonoBehaviour> All(GiantData[] giants)
    {
        // Each builder runs once here, so every service prefab exists before the boot scene is
        // registered.
        return new List<MonoBehaviour>
        {
            PerformanceManager(),
            SkyController(),
            AudioManager(),
            DialogueManager(),
            AdManager(),
            NavigationSceneManager(),
            DataManager(giants),
            Plain<PopupManager>("PopupManager"),
            CustomizationManager(),
            NarrativeController(),
            Plain<LocationManager>("LocationManager"),
            Plain<ShaderManager>("ShaderManager"),
            Plain<AndroidBackButtonManager>("AndroidBackButtonManager"),
        };
    }
}
