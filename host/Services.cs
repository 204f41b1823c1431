// The service prefabs that InitializationManager binds, with the serialized data the game's
// scenes would give them.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Services
{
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
            data.giant = (Giants)g;
            data.name = data.giant + "Data";
            data.narrationDialogueFile = data.giant.ToString();
            data.giantPlayerFace = Art.BlankSprite("Face-0" + (g + 1));
            data.giantLevelMusic = new GiantData.LevelMusic();
            data.giantLevelMusic.audio = Art.SilentClip(data.giant + "Music", 60f);
            data.levels = new LevelData[LEVELS_PER_GIANT];
            for (int i = 0; i < LEVELS_PER_GIANT; i++)
            {
                LevelData level = ScriptableObject.CreateInstance<LevelData>();
                level.giant = data.giant;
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
            Engine.SetField(manager, "dialogueContextPrefabs", new AbstractDialogueContext[] { FullScreenContext(), NarratorContext() });
            return manager;
        });
    }

    private static AbstractDialogueContext FullScreenContext()
    {
        GameObject go = new GameObject("FullScreenDialogueCanvas");
        GameObject panel = Art.Child(go, "Panel");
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
        NarrativeLine[] lines = new NarrativeLine[3];
        for (int i = 0; i < lines.Length; i++)
        {
            lines[i] = Art.Child<NarrativeLine>(go, "Line" + (i + 1));
            Engine.SetField(lines[i], "lineLabel", Art.Label(lines[i].gameObject, "Text"));
            lines[i].gameObject.SetActive(false);
        }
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
            Engine.SetField(inHouse, "AdFrame", Art.Child<BRATEVELAdFrame>(inHouse.gameObject, "AdFrame"));
            Engine.SetField(inHouse, "maxPreferredInterstitials", 1);
            ChartboostAdService chartboost = Art.Child<ChartboostAdService>(manager.gameObject, "ChartboostAdService");
            UnityAdService unityAds = Art.Child<UnityAdService>(manager.gameObject, "UnityAdService");
            Engine.SetField(manager, "adServices", new List<BaseBRATEVELAdService> { inHouse, chartboost, unityAds });
            manager.PopulateAdServiceLists();
            return manager;
        });
    }
}
