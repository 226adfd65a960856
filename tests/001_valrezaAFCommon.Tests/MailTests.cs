using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using log4net.Core;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Mail;
using Xunit;

namespace valreza.AF.Common.Tests
{
    /// <summary>
    /// A minimal SMTP receiver on 127.0.0.1 that keeps each message's envelope and data.
    /// </summary>
    internal sealed class LoopbackSmtpServer : IDisposable
    {
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        public readonly BlockingCollection<string> Messages = new BlockingCollection<string>();

        public LoopbackSmtpServer()
        {
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        private void Serve()
        {
            try
            {
                while (true)
                {
                    using (var client = _listener.AcceptTcpClient())
                    using (var stream = client.GetStream())
                    using (var reader = new StreamReader(stream, Encoding.ASCII))
                    using (var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
                    {
                        var message = new StringBuilder();
                        writer.WriteLine("220 localhost");
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            string command = line.ToUpperInvariant();
                            if (command.StartsWith("DATA"))
                            {
                                writer.WriteLine("354 go on");
                                while ((line = reader.ReadLine()) != null && line != ".")
                                {
                                    message.AppendLine(line);
                                }
                                Messages.Add(message.ToString());
                                writer.WriteLine("250 queued");
                            }
                            else if (command.StartsWith("QUIT"))
                            {
                                writer.WriteLine("221 bye");
                                break;
                            }
                            else
                            {
                                message.AppendLine(line);
                                writer.WriteLine("250 ok");
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Listener stopped.
            }
        }

        public void Dispose() => _listener.Stop();
    }

    public class MailTests
    {
        private static string Body(string message)
        {
            string base64 = message.Substring(message.IndexOf(Environment.NewLine + Environment.NewLine)).Replace(Environment.NewLine, "");
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }

        [Fact]
        public void MailSenderDeliversToTheSmtpServer()
        {
            using (var server = new LoopbackSmtpServer())
            using (var sender = new MailSender())
            {
                sender.Setup(new MailSenderConfig { SenderAddress = "capture@valreza.example", SenderName = "Capture", Hostname = "127.0.0.1", Port = server.Port, Username = "capture", Password = "pw" });

                Assert.True(sender.SendMail("Rechnung 4711", "Bitte prüfen", "buchhaltung@valreza.example"));

                Assert.True(server.Messages.TryTake(out var message, 10000));
                Assert.Contains("RCPT TO:<buchhaltung@valreza.example>", message);
                Assert.Contains("Subject: Rechnung 4711", message);
            }
        }

        [Fact]
        public void SetupWithoutHostIsRefused()
        {
            using (var sender = new MailSender())
            {
                Assert.Throws<ArgumentNullException>(() => sender.Setup(new MailSenderConfig { SenderAddress = "a@valreza.example", SenderName = "A" }));
                Assert.Throws<OperationCanceledException>(() => sender.SendMail("x", "y", "b@valreza.example"));
            }
        }

        [Fact]
        public void ErrorMailAppenderSendsAnErrorTextOnlyOnceWithinTheWaitingTime()
        {
            using (var server = new LoopbackSmtpServer())
            {
                var appender = new CtSmtpAppender
                {
                    SmtpHost = "127.0.0.1", Port = server.Port, To = "support@valreza.example", From = "capture@valreza.example",
                    BufferSize = 0, Layout = new log4net.Layout.PatternLayout("%message%newline"),
                };
                appender.ActivateOptions();
                string text = "Export fehlgeschlagen " + Guid.NewGuid();
                Func<string, LoggingEvent> error = msg => new LoggingEvent(typeof(MailTests), null, "test", Level.Error, msg, null);

                appender.DoAppend(error(text));
                appender.DoAppend(error(text));
                appender.DoAppend(error("Anderer Fehler " + Guid.NewGuid()));

                Assert.True(server.Messages.TryTake(out var first, 10000));
                Assert.Equal(text, Body(first).Trim());
                Assert.Contains("Computername:'" + Environment.MachineName, first);
                Assert.True(server.Messages.TryTake(out var second, 10000));
                Assert.StartsWith("Anderer Fehler", Body(second));
                Assert.False(server.Messages.TryTake(out _, 500));
            }
        }
    }
}
