/*
 * Brings up the services a scene needs when it runs outside the normal startup path. Initialize
 * keeps the screen awake and can wipe PlayerPrefs. It registers a console command that does the
 * same, handles social logins and binds every serialized service prefab into ServiceLocator. After
 * one end-of-frame wait it initializes the audio and dialogue managers. The callback passed to
 * Initialize runs last and gets the serialized default GiantData, so callers must run Initialize
 * as a coroutine to the end to receive it.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Prime31;

/**
 * Used by DebugInitializer and instatiated as a DebugInitObject.
 */
public class DebugInitializationManager : MonoBehaviour
{
    [SerializeField]
    private List<MonoBehaviour> servicePrefabs;

    [SerializeField]
    private InitializationVariables initializationVariables;

    [SerializeField]
    private GiantData defaultGiantData;

    [SerializeField]
    private bool deletePlayerPrefs;

    [SerializeField]
    private bool enableDebugMenu;

    /// <summary>
    /// SetupManagers binds the prefabs before InitializeManagers fetches the managers, so these two
    /// steps must keep their order.
    /// </summary>
    public IEnumerator Initialize(System.Action<GiantData> initializeOver = null)
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        if(deletePlayerPrefs)
        {
            // Passes null because DeletePlayerPrefs ignores its argument; the same method backs
            // the console command registered below.
            DeletePlayerPrefs(null);
        }

        CmdSystem.Add("deleteplayerprefs", 
                      DeletePlayerPrefs, 
                      CmdFlags.Normal, 
                      "Deletes your save game.");

        // Always handle social logins first so any errant calls that listen
        // for events get the proper handlers added.
        GiantsUtils.HandleSocialLogins();
        TwitterCombo.init("YOUR_TWITTER_API_KEY", "YOUR_TWITTER_API_SECRET");

        SetupManagers();
        // Yields until both managers are initialized, so initializeOver never runs before them.
        yield return StartCoroutine(InitializeManagers());

        if (initializeOver != null)
        {
            initializeOver(defaultGiantData);
        }
    }

    private void SetupManagers()
    {
        if(servicePrefabs != null)
        {
            // A null list binds nothing, and the count is read once before the loop.
            for(int i = 0, length = servicePrefabs.Count; i < length; ++i)
            {
                ServiceLocator.BindPrefab(servicePrefabs[i]);
            }
        }
    }

    /**
     * Wait for end of frame and then start initializing the managers.
     */
    private IEnumerator InitializeManagers()
    {
        yield return new WaitForEndOfFrame();

        // Audio is initialized before dialogue; both are fetched from ServiceLocator after the
        // prefabs were bound.
        ServiceLocator.Get<AudioManager>().Initialize();
        ServiceLocator.Get<GiantsDialogueManager>().Initialize();
    }

    /**
     * Put all the properties in a class to be serialized easily.
     */
    [System.Serializable]
    private class InitializationVariables
    {
        [SerializeField]
        private Platform buildPlatform;

        [SerializeField]
        private Environment buildEnvironment;

        [SerializeField]
        private string clientVersion;

        public Platform BuildPlatform
        {
            get
            {
                return buildPlatform;
            }
        }

        public Environment BuildEnvironment
        {
            get
            {
                return buildEnvironment;
            }
        }

        public string ClientVersion
        {
            get
            {
                return clientVersion;
            }
        }
    }

    private void DeletePlayerPrefs(CmdArgs args)
    {
        PlayerPrefs.DeleteAll();
    }
}
