/*
 * Processes the *.reply files in a target directory as answers to emails about rejected documents:
 * each file name gives a document id, and the XML inside supplies a comment field. When a comment
 * is present, or empty comments are allowed, the document is marked rejected with that comment and
 * the file is moved to a timestamped backup. Otherwise, or on an exception, SetError marks the
 * document as an error and renames the file to .err. GetSettings reads the search depth, backup
 * folder, comment field name and empty-comment rule from the profile once per Process call. Each
 * outcome is written to the log service under the document id.
 */
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Support;
using valreza.Workflow.Core;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using System;
using System.Linq;
using System.Xml.Linq;
using valreza.AF.Common.Converter;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices.Log;
using valreza.Translation;
using System.IO;

namespace valreza.ImportExport.Import
{
    [Programmability("Email Antwort für abgelehnte Dokumente importieren", 999999)]
    public class EmailReplyImport : IPreInputBatchProcessing
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(EmailReplyImport));
        private IDocumentManager _workflowSession;

        /// <summary>
        /// Null arguments throw, while a missing directory is only logged and ends the run without
        /// touching any document.
        /// </summary>
        public void Process(string targetDirectoryName, Profile profile)
        {
            if (targetDirectoryName == null)
            {
                throw new ArgumentNullException("targetDirectoryName");
            }

            if (profile == null)
            {
                throw new ArgumentNullException("profile");
            }
            // Services are resolved from the shared kernel on each call; SetError resolves
            // IDocumentService again on its own.
            IDocumentService documentService = Kernel.Instance.Get<IDocumentService>();
            ILogService logService = Kernel.Instance.Get<ILogService>();
            string userName = EnvironmentTools.UserName;

            var directoryInfo = new DirectoryInfo(targetDirectoryName);

            if (!directoryInfo.Exists)
            {
                _log.ErrorFormat(TranslationKeys.EMailAntwort_Verzeichnisexistiertnicht, targetDirectoryName);
                return;
            }

            EmailReplyImportSettings settings = GetSettings(profile);

            // SearchWithSubDirs switches between the top folder and all subfolders; files are
            // handled one at a time, and the try below confines most failures to their own file.
            foreach (var file in directoryInfo.GetFiles("*.reply", settings.SearchWithSubDirs ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
            {
                // The document id is the file name with its extension text removed, for example
                // "4711.reply" gives "4711".
                var documentId = file.Name.Replace(file.Extension, string.Empty);
                try
                {
                    logService.SetNextRevision(documentId, "Import");
                    string barcode = documentService.GetBarcode(documentId);
                    // Without a barcode the file is neither moved nor marked, so it stays in place
                    // and the next run finds it again.
                    if (string.IsNullOrEmpty(barcode))
                    {
                        logService.Insert(documentId,
                                          TranslationKeys.EmailAntwort_Barcodenichtermittelt,
                                          string.Empty,
                                          "Error",
                                          userName,
                                          "Import");
                        continue;
                    }

                    //Read data in xml file
                    XDocument xmlDoc = XDocument.Load(file.FullName);
                    // Takes the first Field element whose internalFieldName or name attribute
                    // equals the configured name; Value joins all the text inside it, and a
                    // missing field gives null.
                    string comment = xmlDoc.Descendants("Field").FirstOrDefault(x =>
                        x.Attribute("internalFieldName")?.Value == settings.CommentFieldInternalName
                        || x.Attribute("name")?.Value == settings.CommentFieldInternalName)?.Value;
                    
                    // AllowEmptyComment defaults to true, and with it even a file that lacks the
                    // field leads to rejection with a null comment.
                    if (!string.IsNullOrEmpty(comment) || settings.AllowEmptyComment == true)
                    {
                        Document doc = documentService.GetById(documentId);
                        // The document goes straight to completion as rejected and carries the
                        // reply's comment.
                        doc.NextStep = ProcessingStepConstants.Completion;
                        doc.Status = DocumentStatusConstants.Rejected;
                        doc.LastChangeOn = DateTime.Now;
                        doc.RejectingComment = comment;
                        documentService.Update(doc);
                        // The file moves only after Update has returned, so a failing update sends
                        // the reply to SetError in the catch instead of to the backup.
                        Backup(file, settings);
                        string message = "";
                        // The log entry uses the parameterized message only when there is a
                        // comment to put into it.
                        string[] parameters = { "" };
                        if (string.IsNullOrEmpty(comment))
                        {
                            message = TranslationKeys.Dokument_abgelehnt;
                        }
                        else
                        {
                            message = TranslationKeys.Dokument_abgelehnt_p0;
                            parameters = new string[] { comment };
                        }

                        logService.Insert(documentId, message, barcode, "Warning", userName, "Import", parameters);
                    }
                    else //Fehlermeldung, wenn kein Kommentar im xml-File vorhanden ist
                    {
                        logService.Insert(documentId, TranslationKeys.EmailImport_keinKommentar, barcode, "Error", userName, "Import",
                                          new[] { file.FullName });
                        SetError(file, documentId, barcode, logService);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, such as malformed XML or a failing service call or file move,
                    // is logged twice: once as a translated message with the file path and once as
                    // the full exception text. SetError has no handler of its own, so an exception
                    // raised there leaves Process and the remaining files are not handled in this
                    // run.
                    logService.Insert(documentId, TranslationKeys.Verarbeitungsfehler_p0, string.Empty,
                                "Error", userName, "Import",
                                new[] { file.FullName });
                    logService.Insert(documentId, ex.ToString(), string.Empty, "Error", userName, "Import");
                    SetError(file, documentId, "", logService);
                }
            }
        }

        /// <summary>
        /// When keys are missing from the input station, the settings fall back to "N" for the
        /// subfolder search and to no backup folder; the comment field defaults to "Comment" and
        /// empty comments default to allowed.
        /// </summary>
        private EmailReplyImportSettings GetSettings(Profile profile)
        {
            EmailReplyImportSettings settings = new EmailReplyImportSettings();
            var inputProfileSettings = profile.WorkflowConfig.StationSettings[
                "input"].Settings;
            var searchWithSubDirs = inputProfileSettings.ContainsKey("SearchInSubDirs")
                                        ? inputProfileSettings["SearchInSubDirs"]
                                        : "N";
            // BooleanConverter decides which texts count as true, with false given as the
            // fallback.
            if (BooleanConverter.ToBoolean(searchWithSubDirs, false))
            {
                settings.SearchWithSubDirs = true;
            }
            settings.BackupDir = inputProfileSettings.ContainsKey("BackupLocation")
                                     ? inputProfileSettings["BackupLocation"]
                                     : string.Empty;

            settings.CommentFieldInternalName =
                profile.GetCustomSettingValue(ProfileCustomSettingConstants
                                                  .IMPORT_EMAIL_REPLY_FIELDFORCOMMENT,
                                              "Comment");

            settings.AllowEmptyComment =
                profile.GetCustomSettingValue(ProfileCustomSettingConstants
                                                  .IMPORT_EMAIL_REPLY_ALLOWEMPTYCOMMENT, true);

            return settings;
        }

        /// <summary>
        /// Marks the document as an error at the completion step and renames the reply to its full
        /// name plus ".err", so "4711.reply" becomes "4711.reply.err" and the *.reply search no
        /// longer picks it up.
        /// </summary>
        private void SetError(FileInfo reply, string documentId, string barcode, ILogService logService)
        {
            var documentService = Kernel.Instance.Get<IDocumentService>();
            Document doc = documentService.GetById(documentId);
            doc.NextStep = ProcessingStepConstants.Completion;
            doc.Status = DocumentStatusConstants.Error;
            doc.LastChangeOn = DateTime.Now;
            documentService.Update(doc);

            string errorFile = reply.FullName + ".err";
            // An older .err file with that name is kept as a timestamped backup, as in Backup.
            if (File.Exists(errorFile))
            {
                File.Move(errorFile, errorFile + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".bak");
            }
            // MoveTo throws when the target already exists, which is why any older .err file is
            // renamed first.
            reply.MoveTo(errorFile);
            if (File.Exists(errorFile))
            {
                //Fehler Reply-Datei überprüfen
                logService.Insert(documentId, TranslationKeys.Ueberpruefe_Fehlerdatei, barcode, "Error", "",
                                  "Import",
                                  new[] { errorFile });
            }
            else
            {
                logService.Insert(documentId, TranslationKeys.Ueberpruefe_Fehlerdatei, barcode, "Error", "",
                                  "Import",
                                  new[] { errorFile });
            }
        }

        /// <summary>
        /// Moves the reply into BackupDir when one is set, creating that folder if needed, or
        /// otherwise keeps it in its own folder, and appends "_", a timestamp to the second and
        /// ".bak", as in "4711.reply_yyyyMMdd_HHmmss.bak".
        /// </summary>
        private void Backup(FileInfo reply, EmailReplyImportSettings settings)
        {
            var backupLocation = new FileInfo(reply.FullName);
            if (!string.IsNullOrEmpty(settings.BackupDir))
            {
                if (!Directory.Exists(settings.BackupDir))
                {
                    Directory.CreateDirectory(settings.BackupDir);
                }
                backupLocation = new FileInfo(Path.Combine(settings.BackupDir, reply.Name));
            }
            // Two replies with the same name backed up within the same second target the same
            // path; MoveTo then throws, and Process handles that in its catch.
            reply.MoveTo(backupLocation.FullName +"_" +DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".bak");
        }

        private void SaveToWorkflow()
        {

        }

        /// <summary>
        /// Holds the values GetSettings reads from the profile for one Process call.
        /// </summary>
        private class EmailReplyImportSettings
        {
            public bool SearchWithSubDirs { get; set; }
            public string BackupDir { get; set; }
            public string CommentFieldInternalName { get; set; }
            public bool AllowEmptyComment { get; set; }
        }
    }
}
