using UnityEngine;

/// <summary>
/// Pairs a scene name with an instance ID. sceneRoot stays null unless the three-argument
/// constructor is used.
/// </summary>
public class Scene {

    public string SceneName { get; private set; } // the name of the scene being loaded
    public string SceneID { get; private set; } // the unique ID of the scene instance
    public SceneMonobehaviour sceneRoot = null; // View class associated with this Scene

    public Scene(string sceneName, string sceneID) {
        SceneName = sceneName;
        SceneID = sceneID;
    }

    public Scene(string sceneName, string sceneID, SceneMonobehaviour sceneMonobehaviour) : this(sceneName, sceneID) {
        this.sceneRoot = sceneMonobehaviour;
    }
}
