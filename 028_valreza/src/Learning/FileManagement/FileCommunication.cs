/*
 * Loads a learning file's document from an archive into a shared local cache and records the
 * outcome in the database. LoadFileFromArchive links the archive connection for the profile, lets
 * the archive fill an ArchiveSettings object with a temporary file and a status, then branches on
 * that status. Fetched files are moved into a per-file cache folder and the LearningFile is
 * pointed at them, while inaccessible or deleted files get default values. In every non-throwing
 * case the final status is stored on the file record and persisted through an IFileService
 * resolved from the kernel.
 */
using valreza.AF.Common.Cache;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Files;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Files;

using System.IO;

namespace valreza.Learning.FileManagement
{
    public class FileCommunication : FileCommunicationBase, IFileCommunication
    {
        /// <summary>
        /// One logger shared by all instances; it reports fetch durations, unavailable files and
        /// any exception before it is rethrown.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(FileCommunication));

        public FileCommunication(IEventManager eventManager)
            : base(eventManager)
        {
        }

        /// <summary>
        /// Override of the base hook with the cache directory parameter; it returns Ok without
        /// reading any of its arguments.
        /// </summary>
        protected override FileStatusInArchive RequestFiles(Profile profile, LearningFile learningFile,
                                                    IArchiveConnection archiveConnection, bool forceFileRequest,
                                                    string mainCacheDir, bool onlyLoadOcrFile = false)
        {
            return FileStatusInArchive.Ok;

        }
        #region Public Methods

        public FileStatusInArchive LoadFileFromArchive(LearningFile learningFile, Profile profile,
                                                       IArchiveConnection archiveConnection, bool forStatistic = false)
        {
            if (learningFile == null)
                throw new System.ArgumentNullException(nameof(learningFile));
            if (profile == null)
                throw new System.ArgumentNullException(nameof(profile));

            // Must run before ArchiveLink.GetBatch below, which uses the link this call sets up
            // for the profile.
            InitializeArchiveLink(archiveConnection, profile);

            var mainCacheDir = GetFileCacheDir();
            var ocrToLoad = GetOcrTypeToLoad(learningFile, profile);
            // The temporary file name is the anchor for everything that follows: its short cache
            // name, its cache directory and the file that is finally moved.
            var temporaryFile = CaptureThisPathHelper.GetTempFileName(true);

            var settings = new ArchiveSettings(temporaryFile, learningFile.ArchiveId, profile.Name, ocrToLoad);
            settings.CustomerId = profile.CustomerId;
            try
            {
                settings.ShortFileName = temporaryFile.GetShortCacheFilename();
                // Ok is preset so that, if GetBatch leaves the status untouched, the check after
                // the fetch can turn it into OnlyPdfExists.
                settings.FileStatusInArchive = FileStatusInArchive.Ok;
                settings.GetImageFile = !forStatistic; // wenn es nur für statistikzwecke ist, muss die datei nicht bilder angefordert werden

                var watch = new System.Diagnostics.Stopwatch();
                watch.Start();
                // Blocking archive call; the stopwatch around it measures only this fetch for the
                // debug log.
                ArchiveLink.GetBatch(settings);
                watch.Stop();
                _log.DebugFormat("{0} Seconds", HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(watch.Elapsed));

                //sofern es eine Datei gibt, gibt es einen Status ungleich default ansonsten ein Memberstatus...
                //sämtli	che darauffolgende aufrufe generieren daher einen defaultstatus 
                if (settings.FileStatusInArchive == FileStatusInArchive.Ok)
                    settings.FileStatusInArchive = FileStatusInArchive.OnlyPdfExists;

                var fileService = Ninject.ResolutionExtensions.Get<IFileService>((Ninject.Syntax.IResolutionRoot)Kernel.Instance);

                // Since Ok was turned into OnlyPdfExists just above, Ok never reaches this switch;
                // statuses other than the three handled leave the file's paths unchanged and are
                // only stored below.
                switch (settings.FileStatusInArchive)
                {
                    case FileStatusInArchive.OnlyPdfExists:
                        CheckRequestedFile(settings, temporaryFile);

                        #region Daten ok -> verschieben in den gemeinsamen Cache

                        var shareShortCacheDir = temporaryFile.GetCacheFileDirectory(false, settings.ShortFileName);

                        var di = new System.IO.DirectoryInfo(shareShortCacheDir);

                        // Only the last folder name of the temporary cache directory is kept and
                        // rebased under the main cache, e.g. a directory ending in ab12 becomes
                        // mainCacheDir\ab12, or mainCacheDir\ab12_stat for a statistic load.
                        shareShortCacheDir = System.IO.Path.Combine(mainCacheDir, di.Name);
                        if (forStatistic)
                        {
                            // Statistic loads are fetched without images, so they get their own
                            // folder apart from full loads of the same file.
                            shareShortCacheDir += "_stat";
                        }                        
                        if (!System.IO.Directory.Exists(shareShortCacheDir))
                            System.IO.Directory.CreateDirectory(shareShortCacheDir);

                        var destFilePath = System.IO.Path.Combine(shareShortCacheDir, settings.ShortFileName);

                        // With OCR destination paths, only the temporary file itself is moved, and
                        // an existing destination is kept so a repeated load does not make
                        // File.Move throw.
                        if (settings.OcrDestinationPaths.Count > 0)
                        {
                            if (!File.Exists(destFilePath))
                            {
                                File.Move(temporaryFile, destFilePath);
                            }
                        }
                        else
                            temporaryFile.MoveFilesTo(shareShortCacheDir, true, true, settings.ShortFileName);

                        // The record takes the cache folder name as Filename and the short cache
                        // name as Originalfilename, while Filepath points at the moved file.
                        learningFile.File.Filename = di.Name;
                        learningFile.File.Originalfilename = settings.ShortFileName;
                        learningFile.Filepath = destFilePath;
                        learningFile.OcrDestinationPaths = settings.OcrDestinationPaths;
                        #endregion

                        if (profile.StoreOcrFiles)
                            CheckForOCRFileAndCreateIfMissing(learningFile, profile, ocrToLoad);

                        break;

                    case FileStatusInArchive.TemporaryNoAccess:
                        _log.WarnFormat("Datei {0} kann 'noch' nicht geladen werden -> TemoraryNoAccess", learningFile.ArchiveId);
                        SetDefaultFileValues(learningFile);
                        break;

                    case FileStatusInArchive.Deleted:
                        _log.WarnFormat("Datei {0} wurde aus dem Archiv gelöscht und ist nicht mehr verfügbar!", learningFile.ArchiveId);
                        SetDefaultFileValues(learningFile);
                        break;
                }

                // Runs for every status, so a deleted or inaccessible file is also written to the
                // database with that status.
                learningFile.File.FileStatusInArchive = settings.FileStatusInArchive;
                fileService.InsertOrUpdate(learningFile.File); // store filestatus in db

                return settings.FileStatusInArchive;
            }
            catch (System.Exception ex)
            {
                _log.Error(ex);
                // A bare throw rethrows the same exception with its original stack trace after
                // logging.
                throw;
            }

        }

        /// <summary>
        /// Declared with new, so it hides the base member: a caller holding a FileCommunicationBase
        /// reference reaches the base method, not this one, which returns Ok directly.
        /// </summary>
        public new FileStatusInArchive RequestFiles(Profile profile, LearningFile learningFile,
                                                    IArchiveConnection archiveConnection,
                                                    bool forceFileRequest, bool onlyLoadOcrFile = false)
        {
            return FileStatusInArchive.Ok;
        }

        #endregion
    }
}
