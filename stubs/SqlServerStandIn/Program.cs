// Stand-in for SQL Server: listens on 127.0.0.1 and speaks the part of the TDS protocol that
// System.Data.SqlClient sends, handing every statement on to SQLite (Microsoft.Data.Sqlite).
// Usage: SqlServerStandIn <port> <data folder> [schema script run into each new database]
using System.Net;
using System.Net.Sockets;

int port = int.Parse(args[0]);
string dataDir = Path.GetFullPath(args[1]);
string schema = args.Length > 2 ? File.ReadAllText(args[2]) : null;
Directory.CreateDirectory(dataDir);
TcpListener listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine("listening on 127.0.0.1:" + port);
while (true)
{
    TcpClient client = listener.AcceptTcpClient();
    new Thread(() =>
    {
        using (client)
        {
            try { new TdsSession(client.GetStream(), dataDir, schema).Run(); }
            catch (Exception ex) when (ex is IOException || ex is EndOfStreamException || ex is SocketException) { }
            catch (Exception ex) { Console.Error.WriteLine(ex); }
        }
    }) { IsBackground = true }.Start();
}
