// The start: runs the game as a Unity player would, in real time, taking typed commands as input.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

static class Program
{
    static int Main()
    {
        Debug.output = line => Console.Error.WriteLine("log: " + line);
        BlockingCollection<string> commands = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) commands.Add(line);
            commands.CompleteAdding();
        }) { IsBackground = true }.Start();

        GamePlayer player = new GamePlayer(Console.Out);
        player.Start();
        while (!player.QuitRequested)
        {
            if (commands.TryTake(out string command)) player.Execute(command);
            else if (commands.IsCompleted) break;
            else player.RunFrames(GamePlayer.FrameTime);
        }
        return 0;
    }
}
