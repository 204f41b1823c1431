using System;
using System.Diagnostics;

using UnityEngine;

/**
 * Debug object that can be used to setup all necessary objects
 * when running a scene in the editor.
 *
 */
public class DebugInitializer
{
    private const string DEBUG_INIT_OBJECT_PATH = "Assets/Prefabs/Debug/DebugInit.prefab";

    /// <summary>
    /// With these attributes, calls are removed unless UNITY_EDITOR or DEBUG is defined. The body
    /// is empty, so even allowed calls do nothing.
    /// </summary>
    [Conditional("UNITY_EDITOR"), Conditional("DEBUG")]
    public static void InstantiateDebugInitializer(MonoBehaviour coroutineHook, Action<GiantData> setupOver = null)
    {
    }
}
