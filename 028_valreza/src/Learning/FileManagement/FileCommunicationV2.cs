/*
 * Implements the per-file request for learning files. The local cache under
 * mainCacheDir/archiveId/revision is tried first. The archive is used only when not every named
 * file is found there intact. An archive fetch calls ArchiveLink.GetBatch into a shared temp
 * folder, can normalize the fetched files, and moves them into the cache. It then writes the
 * archive status and any reported OCR types to each domain file through IFileService. The public
 * RequestFiles overload wraps this with timing, logging and console output.
 */
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.AF.Core;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Files;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Imaging.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Files;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Translation;
using File = System.IO.File;
using DomainFile = valreza.Learning.Domain.Entities.Files.File;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Ninject;
using valreza.Translation.Service;

namespace valreza.Learning.FileManagement
{
    public class FileCommunicationV2 : FileCommunicationBase, IFileCommunication
    {
        // <Fields>
        private readonly IEventManager _eventManager;
        private static readonly ILog _log = LogManager.GetLogger(typeof(FileCommunicationV2));
        // </Fields>

        // <Constructors>
        public FileCommunicationV2(IEventManager eventManager)
            : base(eventManager)
        { }
        // </Constructors>

        // <Methods>
        protected override FileStatusInArchive RequestFiles(Profile profile, LearningFile learningFile, IArchiveConnection archiveConnection, bool forceFileRequest, string mainCacheDir, bool onlyLoadOcrFile = false)
        {
            // Collects one cache status per checked file. The cache counts as usable only if this
            // list is non-empty and every entry is Ok.
            List<FileStatusInArchive> fileStatusList = new List<FileStatusInArchive>();
            FileStatusInArchive requestState = 0;
            FileStatusInArchive file;

            //check the cache unless a file request is forced
            if (!forceFileRequest)
            {
                foreach (DomainFile fileToCheck in learningFile.Files)
                {
                    // Files lacking either name are skipped and add no status. If every file is
                    // skipped, the list is empty and the archive is used.
                    if (string.IsNullOrWhiteSpace(fileToCheck.Filename) ||
                        string.IsNullOrWhiteSpace(fileToCheck.Originalfilename))
                    {
                    }

                    else
                    {
                        // The bool result is ignored. A miss leaves the status Unknown, which
                        // fails the All check below.
                        CheckCachedFile(learningFile.ArchiveId, learningFile.FilesRevision, fileToCheck, mainCacheDir, onlyLoadOcrFile, out file);
                        fileStatusList.Add(file);
                    }
                }
            }

            // If one of three files is missing from the cache, the whole learning file is fetched
            // again, not just the missing one.
            if (fileStatusList.Count > 0 && fileStatusList.All(f => f == FileStatusInArchive.Ok))
            {
                return FileStatusInArchive.Ok;
            }

            else
            {
                requestState = LoadFileFromArchive(learningFile, profile, archiveConnection, onlyLoadOcrFile);

                return requestState;
            }
        }

