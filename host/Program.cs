// The console start: plays Unity's part for the game.
using System;
using System.IO;

public static class Program
{
    public static void Main(string[] args)
    {
        // "--data" may appear anywhere in args; if it is the last argument, with no value after
        // it, ~/.bridegame is used.
        int i = Array.IndexOf(args, "--data");
        string dir = i >= 0 && i + 1 < args.Length ? args[i + 1]
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".bridegame");
        Host.Start(dir);
        string line;
        while ((line = Console.ReadLine()) != null)
            Host.Exec(line);
    }
}
