/*
 * Connects a mailbox through Exchange Web Services to an import pipeline. It polls a configured
 * folder, turns each message into an InternalMailMessage, hands it to SingleEmailProcessor and
 * then moves it to a processed or an error folder. It also sends mail, lists folders and runs
 * connection tests. InitializeAsyncCore stores the configuration, and the protected
 * ExchangeService must be assigned before any server call can work. Folder names may be paths and
 * are resolved segment by segment below the inbox of the own or a shared mailbox. Messages are
 * fetched in pages of five with a small property set, then fully loaded one at a time, with
 * multipart/signed MIME parsed by MimeKit; a static list of handled ids and a static idle flag are
 * shared by all instances across polls.
 */
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.EmailConnector.Configuration;
using valreza.EmailConnector.Services;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.Imaging;
using valreza.Learning.Domain.Entities.Email;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Workflow;
using valreza.Translation;
using MimeKit;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace valreza.EmailConnector.Connectors;

public abstract class ExchangeConnectorBase
{
    /// <summary>
    /// Static logger shared by every instance of this class and its derived types.
    /// </summary>
    private static readonly ILog _log = LogManager.GetLogger(typeof(ExchangeConnectorBase));

    /// <summary>
    /// Server connection used by every Exchange call here. This class never assigns it, and
    /// TestConnection, ShowEmails and DownloadEmails throw OperationCanceledException while it is
    /// null.
    /// </summary>
    protected Microsoft.Exchange.WebServices.Data.ExchangeService _exchangeService;
    private ExchangeConfiguration _exchangeConfiguration;

    /// <summary>
    /// Unique ids of messages taken up by recent polls, shared by all instances because it is
    /// static. ProcessEmails adds an id before processing a message, removes it after a handled
    /// error, and empties the list when a poll finds no items.
    /// </summary>
    private static readonly List<string> _lastProcessedMails = new List<string>();

    /// <summary>
    /// Null until the first poll, so the first DownloadEmailsByFolder call always registers a
    /// change. After that, only switches between an empty and a non-empty folder are logged.
    /// </summary>
    private static bool? _isInIdleMode = null;

    public ExchangeConfiguration MailConfiguration
    {
        get { return _exchangeConfiguration; }
        set { _exchangeConfiguration = value; }
    }

    #region EmailConnector abstract overrides

    /// <summary>
    /// Builds and sends a new message from the configured mailbox. Returns true when Send succeeds,
    /// and also when a ServiceResponseException is answered by forwarding the message to the
    /// clearing address. Returns false only when that forward fails too; other exceptions from
    /// building or sending propagate to the caller.
    /// </summary>
    public bool SendEmail(string senderName, List<string> receivers, string headerText, string mailText, List<string> fullFileNames, bool isHtml)
    {
        // MailConfiguration is set by InitializeAsyncCore; without it neither the mailbox address
        // nor the clearing address is known.
        if (MailConfiguration is null)
        {
            throw new OperationCanceledException("Initialize first!");
        }
        var email = new Microsoft.Exchange.WebServices.Data.EmailMessage(_exchangeService);

        email.Subject = headerText;
        email.Body = new Microsoft.Exchange.WebServices.Data.MessageBody(mailText);
        email.Body.BodyType = isHtml ? Microsoft.Exchange.WebServices.Data.BodyType.HTML : Microsoft.Exchange.WebServices.Data.BodyType.Text;
        email.ToRecipients.Clear();
        foreach (string receiver in receivers)
        {
            email.ToRecipients.Add(new Microsoft.Exchange.WebServices.Data.EmailAddress(receiver));
        }
        string emailaddress = MailConfiguration.EmailaddressOfMailbox;
        // Sender and From are set only when the configured mailbox value contains '@'. A value
        // without it leaves both unset on the message.
        if (emailaddress.Contains("@"))
        {
            // A failure to set Sender is only logged, so From is still assigned.
            try
            {
                email.Sender = new Microsoft.Exchange.WebServices.Data.EmailAddress(emailaddress);
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message);
            }
            email.From = new Microsoft.Exchange.WebServices.Data.EmailAddress(emailaddress);
        }

        // Each entry is passed to AddFileAttachment as a file path; an empty list sends the mail
        // without attachments, and a null list throws.
        foreach (string fullFileName in fullFileNames)
        {
            email.Attachments.AddFileAttachment(fullFileName);
        }

        // Clear bccs because they are not supported for exchange (Error: The Bcc address text format is not supported for Exchange Web Services email messages.)
        email.BccRecipients.Clear();

