using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;
using valreza.CaptureThis.Common.Enums;
using valreza.CaptureThis.Common.Profiles;
using valreza.EmailConnector.Configuration;
using valreza.EmailConnector.Connectors;
using valreza.ImportExport.Tests;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Email;
using valreza.Learning.Core.IServices.HealthMonitor;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Email;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Translation.Service;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using Xunit;

namespace valreza.EmailConnector.Tests
{
    public class EmailConnectorTests
    {
        private static string NewDirectory()
        {
            // Each test gets its own GUID-named temporary folder, so files written by one test can
            // never satisfy another test's assertions.
            var directory = Path.Combine(Path.GetTempPath(), "018_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            return directory;
        }

        private static string CreateMail(string subject, bool withPdf)
        {
            var message = new MimeMessage();
            message.From.Add(new MailboxAddress("Lieferant", "rechnung@supplier.test"));
            message.To.Add(new MailboxAddress("", "eingang@127.0.0.1"));
            message.Subject = subject;
            var body = new BodyBuilder { TextBody = "Anbei die Rechnung." };
            // The attachment bytes are this ASCII text, and later assertions compare the saved
            // PDF's text with the same string.
            if (withPdf) body.Attachments.Add("Rechnung 4711.pdf", Encoding.ASCII.GetBytes("%PDF-1.4 invoice 4711"), new ContentType("application", "pdf"));
            message.Body = body.ToMessageBody();
            using (var stream = new MemoryStream())
            {
                message.WriteTo(FormatOptions.Default.Clone(), stream);
                // Line endings are normalised in two steps: CRLF becomes LF, then every LF becomes
                // CRLF. This turns bare LFs into CRLF without doubling existing ones; for example
                // "a\r\nb\nc" becomes "a\nb\nc" and then "a\r\nb\r\nc".
                return Encoding.ASCII.GetString(stream.ToArray()).Replace("\r\n", "\n").Replace("\n", "\r\n");
            }
        }

        // Mail_TestEmailServer lets the test mailboxes on 127.0.0.1 pass the "test accounts only" mode.
        private static Profile CreateProfile()
        {
            var profile = new Profile();
            profile.CustomSettings[ProfileCustomSettingConstants.Mail_TestEmailServer] = "127.0.0.1";
            return profile;
        }

        /// <summary>
        /// SmtpPort falls back to 1 when no SMTP server is given, since the tests that pass null
        /// start no SMTP server.
        /// </summary>
        private static ImapConfiguration ImapConfig(ImapServer imap, SmtpServer smtp) => new ImapConfiguration
        {
            Name = "Eingang", IsActive = true, EmailaddressOfMailbox = "eingang@127.0.0.1", Username = "eingang", Password = "geheim",
            ImapHost = "127.0.0.1", ImapPort = imap.Port, SmtpHost = "127.0.0.1", SmtpPort = smtp?.Port ?? 1,
            ImapWithSSL = false, SmtpWithSSL = false,
            OutboxFolderForProcessed = "Processed", OutboxFolderForErrors = "Errors", ClearingEmailaddress = "clearing@127.0.0.1"
        };

        [Fact]
        public void TheInputStationsMailDownloadStopsAtTheLicenceCheckBeforeAnyMailboxIsAsked()
        {
            var clientsAsked = false;
            // Any call to an IClientService method sets clientsAsked, and the handler returns null
            // for every call.
            ServiceFake<IClientService>.Bind((m, a) => { clientsAsked = true; return null; });
            using (var imap = new ImapServer(CreateMail("Rechnung", true)))
            {
                var directory = NewDirectory();
                var profile = CreateProfile();
                profile.CustomSettings[ProfileCustomSettingConstants.EMAIL_IMPORT_CHECKINTERVAL_IN_SECONDS] = "0";

                // The input station creates the plug-in by its type name and calls it before each batch.
                new AssemblyService().GetInterfaceObject<IPreInputBatchProcessing>("valreza.EmailConnector.EmailDownloader, valreza.EmailConnector")
                    .Process(directory, profile);

                // No client lookup, no IMAP connection and no file on disk together show that the
                // plug-in stopped before reaching any mailbox.
                Assert.False(clientsAsked);
                Assert.Equal(0, imap.Connections);
                Assert.Empty(Directory.GetFiles(directory, "*", SearchOption.AllDirectories));
            }
        }

        [Fact]
        public void ImapImportWritesTheAttachmentAndTheMailAndMovesTheMailToTheProcessedFolder()
        {
            using (var imap = new ImapServer(CreateMail("Rechnung 4711", true)))
            {
                var directory = NewDirectory();
                var clientConfiguration = new ClientEmailConfiguration { ClientId = 1, DestinationDirectory = directory, EmailConfigurations = new List<IEmailConfiguration> { ImapConfig(imap, null) } };

                // Process returns a task, and Wait blocks until the whole download has finished
                // before the folder and the server state are inspected.
                new EmailConnectorRunner().Process(clientConfiguration, CreateProfile()).Wait();

                // Single requires exactly one PDF. The .eml file with the same base name holds the
                // mail itself, which is checked through its Subject header.
                var pdf = Assert.Single(Directory.GetFiles(directory, "*.pdf"));
                Assert.EndsWith("Rechnung 4711.pdf", pdf);
                Assert.Equal("%PDF-1.4 invoice 4711", File.ReadAllText(pdf));
                Assert.Contains("Subject: Rechnung 4711", File.ReadAllText(Path.ChangeExtension(pdf, "eml")));
                // Message 1 must be flagged as seen and moved to "Processed", the folder given in
                // OutboxFolderForProcessed.
                Assert.Contains(1, imap.Seen);
                Assert.Equal("Processed", imap.MovedTo[1]);
            }
        }

        [Fact]
        public void AnImapMailWithoutAttachmentGoesToTheClearingAddressAndTheErrorFolder()
        {
            using (var imap = new ImapServer(CreateMail("Nur Text", false)))
            using (var smtp = new SmtpServer())
            {
                var directory = NewDirectory();
                var clientConfiguration = new ClientEmailConfiguration { ClientId = 1, DestinationDirectory = directory, EmailConfigurations = new List<IEmailConfiguration> { ImapConfig(imap, smtp) } };

                new EmailConnectorRunner().Process(clientConfiguration, CreateProfile()).Wait();

                // With no attachment, no file is written and the mail is moved to the
                // OutboxFolderForErrors folder. One mail goes out through SMTP, and its RCPT TO
                // command names the ClearingEmailaddress.
                Assert.Empty(Directory.GetFiles(directory));
                Assert.Equal("Errors", imap.MovedTo[1]);
                var clearingMail = Assert.Single(smtp.Mails);
                Assert.Contains("Import-Error: 'Nur Text'", clearingMail);
                Assert.Contains("RCPT TO:<clearing@127.0.0.1>", string.Join("\n", smtp.Commands));
            }
        }

        [Fact]
        public void Pop3ImportWritesTheAttachmentAndDeletesTheMailOnTheServer()
        {
            using (var pop3 = new Pop3Server(CreateMail("Rechnung 4712", true)))
            {
                var directory = NewDirectory();
                // POP3 has no folders, so success is shown by message 1 being deleted on the
                // server rather than moved.
                var config = new Pop3Configuration
                {
                    Name = "Pop", IsActive = true, EmailaddressOfMailbox = "pop@127.0.0.1", Username = "pop", Password = "geheim",
                    Pop3Host = "127.0.0.1", Pop3Port = pop3.Port, SmtpHost = "127.0.0.1", SmtpPort = 1
                };
                var clientConfiguration = new ClientEmailConfiguration { ClientId = 1, DestinationDirectory = directory, EmailConfigurations = new List<IEmailConfiguration> { config } };

                new EmailConnectorRunner().Process(clientConfiguration, CreateProfile()).Wait();

                Assert.Equal("%PDF-1.4 invoice 4711", File.ReadAllText(Assert.Single(Directory.GetFiles(directory, "*.pdf"))));
                Assert.Contains(1, pop3.Deleted);
            }
        }

        [Fact]
        public void ACloneKeepsTheConfigurationTypeItsOAuthSettingsAndItsMailboxAddress()
        {
            var registered = new ExchangeOAuth20RegisterdApplicationConfiguration { EmailaddressOfMailbox = "eingang@127.0.0.1", ApplicationId = "app", DirectoryId = "dir", ClientSecret = "secret", EwsScope = "scope" };
            // Clone must return the same concrete type, so that the factory on the next line picks
            // the matching connector. Comparing all five values as arrays checks them in one
            // assertion.
            var registeredClone = Assert.IsType<ExchangeOAuth20RegisterdApplicationConfiguration>(registered.Clone());
            Assert.IsType<ExchangeOAuth20RegisteredApplicationConnector>(new EmailConnectorFactory().Get(registeredClone));
            Assert.Equal(new[] { "eingang@127.0.0.1", "app", "dir", "secret", "scope" },
                new[] { registeredClone.EmailaddressOfMailbox, registeredClone.ApplicationId, registeredClone.DirectoryId, registeredClone.ClientSecret, registeredClone.EwsScope });

            var delegated = new ExchangeOAuth20DelegatedAuthenticationConfiguration { ApplicationId = "app", DirectoryId = "dir", EwsScope = "scope" };
            var delegatedClone = Assert.IsType<ExchangeOAuth20DelegatedAuthenticationConfiguration>(delegated.Clone());
            Assert.Equal(new[] { "app", "dir", "scope" }, new[] { delegatedClone.ApplicationId, delegatedClone.DirectoryId, delegatedClone.EwsScope });

            // For IMAP and POP3 only the mailbox address is checked after cloning, cast back from
            // Clone's return type.
            Assert.Equal("eingang@127.0.0.1", ((ImapConfiguration)new ImapConfiguration { EmailaddressOfMailbox = "eingang@127.0.0.1" }.Clone()).EmailaddressOfMailbox);
            Assert.Equal("pop@127.0.0.1", ((Pop3Configuration)new Pop3Configuration { EmailaddressOfMailbox = "pop@127.0.0.1" }.Clone()).EmailaddressOfMailbox);
        }

        [Fact]
        public void TheMailExportSendsTheDocumentFilesThroughSmtpToTheAddressInTheDocument()
        {
            using (var imap = new ImapServer())
            using (var smtp = new SmtpServer())
            {
                var storage = NewDirectory();
                // The document file is also written to disk under storage, the "2025" storage
                // location and the document id, since GetStoragePath below returns that storage
                // folder.
                var container = new DocumentContainer { Barcode = "BC4711" };
                container.Header.DocumentId = Guid.NewGuid();
                container.Header.StorageLocation = "2025";
                var file = new DocumentContainerFile("Rechnung.pdf", Encoding.ASCII.GetBytes("%PDF-1.4 export"));
                file.WriteFileType(FileType.Pdf);
                container.DocumentFiles.Add(file);
                var documentPath = Path.Combine(storage, "2025", container.Header.DocumentId.ToString());
                Directory.CreateDirectory(documentPath);
                File.WriteAllText(Path.Combine(documentPath, "Rechnung.pdf"), "%PDF-1.4 export");
                // The recipient comes from the WorkflowStep1User field and the subject from
                // ExportEmailSubject; the assertions look for both in the SMTP traffic.
                container.GetOrCreateDocumentField("WorkflowStep1User").Set("empfaenger@127.0.0.1", "empfaenger@127.0.0.1");
                container.GetOrCreateDocumentField("ExportEmailSubject").Set("Ihre Rechnung", "Ihre Rechnung");

                // The services of the database layer (part 030) that the export asks.
                ServiceFake<IClientService>.Bind();
                ServiceFake<ILogService>.Bind();
                // Translate returns the last argument when there are several and it is a string,
                // otherwise the first argument; every other method returns null.
                ServiceFake<ITranslationService>.Bind((m, a) => m == "Translate" ? (a.Length > 1 && a[a.Length - 1] is string text ? text : a[0]) : null);
                // IsValidEmailString answers true for any string containing "@", which the
                // recipient address does.
                ServiceFake<IEmailTrustService>.Bind((m, a) => m == "IsValidEmailString" ? (object)((string)a[0]).Contains("@") : null);
                ServiceFake<IFieldService>.Bind((m, a) => m == "GetFieldByInternalName" ? new Field { Name = (string)a[0] } : null);
                // List and GetConfigs both return the one IMAP configuration whose SMTP settings
                // point at the local server, so the mail is sent through it.
                ServiceFake<IClientEmailService>.Bind((m, a) => m == "List" || m == "GetConfigs" ? new List<IEmailConfiguration> { ImapConfig(imap, smtp) } : null);
                ServiceFake<IHealthMonitorService>.Bind((m, a) => m == "GetStoragePath" ? storage : null);

                // The export station creates the plug-in by its type name and calls it before its normal export.
                new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("valreza.EmailConnector.DocumentEmailExport, valreza.EmailConnector")
                    .Process(NewDirectory(), CreateProfile(), container, out var skipNormalExport);

                // The plug-in must set skipNormalExport after sending, so the station's normal
                // export does not follow.
                Assert.True(skipNormalExport);
                var mail = Assert.Single(smtp.Mails);
                Assert.Contains("Subject: Ihre Rechnung", mail);
                Assert.Contains("Rechnung.pdf", mail);
                // The attachment travels base64-encoded, so the mail must contain the base64 form
                // of the file's bytes.
                Assert.Contains(Convert.ToBase64String(Encoding.ASCII.GetBytes("%PDF-1.4 export")), mail);
                Assert.Contains("RCPT TO:<empfaenger@127.0.0.1>", string.Join("\n", smtp.Commands));
            }
        }
    }
}