        /// <summary>
        /// The expected image path is mainCacheDir/archiveId/revision/Originalfilename. For names
        /// ending in "pdf", an OCR file named after DocumentFileRowId with the ocrXml extension
        /// must sit beside it. An OCR-only request then succeeds on that alone. Any exception is
        /// logged, and the method returns false with status Unknown.
        /// </summary>
        private static bool CheckCachedFile(string archiveId, int revison, DomainFile file, string mainCacheDir, bool onlyLoadOcrFile, out FileStatusInArchive fileStatusInArchive)
        {
            fileStatusInArchive = FileStatusInArchive.Unknown;
            try
            {
                string parent = Path.Combine(mainCacheDir, archiveId, revison.ToString());
                string imageFilePath = Path.Combine(parent, file.Originalfilename);
                FileInfo imageFile = new FileInfo(imageFilePath);

                // only check if OCR file is available and not empty.
                // the newer ocrxml file format doesnt have pagecount in the filename anymore
                if (file.Originalfilename.EndsWith("pdf"))
                {
                    var ocrFileName = Path.Combine(parent, file.DocumentFileRowId + ".ocrXml");
                    FileInfo of = new FileInfo(ocrFileName);

                    // A zero-length file counts the same as a missing one.
                    if (!of.Exists || (of.Exists && of.Length <= 0))
                    {
                        _log.DebugFormat("Existing OCR-File '{0}' from CacheDirectory not found!",
                            of);
                        return false;
                    }


                    if (onlyLoadOcrFile)
                    {
                        fileStatusInArchive = FileStatusInArchive.Ok;

                        return true;
                    }
                }



                if (!imageFile.Exists || (imageFile.Exists && imageFile.Length <= 0))
                {
                    _log.DebugFormat("Existing Image-File '{0}' from CacheDirectory not found!",
                        imageFilePath);
                    return false;
                }

                _log.DebugFormat("Use existing File from CacheDirectory");

                try
                {
                    // Failing to update the access time is only logged at debug level and does not
                    // turn a hit into a miss.
                    File.SetLastAccessTime(imageFilePath, DateTime.Now);
                }
                catch (Exception ex)
                {
                    _log.DebugFormat("SetLastAccessTime: {0}", ex.Message);
                }

                fileStatusInArchive = FileStatusInArchive.Ok;

                return true;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            return false;
        }

        /// <summary>
        /// Works on the LearningFile itself, not on a single domain file. The OCR file name is
        /// derived from the image path and is required whatever the extension. A hit sets Filepath.
        /// A full hit also rewrites File.Filename and File.Originalfilename to the full cache path.
        /// </summary>
        private static bool CheckCachedFile(LearningFile learningFile, string mainCacheDir, bool onlyLoadOcrFile, out FileStatusInArchive fileStatusInArchive)
        {
            fileStatusInArchive = FileStatusInArchive.Unknown;
            try
            {
                string parent = Path.Combine(mainCacheDir, learningFile.ArchiveId, learningFile.FilesRevision.ToString());
                string imageFilePath = Path.Combine(parent, learningFile.Originalfilename);
                FileInfo imageFile = new FileInfo(imageFilePath);

                // only check if OCR file is available and not empty.
                // the newer ocrxml file format doesnt have pagecount in the filename anymore
                string ocrFileName = imageFilePath.GetNewFileName("ocrXml");
                FileInfo of = new FileInfo(ocrFileName);

                if (!of.Exists || of.Length <= 0)
                {
                    _log.DebugFormat("Existing OCR-File '{0}' from CacheDirectory not found!",
                        ocrFileName);
                    return false;
                }

                if (onlyLoadOcrFile)
                {
                    learningFile.Filepath = imageFilePath;
                    fileStatusInArchive = FileStatusInArchive.Ok;

                    return true;
                }

                if (!imageFile.Exists || imageFile.Length <= 0)
                {
                    _log.DebugFormat("Existing Image-File '{0}' from CacheDirectory not found!",
                        imageFilePath);
                    return false;
                }

                _log.DebugFormat("Use existing File from CacheDirectory");

                learningFile.Filepath = imageFilePath;
                learningFile.File.Filename = imageFilePath;
                learningFile.File.Originalfilename = imageFilePath;

                try
                {
                    File.SetLastAccessTime(imageFilePath, DateTime.Now);
                }
                catch (Exception ex)
                {
                    _log.DebugFormat("SetLastAccessTime: {0}", ex.Message);
                }

                fileStatusInArchive = FileStatusInArchive.Ok;

                return true;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            return false;
        }

        /// <summary>
        /// Fetches one learning file through ArchiveLink into a temp folder and moves its files
        /// into the cache. Then it writes the resulting status to every domain file. Null arguments
        /// throw. Exceptions after the setup are logged and rethrown.
        /// </summary>
        public FileStatusInArchive LoadFileFromArchive(LearningFile learningFile, Profile profile, IArchiveConnection archiveConnection, bool onlyLoadOcrFile = false)
        {
            if (learningFile == null) throw new ArgumentNullException("learningFile");
            if (profile == null) throw new ArgumentNullException("profile");

            InitializeArchiveLink(archiveConnection, profile);

            string cacheDir = GetFileCacheDir();

            OcrType ocrTypeToLoad = GetOcrTypeToLoad(learningFile, profile);
            string tempFileDir = Path.Combine(CaptureThisPathHelper.GetFileCacheDirectoryForProcess(), "FileCommunicationTMP");

            if (!Directory.Exists(tempFileDir))
            {
                Directory.CreateDirectory(tempFileDir);
            }

            //create empty temp file
            var tempFile = Path.Combine(tempFileDir, learningFile.ArchiveId + ".tmp");

            if (File.Exists(tempFile))
            {
                File.Delete(tempFile);
            }

            // The empty temp file for this archive id is deleted and recreated before each fetch,
            // so nothing from an earlier run is left in it.
            File.Create(tempFile).Dispose();


            ArchiveSettings archiveSettings = new ArchiveSettings(tempFileDir, learningFile.ArchiveId, profile.Name, ocrTypeToLoad)
            {
                CustomerId = profile.CustomerId
            };




            try
            {
                // Resets the values the archive link fills in. When only OCR is wanted, the image
                // file is not requested.
                archiveSettings.ShortFileName = string.Empty;
                archiveSettings.FileStatusInArchive = FileStatusInArchive.Unknown;
                archiveSettings.GetImageFile = !onlyLoadOcrFile;
                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Start();
                ArchiveLink.GetBatch(archiveSettings);
                stopwatch.Stop();
                _log.DebugFormat("{0} Seconds", HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(stopwatch.Elapsed));
                // If the archive link leaves the status untouched, the fetch counts as Ok.
                if (archiveSettings.FileStatusInArchive == FileStatusInArchive.Unknown)
                {
                    archiveSettings.FileStatusInArchive = FileStatusInArchive.Ok;
                }

                var fileService = IoC_Kernel.Kernel.Instance.Get<IFileService>();

                switch (archiveSettings.FileStatusInArchive)
                {
                    case FileStatusInArchive.Ok:
                        {
                            string fromPath = archiveSettings.BatchId;
                            DirectoryInfo dirInfo = new DirectoryInfo(fromPath);
                            // The cache folder name comes from the last segment of BatchId, giving
                            // cacheDir/<name>/<revision>. CheckCachedFile finds these files only
                            // when that name equals the archive id.
                            fromPath = Path.Combine(cacheDir, dirInfo.Name, learningFile.FilesRevision.ToString());

                            if (!Directory.Exists(fromPath))
                            {
                                Directory.CreateDirectory(fromPath);
                            }


                            // Created lazily, at most once per call, and only when normalization
                            // is on. That setting defaults to true, and at least one source file
                            // must exist.
                            GdPictureHelper normalizePdfViaGdPic = null;
                            foreach (string shortFileName in archiveSettings.ShortFileNames)
                            {
                                string source = Path.Combine(tempFileDir, shortFileName);
                                string dest = Path.Combine(fromPath, shortFileName);

                                // Names reported by the archive without a file in the temp folder
                                // are skipped silently.
                                if (!File.Exists(source)) continue;

                                //rendere PDF bevore it is transfer to capturethis
                                //check profil setting
                                if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.NORMALIZE_PDF, true))
                                {
                                    if (normalizePdfViaGdPic == null)
                                    {
                                        normalizePdfViaGdPic = new GdPictureHelper();
                                    }

                                    // Normalizes each existing source file in place, whatever its
                                    // extension, before it is moved.
                                    normalizePdfViaGdPic.Normalize(source);
                                }

                                // An existing cache file is never overwritten. The fetched copy
                                // then stays in the temp folder.
                                if (!File.Exists(dest))
                                {
                                    File.Move(source, dest);
                                    DebugCTTools.WriteLine4Debug("LoadFileFromArchive: Moved " + source + " to " + dest);
                                }
                                else
                                {
                                    DebugCTTools.WriteLine4Debug("LoadFileFromArchive: " + dest + " already exists");
                                }
                            }

                            learningFile.OcrDestinationPaths = archiveSettings.OcrDestinationPaths;

                            if (profile.StoreOcrFiles)
                            {
                                CheckForOCRFileAndCreateIfMissing(learningFile, profile, ocrTypeToLoad);
                            }
                            break;
                        }
                    case FileStatusInArchive.TemporaryNoAccess:
                        _log.WarnFormat("Datei {0} kann 'noch' nicht geladen werden -> {1}",
                            learningFile.ArchiveId, archiveSettings.FileStatusInArchive);

                        // Fills placeholder values so the domain files can still be saved below.
                        // Statuses other than the three handled cases fall through without any
                        // action here.
                        SetDefaultFileValues(learningFile);
                        break;
                    case FileStatusInArchive.Deleted:
                        _log.WarnFormat("Datei {0} wurde aus dem Archiv gelöscht und ist nicht mehr verfügbar!",
                            learningFile.ArchiveId);

                        SetDefaultFileValues(learningFile);
                        break;
                }

                // Every domain file is saved with the batch status. Its OcrType changes only when
                // the archive reported a type for its row id. ocrTypeToLoad is reused as the out
                // variable and is not read again after this loop.
                var ocrFileOcrTypes = archiveSettings.OcrFileOcrTypes;
                //update filestatus and ocrtype in database
                foreach (DomainFile file in learningFile.Files)
                {
                    if (ocrFileOcrTypes != null && ocrFileOcrTypes.TryGetValue(file.DocumentFileRowId, out ocrTypeToLoad))
                    {
                        file.OcrType = ocrTypeToLoad;
                    }
                    file.FileStatusInArchive = archiveSettings.FileStatusInArchive;
                    fileService.InsertOrUpdate(file);
                }
                return archiveSettings.FileStatusInArchive;
            }

            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Resolves the cache directory and times the inner request. Start and result lines are
        /// written to the console only when the process is interactive. The result is logged at
        /// info level.
        /// </summary>
        public FileStatusInArchive RequestFiles(Profile profile, LearningFile learningFile, IArchiveConnection archiveConnection, bool forceFileRequest, bool onlyLoadOcrFile = false)
        {
            string mainCacheDir = GetFileCacheDir();

            //measure execution time
            Stopwatch sw = Stopwatch.StartNew();

            if (Environment.UserInteractive)
            {
                Console.WriteLine("RequestFiles for {0} started", learningFile.ArchiveId);
            }

            var result = RequestFiles(profile, learningFile, archiveConnection, forceFileRequest, mainCacheDir, onlyLoadOcrFile);

            sw.Stop();

            string text = string.Format("RequestFiles: {0} in {1}ms with Status: {2}", learningFile.ArchiveId, sw.ElapsedMilliseconds, result);
            if (_log.IsInfoEnabled)
            {
                _log.Info(text);
            }

            if (Environment.UserInteractive)
            {
                Console.WriteLine(text);
            }

            return result;

        }
        // </Methods>
    }
}
