// The host does Unity's part for this game and no more: it registers the scenes and prefabs of
// the start path, loads the boot scene (the InitializationManager with the service prefabs) and
// runs the frame loop in real time. Once the world map is displayed, each line typed on standard
// input goes to the game's console, as the on-screen console would take it. It stops at the end
// of the input or on "quit".
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program
{
    private const float FRAME_SECONDS = 1f / 60f;
    private const double START_TIMEOUT_SECONDS = 60;
    private const string BOOT = "Boot";

    public static void Main(string[] args)
    {
        GiantData[] giants = Services.Giants();
        List<MonoBehaviour> services = Services.All(giants);
        Scenes.Register(giants);
        Engine.RegisterScene(BOOT, () => Scenes.BuildBoot(services));
        Application.LoadLevelAdditiveAsync(BOOT);
        Console.WriteLine("Starting the game.");

        ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
        bool inputOver = false;
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lines.Enqueue(line);
            }
            inputOver = true;
        });
        reader.IsBackground = true;
        reader.Start();

        Stopwatch clock = Stopwatch.StartNew();
        double last = 0;
        bool started = false;
        while (true)
        {
            if (!started && (Started() || clock.Elapsed.TotalSeconds > START_TIMEOUT_SECONDS))
            {
                started = true;
                Console.WriteLine("Services initialized: " + string.Join(", ", services.FindAll(Running).ConvertAll(service => service.GetType().Name)));
                LoadingViewController loading = ServiceLocator.Get<GiantsNavigationSceneManager>().CachedLoadingScene;
                Console.WriteLine("Scenes preloaded: " + (loading != null ? loading.name : "none"));
                Console.WriteLine(Started() ? "World Map is displayed; the console is open." : "The world map did not appear; the console is open.");
            }
            string line;
            while (started && lines.TryDequeue(out line))
            {
                if (line.Trim() == "quit")
                {
                    return;
                }
                Console.WriteLine("> " + line);
                try
                {
                    CmdSystem.Execute(line);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError(line + ": " + e.Message);
                }
            }
            if (started && inputOver && lines.IsEmpty)
            {
                return;
            }
            double now = clock.Elapsed.TotalSeconds;
            Engine.Frame((float)(now - last));
            last = now;
            Thread.Sleep(TimeSpan.FromSeconds(FRAME_SECONDS));
        }
    }

    private static bool Running(MonoBehaviour prefab)
    {
        foreach (MonoBehaviour running in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            if (running.GetType() == prefab.GetType())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The world map is up and the loading screen gone.
    /// </summary>
    private static bool Started()
    {
        return UnityEngine.Object.FindObjectOfType<WorldMapViewController>() != null && UnityEngine.Object.FindObjectOfType<LoadingViewController>() == null;
    }
}
