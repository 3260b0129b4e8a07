using System;
using System.Threading;
using UnityEngine;

static class TestKit
{
    /// <summary>Runs frames until the condition holds, giving other threads (network, tasks) time; at most the given real seconds.</summary>
    public static bool RunUntil(Func<bool> condition, double seconds = 5)
    {
        var end = DateTime.UtcNow.AddSeconds(seconds);
        while (DateTime.UtcNow < end)
        {
            Engine.Frame();
            if (condition()) return true;
            Thread.Sleep(2);
        }
        return false;
    }
}
