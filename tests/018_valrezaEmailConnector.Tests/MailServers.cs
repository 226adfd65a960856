/*
 * Fake mail servers for the tests. Each one listens on a free loopback port and serves every
 * accepted connection on its own background thread. A session sends the greeting, then passes each
 * received line to the protocol's Answer until Answer returns false or the client closes. The IMAP
 * server numbers its mails by 1-based position as UIDs and records flags and moves. The POP3
 * server applies DELE only at QUIT, and the SMTP server keeps each DATA body. Dispose stops the
 * listener, which ends the accept loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace valreza.EmailConnector.Tests
{
    // One mailbox on 127.0.0.1 that answers the few IMAP, POP3 or SMTP commands MailKit sends; each server
    // records the commands it got, and the SMTP server the mails it took.
    internal abstract class LineServer : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port; Port reads the chosen one, so tests must
        /// connect through Port and never through a fixed number.
        /// </summary>
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        /// <summary>
        /// Shared by all session threads, which add to it only under lock(Commands).
        /// </summary>
        public readonly List<string> Commands = new List<string>();
        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;
        /// <summary>
        /// Counts accepted clients, so a test can check how many connections a client opened.
        /// </summary>
        public int Connections;

        protected LineServer()
        {
            // Started in the constructor, so Port is valid as soon as the object exists and early
            // clients wait in the backlog until the accept thread runs.
            _listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        // Blocks until a client connects. Once Dispose stops the listener this
                        // throws SocketException or ObjectDisposedException, and the catches below
                        // end the loop quietly.
                        var client = _listener.AcceptTcpClient();
                        Interlocked.Increment(ref Connections);
                        // Background threads let a slow session leave new connections unblocked,
                        // and they don't keep the test process alive.
                        new Thread(() => Serve(client)) { IsBackground = true }.Start();
                    }
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            }) { IsBackground = true }.Start();
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                // Answer implementations that read extra lines (AUTH continuation, DATA) must use
                // this same reader, because it buffers data ahead of the stream.
                var reader = new StreamReader(stream, Encoding.ASCII);
                // CRLF line ends, as the mail protocols require. AutoFlush sends each reply at
                // once; without it the client would wait for a reply still held in the buffer.
                var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                // All three protocols start with the server speaking, so the greeting goes out
                // before anything is read.
                writer.WriteLine(Greeting);
                string line;
                // ReadLine gives null when the client closes the connection, which ends the
                // session and disposes the client.
                while ((line = reader.ReadLine()) != null)
                {
                    lock (Commands) Commands.Add(line);
                    // False ends the session right after the goodbye reply of LOGOUT or QUIT.
                    if (!Answer(line, reader, writer)) break;
                }
            }
        }

        protected abstract string Greeting { get; }
        /// <summary>
        /// Writes the whole reply to one line, may read further lines through reader, and returns
        /// false to close the connection.
        /// </summary>
        protected abstract bool Answer(string line, StreamReader reader, StreamWriter writer);
        /// <summary>
        /// Only the listener stops; sessions already open run until their client disconnects.
        /// </summary>
        public void Dispose() => _listener.Stop();
    }

    internal class ImapServer : LineServer
    {
        /// <summary>
        /// The UID of each mail is its index plus one, e.g. the second mail has UID 2.
        /// </summary>
        private readonly List<string> _mails;
        /// <summary>
        /// UIDs flagged through UID STORE; seen mails drop out of UID SEARCH.
        /// </summary>
        public readonly HashSet<int> Seen = new HashSet<int>();
        /// <summary>
        /// UID to target folder name, filled by UID MOVE; moved mails also drop out of UID SEARCH.
        /// </summary>
        public readonly Dictionary<int, string> MovedTo = new Dictionary<int, string>();

        public ImapServer(params string[] mails) { _mails = new List<string>(mails); }

        protected override string Greeting => "* OK [CAPABILITY IMAP4rev1 AUTH=PLAIN MOVE UIDPLUS] ready";

        protected override bool Answer(string line, StreamReader reader, StreamWriter writer)
        {
            // Splits into at most three parts, e.g. "A3 UID FETCH 2 BODY.PEEK[]" gives tag "A3",
            // command "UID" and rest "FETCH 2 BODY.PEEK[]".
            var parts = line.Split(new[] { ' ' }, 3);
            var tag = parts[0];
            var command = parts.Length > 1 ? parts[1].ToUpperInvariant() : "";
            var args = parts.Length > 2 ? parts[2] : "";
            // UID commands fold their subcommand into the command, e.g. "UID FETCH" with args "2
            // BODY.PEEK[]".
            if (command == "UID")
            {
                var sub = args.Split(new[] { ' ' }, 2);
                command = "UID " + sub[0].ToUpperInvariant();
                args = sub.Length > 1 ? sub[1] : "";
            }
            switch (command)
            {
                case "CAPABILITY":
                    writer.WriteLine("* CAPABILITY IMAP4rev1 AUTH=PLAIN MOVE UIDPLUS");
                    break;
                case "AUTHENTICATE":
                    // Args without a space hold only the mechanism name. The server then sends a
                    // "+ " continuation and reads the credentials line, recording it as well. With
                    // an initial response the login is accepted at once.
                    if (!args.Contains(" ")) { writer.WriteLine("+ "); lock (Commands) Commands.Add(reader.ReadLine()); }
                    writer.WriteLine(tag + " OK [CAPABILITY IMAP4rev1 AUTH=PLAIN MOVE UIDPLUS] logged in");
                    // Returns early because the tagged OK with capabilities is already written.
                    return true;
                case "LIST":
                    {
                        // LIST "" "" asks for the separator; any other pattern is a folder that exists.
                        var pattern = args.Substring(args.IndexOf(' ') + 1).Trim('"');
                        // The pattern is the text after the first space with its quotes trimmed,
                        // e.g. "\"\" \"Done\"" gives Done and "\"\" \"\"" gives an empty pattern.
                        writer.WriteLine(pattern.Length == 0 ? "* LIST (\\Noselect) \"/\" \"\"" : "* LIST (\\HasNoChildren) \"/\" \"" + pattern + "\"");
                        break;
                    }
                    break;
                case "SELECT":
                case "EXAMINE":
                    // Moved and seen mails still count as existing. UIDNEXT is one past the last
                    // UID, and UIDVALIDITY stays 1 so UIDs keep their meaning across sessions.
                    writer.WriteLine($"* {_mails.Count} EXISTS");
                    writer.WriteLine("* OK [UIDVALIDITY 1] ok");
                    writer.WriteLine($"* OK [UIDNEXT {_mails.Count + 1}] ok");
                    writer.WriteLine("* FLAGS (\\Seen \\Deleted)");
                    writer.WriteLine(tag + " OK [READ-WRITE] selected");
                    // Returns early because the tagged OK is already written.
                    return true;
                case "UID SEARCH":
                    var unseen = new List<string>();
                    // Ignores any search criteria and lists the UIDs that are neither seen nor
                    // moved; e.g. three mails with UID 2 seen give "* SEARCH 1 3".
                    for (int uid = 1; uid <= _mails.Count; uid++) if (!Seen.Contains(uid) && !MovedTo.ContainsKey(uid)) unseen.Add(uid.ToString());
                    // TrimEnd drops the trailing space when no UID is left, giving "* SEARCH".
                    writer.WriteLine(("* SEARCH " + string.Join(" ", unseen)).TrimEnd());
                    break;
                case "UID FETCH":
                    {
                        // Takes the first token of args as the UID and sends the mail at index uid
                        // - 1.
                        var uid = int.Parse(args.Split(' ')[0]);
                        var bytes = Encoding.ASCII.GetBytes(_mails[uid - 1]);
                        // An IMAP literal: the byte count in braces (the triple braces are an
                        // escaped brace around the interpolation), then exactly that many bytes.
                        // The ASCII count matches what the ASCII writer sends.
                        writer.WriteLine($"* {uid} FETCH (UID {uid} BODY[] {{{bytes.Length}}}");
                        writer.Write(_mails[uid - 1]);
                        writer.WriteLine(")");
                        break;
                    }
                case "UID STORE":
                    // Marks the first token as seen whenever the flags name \Seen.
                    if (args.Contains("\\Seen")) Seen.Add(int.Parse(args.Split(' ')[0]));
                    break;
                case "UID MOVE":
                    {
                        var moveArgs = args.Split(new[] { ' ' }, 2);
                        // E.g. "2 \"Archive\"" gives MovedTo[2] = "Archive".
                        MovedTo[int.Parse(moveArgs[0])] = moveArgs[1].Trim('"');
                        break;
                    }
                case "CREATE":
                case "NOOP":
                case "CLOSE":
                    // Accepted without effect; the tagged OK below completes them.
                    break;
                case "LOGOUT":
                    writer.WriteLine("* BYE");
                    writer.WriteLine(tag + " OK bye");
                    return false;
                default:
                    // Unknown commands get BAD but keep the session open, so later commands still
                    // reach Commands.
                    writer.WriteLine(tag + " BAD unknown");
                    return true;
            }
            // Shared tagged completion for every case that breaks out of the switch.
            writer.WriteLine(tag + " OK done");
            return true;
        }
    }

    internal class Pop3Server : LineServer
    {
        /// <summary>
        /// The message number of each mail is its index plus one.
        /// </summary>
        private readonly List<string> _mails;
        /// <summary>
        /// Numbers marked by DELE, kept on the server instance and committed only by QUIT.
        /// </summary>
        private readonly HashSet<int> _marked = new HashSet<int>();
        /// <summary>
        /// Numbers whose deletion a QUIT committed; tests read deletions here.
        /// </summary>
        public readonly HashSet<int> Deleted = new HashSet<int>();

        public Pop3Server(params string[] mails) { _mails = new List<string>(mails); }

        protected override string Greeting => "+OK POP3 ready";

        protected override bool Answer(string line, StreamReader reader, StreamWriter writer)
        {
            var parts = line.Split(' ');
            switch (parts[0].ToUpperInvariant())
            {
                // A multi-line reply ends with a lone "."; only USER and UIDL are advertised.
                case "CAPA":
                    writer.WriteLine("+OK");
                    writer.WriteLine("USER");
                    writer.WriteLine("UIDL");
                    writer.WriteLine(".");
                    break;
                case "USER":
                case "PASS":
                case "NOOP":
                    writer.WriteLine("+OK");
                    break;
                case "STAT":
                    // The count of mails, with the size field fixed at 100.
                    writer.WriteLine($"+OK {_mails.Count} 100");
                    break;
                case "RETR":
                    writer.WriteLine("+OK");
                    // Dot-stuffing: a line starting with "." gets an extra dot so the client won't
                    // take it as the end, e.g. "a\r\n.b" becomes "a\r\n..b". Mail texts must end
                    // with CRLF so the closing "." starts its own line.
                    writer.Write(_mails[int.Parse(parts[1]) - 1].Replace("\r\n.", "\r\n.."));
                    writer.WriteLine(".");
                    break;
                case "DELE":
                    _marked.Add(int.Parse(parts[1]));
                    writer.WriteLine("+OK");
                    break;
                case "QUIT":
                    // Deletions take effect only with QUIT.
                    Deleted.UnionWith(_marked);
                    writer.WriteLine("+OK bye");
                    return false;
                default:
                    // Unknown commands get -ERR and the session continues.
                    writer.WriteLine("-ERR unknown");
                    break;
            }
            return true;
        }
    }

    internal class SmtpServer : LineServer
    {
        /// <summary>
        /// One entry per DATA command, with its lines joined by AppendLine; locked because sessions
        /// run on their own threads.
        /// </summary>
        public readonly List<string> Mails = new List<string>();

        protected override string Greeting => "220 localhost ESMTP";

        protected override bool Answer(string line, StreamReader reader, StreamWriter writer)
        {
            var command = line.Split(' ')[0].ToUpperInvariant();
            switch (command)
            {
                case "EHLO":
                    // A multi-line EHLO reply: "250-" continues and "250 " ends; AUTH PLAIN is the
                    // only extension.
                    writer.WriteLine("250-localhost");
                    writer.WriteLine("250 AUTH PLAIN");
                    break;
                case "AUTH":
                    // "AUTH PLAIN" alone (two words) means the credentials follow on the next line
                    // after 334; that line is read and dropped. With an initial response the login
                    // is accepted at once.
                    if (line.Split(' ').Length == 2) { writer.WriteLine("334 "); reader.ReadLine(); }
                    writer.WriteLine("235 ok");
                    break;
                case "DATA":
                    // Lines are collected until a line holding only "." arrives or the client
                    // closes.
                    writer.WriteLine("354 go");
                    var mail = new StringBuilder();
                    string dataLine;
                    while ((dataLine = reader.ReadLine()) != null && dataLine != ".") mail.AppendLine(dataLine);
                    lock (Mails) Mails.Add(mail.ToString());
                    writer.WriteLine("250 queued");
                    break;
                case "QUIT":
                    writer.WriteLine("221 bye");
                    return false;
                default:
                    // MAIL FROM, RCPT TO, RSET and any other command simply get 250.
                    writer.WriteLine("250 ok");
                    break;
            }
            return true;
        }
    }
}
