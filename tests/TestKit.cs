// Test helpers: start the host on a fresh data folder and capture what it prints.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class TestKit
{
    public static string NewDir()
    {
        var d = Path.Combine(Path.GetTempPath(), "bridegame-" + Path.GetRandomFileName());
        Directory.CreateDirectory(d);
        return d;
    }

    // Starts the host (Launch) on dir and returns the list its output lines go to.
    public static List<string> Start(string dir = null)
    {
        var lines = new List<string>();
        Engine.Output = lines.Add;
        Host.Start(dir ?? NewDir());
        return lines;
    }
}
