using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Loads scenes additively by name and moves between them through a loading scene. Each loaded
/// scene is kept under an ID with its SceneMonobehaviour root; a cached root is hidden when left,
/// any other is unloaded.
/// </summary>
public class SceneManager : MonoBehaviour {

    public delegate void ProgressCallback(float progress);

    [SerializeField]
    private List<string> preloadSceneNames = new List<string>();

    private Dictionary<string, Scene> loadedScenes = new Dictionary<string, Scene>();
    private Scene currentScene;

    /// <summary>
    /// Loads and caches each listed scene under its own name, reporting the share done; the last
    /// report is exactly 1.
    /// </summary>
    protected void PreloadScenes(ProgressCallback loadingCallback) {
        StartCoroutine(PreloadScenesCoroutine(loadingCallback));
    }

    protected void LoadSceneWithTransition(string sceneID, string sceneName, string loadingSceneName, object inputData, SceneLoadedCallback sceneLoadedDelegate) {
        StartCoroutine(TransitionCoroutine(sceneID, sceneName, loadingSceneName, inputData, sceneLoadedDelegate));
    }

    protected Scene GetSceneForID(string sceneID) {
        Scene scene;
        loadedScenes.TryGetValue(sceneID, out scene);
        return scene;
    }

    private IEnumerator PreloadScenesCoroutine(ProgressCallback loadingCallback) {
        int count = preloadSceneNames.Count;
        for (int i = 0; i < count; i++) {
            string sceneName = preloadSceneNames[i];
            yield return StartCoroutine(LoadScene(sceneName, sceneName));
            Scene scene = GetSceneForID(sceneName);
            scene.sceneRoot.IsCached = true;
            HideScene(scene);
            loadingCallback((float)(i + 1) / count);
        }
        if (count == 0) {
            loadingCallback(1f);
        }
    }

    /// <summary>
    /// Shows the loading scene, hides and keeps or unloads the current one, loads or shows the
    /// next and creates it after its Start, hides the loading scene, displays the next (its
    /// transition in), then calls back.
    /// </summary>
    private IEnumerator TransitionCoroutine(string sceneID, string sceneName, string loadingSceneName, object inputData, SceneLoadedCallback sceneLoadedDelegate) {
        Scene loadingScene = string.IsNullOrEmpty(loadingSceneName) ? null : GetSceneForID(loadingSceneName);
        if (loadingScene != null) {
            ShowScene(loadingScene);
            yield return StartCoroutine(loadingScene.sceneRoot.OnViewDisplay());
        }

        Scene previousScene = currentScene;
        currentScene = null;
        if (previousScene != null) {
            yield return StartCoroutine(previousScene.sceneRoot.OnViewHide());
            if (previousScene.sceneRoot.IsCached) {
                HideScene(previousScene);
            } else {
                previousScene.sceneRoot.OnViewRemove();
                loadedScenes.Remove(previousScene.SceneID);
                Destroy(previousScene.sceneRoot.gameObject);
                // The unloaded objects are gone by the next frame.
                yield return null;
            }
        }

        Scene nextScene = GetSceneForID(sceneID);
        if (nextScene == null || nextScene.SceneName != sceneName) {
            yield return StartCoroutine(LoadScene(sceneID, sceneName));
            nextScene = GetSceneForID(sceneID);
        } else {
            ShowScene(nextScene);
        }
        currentScene = nextScene;
        nextScene.sceneRoot.OnViewCreate(inputData);

        if (loadingScene != null) {
            yield return StartCoroutine(loadingScene.sceneRoot.OnViewHide());
            HideScene(loadingScene);
        }
        yield return StartCoroutine(nextScene.sceneRoot.OnViewDisplay());

        if (sceneLoadedDelegate != null) {
            sceneLoadedDelegate();
        }
    }

    /// <summary>
    /// The scene is built at the start of a frame, before its Start; this resumes after that.
    /// </summary>
    private IEnumerator LoadScene(string sceneID, string sceneName) {
        yield return Application.LoadLevelAdditiveAsync(sceneName);
        foreach (SceneMonobehaviour root in FindObjectsOfType<SceneMonobehaviour>()) {
            if (!IsLoadedRoot(root)) {
                loadedScenes[sceneID] = new Scene(sceneName, sceneID, root);
                break;
            }
        }
    }

    private bool IsLoadedRoot(SceneMonobehaviour root) {
        foreach (Scene scene in loadedScenes.Values) {
            if (scene.sceneRoot == root) {
                return true;
            }
        }
        return false;
    }

    private void ShowScene(Scene scene) {
        scene.sceneRoot.OnViewWillEnable();
        scene.sceneRoot.gameObject.SetActive(true);
        scene.sceneRoot.OnViewEnabled();
    }

    private void HideScene(Scene scene) {
        scene.sceneRoot.OnViewWillDisable();
        scene.sceneRoot.gameObject.SetActive(false);
        scene.sceneRoot.OnViewDisabled();
    }
}
