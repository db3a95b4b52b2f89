// Starts the console host: options first, then one command a line on standard input.
using System;

public static class Program
{
    /// <summary>
    /// Options are read left to right. An unknown option, a missing value, or a stage outside 0–13
    /// prints the usage line and exits with code 2.
    /// </summary>
    public static int Main(string[] args)
    {
        string prefs = "playerprefs.txt";
        int? stage = null;
        bool hard = false;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
            else if (args[i] == "--stage" && i + 1 < args.Length && int.TryParse(args[i + 1], out int n) && n >= 0 && n <= 13) { stage = n; i++; }
            else if (args[i] == "--hard") hard = true;
            else { Console.Error.WriteLine("usage: Player [--prefs FILE] [--stage 0-13] [--hard] < commands"); return 2; }
        }
        var host = new PlayerHost(Console.Out, prefs, stage, hard);
        string line;
        // Runs until standard input ends or Execute returns false, and exits with 0 in both cases.
        while ((line = Console.ReadLine()) != null && host.Execute(line)) { }
        return 0;
    }
}
