/*
 * Sends mail over SMTP with MailKit using the settings in an ISMTPConfiguration. SendEmail builds
 * a message from plain inputs. SendClearingMail instead rewrites an existing message into an error
 * notice for clearing addresses and retries on timeouts. Both get a connected, authenticated
 * client from CreateSmtpClient, which may attach a protocol log file, and dispose it after sending
 * with a clean disconnect.
 */
using AE.Net.Mail;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Files;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Entities.Email;
using valreza.Learning.Domain.ValueObjects.Mail;
using MailKit;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;
using MimeKit.IO;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using valreza.Learning.Domain;
using System.IO;
using System.Net.Mail;
using MailKit.Search;
using MailFolder = AE.Net.Mail.MailFolder;
using MailPriority = System.Net.Mail.MailPriority;
using SmtpClient = MailKit.Net.Smtp.SmtpClient;
using valreza.AF.Common.Converter;
using Ninject;

namespace valreza.EmailConnector.Connectors
{
    public class MailkitSMTPConnector : SMTPConnectorBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(MailkitSMTPConnector));
        /// <summary>
        /// Required: the constructor rejects null, so every method reads it without checks.
        /// </summary>
        private readonly ISMTPConfiguration _config;
        private Exception _lastEx;

      public MailkitSMTPConnector(ISMTPConfiguration config)
      {
         _config = config ?? throw new ArgumentNullException(nameof(config));
      }

      /// <summary>
      /// Sends a mail from the configured mailbox; each file becomes an attachment, and a missing file throws
      /// before anything is sent.
      /// </summary>
      public bool SendEmail(string senderName, List<string> receiverList, string headerText, string mailText, List<string> fullFileNames, bool isHtml)
      {
            var mailMessage = new MimeMessage();
            // A null sender name becomes empty, leaving only the mailbox address from the
            // configuration.
            mailMessage.From.Add(new MailboxAddress(senderName ?? string.Empty, _config.EmailaddressOfMailbox));
            // MailboxAddress.Parse throws on an address it cannot parse, before any connection is
            // opened.
            receiverList.ForEach(receiver => mailMessage.To.Add(MailboxAddress.Parse(receiver)));
            mailMessage.Subject = headerText;
            var bodyBuilder = new BodyBuilder();
            if (isHtml) bodyBuilder.HtmlBody = mailText; else bodyBuilder.TextBody = mailText;
            fullFileNames.ForEach(fileName => bodyBuilder.Attachments.Add(fileName));
            mailMessage.Body = bodyBuilder.ToMessageBody();

            using (var client = CreateSmtpClient())
            {
                client.Send(mailMessage);
                client.Disconnect(true);
            }
            return true;
      }

      public bool SendClearingMail(MimeMessage mailMessage, string clearingEmailaddress, Exception reasonEx = null)
        {
            // A blank single address is logged and returns false instead of sending.
            if (string.IsNullOrWhiteSpace(clearingEmailaddress))
            {
                _log.ErrorFormat("Keine Clearing Adresse für '{0}' angegeben!", _config);
                return false;
            }
            var clearingList = new List<string>() { clearingEmailaddress };
            return SendClearingMail(mailMessage, clearingList, reasonEx);
        }

        public bool SendClearingMail(MimeMessage mailMessage, List<string> clearingEmailaddress, Exception reasonEx = null)
        {
            if (!clearingEmailaddress.Any())
            {
                _log.ErrorFormat("Keine Clearing Adresse für '{0}' angegeben!", _config);
                return false;
            }

            // A message whose subject already starts with ClearingSubjectPrefix is rejected with
            // false and is not sent again.
            if (mailMessage.Subject.StartsWith(ClearingSubjectPrefix))
            {
                _log.ErrorFormat("Email ist bereits eine Clearing Email! Email wird nicht neu versendet!");
                return false;
            }

            var sw = new Stopwatch();
            sw.Start();
            // Up to ten attempts are made, each opening a new connected client.
            int numRetries = 10;
            for (int retryCount = 0; retryCount < numRetries; retryCount++)
            {
                try
                {
                    using (var client = CreateSmtpClient())
                    {
                        // The caller's message is changed in place: senders, recipients, Cc and
                        // Bcc are replaced, so it no longer holds its original values after this
                        // call.
                        mailMessage.From.Clear();
                        mailMessage.From.Add(new MailboxAddress("", _config.EmailaddressOfMailbox));
                        mailMessage.To.Clear();
                        foreach (var clearingEmail in clearingEmailaddress)
                        {
                            mailMessage.To.Add(new MailboxAddress("", clearingEmail));
                        }
                        mailMessage.Cc.Clear();
                        mailMessage.Bcc.Clear();
                        // The body text on the following lines quotes this already wrapped
                        // subject.
                        mailMessage.Subject = "VALREZA CaptureThis! Import-Error: '" + mailMessage.Subject + "'";
                        var sb = new System.Text.StringBuilder();
                        sb.AppendLine("Can not process Email:");
                        sb.AppendLine("'" + mailMessage.Subject + "'");
                        sb.AppendLine(mailMessage.Date.ToString());
                        if (mailMessage.Sender != null)
                            sb.AppendLine($" from '{mailMessage.Sender.Address}' in CaptureThis!");
                        else
                            sb.AppendLine($" from '???' in CaptureThis!");

                        if (reasonEx != null)
                        {
                            var ex4Mail = FormatExForClearingMail(reasonEx);
                            sb.AppendLine(ex4Mail);
                        }

                        sb.AppendLine("".PadRight(80, '-'));
                        // MimeEntity.ToString writes the original body as MIME text, headers and
                        // encoded parts included, into the plain-text notice.
                        sb.AppendLine(mailMessage.Body.ToString());

                        sb.AppendLine("".PadRight(80, '-'));
                        sb.AppendLine("CaptureThis! Server: " + EnvironmentTools.MachineName);

                        // Replacing the body with a single plain part drops the original
                        // attachments from the outgoing mail.
                        mailMessage.Body = new TextPart("plain") { Text = sb.ToString() };
                        _log.InfoFormat("SendClearingMail from '{0}' to '{1}'", _config.EmailaddressOfMailbox, string.Join(";", clearingEmailaddress));

                        client.Send(mailMessage);
                        client.Disconnect(true);
                    }

                    return true; //done!
                }
                catch (SmtpException ex)
                {
                    _log.Error(ex);
                    // Only an SmtpException whose message contains "Timeout" is retried, and never
                    // on the tenth attempt. After a 500 ms pause the run ends with
                    // TimeoutException once more than 120000 ms have passed since the first
                    // attempt; other exception types propagate unchanged.
                    if (ex.Message.Contains("Timeout") && retryCount < numRetries - 1)
                    {
                        System.Threading.Thread.Sleep(500);
                        if (sw.ElapsedMilliseconds > 120000) throw new TimeoutException("Timeout for SendClearingMail!");
                        continue;
                    }

                    throw;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns a client that MailServiceConnector has already connected and authenticated, and
        /// the caller must dispose it; connection or login failures throw from here.
        /// </summary>
        public SmtpClient CreateSmtpClient()
        {
            SmtpClient newSmtpClientlient;
            var logPath = new AdditionalConfigReader().GetAdditionalConfigValue(_config.AdditionalConfig, "LogPath:");
            // Protocol logging is turned on for developer machines, for the automated test server,
            // or whenever the config has a "LogPath:" entry.
            if (DebugTools.IsDeveloperPC() ||
               DebugCTTools.IsAutomatedTestServer() ||
               !string.IsNullOrWhiteSpace(logPath))
            {
                string dirName = string.IsNullOrWhiteSpace(logPath) ? @"C:\VALREZA\UnitTest\" : logPath;
                if (!Directory.Exists(dirName))
                {
                    Directory.CreateDirectory(dirName);
                }
                else
                {
                    //Delete old Log-Files
                    var fileHelper = new DeleteFileByDateHelper();
                    // In an existing folder, .log files are pruned with keepDays 3 before the new
                    // log is created.
                    fileHelper.DeleteFilesByDate(dirName, keepDays: 3, extension: ".log");
                }

                var processId = Process.GetCurrentProcess().Id;
                // The file is named from host, time to the second and process id, as
                // MailKit.SmtpClient_<host>_yyyyMMdd_HHmmss_<pid>.log.
                var pathLogFile = Path.Combine(dirName, $"MailKit.SmtpClient_{_config.SmtpHost}_{DateTime.Now:yyyyMMdd_HHmmss}_{processId}.log");
                // On a name clash, the one-second sleep moves the timestamp forward so the rebuilt
                // name differs.
                if (File.Exists(pathLogFile))
                {
                    System.Threading.Thread.Sleep(1000);
                    pathLogFile = Path.Combine(dirName, $"MailKit.SmtpClient_{_config.SmtpHost}_{DateTime.Now:yyyyMMdd_HHmmss}_{processId}.log");
                }
                var protocolLogger = new MailKit.ProtocolLogger(pathLogFile);
                newSmtpClientlient = new SmtpClient(protocolLogger);
            }
            else
            {
                newSmtpClientlient = new SmtpClient();
            }

            var cs = new MailServiceConnector();
            // Connect also authenticates; on failure it disposes this client and throws, so no
            // half-open client reaches the caller.
            cs.Connect(newSmtpClientlient, _config.SmtpHost, _config.SmtpPort, _config.SmtpWithSSL, _config.Username, _config.Password, _config.AdditionalConfig);
            return newSmtpClientlient;
        }
    }
}
