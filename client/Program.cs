/*
 * Parses the flags, builds the chosen scene, then copies stdin on a background thread into a
 * concurrent queue that the main loop drains one line per frame. Commands.Apply handles each line
 * and Commands.Frame advances the scene once per loop pass. A stopwatch paces the passes, and a
 * volatile flag shared with the reader thread marks end of input.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: builds the scene, then runs frames at 60 a second and applies the commands typed on
/// stdin, one at the start of each frame (frames N / wait S hold the ones after them). EOF or quit ends it.
/// </summary>
public static class ClientProgram
{
    public static int Main(string[] args)
    {
        string server = "127.0.0.1", scene = "game";
        ushort port = 7770;
        for (int i = 0; i < args.Length; i++)
        {
            // value is null when a flag is last, so its guarded case fails and falls to the usage
            // error.
            string value = i + 1 < args.Length ? args[i + 1] : null;
            switch (args[i])
            {
                case "--server" when value != null: server = value; i++; break;
                case "--port" when value != null: port = ushort.Parse(value, CultureInfo.InvariantCulture); i++; break;
                case "--scene" when value != null: scene = value; i++; break;
                default:
                    Console.Error.WriteLine("usage: Client [--server ADDRESS] [--port PORT] [--scene game|lab]");
                    return 2;
            }
        }

        if (scene == "lab") Scenes.BuildLab();
        else if (scene == "game") Scenes.BuildGame(server, port);
        else
        {
            Console.Error.WriteLine($"unknown scene '{scene}' (game or lab)");
            return 2;
        }

        var lines = new ConcurrentQueue<string>();
        bool ended = false;
        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null) lines.Enqueue(line);
            // Written only after the last line is queued, so the loop stops only once every queued
            // command has run.
            Volatile.Write(ref ended, true);
        }) { IsBackground = true, Name = "stdin" };
        reader.Start();

        var clock = Stopwatch.StartNew();
        long frame = 0;
        int hold = 0;
        while (true)
        {
            if (hold == 0)
            {
                if (lines.TryDequeue(out string line))
                {
                    var result = Commands.Apply(line);
                    if (result.Output.Length > 0) Console.WriteLine(result.Output);
                    if (result.Quit) break;
                    // While hold is above zero no line is dequeued; it drops by one each frame, so
                    // a hold of 3 runs three frames before the next command.
                    hold = result.HoldFrames;
                }
                else if (Volatile.Read(ref ended) && lines.IsEmpty) break;
            }
            Commands.Frame();
            if (hold > 0) hold--;

            frame++;
            // Frame 60 is due at 1000 ms; lagging over 250 ms resyncs frame to the clock (2000 ms
            // gives 120) instead of rushing catch-up frames.
            double due = frame * 1000.0 / 60, now = clock.Elapsed.TotalMilliseconds;
            if (now - due > 250) { frame = (long)(now * 60 / 1000); continue; }
            if (due > now) Thread.Sleep(TimeSpan.FromMilliseconds(due - now));
        }
        Console.Out.Flush();
        // PlayerControl's position thread and the network never end by themselves.
        Environment.Exit(0);
        return 0;
    }
}
