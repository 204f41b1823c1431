/// <summary>
/// Called once a scene transition has finished.
/// </summary>
public delegate void SceneLoadedCallback();
