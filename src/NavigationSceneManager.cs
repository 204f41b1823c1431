/*
 * Tracks navigation history as a stack of scenes paired with their input data. Pushing loads a new
 * scene. Popping discards the top and reloads the scene beneath it with the data it first
 * received. Both go through the inherited LoadSceneWithTransition.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NavigationSceneManager : SceneManager {

    protected Stack<KeyValuePair<Scene, object>> sceneStack = new Stack<KeyValuePair<Scene, object>>();

    public virtual void PushScene(string sceneName, string loadingSceneName = null, object inputData = null, SceneLoadedCallback sceneLoadedDelegate = null) {
        // Stack depth becomes the ID, so the first push gets "0", and IDs are reused after pops.
        Scene scene = new Scene(sceneName, sceneStack.Count.ToString());
        sceneStack.Push(new KeyValuePair<Scene, object>(scene, inputData));
        LoadSceneWithTransition(scene.SceneID, scene.SceneName, loadingSceneName, inputData, sceneLoadedDelegate);
    }

    public virtual void PopScene(string loadingSceneName = null, SceneLoadedCallback sceneLoadedDelegate = null) {
        if (sceneStack.Count <= 1) {
            DebugUtils.LogWarning("Cannot pop the last scene in the stack.");
            return;
        }
        sceneStack.Pop();
        KeyValuePair<Scene,object> nextScene = sceneStack.Peek();
        LoadSceneWithTransition(nextScene.Key.SceneID, nextScene.Key.SceneName, loadingSceneName, nextScene.Value, sceneLoadedDelegate);
    }
}
