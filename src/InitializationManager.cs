/*
 * Boot object for the first scene. Start keeps the screen awake, handles saved data and social
 * logins, and binds the service prefabs to the ServiceLocator. It then runs a coroutine that
 * initializes the services in a fixed order and preloads scenes. When preloading reports
 * completion, it pushes the world map scene and destroys itself.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class InitializationManager : MonoBehaviour
{
    /* SERIALIZED */
    [SerializeField]
    private List<MonoBehaviour> servicePrefabs;
    /// <summary>
    /// Build platform, environment and client version, set in the inspector and readable through
    /// the nested class's getters.
    /// </summary>
    [SerializeField]
    private InitializationVariables initializationVariables;
    [SerializeField]
    private bool deletePlayerPrefs;
    [SerializeField]
    private bool enableDebugMenu;
    /* END SERIALIZED */

    /* PRIVATE */
    private void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        if (deletePlayerPrefs)
        {
            // This inspector option wipes all PlayerPrefs on every launch. The same handler is
            // registered as the "deleteplayerprefs" console command.
            DeletePlayerPrefs(null);
        }
        CmdSystem.Add("deleteplayerprefs", DeletePlayerPrefs, CmdFlags.None, "Deletes your save game.");
        GiantsUtils.HandleSocialLogins();

        // Initialize Twitter
        Prime31.TwitterCombo.init("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET");

        // Binding must happen before InitializeManagers, which looks up every service with
        // ServiceLocator.Get.
        SetupManagers();

        StartCoroutine(this.InitializeManagers());
    }
    private void SetupManagers()
    {
        if (servicePrefabs != null)
        {
            for (int i = 0; i < servicePrefabs.Count; ++i)
            {
                // A null list is tolerated and binds nothing.
                ServiceLocator.BindPrefab(servicePrefabs[i]);
            }
        }
    }
    private IEnumerator InitializeManagers()
    {
        ServiceLocator.Get<PerformanceManager>().Initialize();
        ServiceLocator.Get<SkyController>().Initialize();

        ServiceLocator.Get<AudioManager>().Initialize();

        // The dialogue, ad and navigation services are initialized only after the end of the
        // current frame.
        yield return new WaitForEndOfFrame();

        ServiceLocator.Get<GiantsDialogueManager>().Initialize();
        ServiceLocator.Get<BRATEVELAdManager>().Initialize();
        ServiceLocator.Get<GiantsNavigationSceneManager>().PreloadScenes(PreloadScenesDone);
    }
    private void PreloadScenesDone(float progress)
    {
        // The callback can arrive with partial progress. Only a value of exactly 1.0 moves on to
        // the world map.
        if (progress == 1.0f)
        {
            WorldMapViewController.WorldMapState state = new WorldMapViewController.WorldMapState(enableDebugMenu);
            ServiceLocator.Get<GiantsNavigationSceneManager>().PushScene("World Map", "Loading", state, null);
            Destroy(this.gameObject);
        }
    }
    private void DeletePlayerPrefs(CmdArgs args)
    {
        PlayerPrefs.DeleteAll();
    }

    /* NESTED TYPES */
    [Serializable]
    private class InitializationVariables
    {
        /* SERIALIZED */
        [SerializeField]
        private Platform buildPlatform;
        [SerializeField]
        private Environment buildEnvironment;
        [SerializeField]
        private string clientVersion;
        /* END SERIALIZED */

        /* PUBLIC - PROPERTIES */
        public Platform BuildPlatform { get { return buildPlatform; } }
        public Environment BuildEnvironment { get { return buildEnvironment; } }
        public string ClientVersion { get { return clientVersion;} }
        /* PUBLIC - PROPERTIES */
    }
}
