/*
 * Loads the files of learning documents from an archive into a local file cache and reports
 * progress through an event manager. RequestLearningFiles walks the given files, hands each to the
 * abstract per-file RequestFiles, and keeps only those that come back Ok. An exception for one
 * file is recorded in the FileRequestResult, and the loop carries on. The archive connection lives
 * in _archiveLink, which InitializeArchiveLink sets either from the caller or from a plugin.
 * Static helpers resolve the OCR type from the profile's plugin, fill placeholder file values,
 * store OCR text and validate what an export produced.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.PageOcr.Abbyy;
using valreza.AF.Common.PageOcr.Nuance;
using valreza.AF.Common.PageOcr.QuickPdfLibrary;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Files;
using valreza.CaptureThis.Common.Tools;
using valreza.Imaging.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Files;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Translation;
using File = System.IO.File;

using valreza.Translation.Service;
using valreza.Learning.Domain;
using valreza.CaptureThis.Common.Profiles;
using DomainFile = valreza.Learning.Domain.Entities.Files.File;

namespace valreza.Learning.FileManagement
{
    public abstract class FileCommunicationBase
    {
        // <Fields>
        private readonly IEventManager _eventManager;

        /// <summary>
        /// Shared by the ArchiveLink property and InitializeArchiveLink. Once set, it is reused by
        /// later calls that pass no connection.
        /// </summary>
        private IArchiveConnection _archiveLink;

        private static readonly ILog _log = LogManager.GetLogger(typeof(FileCommunicationBase));
        // </Fields>

        // <Properties>
        public IArchiveConnection ArchiveLink
        {
            get { return _archiveLink; }
            set { _archiveLink = value; }
        }
        // </Properties>

        // <Constructors>
        public FileCommunicationBase(IEventManager eventManager)
        {
            // The null check comes before CleanUp, so a bad argument fails before any file-system
            // work is done.
            if (eventManager == null) throw new ArgumentNullException("eventManager");

            _eventManager = eventManager;
            // Construction touches the disk: it creates the cache directory if needed and deletes
            // old subdirectories in it.
            CleanUp();
        }

        // </Constructors>

        // <Methods>
        protected abstract FileStatusInArchive RequestFiles(Profile profile, LearningFile learningFile, IArchiveConnection archiveConnection, bool forceFileRequest, string mainCacheDir, bool onlyLoadOcrFile = false);

        /// <summary>
        /// Prüft, ob das Warehouse-Cache-Verzeichnis existiert. <br />
        /// Wenn es nicht existiert, wird es angelegt.
        /// </summary>
        /// <returns>Liefert das WareHouse-Cache Verzeichnis zurück.</returns>
        protected string GetFileCacheDir()
        {
            // The check before CreateDirectory makes repeated calls cheap. Every caller gets a
            // directory that exists.
            string fileCacheDirectory = CaptureThisPathHelper.GetFileCacheDirectoryForProcess();

            if (!Directory.Exists(fileCacheDirectory))
            {
                Directory.CreateDirectory(fileCacheDirectory);
            }

            return fileCacheDirectory;
        }

        public virtual LearingFileContainer RequestLearningFiles(Profile profile,
            IList<LearningFile> files, IArchiveConnection archiveConnection, out FileRequestResult result)
        {
            if (profile == null) throw new ArgumentNullException("profile");
            if (files == null) throw new ArgumentNullException("files");

            LearingFileContainer learingFileContainer = new LearingFileContainer();
            // Defaults to false when the profile has no such setting. When true, every
            // RequestFiles call below bypasses the cache check.
            learingFileContainer.ForceFileRequest = (profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.FileCommunication_ForceFileRequest, false));

            // Runs before the loop, so _archiveLink is set before any subclass calls ArchiveLink.
            InitializeArchiveLink(archiveConnection, profile);

            result = new FileRequestResult();

            string mainDir = GetFileCacheDir();

            var ts = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

            string startText = ts.Translate(TranslationKeys.FileCommunication_StartLoadingFromArchive);
            _eventManager.OnProgressStarts(startText, false , false);

            int i = 0;
            var file = ts.Translate(TranslationKeys.File);

            Stopwatch stopwatch = new Stopwatch();

            stopwatch.Start();
            foreach (var learningFile in files)
            {
                var archivId = learningFile.ArchiveId;
                try
                {
                    var fileName = Path.GetFileName(learningFile.Originalfilename);
                    string fileDescriptor;

                    if (!string.IsNullOrWhiteSpace(fileName))
                    {
                        fileDescriptor = file + " : " + fileName;
                    }

                    else
                    {
                        fileDescriptor = file + " : " + archivId;
                    }

                    // Progress is rounded up after each file. With three files, the first gives
                    // (1/3)*100 = 33.33 and is reported as 34, and the last gives 100. An empty
                    // list never enters the loop, so Count is never used as a divisor of zero.
                    int progressValue = (int)(((i + 1) / (decimal)files.Count) * 100.0m).Round(0, RoundingMode.Up);

                    string progressText = string.Format("{0}: {1:N0}% ({2}/{3})", fileDescriptor, progressValue, (i + 1), files.Count);
                    DebugCTTools.WriteLine4Debug("Load-Files(PDF+OCR):" + progressText, true);
                    _eventManager.OnReportProgress(progressText, progressValue);

                    FileStatusInArchive fileInArchive = RequestFiles(profile, learningFile, archiveConnection, learingFileContainer.ForceFileRequest, mainDir);

                    // Only Ok files go into the container. Deleted and other statuses are just
                    // logged and are not counted as errors in result.
                    if (fileInArchive == FileStatusInArchive.Ok)
                    {
                        _log.DebugFormat("{0} is loaded!", archivId);

                        try
                        {
                            DebugCTTools.WriteLine4Debug($"Loaded: {progressValue}% {fileName}", true);
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                        }

                        learingFileContainer.Files.Add(learningFile);
                    }

                    else if (fileInArchive == FileStatusInArchive.Deleted)
                    {
                        _log.WarnFormat("{0} is deleted!", archivId);
                    }

                    else
                    {
                        _log.WarnFormat("{0} is {1}!", archivId, fileInArchive);
                    }
                }

                catch (Exception ex)
                {
                    // A failure on one file is recorded against that file, and the loop goes on. i
                    // is still incremented below, so the progress numbers stay aligned with the
                    // list position.
                    result.AddError(learningFile, ex);

                    _log.Error("Fehler bei ArchivId: " + archivId, ex);
                }

                i++;
            }
            stopwatch.Stop();

            string endText = ts.Translate(TranslationKeys.FileCommunication_FinishedLoadingFromArchive);

            // The elapsed time is formatted only when info logging is on.
            if (_log.IsInfoEnabled)
            {
                string x = HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(stopwatch.Elapsed.TotalSeconds);
                _log.Info($"Load {learingFileContainer.Files.Count} Files(PDF+OCR) in {x}");
            }

            // Reached after every loop. Exceptions thrown before the loop, such as from the
            // translation service or cache directory setup, skip it.
            _eventManager.OnProgressEnds(endText);

            return learingFileContainer;
        }

        /// <summary>
        /// Die alten FileCaches im Temp-Verzeichis löschen
        /// </summary>
        private void CleanUp()
        {
            // Deletes each cache subdirectory, with its contents, whose creation time is more than
            // seven days old. A folder created eight days ago gives CreationTime+7 = one day ago,
            // which is earlier than now, so it is deleted. A failure on one folder does not stop
            // the others.
            string fileCacheDirectory = GetFileCacheDir();

            string[] dirs = Directory.GetDirectories(fileCacheDirectory);

            foreach (string dir in dirs)
            {
                try
                {
                    DirectoryInfo x = new DirectoryInfo(dir);

                    if (x.CreationTime.AddDays(7) < DateTime.Now)
                    {
                        Directory.Delete(dir, true);
                    }
                }
                catch
                {
                    //Die ist nicht so schlimm, kann vorkommen, 
                    //da Archiv-Caches im selben File-Cache liegen
                }
            }
        }

        /// <summary>
        /// A connection from the caller always replaces the stored one. With null and no stored
        /// link, the link is loaded from the profile's plugin. With null and a stored link, the
        /// stored one is kept.
        /// </summary>
        protected void InitializeArchiveLink(IArchiveConnection archiveConnection, Profile profile)
        {
            if (archiveConnection != null)
            {
                _archiveLink = archiveConnection;
            }
            else if (_archiveLink == null)
            {
                //create link to archive from plugin
                var assemblyService = IoC_Kernel.Kernel.Instance.Get<IAssemblyService>();
                _archiveLink = assemblyService.LoadArchiveLink(profile);

                // Rebinds IArchiveConnection in the global kernel to this instance. Later
                // resolutions of that interface elsewhere then get the same link.
                IoC_Kernel.Kernel.Instance.Rebind<IArchiveConnection>().ToConstant(_archiveLink);
            }

        }

        /// <summary>
        /// Explicit OCR types pass through unchanged. None and Default are mapped by the exact
        /// runtime type of profile.OcrPlugin, so a subclass of a listed plugin falls to None. For
        /// those two inputs, OcrPlugin must not be null.
        /// </summary>
        protected static OcrType GetOCRTypeToLoad(OcrType ocrType, Profile profile)
        {
            if (ocrType == OcrType.None || ocrType == OcrType.Default)
            {
                if (profile.OcrPlugin.GetType() == typeof (NuanceOcrPlugin))
                {
                    ocrType = OcrType.Nuance;
                }
                else if (profile.OcrPlugin.GetType() == typeof (AbbyyOcrPlugin))
                {
                    ocrType = OcrType.Abbyy;
                }
                else if (profile.OcrPlugin.GetType() == typeof (QuickPdfLibraryPlugin))
                {
                    ocrType = OcrType.QuickPdf;
                }
                else
                {
                    ocrType = OcrType.None;
                }
            }

            return ocrType;
        }

        /// <summary>
        /// The first file whose OcrType is neither None nor Default is taken. When there is none,
        /// or the Files list is empty, Default is resolved from the profile.
        /// </summary>
        protected static OcrType GetOcrTypeToLoad(LearningFile learningFile, Profile profile)
        {
            //get type of the document
            OcrType ocrTypeOfTheDocument = learningFile.Files
                .FirstOrDefault(f => f.OcrType != OcrType.None && f.OcrType != OcrType.Default)?.OcrType ?? OcrType.Default;

            //assemby the default plugin, if default was chosen - otherwise ocr will not displayed corectly
            return GetOCRTypeToLoad(ocrTypeOfTheDocument, profile);

        }

        /// <summary>
        /// Called when the archive reports a file as temporarily inaccessible or deleted. Records
        /// saved afterwards then still carry a file name and a plausible entry date. Entry dates
        /// before the fixed cutoff are replaced with the current time.
        /// </summary>
        protected static void SetDefaultFileValues(LearningFile learningFile)
        {
            foreach (DomainFile file in learningFile.Files)
            {
                if (string.IsNullOrEmpty(file.Filename)) file.Filename = "Unknown Filename";
                if (string.IsNullOrEmpty(file.Originalfilename)) file.Originalfilename = "Unknown Filename";
                if (file.EntryDate < new DateTime(2000, 1, 1)) file.EntryDate = DateTime.Now;
            }
        }

        /// <summary>
        /// Stores OCR text only when none exists yet for this archive id and OCR type, and only if
        /// a file exists at OcrFileDirectoryPath. That whole file is read as text and saved.
        /// </summary>
        protected static void CheckForOCRFileAndCreateIfMissing(LearningFile learningFile,
            Profile profile,
            OcrType ocrType)
        {
            var ocrFileService = IoC_Kernel.Kernel.Instance.Get<IOcrFileService>();
            if (!ocrFileService.MultipageExists(learningFile.ArchiveId, ocrType))
            {
                if (File.Exists(learningFile.OcrFileDirectoryPath))
                {
                    ocrFileService.SaveOCRFile(learningFile.ArchiveId,
                        File.ReadAllText(learningFile.OcrFileDirectoryPath), ocrType);
                }
            }
        }

        /// <summary>
        /// A null settings value throws ArgumentNullException directly, because the check sits
        /// outside the try. Every failure inside the try is rethrown as OperationCanceledException,
        /// with the BatchId in the message and the original as the inner exception.
        /// </summary>
        protected void CheckRequestedFile(ArchiveSettings settings, string tempFileName)
        {
            if (settings == null) throw new ArgumentNullException("settings");
            try
            {
                //wurde ein Dateiname empfangen?
                if (string.IsNullOrEmpty(settings.ShortFileName))
                {
                    throw new Exception("Fehler beim Exportieren aus dem Archiv. Es wurde kein Name angegeben");
                }

                //existiert die Bilddatei?
                if (!File.Exists(tempFileName))
                {
                    throw new FileNotFoundException("Die Bild Datei konnte nicht aus dem Archiv übertragen werden.");
                }
                //Die XML kann es geben, muss aber nicht
                string ocrDocumentFile = tempFileName.GetXmlFileName();

                //wurde eine OCR-Datei im Archiv entdeckt?
                if (!File.Exists(ocrDocumentFile) && settings.OcrDestinationPaths.Count == 0)
                {
                    throw new FileNotFoundException("Die OCR Datei konnte nicht aus dem Archiv übertragen werden.");
                }

                // When destination paths were reported, each one must exist and yield a non-null
                // OCR plugin. The XML derived from the temp file name is then not checked.
                // Otherwise, that XML must exist and parse to a plugin.
                if (settings.OcrDestinationPaths.Count > 0)
                {
                    foreach (string ocrDestinationPath in settings.OcrDestinationPaths)
                    {
                        // The literal goes in as the message and the path as the FileName of the
                        // exception.
                        if (!File.Exists(ocrDestinationPath)) throw new FileNotFoundException("ocrDestinationPath", ocrDestinationPath);

                        var ocrPlugin = ocrDestinationPath.GetOcrPlugin();
                        //handelt es sich bei der Datei um eine valide OCR Datei?
                        if (ocrPlugin == null)
                        {
                            throw new Exception("Die OCR Datei ist korrupt");
                        }
                    }

                }
                else
                {
                    var ocrPlugin = ocrDocumentFile.GetOcrPlugin();
                    //handelt es sich bei der Datei um eine valide OCR Datei?
                    if (ocrPlugin == null)
                    {
                        throw new Exception("Die OCR Datei ist korrupt");
                    }
                }


            }
            catch (Exception ex)
            {
                string message = string.Format("CheckRequestedFile for {0} failed",
                    settings.BatchId);
                throw new OperationCanceledException(message, ex);
            }
        }
        // </Methods>
    }
}
