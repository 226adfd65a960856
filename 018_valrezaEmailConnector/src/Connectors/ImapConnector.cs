/*
 * Reads mail from an IMAP mailbox and hands each message to SingleEmailProcessor, sends mail
 * through an injected IMailService, and runs a connection test. InitializeAsync must run first: it
 * stores the configuration that every other public method checks and that CreateImapClient uses to
 * open a new client on each call. DownloadEmails makes sure the configured folders exist and
 * searches unseen mails, falling back to seen ones if enabled. It processes at most five new mails
 * per call, marking each seen and moving it to the processed or error folder when one is
 * configured. A static list of mailbox-qualified UIDs, shared by all instances, keeps a mail from
 * being handled twice until a search comes back empty.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AE.Net.Mail;
using AE.Net.Mail.Imap;
using Attachment = System.Net.Mail.Attachment;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.CaptureThis.Common.Tools;
using valreza.EmailConnector.Helper;
using valreza.Learning.Domain.Entities.Email;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.EmailConnector.Configuration;
using valreza.EmailConnector.Services;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;

namespace valreza.EmailConnector.Connectors
{
    /// <summary>
    /// Holds no connection between calls: each operation opens its own ImapClient in a using block,
    /// so the only state carried across calls is _config and the static processed-key list.
    /// </summary>
    public class ImapConnector : IEmailConnectorWithFolders
    {
        #region Variables

        private static readonly ILog _log = LogManager.GetLogger(typeof(ImapConnector));
        /// <summary>
        /// Set by InitializeAsync; stays null until then, and every public method throws
        /// OperationCanceledException("Initialize first!") while it is null.
        /// </summary>
        private ImapConfiguration _config;

        /// <summary>
        /// Static, so the same list is shared by every connector instance in the process; keys from
        /// GetProcessedKey include host, port, user and folder, so different mailboxes do not
        /// collide.
        /// </summary>
        private static readonly List<string> _lastProcessedMails = new List<string>();

        #endregion

        #region Public

        /// <summary>
        /// Returns true or throws: a false result from IMailService.SendMail becomes an exception,
        /// so callers never see false.
        /// </summary>
        public bool SendEmail(string senderName, List<string> receiverList, string headerText, string mailText, List<string> fullFileNames, bool isHtml)
        {
            if (_config == null)
            {
                throw new OperationCanceledException("Initialize first!");
            }

            // The mail service is resolved from the Ninject kernel on each call rather than held
            // in a field.
            var mailService = IoC_Kernel.Kernel.Instance.Get<IMailService>();
            var emailaddressOfMailbox = _config.EmailaddressOfMailbox;
            var smtpHost = _config.SmtpHost;
            var smtpPort = _config.SmtpPort;
            var username = _config.Username;
            var password = _config.Password;

            IList<Attachment> attachments = new List<Attachment>();
            // fullFileNames must not be null, because List.ForEach is called on it; pass an empty
            // list to send without attachments.
            fullFileNames.ForEach(fileName => attachments.Add(new Attachment(fileName)));
            var result = mailService.SendMail(headerText, mailText, receiverList, password, smtpHost, emailaddressOfMailbox , smtpPort, username, true, string.Empty, attachments.ToArray(), true, System.Net.Mail.MailPriority.Normal, isHtml);
            if (!result)
            {
                var key = TranslationKeys.Email_an_nicht_gesendet;
                var message = IoC_Kernel.Kernel.Instance.Get<ITranslationService>().Translate(key, key);
                // The translated text is used as a format string whose placeholder receives the
                // receivers joined by commas, e.g. "a@x,b@y".
                var messageWithReceiver = String.Format(message, String.Join(",", receiverList));
                throw new Exception(messageWithReceiver);
            }
            else
            {
                return result;
            }
        }

        public async Task InitializeAsync(IEmailConfiguration emailConfiguration)
        {
            if (emailConfiguration == null) throw new ArgumentNullException(nameof(emailConfiguration));
            // The as-cast yields null for any configuration that is not an ImapConfiguration,
            // which leaves the connector uninitialised so later calls throw "Initialize first!".
            _config = emailConfiguration as ImapConfiguration;
        }

        /// <summary>
        /// Runs the same folder setup and search as DownloadEmails, but only reads. Any exception,
        /// including one from sending the clearing mail, is logged and turned into a failed result
        /// carrying the exception message.
        /// </summary>
        public ConnectionTestResult TestConnection()
        {
            if (_config == null) throw new OperationCanceledException("Initialize first!");
            try
            {
                string overview = string.Empty;

                using (var imapClient = CreateImapClient())
                {
                    // Creating the folders here means a successful test also leaves the configured
                    // inbox, error and processed folders in place on the server.
                    InitializeFolders(imapClient);

                    if (!string.IsNullOrWhiteSpace(_config.InboxFolderToObserve)) imapClient.SelectMailbox(_config.InboxFolderToObserve);
                    int maxElementsToCollect = 10;
                    // Unlike DownloadEmails, the seen-mail fallback here does not require
                    // OutboxFolderForProcessed to be set.
                    var uidsToProcess = imapClient.SearchMessages(SearchCondition.Unseen(), false, false).ToArray();

                    // Wenn ungelesene Mails ergebnislos verlaufen, nochmal lesen Mails nochmal durchgehen
                    if (!uidsToProcess.Any())
                    {
                        if (_config.ProcessReadMails)
                        {
                            uidsToProcess = imapClient.SearchMessages(SearchCondition.Seen(), false, false).ToArray();
                        }
                    }

                    // GetOverview reads Value on every Lazy entry, so all found messages are
                    // fetched, not just the ten handled below.
                    overview = this.GetOverview(uidsToProcess);
                    if (DebugTools.IsDeveloperPC())
                    {
                        bool throwAway = true; // Nur Test! Es wird nichts verändert!
                        var i = 0;
                        foreach (var mailMessageInfo in uidsToProcess)
                        {
                            // i is incremented before the check, so exactly maxElementsToCollect
                            // (10) messages are written and the eleventh ends the loop.
                            i++;
                            if (i > maxElementsToCollect) break;



                            _log.WarnFormat("{0}", mailMessageInfo.Value.Subject);

                            InternalMailMessage internalMailMessage = InternalMailMessageFactory.CreateInternalMailMessage4MailMessage(mailMessageInfo.Value);
                            InternalMailMessageTestWriter.Write(internalMailMessage);

                            if (!throwAway) // Wenn nichts weggeworfen wird (= test), kann die Mail auf gelesen gesetzt und in den Abeitnetzu Order verschoben werden
                            {
                                imapClient.SetFlags(Flags.Seen, mailMessageInfo.Value);

                                if (!string.IsNullOrWhiteSpace(_config.OutboxFolderForProcessed))
                                {
                                    imapClient.MoveMessage(mailMessageInfo.Value.Uid, _config.OutboxFolderForProcessed);
                                    imapClient.Expunge();
                                }
                            }
                        }
                    }

                    _log.InfoFormat("Collect of Mails finished!");
                }

                // Send Clearing Mail

                if (!string.IsNullOrWhiteSpace(_config.ClearingEmailaddress))
                {

                    // The clearing mail is sent after the IMAP client has been disposed; its body
                    // carries the overview, so the recipient sees which UIDs and subjects the test
                    // found.
                    SMTPConnector smtpConnector = new SMTPConnector(_config);

                    MailMessage mailMessage = new MailMessage();
                    mailMessage.Sender = new System.Net.Mail.MailAddress(_config.EmailaddressOfMailbox);
                    mailMessage.From = new System.Net.Mail.MailAddress(_config.EmailaddressOfMailbox);
                    mailMessage.To.Clear();
                    // To is filled from ClearingReceivers, while ClearingEmailaddress is passed
                    // separately to SendClearingMail.
                    foreach (var cEmailaddress in _config.ClearingReceivers)
                    {
                        mailMessage.To.Add(new System.Net.Mail.MailAddress(cEmailaddress));
                    }


                    mailMessage.Date = DateTime.Now;
                    mailMessage.Subject = "Test Clearing-Mail";
                    mailMessage.Body = "Sent on " + mailMessage.Date.ToString() + " for " + _config.Name + " " + overview + " with AE.Net.Mail";
                    mailMessage.Importance = MailPriority.Low;

                    smtpConnector.SendClearingMail(mailMessage, _config.ClearingEmailaddress, null);

                }


                return new ConnectionTestResult(true, overview);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return new ConnectionTestResult(false, ex.Message);
            }
        }

        /// <summary>
        /// Produces one "uid subject" line per message followed by a blank line; an empty array
        /// yields just a line break.
        /// </summary>
        private string GetOverview(Lazy<MailMessage>[] mailsToProcess)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var m in mailsToProcess)
            {
                sb.AppendFormat("{0} {1}", m.Value.Uid, m.Value.Subject);
                sb.AppendLine();
            }
            sb.AppendLine();
            return sb.ToString();
        }

        /// <summary>
        /// Builds the key used in _lastProcessedMails, e.g. host "h", port 993, user "u", folder
        /// "INBOX", uid "42" give "h|993|u|INBOX|42".
        /// </summary>
        private string GetProcessedKey(string uid)
        {
            return _config.ImapHost + "|" + _config.ImapPort + "|" + _config.Username + "|" + _config.InboxFolderToObserve + "|" + uid;
        }

        /// <summary>
        /// Creates each configured folder if it is missing; blank settings are skipped. Callers run
        /// this before SelectMailbox so the observed inbox exists when it is selected.
        /// </summary>
        private void InitializeFolders(ImapClient imapClient)
        {

            if (!string.IsNullOrWhiteSpace(_config.InboxFolderToObserve))
            {
                imapClient.CreateMailBoxIfNotExists(_config.InboxFolderToObserve);
            }

            if (!string.IsNullOrWhiteSpace(_config.OutboxFolderForErrors))
            {
                imapClient.CreateMailBoxIfNotExists(_config.OutboxFolderForErrors);
            }

            if (!string.IsNullOrWhiteSpace(_config.OutboxFolderForProcessed))
            {
                imapClient.CreateMailBoxIfNotExists(_config.OutboxFolderForProcessed);
            }
        }

        /// <summary>
        /// Returns true only if no exception was caught for any handled mail; skipped mails and
        /// mails beyond the batch of five do not affect the result.
        /// </summary>
        public bool DownloadEmails(string destinationDirectory, Profile profile, int clientId)
        {

            if (_config == null) throw new OperationCanceledException("Initialize first!");

            bool hasError = false;
            using (ImapClient imapClient = CreateImapClient())
            {
                InitializeFolders(imapClient);

                // With no InboxFolderToObserve set, no mailbox is selected here and the search
                // runs against whatever mailbox the client has selected.
                if (!string.IsNullOrWhiteSpace(_config.InboxFolderToObserve)) imapClient.SelectMailbox(_config.InboxFolderToObserve);
                var mailsToProcess = imapClient.SearchMessages(SearchCondition.Unseen(), false, false).ToArray();

                // Wenn ungelesene Mails ergebnislos verlaufen, nochmal lesen Mails nochmal durchgehen
                if (_config.ProcessReadMails)
                {
                    // This check runs whenever ProcessReadMails is on, even if unseen mails exist.
                    // Processed mails are marked seen, so without moving them out they would stay
                    // in the folder and the Seen search would return them again.
                    if (string.IsNullOrWhiteSpace(_config.OutboxFolderForProcessed))
                    {
                        throw new OperationCanceledException("OutboxFolderForProcessed not defined!");
                    }
                    if (!mailsToProcess.Any())
                    {
                        mailsToProcess = imapClient.SearchMessages(SearchCondition.Seen(), false, false).ToArray();
                    }


                }

                if (mailsToProcess.Any())
                {

                    int i = 0;
                    foreach (var lazyMessage in mailsToProcess)
                    {
                        try
                        {

                            // UIDs are remembered per mailbox in a static list shared by all
                            // instances and runs. A mail whose UID is listed is skipped, even if it
                            // failed or is still unseen; the mailbox's entries are removed only when
                            // a search finds no mails at all.
                            if (_lastProcessedMails.Contains(GetProcessedKey(lazyMessage.Value.Uid)))
                            {
                                // Die Mail ist offensichtlich nicht mehr ungelesen und wird deshalb 
                                // kann  nicht noch mal verarbeitet werden.
                                continue;
                            }


                            // i counts only mails not skipped by the key check, and it is tested
                            // before it is incremented, so exactly five new mails are handled and
                            // the sixth stops the loop; the rest wait for the next call.
                            if (i == 5)
                            {
                                break; // in Batches von 5 verarbeiten
                            }
                            i++;

                            MailMessage mailMessage;
                            InternalMailMessage internalMailMessage;

                            if (!lazyMessage.IsValueCreated)
                            {
                                _log.ErrorFormat("lazyMessage.Value not created!");
                                var waitMaxSeconds = 30;
                                WaitForValueCreated(lazyMessage, waitMaxSeconds);
                            }
                            else
                            {
                                _log.InfoFormat("Read: {0}", lazyMessage.Value.Uid);
                            }

                            // The key is recorded before conversion and processing, so a mail
                            // whose conversion or processing throws stays in the list and is
                            // skipped in later calls until the list is cleared for this mailbox.
                            _lastProcessedMails.Add(GetProcessedKey(lazyMessage.Value.Uid));

                            mailMessage = lazyMessage.Value;
                            internalMailMessage = InternalMailMessageFactory.CreateInternalMailMessage4MailMessage(mailMessage);


                            try
                            {
                                SingleEmailProcessor singleEmailProcessor = new SingleEmailProcessor();
                                singleEmailProcessor.Process(internalMailMessage, destinationDirectory, profile, clientId, _config.BarcodeEmailGroupId);
                                // The mail is marked seen only after processing succeeded; the
                                // move to the processed folder follows when that folder is
                                // configured.
                                imapClient.SetFlags(Flags.Seen, mailMessage);


                                if (!string.IsNullOrWhiteSpace(_config.OutboxFolderForProcessed))
                                {
                                    imapClient.MoveMessage(mailMessage.Uid, _config.OutboxFolderForProcessed);
                                    imapClient.Expunge();
                                }
                            }
                            catch (Exception ex)
                            {
                                _log.Error(ex);
                                hasError = true;
                                // The inner catch covers processing, flagging and moving; the mail
                                // is then handed to the error path, which marks it seen and may
                                // move it to the error folder.
                                HandleEmailProcessingError(imapClient, mailMessage, ex);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Failures before processing starts, such as fetching or converting
                            // the message, land here without calling HandleEmailProcessingError,
                            // so the mail keeps its flags on the server.
                            _log.Error(ex);
                            hasError = true;
                        }

                    }

                }
                else
                {
                    // Runs only when the search found nothing. GetProcessedKey(string.Empty)
                    // yields the prefix for this mailbox, e.g. "h|993|u|INBOX|", so only this
                    // mailbox's keys are removed and those of other mailboxes stay.
                    _lastProcessedMails.RemoveAll(x => x.StartsWith(GetProcessedKey(string.Empty), StringComparison.Ordinal));
                }
            }

            return !hasError;
        }

        /// <summary>
        /// Wait for the value to be created for maximum of maxSecondsToWait seconds
        /// </summary>
        /// <param name="lazyMessage"></param>
        /// <param name="maxSecondsToWait"></param>
        private static void WaitForValueCreated(Lazy<MailMessage> lazyMessage, int maxSecondsToWait)
        {
            // Erfahrung: lazyMessage.IsValueCreated bleibt false, auch wenn man 30 Sekunden wartet
            // größere Dateien brauchen unter Umständen sehr lange
            
            Stopwatch sw = new Stopwatch();
            // The loop polls every 100 ms until IsValueCreated is true, the message reports
            // attachments, or more than maxSecondsToWait seconds have passed; with 30 seconds that
            // is roughly 300 polls.
            sw.Start();
            
            while (!lazyMessage.IsValueCreated)
            {
                try
                {
                    // Reading Value here can itself throw while the message is being fetched; such
                    // exceptions are logged as warnings and polling continues.
                    if (lazyMessage.Value.Attachments.Any())
                    {
                        break; // Datei ist fertig
                    }
                }
                catch (Exception ex)
                {
                    _log.Warn(ex);
                }

                if (sw.Elapsed.TotalSeconds > maxSecondsToWait)
                {
                    break;
                }

                Thread.Sleep(100);
            }

            sw.Stop();

            _log.InfoFormat("WaitForValueCreated: {0}ms (IsValueCreated: {1})", sw.ElapsedMilliseconds, lazyMessage.IsValueCreated);

            // A message that still has no attachments after the loop costs a further 15-second
            // blocking sleep. This includes mails that never had any, so a call can block for
            // about 45 seconds in total.
            if (!lazyMessage.Value.Attachments.Any())
            {
                Thread.Sleep(15000);
                if (lazyMessage.Value.Attachments.Any())
                {
                    _log.InfoFormat("Attachments sind jetzt geladen!");
                }
            }
        }
        /// <summary>
        /// Every step is wrapped so that a failure while handling the error is logged as fatal and
        /// swallowed, which lets DownloadEmails continue with the next mail.
        /// </summary>
        private void HandleEmailProcessingError(ImapClient imapClient, MailMessage lazyMessage, Exception ex)
        {
            if (imapClient == null) throw new ArgumentNullException(nameof(imapClient));
            if (lazyMessage == null) throw new ArgumentNullException(nameof(lazyMessage));
            try
            {
                _log.Error(ex);
                // The warning is logged but execution continues: the mail is still marked seen
                // below, even when it cannot be moved or reported.
                if (string.IsNullOrWhiteSpace(_config.ClearingEmailaddress) && string.IsNullOrWhiteSpace(_config.OutboxFolderForErrors))
                {
                    _log.WarnFormat("Es können keine Fehler behandelt werden. Es sind weder Clearing Adresse noch Fehler Ordner angegeben.");
                }

                if (!string.IsNullOrWhiteSpace(_config.ClearingEmailaddress))
                {

                    SMTPConnector smtpConnector = new SMTPConnector(_config);
                    // Unlike the connection test, the original message and the exception are
                    // passed, so the clearing mail reports this specific failure.
                    smtpConnector.SendClearingMail(lazyMessage, _config.ClearingEmailaddress, ex);

                }


                // Marking the mail seen keeps it out of the next Unseen search, whether or not an
                // error folder is configured.
                imapClient.SetFlags(Flags.Seen, lazyMessage);

                if (!string.IsNullOrWhiteSpace(_config.OutboxFolderForErrors))
                {
                    imapClient.MoveMessage(lazyMessage.Uid, _config.OutboxFolderForErrors);
                }


            }
            catch (Exception eInException)
            {
                _log.Fatal(eInException);
            }
        }

        /// <summary>
        /// Each call builds a new client from the current configuration; callers own it and dispose
        /// it through using.
        /// </summary>
        private ImapClient CreateImapClient()
        {
            if (_config == null) throw new OperationCanceledException("Initialize first!");
            bool certificateValidation = true;

            ServicePointManagerValidationCallback.Initialize();
            ImapClient client = new ImapClient(_config.ImapHost, _config.Username, _config.Password, AuthMethods.Login, _config.ImapPort, _config.ImapWithSSL, !certificateValidation);

            var isConnected = client.IsConnected;

            return client;
        }
        /// <summary>
        /// Lists every mailbox under an empty reference with the "*" pattern and appends an empty
        /// entry. The combined list is sorted with the default string comparer, so the empty entry
        /// comes first. Failures are logged and rethrown.
        /// </summary>
        public IEnumerable<string> GetFolders()
        {
            if (_config == null) throw new OperationCanceledException("Initialize first!");

            List<string> result = new List<string>();
            Mailbox[] mailboxes;
            try
            {
                using (ImapClient client = CreateImapClient())
                {
                    mailboxes = client.ListMailboxes(string.Empty, "*");
                    foreach (Mailbox mailbox in mailboxes)
                    {                        
                        result.Add(mailbox.Name);                        
                    }
                    result.Add(string.Empty);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            var sortedResult = result.OrderBy(x => x);
            return sortedResult;
        }

        #endregion Public
    }
}
