// Test helpers: start the host on a fresh data folder and capture what it prints.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class TestKit
{
    public static string NewDir()
    {
        // A random name gives every test an empty data folder of its own.
        var d = Path.Combine(Path.GetTempPath(), "bridegame-" + Path.GetRandomFileName());
        Directory.CreateDirectory(d);
        return d;
    }

    // Starts the host (Launch) on dir and returns the list its output lines go to.
    public static List<string> Start(string dir = null)
    {
        var lines = new List<string>();
        // Each Start sends output only to its new list; lists from earlier starts stop growing.
        Engine.Output = lines.Add;
        Host.Start(dir ?? NewDir());
        return lines;
    }

    // Starts the host, waits for Home, then enters level id as its Map pin does, with the level before it completed.
    public static List<string> StartLevel(int id, float settle = 0, string dir = null)
    {
        var output = Start(dir);
        Host.Exec("wait 12");
        // Completing the level before makes this level reachable, as its pin needs; level 1 needs
        // nothing.
        if (id > 1) GameData.Instance.completeLevel(id - 1, 1);
        GameData.Instance.CurrentLevelId = id;
        // The scene is loaded directly, since the host's load refuses a level not entered from its
        // Map pin.
        SceneManager.LoadScene("Level" + id);
        Host.Exec("wait " + settle);
        return output;
    }
}
