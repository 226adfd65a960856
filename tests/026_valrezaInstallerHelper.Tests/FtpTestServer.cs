/*
 * Runs a small FTP server on the loopback address that serves a temp folder to the download tests.
 * The constructor creates Root, starts the control listener on a port the OS picks, and runs a
 * background accept loop that hands each client to Serve on its own background thread. Each
 * session keeps its own current folder and passive data listener, so a client must send PASV
 * before every NLST, LIST or RETR. Map turns FTP paths into paths under Root. Dispose stops the
 * listener, which ends the accept loop through a SocketException, and then removes Root.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace valreza.Installer.Helper.Tests
{
    /// <summary>
    /// Minimal passive-mode FTP server on 127.0.0.1 serving one folder, for the tests only.
    /// </summary>
    public sealed class FtpTestServer : IDisposable
    {
        /// <summary>
        /// Port 0 lets the OS pick a free port. Host reads the port back once Start has bound it.
        /// </summary>
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        public string Root { get; } = Path.Combine(Path.GetTempPath(), "ftp_" + Guid.NewGuid().ToString("N"));
        public string Host => "127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port;

        public FtpTestServer()
        {
            Directory.CreateDirectory(Root);
            _listener.Start();
            new Thread(() =>
            {
                // When Dispose stops the listener, AcceptTcpClient throws a SocketException, which
                // is caught and ends this thread quietly.
                try { while (true) { var c = _listener.AcceptTcpClient(); new Thread(() => Serve(c)) { IsBackground = true }.Start(); } }
                catch (SocketException) { }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Creates any missing parent folders. It sets the UTC write time that MDTM later reports,
        /// so tests can control the order of files by date.
        /// </summary>
        public void AddFile(string relativePath, string content, DateTime date)
        {
            var file = Path.Combine(Root, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, content);
            File.SetLastWriteTimeUtc(file, date);
        }

        private string Map(string cwd, string arg)
        {
            // A relative argument is joined to cwd and an absolute one starts at the root; empty
            // segments are dropped. For example, cwd "/Nuance" with arg "Lizenz.lic" gives the
            // segments Nuance and Lizenz.lic, which map to Root\Nuance\Lizenz.lic.
            var parts = ((arg.StartsWith("/") ? "" : cwd) + "/" + arg).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            // No segments, as with an empty argument in "/", maps to Root itself.
            return parts.Length == 0 ? Root : Path.Combine(new[] { Root }.Concat(parts).ToArray());
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            using (var reader = new StreamReader(stream))
            using (var writer = new StreamWriter(stream) { AutoFlush = true, NewLine = "\r\n" })
            {
                // The current folder is kept per connection as a slash path relative to Root,
                // starting at the root.
                var cwd = "/";
                TcpListener data = null;
                writer.WriteLine("220 ready");
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var cmd = line.Split(' ')[0].ToUpperInvariant();
                    // The argument is everything after the first space, so file names that contain
                    // spaces stay whole. A command with no argument gets "".
                    var arg = line.Length > cmd.Length ? line.Substring(cmd.Length + 1) : "";
                    // The path is worked out for every command, even for those that ignore it.
                    var path = Map(cwd, arg);
                    switch (cmd)
                    {
                        case "USER": writer.WriteLine("331 password"); break;
                        case "PASS": writer.WriteLine("230 logged in"); break;
                        case "PWD": writer.WriteLine("257 \"" + cwd + "\""); break;
                        case "CWD":
                            // Root is stripped off again to store the new folder relative to it.
                            // For example, Root\Nuance becomes "/Nuance".
                            if (Directory.Exists(path)) { cwd = "/" + path.Substring(Root.Length).Trim('/'); writer.WriteLine("250 ok"); }
                            else writer.WriteLine("550 no folder");
                            break;
                        case "TYPE": case "OPTS": case "MODE": case "STRU": writer.WriteLine("200 ok"); break;
                        case "SIZE": writer.WriteLine(File.Exists(path) ? "213 " + new FileInfo(path).Length : "550 no file"); break;
                        case "MDTM": writer.WriteLine(File.Exists(path) ? "213 " + File.GetLastWriteTimeUtc(path).ToString("yyyyMMddHHmmss") : "550 no file"); break;
                        case "PASV":
                            data = new TcpListener(IPAddress.Loopback, 0);
                            data.Start();
                            var port = ((IPEndPoint)data.LocalEndpoint).Port;
                            // The 227 reply splits the port into a high and a low byte. For
                            // example, port 50000 is sent as 195,80, because 195*256+80 = 50000.
                            writer.WriteLine($"227 Entering Passive Mode (127,0,0,1,{port / 256},{port % 256})");
                            break;
                        case "NLST": case "LIST": case "RETR":
                            // RETR needs an existing file, while NLST and LIST need an existing
                            // folder. The 550 reply goes out before any 150, so the client never
                            // waits on a data connection.
                            if (cmd == "RETR" ? !File.Exists(path) : !Directory.Exists(path)) { writer.WriteLine("550 not found"); break; }
                            writer.WriteLine("150 opening");
                            // Blocks until the client connects to the passive port announced by
                            // the last PASV.
                            using (var dataClient = data.AcceptTcpClient())
                            using (var dataStream = dataClient.GetStream())
                            {
                                // Both LIST and NLST send bare entry names, one per CRLF line,
                                // with no size or date columns.
                                var bytes = cmd == "RETR" ? File.ReadAllBytes(path)
                                    : System.Text.Encoding.UTF8.GetBytes(string.Concat(Directory.GetFileSystemEntries(path).Select(e => Path.GetFileName(e) + "\r\n")));
                                dataStream.Write(bytes, 0, bytes.Length);
                            }
                            // The data listener is stopped after every transfer, so each transfer
                            // needs a fresh PASV.
                            data.Stop();
                            writer.WriteLine("226 done");
                            break;
                        // Returning leaves the using blocks, which close the reader, the writer
                        // and the connection.
                        case "QUIT": writer.WriteLine("221 bye"); return;
                        default: writer.WriteLine("502 not implemented"); break;
                    }
                }
            }
        }

        public void Dispose()
        {
            _listener.Stop();
            // An IOException while deleting is ignored, so Dispose does not throw when files in
            // Root are still in use.
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }
}
