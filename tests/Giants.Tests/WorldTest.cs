using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts the game as the host does: the boot scene's InitializationManager binds the services,
/// and the world map is pushed through the loading scene.
/// </summary>
public abstract class WorldTest : GameTest
{
    protected GiantData[] giants;

    /// <summary>
    /// The world map on screen; coming back from a level loads it again.
    /// </summary>
    protected WorldMapViewController map
    {
        get { return UnityEngine.Object.FindObjectOfType<WorldMapViewController>(); }
    }

    protected DataManager Data
    {
        get { return ServiceLocator.Get<DataManager>(); }
    }

    protected void StartGame(Action<DataManager> beforeStart = null)
    {
        Engine.Reset();
        giants = Services.Giants();
        Scenes.Register(giants);
        Engine.RegisterScene("Boot", () => Scenes.BuildBoot(Services.All(giants)));
        Application.LoadLevelAdditiveAsync("Boot");
        Engine.Frame(0.1f);
        if (beforeStart != null)
        {
            Engine.Frame(0.1f);
            beforeStart(Data);
        }
        Assert.True(Engine.RunUntil(() => Started() && Engine.GetField<bool>(map, "shouldAcceptUserInput"), 30f));
    }

    protected static bool Started()
    {
        return UnityEngine.Object.FindObjectOfType<WorldMapViewController>() != null && UnityEngine.Object.FindObjectOfType<LoadingViewController>() == null;
    }

    /// <summary>
    /// A finger swipes across the screen: to the right moves to the location on the left.
    /// </summary>
    protected static void Swipe(bool toTheRight)
    {
        float from = toTheRight ? 200f : 1000f;
        Input.Swipe(new Vector2(from, 360f), new Vector2(1200f - from, 360f), 4);
        Engine.Run(3f);
    }

    protected LocationController Location(string name)
    {
        return Find<LocationController>(map, name);
    }

    /// <summary>
    /// Presses the narrator's continue until its conversation closes.
    /// </summary>
    protected void FinishNarration()
    {
        GiantsNarrationDialogueContext narrator = ServiceLocator.Get<GiantsDialogueManager>().GetComponentInChildren<GiantsNarrationDialogueContext>(true);
        Assert.True(Engine.RunUntil(() =>
        {
            narrator.HandleContinueButtonPressed();
            return !narrator.gameObject.activeSelf;
        }, 30f));
    }

    protected string NarratorLine()
    {
        GiantsNarrationDialogueContext narrator = ServiceLocator.Get<GiantsDialogueManager>().GetComponentInChildren<GiantsNarrationDialogueContext>(true);
        return Find<UnityEngine.UI.Text>(Find<NarrativeLine>(narrator, "Line1"), "Text").text;
    }

    /// <summary>
    /// Waits until the world map takes a tap on its interceptor, then taps it.
    /// </summary>
    protected void TapInterceptor()
    {
        GiantProgress progress = map.GetComponentInChildren<GiantProgress>();
        Engine.RunUntil(() => progress.CanClick(), 10f);
        Find<LevelHUD>(map, "WorldHUD").OnInterceptorPressed();
    }

    /// <summary>
    /// A level scene that reports its completion once shown and goes back to the world map.
    /// </summary>
    protected void RegisterTinyLevel(string levelName, float completion)
    {
        Engine.RegisterScene(levelName, () =>
        {
            TinyLevel level = new GameObject(levelName).AddComponent<TinyLevel>();
            level.completion = completion;
        });
    }

    private class TinyLevel : SceneMonobehaviour
    {
        public float completion;
        private LevelViewController.Data data;
        private bool displayed;

        public override void OnViewCreate(object input)
        {
            data = input as LevelViewController.Data;
        }

        public override IEnumerator OnViewDisplay()
        {
            displayed = true;
            yield break;
        }

        private void Update()
        {
            if (displayed)
            {
                displayed = false;
                data.levelCompletedCallback(completion);
                ServiceLocator.Get<GiantsNavigationSceneManager>().PopScene("Loading");
            }
        }
    }
}
