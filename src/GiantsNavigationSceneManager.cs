/*
 * Registers a console command that opens a scene by name using the Curiosity giant's data. It also
 * wraps scene preloading so the loading scene is cached once preloading finishes.
 */
using UnityEngine;

public class GiantsNavigationSceneManager : NavigationSceneManager {
    private LoadingViewController cachedLoadingScene;

    public LoadingViewController CachedLoadingScene {
        get { return cachedLoadingScene; }
    }

	// Use this for initialization
	public void Start () {

        CmdSystem.Add("load", LoadLevel, CmdFlags.Cheat, "Loads a given level by name without narrative (eg. Level_01)");
	}

    private void LoadLevel(CmdArgs args) {
        DataManager dataManager = ServiceLocator.Get<DataManager>();
        if (dataManager != null) {
            GiantData data = dataManager.GetDataForGiant(Giants.Curiosity);
            // The completion callback ignores its argument, so finishing the level records no
            // progress.
            LevelViewController.Data debugLevelData = new LevelViewController.Data(levelCompletionPercentage => { return; }, data);

            PushScene(args[1], "Loading", debugLevelData);
        }
    }

    /// <summary>
    /// Declared with new, so only calls made through this type get the caching. The loading scene
    /// is cached when progress reaches 1, before the caller's callback runs.
    /// </summary>
    public new void PreloadScenes(SceneManager.ProgressCallback loadingCallback) {
        base.PreloadScenes(delegate(float progress) { 
            if (progress >= 1) {
                cachedLoadingScene = (GetSceneForID("Loading").sceneRoot as LoadingViewController);
            }
            loadingCallback(progress);
            });
    }
}
