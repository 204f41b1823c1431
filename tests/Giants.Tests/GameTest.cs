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

    public void Dispose()
    {
        Console.SetOut(console);
        Engine.Reset();
        Directory.Delete(dataPath, true);
    }
}
