// The host does Unity's part for this game and no more: it runs the frame loop in real time and
// hands each line typed on standard input to the game's console, as the on-screen console would.
// It stops at the end of the input or on "quit".
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program
{
    private const float FRAME_SECONDS = 1f / 60f;

    public static void Main(string[] args)
    {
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
        while (true)
        {
            string line;
            while (lines.TryDequeue(out line))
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
            if (inputOver && lines.IsEmpty)
            {
                return;
            }
            double now = clock.Elapsed.TotalSeconds;
            Engine.Frame((float)(now - last));
            last = now;
            Thread.Sleep(TimeSpan.FromSeconds(FRAME_SECONDS));
        }
    }
}
