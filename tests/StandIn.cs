using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the SQL Server stand-in on a free loopback port, each database getting the shipped schema.
public sealed class StandIn : IDisposable
{
    public static readonly string Root = Path.GetFullPath(Path.Combine(Application.StartupPath, "..", "..", "..", ".."));
    public readonly int Port;
    private readonly Process server;

    public StandIn() : this(null, true)
    {
    }

    // The server's clock follows the time zone it is given; without the schema its databases
    // start empty.
    internal StandIn(string timeZone, bool withSchema)
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string data = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N"));
        ProcessStartInfo start = new ProcessStartInfo("dotnet",
            "\"" + Path.Combine(Root, "stubs", "SqlServerStandIn", "bin", "Release", "net10.0", "SqlServerStandIn.dll") + "\" " + Port +
            " \"" + data + "\"" + (withSchema ? " \"" + Path.Combine(Root, "src", "Database", "schema.sql") + "\"" : ""))
        { UseShellExecute = false, RedirectStandardOutput = true };
        if (timeZone != null)
            start.EnvironmentVariables["TZ"] = timeZone;
        server = Process.Start(start);
        server.StandardOutput.ReadLine();
    }

    // Puts the shipped settings file beside the program again.
    public static void ResetSettings()
    {
        File.Copy(Path.Combine(Root, "src", "VelnoVik", "OTOMATIK"), Path.Combine(Application.StartupPath, "OTOMATIK"), true);
    }

    public static string NewProgramPath()
    {
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        Directory.CreateDirectory(dir + "Log");
        return dir;
    }

    // A library connected to a new database of its own.
    public GlbLibSrv Connect()
    {
        GlbLibSrv lib = new GlbLibSrv
        {
            ServerName = "127.0.0.1," + Port, DatabaseName = "db" + Guid.NewGuid().ToString("N"), Sqluser = "sa", Sqlpass = "pw",
            ProgramPath = NewProgramPath(), Companyid = 1
        };
        Assert.True(lib.Connectdb(), lib.ConHata);
        return lib;
    }

    public void Dispose()
    {
        server.Kill();
    }
}

[CollectionDefinition("db")]
public class DatabaseCollection : ICollectionFixture<StandIn>
{
}
