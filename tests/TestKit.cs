using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;

static class TestKit
{
    /// <summary>The user's Documents folder, where GalaxyMap saves, is a temporary one for the tests.</summary>
    [ModuleInitializer]
    internal static void TemporaryDocuments()
    {
        string config = Path.Combine(Path.GetTempPath(), "spacegame-tests-home");
        string documents = Path.Combine(config, "Documents");
        Directory.CreateDirectory(documents);
        File.WriteAllText(Path.Combine(config, "user-dirs.dirs"), $"XDG_DOCUMENTS_DIR=\"{documents}\"\n");
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
    }

    /// <summary>Runs frames until the condition holds, giving other threads (network, tasks) time; at most the given real seconds.</summary>
    public static bool RunUntil(Func<bool> condition, double seconds = 5, Action frame = null)
    {
        var end = DateTime.UtcNow.AddSeconds(seconds);
        while (DateTime.UtcNow < end)
        {
            (frame ?? Engine.Frame)();
            if (condition()) return true;
            Thread.Sleep(2);
        }
        return false;
    }
}
