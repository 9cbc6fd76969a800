// The host: does the engine's part for the game's scripts. It builds the scenes, then reads one
// command a line from standard input and prints what changed after each.
using System;

int at = Array.IndexOf(args, "--prefs");
var host = new Host(at >= 0 && at + 1 < args.Length ? args[at + 1] : "playerprefs.txt");
Console.Write(host.Start());
string line;
while (!UnityEngine.Engine.quit && (line = Console.ReadLine()) != null)
    if (line.Trim().Length > 0)
        Console.Write(host.Run(line));
if (!UnityEngine.Engine.quit)
    Console.Write(host.Run("quit"));
