// The start: builds the scene in code and runs the headless player on standard input/output.
// Usage: Player [dataPath]   (or env PLAYER_DATA; default <cwd>/player-data)
using System;
using UnityEngine.Headless;

public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length > 0)
        {
            Engine.DataPath = args[0];
        }

        Scene.Build();
        HeadlessPlayer.Run(Console.In, Console.Out);
    }
}
