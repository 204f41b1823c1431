using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test is a fresh run of the engine with its own save folder and a captured log.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "giants-tests", Guid.NewGuid().ToString("N"));
    private readonly StringWriter log = new StringWriter();
    private readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Engine.Reset();
        Engine.DataPath = dataPath;
        Directory.CreateDirectory(dataPath);
        Console.SetOut(log);
    }

    protected string Log
    {
        get { return log.ToString(); }
    }

    /// <summary>
    /// The component of the type on the named object under root, active or not.
    /// </summary>
    protected static T Find<T>(Component root, string name) where T : Component
    {
        foreach (T found in root.GetComponentsInChildren<T>(true))
        {
            if (found.name == name)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// A running copy of what the builder makes, as a scene's object with its serialized fields.
    /// </summary>
    protected static T Spawn<T>(Func<T> build) where T : UnityEngine.Object
    {
        return UnityEngine.Object.Instantiate(Engine.BuildPrefab(build));
    }

    protected static T Bind<T>(T prefab) where T : MonoBehaviour
    {
        ServiceLocator.BindPrefab(prefab);
        return ServiceLocator.Get<T>();
    }

    /// <summary>
    /// A script's exception is logged and the frame goes on, as in Unity; a test fails on one.
    /// </summary>
    public void Dispose()
    {
        Console.SetOut(console);
        string logFolder = System.Environment.GetEnvironmentVariable("GIANTS_TEST_LOG");
        if (logFolder != null)
        {
            File.WriteAllText(Path.Combine(logFolder, GetType().Name + ".log"), Log);
        }
        Assert.DoesNotContain("Exception thrown:", Log);
        Engine.Reset();
        Directory.Delete(dataPath, true);
    }
}
