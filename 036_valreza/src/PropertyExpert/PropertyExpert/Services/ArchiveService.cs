/*
 * Moves archived documents into the SplitThis import folder and wraps the archive repository
 * calls. CopyFilesFromArchiveToSplitThis loads the current batch from the database. For each
 * document it writes the selected pages to a new PDF in the source path of the first SplitThis
 * profile and stores a serialized page map beside it. At the end it marks the copied documents as
 * delivered. The other public methods each open a unit of work, fetch IArchiveConnectionRepository
 * for it and delegate one call, logging and rethrowing any exception. When Constants.Test is set,
 * copying uses a sample file and SetDocumentPages writes nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Serialization;
using valreza.AF.Core.Services;
using valreza.Data;
using valreza.Imaging.Tools;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.PropertyExpert.PropertyExpert.Domain;
using valreza.PropertyExpert.PropertyExpert.Repositories;
using valreza.SplitThis.Core.IServices;
using PropertyExpert.DataLayer.Load;
using PropertyExpert.DataTransferObjects;
using PropertyExpert.DataTransferObjects.Tables;
using Ninject;
using valreza.ValnoVia;

namespace valreza.PropertyExpert.PropertyExpert.Services
{
    public class ArchiveService: ServiceBase, IArchiveService
    {
        /// <summary>
        /// _logService receives the database entries written by WriteLog, while the static _log
        /// takes the debug, error and fatal messages.
        /// </summary>
        private ILogService _logService = Kernel.Instance.Get<ILogService>();
        private static readonly valreza.AF.Common.Logging.ILog _log =
           valreza.AF.Common.Logging.LogManager.GetLogger(typeof(ArchiveService));

        public void CopyFilesFromArchiveToSplitThis(Profile profile)
        {
            if(Constants.Test)
            {
                SampleSplitThisCopy();
                return;
            }

            // One GUID per run is passed as the archive id of that run's log entries, so they
            // share one value; error entries use unbekannt instead.
            var guid = Guid.NewGuid();
            var valrezaStapel = new LoadValrezaDataFromDatabase().LoadCurrent();

            if (valrezaStapel != null)
            {
                if (valrezaStapel.Dokumente != null)
                {


                    var service = Kernel.Instance.Get<ISplitThisService>();
                    // Only the first profile returned is used; ElementAt(0) throws if the sequence
                    // is empty.
                    var splitThisSourcePath = service.GetProfiles().ElementAt(0).SourcePath;

                    var successfulCopied = new List<ValrezaDokument>();
                    var pdfTool = new PdfTools();
                    string newFullFilePath = null;
                    string absolutePath = null;

                    foreach (var document in valrezaStapel.Dokumente)
                    {
                        var dokument = document;

                        // Both paths are reset for each document, so the cleanup in the catch
                        // block deletes only files of the document that failed, never those of the
                        // previous one.
                        newFullFilePath = null;
                        absolutePath = null;

                        try
                        {
                            var newFileName =
                                CreateSplitthisNewFileName(dokument.BelegId, dokument.DokumentId);
                            absolutePath = splitThisSourcePath + "\\" + newFileName; 

                            // The page map file path is derived from the PDF path by
                            // GetNewFileName with the bin extension.
                            newFullFilePath = absolutePath.GetNewFileName("bin");
                            var pages = new List<int>();

                        
                            var documentInformation = new DocumentInformation();
                            documentInformation.Pages = new List<PageInformation>();
                            documentInformation.BelegId = dokument.BelegId;
                            documentInformation.DocumentId = dokument.DokumentId;

                            // Pages are renumbered from 1 in batch order. Archive pages 3, 5 and 8
                            // become PageInformation entries (1,3), (2,5) and (3,8), and the split
                            // PDF holds those pages in that order.
                            int targetPosition = 1;
                            // A document without pages produces no file, gets no log entry and is
                            // not added to the delivered list.
                            if (dokument.Pages.Count > 0)
                            {
                                foreach (var page in dokument.Pages)
                                {
                                    pages.Add(page.Seite);
                                    documentInformation.Pages.Add(new PageInformation()
                                        {Page = targetPosition, OriginalPage = page.Seite, Id = page.ID});
                                    targetPosition++;
                                }
                                pdfTool.SplittFile(dokument.AbsolutePath, absolutePath, pages.ToArray());
                                BinarySerializer.Serialize(documentInformation, newFullFilePath);
                                WriteLog("Dokument erfolgreich verarbeitet und in Erfolgreiche Dokumente eingetragen", dokument.BelegId.ToString() , guid.ToString(), "Info");
                                // Only documents whose PDF and page map were both written reach
                                // this list.
                                successfulCopied.Add(dokument);
                            }
                        }
                        catch (Exception ex)
                        {
                            WriteLog(ex.Message, dokument.BelegId.ToString(), "unbekannt", "Info");
                            _log.Fatal(ex);
                            // If the error came before the paths were set, File.Delete receives
                            // null and throws ArgumentNullException, which the inner catch only
                            // logs.
                            try
                            {
                                System.IO.File.Delete(absolutePath);
                                System.IO.File.Delete(newFullFilePath);
                            }
                            catch (Exception e11)
                            {
                                _log.Error(e11); //Logging ist hier ausreichend
                            }
                        }
                    }
                    // Marking as delivered happens once for the whole batch after the loop, and
                    // only if at least one document succeeded; failed documents stay unmarked.
                    if (successfulCopied.Count > 0)
                    {
                        WriteLog("Dokument werden als Erfolgreich nach Splitthis kopiert markiert.", "unbekannt", guid.ToString(), "Info");
                        foreach(var t in successfulCopied)
                        {
                            var dari = (DokumentDataTransferObject) t;
                            WriteLog("BelegId:" + dari.BelegId + " Pfad:" + t.AbsolutePath, "unbekannt", guid.ToString(), "Info");
                        }
                        new LoadValrezaDataFromDatabase().MarkAsDelivered(successfulCopied);
                        WriteLog("MarkAsDelivered ausgeführt", "unbekannt", guid.ToString(), "Info");
                    }
                }
            }
        }

        /// <summary>
        /// Test mode path: copies the file at Constants.SampleImagePath into the SplitThis source
        /// folder under beleg id 1, and does nothing if the sample file is missing.
        /// </summary>
        private static void SampleSplitThisCopy()
        {
            var filename = Constants.SampleImagePath;

            if (System.IO.File.Exists(filename))
            {
                var documentId = 1;
                var belegId = 1;

                var service = Kernel.Instance.Get<ISplitThisService>();
                var splitThisSourcePath = service.GetProfiles().ElementAt(0).SourcePath;

                var newFileName =
                    CreateSplitthisNewFileName(belegId, documentId);
                var absolutePath = splitThisSourcePath + "\\" + newFileName;

                // The target name contains a random GUID fragment, so this check is made against a
                // freshly generated name.
                if(!System.IO.File.Exists(absolutePath))
                {
                    System.IO.File.Copy(filename, absolutePath);
                }
            }
        }

        /// <summary>
        /// Builds the target name from the beleg id and the first six characters of a new GUID, for
        /// example 42_3f2a9c.pdf for beleg id 42.
        /// </summary>
        private static string CreateSplitthisNewFileName(int belegId, int documentId)
        {
            var fileName = (belegId + "_" + Guid.NewGuid().ToString().Substring(0, 6) + ".pdf");
            return fileName;
        }

        /// <summary>
        /// Opens its own unit of work for the single lookup. The unit of work is disposed when the
        /// method returns or throws, and a caught exception is logged and then rethrown unchanged.
        /// </summary>
        public DocumentInformation GetDocumentInformation(int belegId)
        {
            try
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var archiveRepository  = RepositoryFactory.Get<IArchiveConnectionRepository>(unitOfWork);
                    return archiveRepository.GetDocumentInformation(belegId);
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// The documentId argument is passed to the repository as the beleg id.
        /// </summary>
        public void SetInsurer(int documentId, string insurer)
        {
            try
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var archiveRepository = RepositoryFactory.Get<IArchiveConnectionRepository>(unitOfWork);
                    archiveRepository.SetInsurer(documentId, insurer);
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Follows the same pattern as GetDocumentInformation: one unit of work, one repository
        /// call, and log and rethrow on failure.
        /// </summary>
        public bool DamageNumberExists(string damageNumber)
        {
            try
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var archiveRepository = RepositoryFactory.Get<IArchiveConnectionRepository>(unitOfWork);
                    return archiveRepository.DamageNumberExists(damageNumber);
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }


        /// <summary>
        /// documentId is passed on as the beleg id to LinkBelegIdToDamageNumber.
        /// </summary>
        public void LinkDocumentIdToDamageNumber(int documentId, string damageNumber)
        {
            try
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var archiveRepository = RepositoryFactory.Get<IArchiveConnectionRepository>(unitOfWork);
                    archiveRepository.LinkBelegIdToDamageNumber(documentId, damageNumber);
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        public void SetDocumentPages(DocumentInformation documentInformation)
        {
            try
            {
                // In test mode the page map is not stored and no unit of work is opened.
                if (Constants.Test)
                    return;
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var archiveRepository = RepositoryFactory.Get<IArchiveConnectionRepository>(unitOfWork);
                    archiveRepository.SetDocumentPages(documentInformation);
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Writes to the debug log and to the database log, but only when belegId is non-empty; the
        /// run summary passes unbekannt, so those entries are kept. The debug log gets the full
        /// text and the database entry at most 2000 characters, tagged with the current Windows
        /// user and SplitThis. Any exception is swallowed, so logging cannot abort the copy loop.
        /// </summary>
        private void WriteLog(string message, string belegId, string archiveId, string logtype = "Info")
        {
            try
            {
                if (!String.IsNullOrEmpty(belegId))
                {
                    _log.Debug(message);
                    if (message.Length>2000) message = message.Substring(0, 2000);
                    _logService.Insert(archiveId, message, belegId, logtype, Environment.UserName, "SplitThis");
                }
            }
            catch (Exception)
            {
            }
          
        }
    }
}
