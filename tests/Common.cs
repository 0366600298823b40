// What every test shares: a fresh engine, the example's scenes, and a few look-ups.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
    protected GameTest()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Web requests go to a closed port on this machine: offline, and no outside call.
        Environment.SetEnvironmentVariable("WWW_SERVER", "http://127.0.0.1:9");
        Host.Reset();
        Scenes.Register();
    }

    protected static T Find<T>() where T : Component
    {
        return Host.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).First(c => c != null);
    }

    protected static void Seconds(float seconds) { Host.Step((int)(seconds / 0.02f)); }

    // Runs frames until the condition holds, for at most the given real seconds.
    protected static bool StepUntil(Func<bool> condition, double seconds = 10)
    {
        var clock = Stopwatch.StartNew();
        while (!condition())
        {
            if (clock.Elapsed.TotalSeconds > seconds) return false;
            Host.Step();
            System.Threading.Thread.Sleep(1);
        }
        return true;
    }
}