        try
        {
            email.Send();
        }
        catch (Microsoft.Exchange.WebServices.Data.ServiceResponseException exex)
        {
            _log.WarnFormat(exex.Message);
            try
            {
                // On a service error the message is forwarded to ClearingEmailaddress with the
                // error text as its new body, so the failed send is reported rather than dropped.
                // A failing forward is logged and yields false.
                email.Forward(new Microsoft.Exchange.WebServices.Data.MessageBody(exex.Message), new[] { new Microsoft.Exchange.WebServices.Data.EmailAddress(MailConfiguration.ClearingEmailaddress) });
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message);
                return false;
            }
        }
        return true;
    }

    #endregion EmailConnector abstract overrides

    /// <summary>
    /// Must run before the other public methods. It rejects a null argument, enables the TLS
    /// versions, runs ServicePointManagerValidationCallback.Initialize and only then stores the
    /// configuration. The cast throws InvalidCastException if the configuration is not an
    /// ExchangeConfiguration, and in that case nothing is stored.
    /// </summary>
    public void InitializeAsyncCore(IEmailConfiguration emailConfiguration)
    {
        if (emailConfiguration is null)
        {
            throw new ArgumentNullException(nameof(emailConfiguration));
        }

        InitSecurityProtocol();
        ServicePointManagerValidationCallback.Initialize();
        MailConfiguration = (ExchangeConfiguration)emailConfiguration;
    }

    /// <summary>
    /// Reads up to five messages from the observed folder and converts each one as the import
    /// would, writing it through InternalMailMessageTestWriter. Sends a test clearing mail when a
    /// clearing address is set. The result carries a report of subjects and ids; a failing message
    /// sets the flag to false and adds its exception text, while any other exception ends the test
    /// with false and only that exception's message.
    /// </summary>
    public ConnectionTestResult TestConnection()
    {
        if (_exchangeService is null || MailConfiguration is null)
            throw new OperationCanceledException("Initialize first!");

        try
        {
            _log.Info("Test " + MailConfiguration.Name);

            // Defaults to the own inbox. A configured InboxFolderToObserve replaces it and must
            // resolve, otherwise the test fails with a message naming the folder.
            Microsoft.Exchange.WebServices.Data.FolderId point = Microsoft.Exchange.WebServices.Data.WellKnownFolderName.Inbox;
            if (!string.IsNullOrWhiteSpace(MailConfiguration.InboxFolderToObserve))
            {
                Microsoft.Exchange.WebServices.Data.FolderId fid = GetFolderId(MailConfiguration.InboxFolderToObserve);
                if (fid is null)
                {
                    throw new OperationCanceledException(string.Format("A Folder with the name '{0}' does not exist.", MailConfiguration.InboxFolderToObserve));
                }
                point = fid;
            }

            // The view fetches one page of five items with the summary property set; each message
            // is fully loaded later in CreateInternalMailMessage.
            Microsoft.Exchange.WebServices.Data.ItemView view = GetViewForSelection(false);

            Microsoft.Exchange.WebServices.Data.FindItemsResults<Microsoft.Exchange.WebServices.Data.Item> items;
            // Mirrors the import: unless read mails are processed, only unread ones are listed.
            if (MailConfiguration.ProcessReadMails == false)
            {
                var searchunReadEmailsFilter = new Microsoft.Exchange.WebServices.Data.SearchFilter.IsEqualTo(Microsoft.Exchange.WebServices.Data.EmailMessageSchema.IsRead, false);
                items = _exchangeService.FindItems(point, searchunReadEmailsFilter, view);
            }
            else
            {
                items = _exchangeService.FindItems(point, view);
            }

            var sb = new StringBuilder();
            sb.AppendLine("Subject (Id)");
            int processed = 0;
            bool ok = true;
            // Only email messages count toward this limit. Other item types still appear in the
            // report but are not converted.
            var maxItemsPerConnect = 5;
            foreach (var item in items)
            {
                sb.AppendFormat("{0} (ID={1})", item.Subject, item.Id);
                sb.AppendLine();

                _log.InfoFormat("Read Mail: {0}", item);
                try
                {
                    if (item is Microsoft.Exchange.WebServices.Data.EmailMessage mailMessage)
                    {
                        if (processed >= maxItemsPerConnect)
                        {
                            break;
                        }
                        processed++;
                        // With false, the full property set still includes MimeContent, which
                        // CreateInternalMailMessage falls back to when MimeContentUTF8 cannot be
                        // read.
                        var internalMail = CreateInternalMailMessage(mailMessage, false);
                        _log.InfoFormat("Prozess Mail: {0}", internalMail);
                        InternalMailMessageTestWriter.Write(internalMail);
                    }
                }
                catch (Exception ex)
                {
                    ok = false;
                    sb.AppendLine(ex.ToString());
                    _log.Error(ex);
                }
            }

            // The test mail goes to ClearingReceivers through SendClearingMail;
            // ClearingEmailaddress only decides whether one is sent. The returned flag is ignored,
            // and an exception from sending lands in the outer catch and fails the test.
            if (!string.IsNullOrWhiteSpace(MailConfiguration.ClearingEmailaddress))
            {
                var clearingMail = new Microsoft.Exchange.WebServices.Data.EmailMessage(_exchangeService);
                clearingMail.Subject = "Test Clearing-Mail";
                var messageBody = string.Format("Sent on {0} for {1} with ExchangeConnector [OAuth 2.0 Token]", DateTime.Now, MailConfiguration.Name);
                clearingMail.Body = new Microsoft.Exchange.WebServices.Data.MessageBody(messageBody);
                SendClearingMail(clearingMail);
            }

            var text = sb.ToString();
            _log.Info(text);
            return new ConnectionTestResult(ok, text);
        }
        catch (Exception ex)
        {
            _log.Error(ex);
            return new ConnectionTestResult(false, ex.Message);
        }
    }

    /// <summary>
    /// Chooses the folder to poll. A non-blank name is resolved as a path; a blank name with
    /// SharedFolder set gives that mailbox's inbox; otherwise the own inbox is used. A name that
    /// cannot be resolved throws OperationCanceledException naming the requested folder.
    /// </summary>
    private Microsoft.Exchange.WebServices.Data.FolderId GetInputFolder(string folder)
    {
        Microsoft.Exchange.WebServices.Data.FolderId point;
        if (!string.IsNullOrWhiteSpace(folder))
        {
            point = GetFolderId(folder);
        }
        else if (!string.IsNullOrEmpty(MailConfiguration.SharedFolder))
        {
            point = GetFolderId(string.Empty);
        }
        else
        {
            point = Microsoft.Exchange.WebServices.Data.WellKnownFolderName.Inbox;
        }
        if (point is null)
        {
            throw new OperationCanceledException(string.Format("A Folder with the name '{0}' does not exist.", folder));
        }

        return point;
    }

    /// <summary>
    /// Resolves a display name, or a path such as 'Archive/2024' or 'Archive\2024', to a folder id;
    /// foldername must not be null. A name that cannot be resolved is logged and returns null,
    /// unless throwEx is set, in which case OperationCanceledException is thrown.
    /// </summary>
    protected Microsoft.Exchange.WebServices.Data.FolderId GetFolderId(string foldername, bool throwEx = false)
    {
        Microsoft.Exchange.WebServices.Data.FolderId folderId;
        if (foldername.Contains("/") || foldername.Contains("\\"))
        {
            // Both separators split the path and empty parts are dropped, so 'Archive//2024/'
            // gives the segments 'Archive' and '2024'. The first segment is searched anywhere
            // below the inbox, and each later one only among the children of the previous result.
            string[] folders = foldername.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
            Microsoft.Exchange.WebServices.Data.FolderId parentFolderId = null;
            foreach (var folder in folders)
            {
                parentFolderId = GetFolderIdCore(folder, parentFolderId);
            }
            folderId = parentFolderId;
        }
        else
        {
            folderId = GetFolderIdCore(foldername);
        }
        if (folderId is null)
        {
            var message = string.Format("Folder '{0}' not exist!", foldername);
            _log.Error(message);
            if (throwEx)
            {
                throw new OperationCanceledException(message);
            }
        }

        return folderId;
    }

    /// <summary>
    /// Finds one folder by exact display name. The search runs below the inbox of the mailbox named
    /// in SharedFolder if that is set, otherwise below the own inbox. Without a parent the search
    /// goes deep through all subfolders; with a parent it covers only direct children. The view
    /// returns at most 1000 folders, carrying only id and display name.
    /// </summary>
    private Microsoft.Exchange.WebServices.Data.FolderId GetFolderIdCore(string foldername, Microsoft.Exchange.WebServices.Data.FolderId parentFolderId = null)
    {
        Microsoft.Exchange.WebServices.Data.FolderId folderId = null;
        var view = new Microsoft.Exchange.WebServices.Data.FolderView(1000);
        view.PropertySet = new Microsoft.Exchange.WebServices.Data.PropertySet(Microsoft.Exchange.WebServices.Data.BasePropertySet.IdOnly);
        view.PropertySet.Add(Microsoft.Exchange.WebServices.Data.FolderSchema.DisplayName);

        if (parentFolderId is null)
            view.Traversal = Microsoft.Exchange.WebServices.Data.FolderTraversal.Deep;
        else
            view.Traversal = Microsoft.Exchange.WebServices.Data.FolderTraversal.Shallow;

        Microsoft.Exchange.WebServices.Data.SearchFilter findSubfolderFilter;
        // A blank name stands for the inbox itself. For a shared mailbox the id is built locally
        // without a server call; otherwise the inbox is bound to obtain its id.
        if (string.IsNullOrWhiteSpace(foldername))
        {
            if (!string.IsNullOrWhiteSpace(MailConfiguration.SharedFolder))
            {
                var mb = new Microsoft.Exchange.WebServices.Data.Mailbox(MailConfiguration.SharedFolder);
                var sharedinbox = new Microsoft.Exchange.WebServices.Data.FolderId(Microsoft.Exchange.WebServices.Data.WellKnownFolderName.Inbox, mb);
                return sharedinbox;
            }
            else
            {
                var inbox = Microsoft.Exchange.WebServices.Data.Folder.Bind(_exchangeService, Microsoft.Exchange.WebServices.Data.WellKnownFolderName.Inbox);
                folderId = inbox?.Id;
                return folderId;
            }
        }
        else
        {
            findSubfolderFilter = new Microsoft.Exchange.WebServices.Data.SearchFilter.IsEqualTo(Microsoft.Exchange.WebServices.Data.FolderSchema.DisplayName, foldername);
        }

        Microsoft.Exchange.WebServices.Data.FindFoldersResults folderResults;
        if (parentFolderId is null)
        {
            if (!string.IsNullOrWhiteSpace(MailConfiguration.SharedFolder))
            {
                var mb = new Microsoft.Exchange.WebServices.Data.Mailbox(MailConfiguration.SharedFolder);
                var sharedinbox = new Microsoft.Exchange.WebServices.Data.FolderId(Microsoft.Exchange.WebServices.Data.WellKnownFolderName.Inbox, mb);
                folderResults = _exchangeService.FindFolders(sharedinbox, findSubfolderFilter, view);
            }
            else
            {
                folderResults = _exchangeService.FindFolders(Microsoft.Exchange.WebServices.Data.WellKnownFolderName.Inbox, findSubfolderFilter, view);
            }
        }
        else
        {
            folderResults = _exchangeService.FindFolders(parentFolderId, findSubfolderFilter, view);
        }

        // Exactly one match is used directly. Several matches are narrowed to the one whose
        // ParentFolderId equals the given parent. If none matches, or no parent was given, every
        // candidate is logged as a warning and null is returned; for example, two folders named
        // 'Done' found by a deep search yield null.
        var foundFoldersCount = folderResults.Count();
        if (foundFoldersCount > 0)
        {
            if (foundFoldersCount > 1)
            {
                if (parentFolderId is not null)
                {
                    var filteredFolder = folderResults.Folders.FirstOrDefault(x => Equals(x.ParentFolderId, parentFolderId));
                    if (filteredFolder is not null)
                    {
                        folderId = filteredFolder.Id;
                    }
                }
                if (folderId is null)
                {
                    foreach (var foundFolder in folderResults.Folders)
                    {
                        _log.WarnFormat("Es wurden mehrere passende Order gefunden: {0} ID: {1}", foundFolder.DisplayName, foundFolder.Id);
                    }
                }
            }
            else if (foundFoldersCount == 1)
            {
                var foundFolder = folderResults.First();
                folderId = foundFolder.Id;
            }
        }
        return folderId;
    }

    /// <summary>
    /// Lists the mail folders below the inbox as backslash-separated paths relative to it, plus an
    /// empty entry for the inbox itself, in sorted order. Each path is then resolved again as a
    /// check. Exceptions from the listing are logged and rethrown, while failures during the check
    /// are only logged.
    /// </summary>
    public IEnumerable<string> GetFolders()
    {
        if (MailConfiguration is null)
            throw new OperationCanceledException("Initialize first!");

        _log.InfoFormat("GetFolders for {0}", MailConfiguration.ToString());

        var sw = new System.Diagnostics.Stopwatch();
        sw.Start();
        var folderNames = new List<string>(10);

        try
        {
            // The empty entry resolves to the inbox in GetFolderIdCore, so callers can offer the
            // inbox itself as a choice.
            folderNames.Add(string.Empty);

            // Class and parent id are loaded because CollectFolders filters on FolderClass and
            // GetFullPath walks up by ParentFolderId; at most 1000 folders come back.
            var view = new Microsoft.Exchange.WebServices.Data.FolderView(1000);
            view.PropertySet = new Microsoft.Exchange.WebServices.Data.PropertySet(Microsoft.Exchange.WebServices.Data.BasePropertySet.IdOnly);
            view.PropertySet.Add(Microsoft.Exchange.WebServices.Data.FolderSchema.DisplayName);
            view.PropertySet.Add(Microsoft.Exchange.WebServices.Data.FolderSchema.FolderClass);
            view.PropertySet.Add(Microsoft.Exchange.WebServices.Data.FolderSchema.ParentFolderId);
            view.Traversal = Microsoft.Exchange.WebServices.Data.FolderTraversal.Deep;

            var folders = new List<Microsoft.Exchange.WebServices.Data.Folder>();
            Microsoft.Exchange.WebServices.Data.FindFoldersResults folderResults;

            if (!string.IsNullOrWhiteSpace(MailConfiguration.SharedFolder))
            {
                var mb = new Microsoft.Exchange.WebServices.Data.Mailbox(MailConfiguration.SharedFolder);
                var sharedinbox = new Microsoft.Exchange.WebServices.Data.FolderId(Microsoft.Exchange.WebServices.Data.WellKnownFolderName.Inbox, mb);
                folderResults = _exchangeService.FindFolders(sharedinbox, view);
            }
            else
            {
                folderResults = _exchangeService.FindFolders(Microsoft.Exchange.WebServices.Data.WellKnownFolderName.Inbox, view);
            }
            // When the inbox has no subfolders, the mail folders under Root are only reported as a
            // warning, and on the console in interactive sessions. They are not added to the
            // result.
            if (!folderResults.Any())
            {
                var foldersResultInRoot = _exchangeService.FindFolders(Microsoft.Exchange.WebServices.Data.WellKnownFolderName.Root, view);
                if (foldersResultInRoot.Any())
                {
                    var foldersInRoot = new List<Microsoft.Exchange.WebServices.Data.Folder>(10);
                    CollectFolders(foldersResultInRoot, foldersInRoot);
                    var foldersText = CreateFolderString(foldersInRoot, "In Root (NOT IN INBOX)");
                    if (Environment.UserInteractive)
                    {
                        Console.WriteLine(foldersText);
                    }
                    _log.Warn(foldersText);
                }
            }

            CollectFolders(folderResults, folders);

            // Each path costs one inbox bind plus one bind per ancestor, so a deep tree means many
            // server calls.
            foreach (var folder in folders)
            {
                _log.InfoFormat("In Inbox: {0} ({1})", folder.DisplayName, folder.FolderClass);
                var fullPath = GetFullPath(folder);
                folderNames.Add(fullPath);
            }

            folderNames = folderNames.OrderBy(name => name).ToList();
            // CheckFolderPath resolves each name with throwEx set but catches and logs its own
            // errors, so an unresolvable path does not fail the listing.
            CheckFolderPath(folderNames, view);
        }
        catch (Exception ex)
        {
            _log.Error(ex);
            throw;
        }

        // Removes the store-and-inbox prefix wherever it occurs, so 'Top of Information
        // Store\Inbox\Archive' becomes 'Archive'. Paths from GetFullPath already stop below the
        // inbox and are left unchanged.
        for (int i = 0; i < folderNames.Count; i++)
        {
            var folderName = folderNames[i];
            var showName = folderName.Replace(@"Top of Information Store\Inbox\", string.Empty);
            folderNames[i] = showName;
        }

        sw.Stop();
        _log.Info($"Load Folders in {HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed)}");

        return folderNames;
    }

    /// <summary>
    /// Returns converted messages from InboxFolderToObserve, or from the inbox when none is set,
    /// read or unread alike. The view yields one page of five items, so at most five messages come
    /// back whatever count is. With count 3 the loop stops after the third converted message; with
    /// count 0 or less, one message is still returned. A message that fails to convert is logged
    /// and skipped.
    /// </summary>
    public List<InternalMailMessage> ShowEmails(string folder, int count)
    {
        if (_exchangeService is null || MailConfiguration is null)
            throw new OperationCanceledException("Initialize first!");

        var result = new List<InternalMailMessage>();

        Microsoft.Exchange.WebServices.Data.FolderId point = Microsoft.Exchange.WebServices.Data.WellKnownFolderName.Inbox;
        if (!string.IsNullOrWhiteSpace(MailConfiguration.InboxFolderToObserve))
        {
            Microsoft.Exchange.WebServices.Data.FolderId fid = GetFolderId(MailConfiguration.InboxFolderToObserve);
            if (fid is null)
            {
                throw new OperationCanceledException(string.Format("A Folder with the name '{0}' does not exist.", MailConfiguration.InboxFolderToObserve));
            }
            point = fid;
        }

        bool loadMimeContentUTF8 = false;
        Microsoft.Exchange.WebServices.Data.ItemView view = GetViewForSelection(loadMimeContentUTF8);

        Microsoft.Exchange.WebServices.Data.FindItemsResults<Microsoft.Exchange.WebServices.Data.Item> items = _exchangeService.FindItems(point, view);
        foreach (var item in items)
        {
            _log.InfoFormat("Read Mail: {0}", item);
            try
            {
                if (item is Microsoft.Exchange.WebServices.Data.EmailMessage mailMessage)
                {
                    var internalMail = CreateInternalMailMessage(mailMessage, loadMimeContentUTF8);
                    _log.InfoFormat("Prozess Mail: {0}", internalMail);
                    InternalMailMessageTestWriter.Write(internalMail);
                    result.Add(internalMail);
                    if (result.Count >= count)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        return result;
    }

    /// <summary>
    /// Overload that moves without asking for UTF-8 MIME content.
    /// </summary>
    public void Move(string id, string sourceFolder, string targetFolder)
    {
        Move(id, sourceFolder, targetFolder, false);
    }

    /// <summary>
    /// Moves one message, identified by its unique id, from sourceFolder to targetFolder; both are
    /// resolved by GetFolderId and may be paths. Only the first page of five items in the source
    /// folder is searched, so a message further down throws 'not found' just as an unknown id does.
    /// An item with that id that is not a mail message throws as well.
    /// </summary>
    public void Move(string id, string sourceFolder, string targetFolder, bool loadMimeContentUTF8)
    {
        if (string.IsNullOrWhiteSpace(id)) throw new ArgumentNullException("id");
        if (string.IsNullOrWhiteSpace(sourceFolder)) throw new ArgumentNullException("sourceFolder");
        if (string.IsNullOrWhiteSpace(targetFolder)) throw new ArgumentNullException("targetFolder");

        Microsoft.Exchange.WebServices.Data.FolderId point = GetFolderId(sourceFolder);
        Microsoft.Exchange.WebServices.Data.ItemView view = GetViewForSelection(loadMimeContentUTF8);
        Microsoft.Exchange.WebServices.Data.FindItemsResults<Microsoft.Exchange.WebServices.Data.Item> items = _exchangeService.FindItems(point, view);
        Microsoft.Exchange.WebServices.Data.Item mail = items.FirstOrDefault(x => x.Id.UniqueId == id);

        if (mail is null)
        {
            throw new OperationCanceledException("Mail with Id: " + id + " not found");
        }

        if (mail is Microsoft.Exchange.WebServices.Data.EmailMessage mailMessage)
        {
            MoveMailToFolder(ref mailMessage, targetFolder);
        }
        else
        {
            throw new OperationCanceledException(string.Format("{0} is no EmailMessage", mail));
        }
    }

    /// <summary>
    /// Entry point for one poll. Imports from InboxFolderToObserve into destinationDirectory using
    /// the profile's settings, and returns false if any message failed.
    /// </summary>
    public bool DownloadEmails(string destinationDirectory, Profile profile, int clientId)
    {
        if (_exchangeService is null || MailConfiguration is null)
            throw new OperationCanceledException("Initialize first!");

        return DownloadEmailsByFolder(MailConfiguration.InboxFolderToObserve, destinationDirectory, profile, clientId);
    }

    private bool DownloadEmailsByFolder(string folder, string destinationDirectory, Profile profile, int clientId)
    {
        Microsoft.Exchange.WebServices.Data.FolderId point = GetInputFolder(folder);

        // The profile's IMPORT_EML_FILE setting, false by default, decides whether full loads ask
        // for UTF-8 MIME content.
        var isEmlImport = profile.GetCustomSettingValue(ProfileCustomSettingConstants.IMPORT_EML_FILE, false);

        Microsoft.Exchange.WebServices.Data.ItemView view = GetViewForSelection(isEmlImport);

        Microsoft.Exchange.WebServices.Data.FindItemsResults<Microsoft.Exchange.WebServices.Data.Item> items;
        // When read mails are processed too, every fetched message is taken up. The processed
        // folder must therefore be configured, and both the processed and the error folder must
        // resolve before anything is read; CheckFolders throws otherwise. In the default mode only
        // unread messages are fetched, and success marks them read.
        if (MailConfiguration.ProcessReadMails)
        {
            if (string.IsNullOrWhiteSpace(MailConfiguration.OutboxFolderForProcessed))
            {
                throw new OperationCanceledException($"OutboxFolderForProcessed not defined!");
            }

            CheckFolders();

            items = _exchangeService.FindItems(point, view);
        }
        else
        {
            var searchunReadEmailsFilter = new Microsoft.Exchange.WebServices.Data.SearchFilter.IsEqualTo(Microsoft.Exchange.WebServices.Data.EmailMessageSchema.IsRead, false);
            items = _exchangeService.FindItems(point, searchunReadEmailsFilter, view);
        }

        // An empty first page counts as idle. Only transitions are logged, and only when info
        // logging is enabled.
        var isIdle = !(items.Any());
        if (_isInIdleMode != isIdle)
        {
            _isInIdleMode = isIdle;
            if (_log.IsInfoEnabled)
            {
                _log.InfoFormat("Checked Folder '{0}'", folder);
                if (_isInIdleMode == true)
                {
                    _log.Info($"Enter E-Mailimport from Exchange Idle-Mode");
                }
                else
                {
                    _log.Info($"Leave E-Mailimport from Exchange Idle-Mode");
                }
            }
        }

        return ProcessEmails(items, destinationDirectory, profile, clientId);
    }

    /// <summary>
    /// Throws OperationCanceledException if OutboxFolderForProcessed or OutboxFolderForErrors does
    /// not resolve, because GetFolderId is called with throwEx set; the resolved ids are not kept.
    /// </summary>
    private void CheckFolders()
    {
        var fidprocessed = GetFolderId(MailConfiguration.OutboxFolderForProcessed, true);
        var fiderr = GetFolderId(MailConfiguration.OutboxFolderForErrors, true);
    }

    /// <summary>
    /// Handles at most EMAIL_IMPORT_MAX_ITEMS_PER_CONNECT messages (default 5) from the fetched
    /// page, skipping ids already in the static list; skipped items do not count toward the limit.
    /// A successful message is processed, moved to the processed folder and marked read. A failing
    /// one is reported and moved to the error folder. Returns false if any message failed, and true
    /// otherwise, including for an empty page.
    /// </summary>
    private bool ProcessEmails(Microsoft.Exchange.WebServices.Data.FindItemsResults<Microsoft.Exchange.WebServices.Data.Item> items, string destinationDirectory, Profile profile, int clientId)
    {
        var ok = true;

        if (items.Any())
        {
            int processed = 0;
            var maxItemsPerConnect = profile.GetCustomSettingValue(ProfileCustomSettingConstants.EMAIL_IMPORT_MAX_ITEMS_PER_CONNECT, 5);
            var isEmlImport = profile.GetCustomSettingValue(ProfileCustomSettingConstants.IMPORT_EML_FILE, false);
            foreach (var item in items)
            {
                _log.InfoFormat("Read Mail: {0}", item);
                try
                {
                    if (item is Microsoft.Exchange.WebServices.Data.EmailMessage mailMessage)
                    {
                        // An id still in the list was taken up by an earlier poll that has not yet
                        // seen an empty folder, so the message is not handled twice.
                        if (_lastProcessedMails.Contains(item.Id.UniqueId))
                        {
                            continue;
                        }

                        if (processed >= maxItemsPerConnect)
                        {
                            break;
                        }
                        processed++;

                        // The id is recorded before processing. If an exception escapes to the
                        // outer catch below, the id stays recorded and the message is skipped
                        // until a poll finds the folder empty.
                        _lastProcessedMails.Add(item.Id.UniqueId);
                        var internalMail = CreateInternalMailMessage(mailMessage, isEmlImport);

                        // Keeps the message as fetched, because MoveMailToFolder replaces
                        // mailMessage with the moved item, which is null if the move result is not
                        // an EmailMessage.
                        var emailToBeMoved = mailMessage;
                        var mailHandledWithError = false;

                        try
                        {
                            _log.InfoFormat("Prozess Mail: {0}", internalMail);

                            var processor = new SingleEmailProcessor();
                            processor.Process(internalMail, destinationDirectory, profile, clientId, MailConfiguration.BarcodeEmailGroupId);

                            // The move sits inside the try, so a failed move to the processed
                            // folder is treated like a processing error and the message goes to
                            // the error folder instead.
                            MoveMailToFolder(ref mailMessage, MailConfiguration.OutboxFolderForProcessed);
                        }
                        catch (Exception ex)
                        {
                            ok = false;
                            // If HandleEmailProcessingError itself throws, for example because the
                            // error folder cannot be resolved, the exception reaches the outer
                            // catch. The remaining steps are skipped and the id stays in the list.
                            mailMessage = HandleEmailProcessingError(ex, mailMessage);
                            mailHandledWithError = true;
                        }

                        if (mailHandledWithError)
                        {
                            // A handled error removes the id, so a later poll that still sees this
                            // message treats it as new; the message is not marked read.
                            _lastProcessedMails.Remove(item.Id.UniqueId);
                        }
                        else
                        {
                            // The read flag is set on the moved item when there is one.
                            // AlwaysOverwrite makes the update replace the server's value even if
                            // it changed in the meantime.
                            if (mailMessage is null)
                            {
                                _log.ErrorFormat("MailMessage is not set anymore. Set original Message as read");
                                emailToBeMoved.IsRead = true;
                                emailToBeMoved.Update(Microsoft.Exchange.WebServices.Data.ConflictResolutionMode.AlwaysOverwrite);
                            }
                            else
                            {
                                mailMessage.IsRead = true;
                                mailMessage.Update(Microsoft.Exchange.WebServices.Data.ConflictResolutionMode.AlwaysOverwrite);
                            }
                        }

                        // Writes each handled id to the debug output, only while a debugger is
                        // attached.
                        if (System.Diagnostics.Debugger.IsAttached)
                        {
                            System.Diagnostics.Debug.WriteLine(item.Id.UniqueId);
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    ok = false;
                }
            }
        }
        else
        {
            // wenn keine Mails mehr da sind Liste zun Prüfen wieder leer machen
            _lastProcessedMails.Clear();
        }

        return ok;
    }

    /// <summary>
    /// Adds TLS 1.2 and then TLS 1.3 to the process-wide ServicePointManager protocols with a
    /// bitwise OR, keeping any protocols already enabled. If the runtime rejects TLS 1.3 with
    /// NotSupportedException, TLS 1.2 stays enabled and the rejection is logged at info level.
    /// Other exceptions are logged as warnings and never propagate.
    /// </summary>
    protected void InitSecurityProtocol()
    {
        try
        {
            // Security Protcol ist in .Net 4.0 nicht aktiv --> als Notlösung Tls12 manuell aktivieren
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls13;
        }
        catch (NotSupportedException e)
        {
            _log.Info(e);
        }
        catch (Exception ex)
        {
            _log.Warn(ex);
        }
    }

    /// <summary>
    /// Produces one line per folder in the form 'prefix: DisplayName (FolderClass)', for example
    /// 'In Root (NOT IN INBOX): Archive (IPF.Note)'.
    /// </summary>
    protected string CreateFolderString(List<Microsoft.Exchange.WebServices.Data.Folder> foldersInRoot, string prefix)
    {
        var sb = new System.Text.StringBuilder();
        foreach (var folder in foldersInRoot)
        {
            sb.AppendFormat($"{prefix}: " + folder.DisplayName + " (" + folder.FolderClass + ")");
            sb.AppendLine();
        }

        var result = sb.ToString();
        return result;
    }

    /// <summary>
    /// Appends only mail folders to possibleFolders and never clears the list. Search, task and
    /// contact folders are skipped silently. Any other folder is kept only if its FolderClass is
    /// exactly 'IPF.Note', the class of ordinary mail folders; a null or different class is logged
    /// as a warning.
    /// </summary>
    protected void CollectFolders(Microsoft.Exchange.WebServices.Data.FindFoldersResults folderResults, List<Microsoft.Exchange.WebServices.Data.Folder> possibleFolders)
    {
        // see https://msdn.microsoft.com/en-us/library/office/dn600367(v=exchg.150).aspx
        foreach (var folder in folderResults)
        {
            if (folder is Microsoft.Exchange.WebServices.Data.SearchFolder)
            {
            }
            else if (folder is Microsoft.Exchange.WebServices.Data.TasksFolder)
            {
            }
            else if (folder is Microsoft.Exchange.WebServices.Data.ContactsFolder)
            {
            }
            else
            {
                if (folder.FolderClass is null)
                {
                    _log.WarnFormat("FolderClass is Null {0}", folder);
                }
                else if (folder.FolderClass != "IPF.Note")
                {
                    _log.WarnFormat("FolderClass is not supported {0}", folder.FolderClass);
                }
                else
                    possibleFolders.Add(folder);
            }
        }
    }

    /// <summary>
    /// Builds a backslash-separated path by walking ParentFolderId upwards, stopping at the inbox,
    /// at a missing parent or at a parent with a blank name. The inbox is recognized by id or by
    /// display name, so a folder 2024 under Archive under the inbox gives 'Archive\2024'. Every
    /// step binds a folder on the server.
    /// </summary>
    protected string GetFullPath(Microsoft.Exchange.WebServices.Data.Folder folder)
    {
        var fullpath = folder.DisplayName;

        var rootfolder = Microsoft.Exchange.WebServices.Data.Folder.Bind(this._exchangeService,
            Microsoft.Exchange.WebServices.Data.WellKnownFolderName.Inbox);

        Microsoft.Exchange.WebServices.Data.Folder parentFolder = GetFolderById(folder.ParentFolderId);
        while (parentFolder is not null && !string.IsNullOrWhiteSpace(parentFolder.DisplayName))
        {
            if (Equals(parentFolder.Id, rootfolder.Id) || rootfolder.DisplayName == parentFolder.DisplayName)
            {
                break;
            }
            fullpath = parentFolder.DisplayName + "\\" + fullpath;
            parentFolder = GetFolderById(parentFolder.ParentFolderId);
        }
        return fullpath;
    }

    /// <summary>
    /// Resolves each listed name again and logs its display name and class. Because GetFolderId is
    /// called with throwEx set, the first name that does not resolve throws and ends the check for
    /// the rest. The exception is logged, not rethrown.
    /// </summary>
    protected void CheckFolderPath(List<string> folderNames, Microsoft.Exchange.WebServices.Data.FolderView view)
    {
        try
        {
            foreach (var folderName in folderNames)
            {
                Microsoft.Exchange.WebServices.Data.FolderId folderId = GetFolderId(folderName, true);
                Microsoft.Exchange.WebServices.Data.Folder folder = GetFolderById(folderId);
                if (folder != null)
                {
                    _log.InfoFormat("{0} ({1})", folder.DisplayName, folder.FolderClass);
                }
                else
                {
                    var text = $"Can not find: {folderName}";
                    _log.ErrorFormat(text);
                    if (Environment.UserInteractive)
                    {
                        Console.WriteLine(text);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            _log.Error(ex);
        }
    }

    /// <summary>
    /// Binds the folder with its default properties, one server call per use.
    /// </summary>
    protected Microsoft.Exchange.WebServices.Data.Folder GetFolderById(Microsoft.Exchange.WebServices.Data.FolderId folderId)
    {
        Microsoft.Exchange.WebServices.Data.Folder folder = Microsoft.Exchange.WebServices.Data.Folder.Bind(_exchangeService, folderId);
        return folder;
    }

    /// <summary>
    /// Returns a view of one page of five items carrying only the summary property set. This page
    /// size is what limits TestConnection, ShowEmails, Move and each poll to five items per call.
    /// </summary>
    protected Microsoft.Exchange.WebServices.Data.ItemView GetViewForSelection(bool loadMimeContentUTF8)
    {
        int itemOnPage = 5;
        var view = new Microsoft.Exchange.WebServices.Data.ItemView(itemOnPage);

        Microsoft.Exchange.WebServices.Data.PropertySet propertysetWithPropBodyOnly = GetPropertySetToRead(true, false);
        view.PropertySet = propertysetWithPropBodyOnly;

        return view;
    }

    /// <summary>
    /// Builds the properties to load. Both variants carry id, subject, in-reply-to, sent and
    /// received time, display-to, importance, sender and the attachment flag, with the body
    /// requested as plain text. The full variant used when one message is loaded adds body, MIME
    /// content, unique body, attachments and To and Bcc recipients. With loadMimeContentUTF8 it
    /// also adds MimeContentUTF8 when the configured version is Exchange 2013 SP1 or later.
    /// </summary>
    protected Microsoft.Exchange.WebServices.Data.PropertySet GetPropertySetToRead(bool onlyForView, bool loadMimeContentUTF8)
    {
        Microsoft.Exchange.WebServices.Data.PropertySet propertysetWithPropBody = Microsoft.Exchange.WebServices.Data.BasePropertySet.FirstClassProperties;
        propertysetWithPropBody = new Microsoft.Exchange.WebServices.Data.PropertySet(
            Microsoft.Exchange.WebServices.Data.ItemSchema.Id,
            Microsoft.Exchange.WebServices.Data.ItemSchema.Subject,
            Microsoft.Exchange.WebServices.Data.ItemSchema.InReplyTo,
            Microsoft.Exchange.WebServices.Data.ItemSchema.DateTimeSent,
            Microsoft.Exchange.WebServices.Data.ItemSchema.DisplayTo,
            Microsoft.Exchange.WebServices.Data.ItemSchema.Importance,
            Microsoft.Exchange.WebServices.Data.EmailMessageSchema.From,
            Microsoft.Exchange.WebServices.Data.ItemSchema.HasAttachments
        );

        if (onlyForView)
        {
            propertysetWithPropBody.Remove(Microsoft.Exchange.WebServices.Data.ItemSchema.Attachments);
        }
        else
        {
            propertysetWithPropBody.Add(Microsoft.Exchange.WebServices.Data.ItemSchema.Body);
            propertysetWithPropBody.Add(Microsoft.Exchange.WebServices.Data.ItemSchema.MimeContent);
            propertysetWithPropBody.Add(Microsoft.Exchange.WebServices.Data.ItemSchema.UniqueBody);
            propertysetWithPropBody.Add(Microsoft.Exchange.WebServices.Data.ItemSchema.Attachments);
            propertysetWithPropBody.Add(Microsoft.Exchange.WebServices.Data.EmailMessageSchema.ToRecipients);
            propertysetWithPropBody.Add(Microsoft.Exchange.WebServices.Data.EmailMessageSchema.BccRecipients);

            if (loadMimeContentUTF8)
            {
                if (_exchangeConfiguration.Version >= Microsoft.Exchange.WebServices.Data.ExchangeVersion.Exchange2013_SP1)
                {
                    propertysetWithPropBody.Add(Microsoft.Exchange.WebServices.Data.ItemSchema.MimeContentUTF8);
                }

                else
                {
                    // Older versions get MimeContent, which the full set already contains.
                    propertysetWithPropBody.Add(Microsoft.Exchange.WebServices.Data.ItemSchema.MimeContent);
                }
            }
        }

        propertysetWithPropBody.Add(Microsoft.Exchange.WebServices.Data.ItemSchema.DateTimeReceived);
        var removeDidEmailContainHashtags = propertysetWithPropBody.Remove(Microsoft.Exchange.WebServices.Data.ItemSchema.Hashtags);
        // InternalMailMessage.Body receives this plain text unless a signed MIME body replaces it.
        propertysetWithPropBody.RequestedBodyType = Microsoft.Exchange.WebServices.Data.BodyType.Text;

        return propertysetWithPropBody;
    }

    /// <summary>
    /// Loads the full property set for one message and maps it to an InternalMailMessage. The raw
    /// MIME bytes are stored as EML content and, for multipart/signed mail, parsed with MimeKit so
    /// body and attachments come from inside the signature. Otherwise attachments and the text body
    /// come from Exchange. Subject, sender, sent time and the recipient list always come from
    /// Exchange.
    /// </summary>
    protected InternalMailMessage CreateInternalMailMessage(Microsoft.Exchange.WebServices.Data.EmailMessage mailMessage, bool loadMimeContentUTF8)
    {
        if (mailMessage is null)
        {
            throw new ArgumentNullException(nameof(mailMessage));
        }
        Microsoft.Exchange.WebServices.Data.PropertySet propertysetWithPropBody = GetPropertySetToRead(false, loadMimeContentUTF8);
        mailMessage.Load(propertysetWithPropBody);

        var internalMailMessage = new InternalMailMessage();

        byte[] emlContent = null;
        try
        {
            try
            {
                // Reading MimeContentUTF8 throws when it was not loaded. The catch then falls back
                // to MimeContent, which the full property set includes.
                emlContent = mailMessage.MimeContentUTF8?.Content;
            }
            catch (Exception ex)
            {
                emlContent = mailMessage.MimeContent?.Content;
                _log.Error(ex);
            }
            internalMailMessage.EmlFileContent = emlContent;
        }
        catch (Exception ex)
        {
            _log.Error(ex);
        }

        // Wenn EmlContent vorhanden ist, parse es (v.a. für signierte Mails)
        bool filledFromMime = false;
        // Only non-empty MIME bytes are parsed; a parse error is logged and the mail is treated as
        // unsigned.
        if (emlContent != null && emlContent.Length > 0)
        {
            try
            {
                filledFromMime = TryFillFromMultipartSignedMime(emlContent, internalMailMessage);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                filledFromMime = false;
            }
        }

        if (filledFromMime == false)
        {
            // Only file attachments are copied, each loaded from the server into memory. Other
            // attachment kinds, such as attached items, are logged and skipped.
            if (mailMessage.HasAttachments)
            {
                foreach (Microsoft.Exchange.WebServices.Data.Attachment attachment in mailMessage.Attachments)
                {
                    _log.InfoFormat("Read Attachment'{0}'", attachment.Name);

                    if (attachment is Microsoft.Exchange.WebServices.Data.FileAttachment fileAttachment)
                    {
                        byte[] file;
                        using (var ms = new MemoryStream())
                        {
                            fileAttachment.Load(ms);
                            file = ms.ToArray();
                        }

                        InternalAttachment att = new InternalAttachment();
                        att.Attachment = file;
                        att.Name = fileAttachment.Name;
                        att.Type = fileAttachment.ContentType;

                        internalMailMessage.Attachments.Add(att);
                    }
                    else
                    {
                        _log.WarnFormat("'{0}' is no File Attachment!", attachment.Name);
                    }
                }
            }
        }

        // For signed mail the body keeps the value taken from the MIME tree, which stays unset if
        // no text part was found.
        if (!filledFromMime)
        {
            internalMailMessage.Body = mailMessage.Body.Text;
        }
        internalMailMessage.Subject = mailMessage.Subject;
        // From wins over Sender; if neither is present, the sender fields stay unset.
        if (mailMessage.From is not null)
        {
            internalMailMessage.FromAddress = mailMessage.From.Address;
            internalMailMessage.FromName = mailMessage.From.Name;
        }
        else if (mailMessage.Sender is not null)
        {
            internalMailMessage.FromAddress = mailMessage.Sender.Address;
            internalMailMessage.FromName = mailMessage.Sender.Name;
        }

        var recipients = new List<string>();
        foreach (Microsoft.Exchange.WebServices.Data.EmailAddress to in mailMessage.ToRecipients)
        {
            recipients.Add(to.Address);
        }

        if (mailMessage.BccRecipients is not null)
        {
            foreach (Microsoft.Exchange.WebServices.Data.EmailAddress bcc in mailMessage.BccRecipients)
            {
                recipients.Add(bcc.Address);
            }
        }

        if (mailMessage.CcRecipients is not null)
        {
            foreach (Microsoft.Exchange.WebServices.Data.EmailAddress cc in mailMessage.CcRecipients)
            {
                recipients.Add(cc.Address);
            }
        }
        // To, Bcc and Cc are merged, and Distinct removes exact duplicates. The same address in To
        // and Cc appears once, but spellings that differ only in case are both kept.
        internalMailMessage.Recipients = recipients.Distinct().ToList();

        internalMailMessage.DateTimeSent = mailMessage.DateTimeSent;

        return internalMailMessage;
    }
    /// <summary>
    /// Returns false without touching mail unless the top-level MIME body is multipart/signed.
    /// Otherwise the signed content, part 0, supplies the body text when one is found, plus every
    /// attachment-like part inside it. The signature, part 1, if it is a leaf part, is added as a
    /// further attachment named from its file name or 'smime.p7s'.
    /// </summary>
    private bool TryFillFromMultipartSignedMime(byte[] emlBytes, InternalMailMessage mail)
    {
        MimeKit.MimeMessage message;
        using (var ms = new MemoryStream(emlBytes))
        {
            message = MimeKit.MimeMessage.Load(ms);
        }

        // Falls keine signierte Mail, return false
        if (!(message.Body is MimeKit.Cryptography.MultipartSigned signed))
            return false;

        // 1) bester Text im signierten Inhalt -> Body-Text
        var innerEntity = signed[0]; // Inhalt
        string bestText = GetBestBodyText(innerEntity);
        if (!string.IsNullOrWhiteSpace(bestText))
        {
            mail.Body = bestText;
        }

        // Each part's content is decoded from its transfer encoding, such as base64, before its
        // bytes are stored.
        foreach (MimeKit.MimePart attPart in EnumerateAttachmentParts(innerEntity))
        {
            using (var bos = new MemoryStream())
            {
                attPart.Content.DecodeTo(bos);
                var att = new InternalAttachment
                {
                    Name = GetSafeFileName(attPart),
                    Type = attPart.ContentType?.MimeType,
                    Attachment = bos.ToArray()
                };
                mail.Attachments.Add(att);
            }
        }

        // 2) Attachment aus Signatur
        if (signed.Count > 1 && signed[1] is MimeKit.MimePart sigPart)
        {
            using (var bos = new MemoryStream())
            {
                sigPart.Content.DecodeTo(bos);
                var att = new InternalAttachment
                {
                    Name = GetSafeFileName(sigPart) ?? "smime.p7s",
                    Type = sigPart.ContentType?.MimeType,
                    Attachment = bos.ToArray()
                };
                mail.Attachments.Add(att);
            }
        }

        return true;
    }

    /// <summary>
    /// Rekursiv "bestes" Text-Body aus einem MIME-Tree holen:
    /// - TextPart direkt, sonst im Multipart zuerst HTML, dann Plain, dann rekursiv in den Unterteilen
    /// </summary>
    private string GetBestBodyText(MimeKit.MimeEntity entity)
    {
        // Only direct children of a multipart are checked for HTML and then plain text before
        // recursing. Take a multipart/mixed holding a multipart/alternative and a PDF: the mixed
        // level finds no text part, and the recursion returns the HTML alternative. A blank result
        // from a sub-part lets the search continue, and a leaf that is not text yields null.
        switch (entity)
        {
            case MimeKit.TextPart textPart:
                return textPart.Text;

            case MimeKit.Multipart multipart:
                {
                    var html = multipart.OfType<MimeKit.TextPart>()
                        .FirstOrDefault(tp => tp.IsHtml);
                    if (html != null) return html.Text;

                    var plain = multipart.OfType<MimeKit.TextPart>()
                        .FirstOrDefault(tp => tp.IsPlain);
                    if (plain != null) return plain.Text;

                    foreach (var sub in multipart)
                    {
                        var txt = GetBestBodyText(sub);
                        if (!string.IsNullOrWhiteSpace(txt)) return txt;
                    }

                    break;
                }
        }
        return null;
    }

    /// <summary>
    /// Rekursive Aufzählung aller Attachment-Parts.
    /// </summary>
    private IEnumerable<MimeKit.MimePart> EnumerateAttachmentParts(MimeKit.MimeEntity entity)
    {
        // Yields leaf parts depth-first in document order. Message parts are neither MimePart nor
        // Multipart, so mail attached as a message is not descended into.
        if (entity is MimeKit.MimePart part)
        {
            // echtes Attachment (Content-Disposition: attachment) oder irgendein Part mit Filename
            if (part.IsAttachment || !string.IsNullOrWhiteSpace(part.FileName))
                yield return part;
        }
        else if (entity is MimeKit.Multipart multipart)
        {
            foreach (var sub in multipart)
            {
                foreach (var att in EnumerateAttachmentParts(sub))
                    yield return att;
            }
        }
    }

    /// <summary>
    /// Returns the part's file name, else the Content-Disposition file name, else null; the name is
    /// passed on exactly as given.
    /// </summary>
    private string GetSafeFileName(MimeKit.MimePart part)
    {
        if (!string.IsNullOrWhiteSpace(part.FileName)) return part.FileName;

        // Fallback aus Content-Disposition
        var cd = part.ContentDisposition?.FileName;
        if (!string.IsNullOrWhiteSpace(cd)) return cd;

        return null;
    }

    /// <summary>
    /// Maps a fully loaded message like CreateInternalMailMessage but without MIME parsing:
    /// attachments and body always come from Exchange. The EML content is taken from
    /// MimeContentUTF8 only and stays unset if that cannot be read.
    /// </summary>
    protected InternalMailMessage CreateInternalMailMessageXX(Microsoft.Exchange.WebServices.Data.EmailMessage mailMessage, bool loadMimeContentUTF8)
    {
        if (mailMessage is null)
        {
            throw new ArgumentNullException(nameof(mailMessage));
        }
        Microsoft.Exchange.WebServices.Data.PropertySet propertysetWithPropBody = GetPropertySetToRead(false, loadMimeContentUTF8);
        mailMessage.Load(propertysetWithPropBody);

        var result = new InternalMailMessage();
        if (mailMessage.HasAttachments)
        {
            foreach (Microsoft.Exchange.WebServices.Data.Attachment attachment in mailMessage.Attachments)
            {
                _log.InfoFormat("Read Attachment'{0}'", attachment.Name);

                if (attachment is Microsoft.Exchange.WebServices.Data.FileAttachment fileAttachment)
                {
                    byte[] file;
                    using (var ms = new MemoryStream())
                    {
                        fileAttachment.Load(ms);
                        file = ms.ToArray();
                    }

                    InternalAttachment att = new InternalAttachment();
                    att.Attachment = file;
                    att.Name = fileAttachment.Name;
                    att.Type = fileAttachment.ContentType;

                    result.Attachments.Add(att);
                }
                else
                {
                    _log.WarnFormat("'{0}' is no File Attachment!", attachment.Name);
                }
            }
        }

        result.Body = mailMessage.Body.Text;
        result.Subject = mailMessage.Subject;
        if (mailMessage.From is not null)
        {
            result.FromAddress = mailMessage.From.Address;
            result.FromName = mailMessage.From.Name;
        }
        else if (mailMessage.Sender is not null)
        {
            result.FromAddress = mailMessage.Sender.Address;
            result.FromName = mailMessage.Sender.Name;
        }

        var recipients = new List<string>();
        foreach (Microsoft.Exchange.WebServices.Data.EmailAddress to in mailMessage.ToRecipients)
        {
            recipients.Add(to.Address);
        }

        if (mailMessage.BccRecipients is not null)
        {
            foreach (Microsoft.Exchange.WebServices.Data.EmailAddress bcc in mailMessage.BccRecipients)
            {
                recipients.Add(bcc.Address);
            }
        }

        if (mailMessage.CcRecipients is not null)
        {
            foreach (Microsoft.Exchange.WebServices.Data.EmailAddress cc in mailMessage.CcRecipients)
            {
                recipients.Add(cc.Address);
            }
        }
        result.Recipients = recipients.Distinct().ToList();

        result.DateTimeSent = mailMessage.DateTimeSent;

        try
        {
            result.EmlFileContent = mailMessage.MimeContentUTF8?.Content;
        }
        catch (Exception ex)
        {
            _log.Error(ex);
        }

        return result;
    }

    /// <summary>
    /// Reports a failed message and moves it to OutboxFolderForErrors, returning the moved item, or
    /// null if the move result is not an EmailMessage. The clearing mail and the error log are each
    /// guarded, so their failures are only logged as fatal. A failing move propagates to the
    /// caller.
    /// </summary>
    protected Microsoft.Exchange.WebServices.Data.EmailMessage HandleEmailProcessingError(Exception ex, Microsoft.Exchange.WebServices.Data.EmailMessage mailMessage)
    {
        _log.Error(ex);
        bool sendMail = false;
        try
        {
            // SendClearingMail rewrites recipients, sender and subject on this same message object
            // before sending it.
            sendMail = SendClearingMail(mailMessage, ex);
        }
        catch (Exception sendMailException)
        {
            _log.Fatal(sendMailException);
        }

        try
        {
            // The flag is inverted, so the error handler is asked to send mail itself exactly when
            // no clearing mail went out.
            LogMailError(mailMessage, ex, !sendMail);
        }
        catch (Exception logException)
        {
            _log.Fatal(logException);
        }

        MoveMailToFolder(ref mailMessage, MailConfiguration.OutboxFolderForErrors);

        return mailMessage;
    }

    /// <summary>
    /// Builds the log subject from the mail subject, ' From:' and the sender address, which is
    /// empty when Sender is null. Passes it with the exception to MailLogErrorHandler.
    /// </summary>
    protected void LogMailError(Microsoft.Exchange.WebServices.Data.EmailMessage mailMessage, Exception exception, bool sendMail)
    {
        string subject = mailMessage.Subject + " From:" + mailMessage.Sender?.Address;
        var errorHandler = new MailLogErrorHandler();
        errorHandler.Log(subject, exception, sendMail);
    }

    /// <summary>
    /// Resolves targetFolder, throwing OperationCanceledException if it does not exist, then moves
    /// the message. The caller's reference is replaced by the item Move returns, or by null if that
    /// item is not an EmailMessage, so callers must use the updated reference afterwards.
    /// </summary>
    protected void MoveMailToFolder(ref Microsoft.Exchange.WebServices.Data.EmailMessage mailMessage, string targetFolder)
    {
        Microsoft.Exchange.WebServices.Data.FolderId fid = GetFolderId(targetFolder);
        if (fid is null)
        {
            throw new OperationCanceledException(string.Format("The targetFolder with the name '{0}' does not exist.", targetFolder));
        }

        _log.InfoFormatOrConsole(string.Format("MoveMailToFolder {0} to {1}", mailMessage.Id, targetFolder));
        mailMessage = mailMessage.Move(fid) as Microsoft.Exchange.WebServices.Data.EmailMessage;
    }

    /// <summary>
    /// Sends the given message to every address in ClearingReceivers, with the mailbox as sender
    /// and the subject prefixed by the import-error text. When a reason is given, it is appended in
    /// quotes. Returns false without sending when no clearing address is configured, or when the
    /// prefixed subject already contains the reason message.
    /// </summary>
    protected bool SendClearingMail(Microsoft.Exchange.WebServices.Data.EmailMessage mailMessage, Exception reasonEx = null)
    {
        if (string.IsNullOrWhiteSpace(MailConfiguration.ClearingEmailaddress))
        {
            _log.WarnFormat("Keine Clearing Adresse für '{0}' angegeben!", MailConfiguration.ToString());
            return false;
        }


        // The message's own To list is replaced and Bcc is cleared, so the report goes only to the
        // clearing receivers.
        mailMessage.ToRecipients.Clear();
        ICollection<string> ccbc = MailConfiguration.ClearingReceivers;
        foreach (string ccbcreceiver in ccbc)
        {
            mailMessage.ToRecipients.Add(new Microsoft.Exchange.WebServices.Data.EmailAddress(ccbcreceiver));
        }
        string emailaddress = MailConfiguration.EmailaddressOfMailbox;
        if (emailaddress.Contains("@"))
        {
            try
            {
                mailMessage.Sender = new Microsoft.Exchange.WebServices.Data.EmailAddress(emailaddress);
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message);
            }
            mailMessage.From = new Microsoft.Exchange.WebServices.Data.EmailAddress(emailaddress);
        }
        mailMessage.BccRecipients.Clear();
        mailMessage.Subject = $"CaptureThis! Import-Error: " + mailMessage.Subject;

        // For subject 'Invoice' and reason 'Timeout' the result is the prefix, then "Invoice
        // 'Timeout'". If the reason text already occurs in the subject, for example after an
        // earlier failure with the same error, the method returns false unsent. By then the prefix
        // has already been applied to the object.
        if (reasonEx != null)
        {
            if (mailMessage.Subject.Contains(reasonEx.Message))
            {
                return false;
            }

            mailMessage.Subject = mailMessage.Subject + " '" + reasonEx.Message + "'";
        }

        try
        {
            mailMessage.Send();
            return true;
        }
        catch (Microsoft.Exchange.WebServices.Data.ServiceResponseException exex)
        {
            _log.Warn(exex.Message);

            try
            {
                // With a reason, the forward carries the processing error; without one, it carries
                // the service error from the failed send.
                if (reasonEx != null)
                {
                    mailMessage.Forward(new Microsoft.Exchange.WebServices.Data.MessageBody(reasonEx.Message), new[] { new Microsoft.Exchange.WebServices.Data.EmailAddress(MailConfiguration.ClearingEmailaddress) });
                    return true;
                }

                mailMessage.Forward(new Microsoft.Exchange.WebServices.Data.MessageBody(exex.Message), new[] { new Microsoft.Exchange.WebServices.Data.EmailAddress(MailConfiguration.ClearingEmailaddress) });
                return true;

            }
            catch (Exception ex)
            {
                // A failed forward is logged, and the method returns false.
                _log.Error(ex.Message);
            }
        }
        return false;
    }
}
