// Stand-in for the game's SmartFoxServer 2X server (see StandInServer): command line entry point.
// Usage: GameServer <replies.json> [sfsPort=9933] [httpPort=8080]. Prints a line per request and per message sent;
// runs until killed (Ctrl+C, SIGTERM).
using System;
using System.IO;
using System.Threading;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 1 || args.Length > 3)
        {
            Console.Error.WriteLine("usage: GameServer <replies.json> [sfsPort=9933] [httpPort=8080]");
            return 2;
        }
        try
        {
            var server = new StandInServer(File.ReadAllText(args[0])) { Out = Console.Out };
            server.Start(args.Length > 1 ? int.Parse(args[1]) : 9933, args.Length > 2 ? int.Parse(args[2]) : 8080);
        }
        catch (Exception e) when (e is IOException || e is FormatException || e is System.Text.Json.JsonException || e is System.Net.Sockets.SocketException)
        {
            Console.Error.WriteLine("GameServer: " + e.Message);
            return 1;
        }
        Thread.Sleep(Timeout.Infinite);
        return 0;
    }
}
