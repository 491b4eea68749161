// Stand-in of the app's servers: the command-line entry point (runs until Ctrl-C / SIGTERM).
using System.Runtime.InteropServices;

namespace StandIn;

public static class Program
{
    public static int Main()
    {
        static int Env(string name, int def) => int.TryParse(Environment.GetEnvironmentVariable(name), out var v) ? v : def;
        var version = Environment.GetEnvironmentVariable("GAME_LATEST_VERSION");
        using var servers = Servers.Start(Env("GAME_SERVER_PORT", 8080), Env("GAME_GATE_PORT", 2014), Env("GAME_CONNECTOR_PORT", 3014),
            string.IsNullOrEmpty(version) ? "V1.0" : version);
        Console.WriteLine($"StandInServer: http 127.0.0.1:{servers.HttpPort}, gate {servers.GatePort}, connector {servers.ConnectorPort}, latest version {servers.LatestVersion}");
        var done = new ManualResetEventSlim();
        using var sigint = PosixSignalRegistration.Create(PosixSignal.SIGINT, c => { c.Cancel = true; done.Set(); });
        using var sigterm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; done.Set(); });
        done.Wait();
        Console.WriteLine("StandInServer: stopping");
        return 0;
    }
}
