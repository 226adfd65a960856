/*
 * Pulls document files from configured remote folders into a profile's import directory and writes
 * a WELVORIO metadata file for each. A static timestamp, shared by all instances, throttles
 * Process. Each run then makes three passes through ProcessDirectories: the profile's default
 * folders with no client, each active client's own folders, and folder templates containing
 * MandantNo expanded per client. For each folder, ProcessDirectories claims it through
 * LockFileCheckHelper and takes up to 100 settled files from GetFiles. Each file gets a client
 * context and possibly a barcode name, then its metadata is written and the file moves to the
 * target with its same-named companions.
 */
using valreza.CaptureThis.Common.Assemblies;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.ImportExport.DocumentContainerExport;
using valreza.ImportExport.RemoteObjectRepository;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using Ninject;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using valreza.CaptureThis.Common;

namespace valreza.ImportExport.DocumentFileImport
{
    /// <summary>
    /// Settings are re-read from the passed profile on every run that passes the interval check.
    /// </summary>
    [Programmability("Dokumente aus Pfad abholen und im Import Ordner abspeichern (Konfiguration über REMOTE_FILE_IMPORT_...)",  999999)]
    public class RemoteDirectoryFileCollector : IPreInputBatchProcessing
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(RemoteDirectoryFileCollector));

        /// <summary>
        /// Compared against FileInfo.Extension after lowercasing, so each entry must be lower case
        /// with its leading dot; XML files are picked up as documents like the others.
        /// </summary>
        private string[] _search_pattern = new string[]
                                           {   ".tif",
                                               ".tiff",
                                               ".pdf",
                                               ".xml"
                                           };
        /// <summary>
        /// Static, so one timer serves every instance and every profile in the process: a run for
        /// one profile also postpones the next run for any other.
        /// </summary>
        private static DateTime _lastRemoteCheck = DateTime.MinValue;

        private static bool? _isInEmptyQueueMode;
        /// <summary>
        /// Makes sure the source folder list is logged only on the first run that passes the
        /// interval check.
        /// </summary>
        private static bool _isStartUp = true;

        public void Process(string targetDirectoryName, Profile profile)
        {
            decimal checkIntervalInSeconds = profile.GetCustomSettingValue<decimal>(ProfileCustomSettingConstants.REMOTE_FILE_IMPORT_CHECKINTERVAL_IN_SECONDS, 60.0m);
            // The interval is made negative so it can be added to now. Example: 60 becomes -60, so
            // a scan runs once the last one is over 60 seconds old; a configured -30 is kept and
            // means 30 seconds; 0 lets nearly every call through.
            if (checkIntervalInSeconds > 0) checkIntervalInSeconds *= -1;

            if (_lastRemoteCheck < DateTime.Now.AddSeconds((double)checkIntervalInSeconds))
            {
                // The timestamp is set before scanning, so the interval counts from the start of a
                // pass, not from its end.
                _lastRemoteCheck = DateTime.Now;

                IBarcodeService barcodeService = Kernel.Instance.Get<IBarcodeService>();
                IClientService clientService   = Kernel.Instance.Get<IClientService>();
                // Only active clients take part in the second and third passes.
                List<Client> clients           = clientService.GetClientsByProfile(profile.Id).Where(x => x.IsActive).ToList();
                
                bool onlySubdir                = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.REMOTE_FILE_IMPORT_SEARCH_SUBDIRECTORIES, false);
                // SEARCH_SUBDIRECTORIES decides recursion below. SEARCH_SUBDIRECTORIES_ONLY
                // defaults to that same value, and it is what ProcessDirectories receives to drop
                // files lying directly in a root folder.
                bool onlySubDir2               = profile.GetCustomSettingValue<bool>(
                                                          ProfileCustomSettingConstants.REMOTE_FILE_IMPORT_SEARCH_SUBDIRECTORIES_ONLY,
                                                          onlySubdir);

                var opt                        = onlySubdir ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;

                // Files must be untouched for this many seconds before pickup (default 30; zero or
                // less turns the check off). They must also be larger than the minimum size
                // whenever that minimum exceeds one byte.
                int lastAccessTimeInSeconds    = profile.GetCustomSettingValue<int>(ProfileCustomSettingConstants.Import_LastAccessTimeInSeconds, 30);
                int minFileSizeToImportInBytes = profile.GetCustomSettingValue<int>(ProfileCustomSettingConstants.Import_MinFileSizeInBytesForImport, 1);

                string[] remoteDirectories     = profile.GetCustomSettingValues(ProfileCustomSettingConstants.REMOTE_FILE_IMPORT_DIRECTORIES, new string[] { });

                if (_isStartUp)
                {
                    _log.InfoFormat("Import from: {0}", string.Join(";", remoteDirectories));
                    _isStartUp = false;
                }

                string targetDirectoryName_1 = profile.GetCustomSettingValue(ProfileCustomSettingConstants.REMOTE_FILE_IMPORT_TARGETDIRECTORY, targetDirectoryName);
                // A blank override falls back to the caller's directory.
                if (string.IsNullOrWhiteSpace(targetDirectoryName_1)) { targetDirectoryName_1 = targetDirectoryName; }


                // Dokumente für "Default" MandantNo werden abgeholt...
                ProcessDirectories(targetDirectoryName_1,
                                   profile,
                                   remoteDirectories,
                                   opt,
                                   lastAccessTimeInSeconds,
                                   minFileSizeToImportInBytes,
                                   barcodeService,
                                   null,
                                   onlySubDir2);

                // Second pass: each client's own folder list, with its target falling back to the
                // global target when the client has no setting.
                foreach (Client client in clients)
                {
                    string[] remoteDirectories1 = profile.GetCustomSettingValuesForClient(ProfileCustomSettingConstants.REMOTE_FILE_IMPORT_DIRECTORIES, client.ExternalNumber, new string[] { });
                    string targetDirectoryName2 = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.REMOTE_FILE_IMPORT_TARGETDIRECTORY, targetDirectoryName_1, client.ExternalNumber);

                    ProcessDirectories(targetDirectoryName2,
                                       profile,
                                       remoteDirectories1,
                                       opt,
                                       lastAccessTimeInSeconds,
                                       minFileSizeToImportInBytes,
                                       barcodeService,
                                       client, 
                                       onlySubDir2);
                }

                try
                {
                    // Third pass: ProcessDirectories skips any folder whose text still contains
                    // MandantNo, so templates are handled only here, once for each active client
                    // after substitution.
                    foreach (var remoteDirectory in remoteDirectories)
                    {
                        // Dokumente für alle weiteren Klienten abholen, die im Profil zugeordnet sind...
                        if (false == remoteDirectory.Contains("MandantNo")) { continue; }

                        foreach (var client in clients)
                        {
                            var remoteDirectory1 = MandantNoReplacement.ReplaceClientNo(remoteDirectory, client.ExternalNumber);
                            // Each client's files go to a subfolder named after its external
                            // number, e.g. target\4711 for client 4711.
                            var targetDirectoryName3 = Path.Combine(targetDirectoryName_1, client.ExternalNumber);

                            ProcessDirectories(targetDirectoryName3,
                                               profile,
                                               new[] { remoteDirectory1 },
                                               opt,
                                               lastAccessTimeInSeconds,
                                               minFileSizeToImportInBytes,
                                               barcodeService,
                                               client,
                                               onlySubDir2);
                        }
                    }
                }
                catch (Exception ex) 
                { 
                    _log.Error(ex); 
                }
            }
        }

        /// <summary>
        /// Imports every file from the given folders into one target. Errors are caught per file,
        /// per folder and for the whole call, so one failing file or folder does not stop the rest.
        /// </summary>
        private void ProcessDirectories(string                       targetDirectoryName,
                                        Profile                      profile,
                                        string[]                     remoteDirectories,
                                        SearchOption                 opt,
                                        int                          lastAccessTimeInSeconds,
                                        int                          minFileSizeToImportInBytes,
                                        IBarcodeService              barcodeService,
                                        Client                       client,
                                        bool                         onlySubdir)
        {
            try
            {
                string clientExternalNumber = client != null ? client.ExternalNumber : string.Empty;
                // The caller's client is saved so each file can start again from it, even after a
                // subfolder changed the context for the previous file.
                Client originalClient = client;
                string originalClientExternalNumber = clientExternalNumber;
                // Both settings are resolved once per call for the caller's client, so a client
                // taken from a subfolder does not change them.
                string emailScope           = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.REMOTE_FILE_IMPORT_BARCODE_SCOPE, "Email", clientExternalNumber); // Barcode-Suchbereich als Default auf "Email" einschränken
                bool copyDirectoryToTarget  = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.REMOTE_FILE_IMPORT_COPY_DIRECTORY_STRUCTURE_TO_TARGET, true, clientExternalNumber);

                // Verzeichnisse einlesen
                foreach (string remoteDirectory in remoteDirectories)
                {
                    if (string.IsNullOrWhiteSpace(remoteDirectory)) { continue; }

                    // Unexpanded MandantNo templates are left to the third pass in Process.
                    if (remoteDirectory.Contains("MandantNo")) { continue; }
                        
                    if (!Directory.Exists(remoteDirectory))
                    {
                        _log.WarnFormat("{0} existiert nicht!", remoteDirectory); 
                        continue;
                    }

                    try
                    {
                        var remoteDirectoryInfo = new DirectoryInfo(remoteDirectory);
                        LockFileCheckHelper lockFileCheckHelper = new LockFileCheckHelper();
                        // This may throw OperationCanceledException when another tool owns the folder.
                        // The per-folder catch logs it, and the remaining folders are still processed.
                        lockFileCheckHelper.CheckAndCreateLockFiles(remoteDirectoryInfo);

                        var files = GetFiles(remoteDirectory, 
                                             lastAccessTimeInSeconds, 
                                             minFileSizeToImportInBytes, 
                                             onlySubdir,
                                             opt, 
                                             _search_pattern);

                        foreach (var fileInfo in files)
                        {
                            try
                            {
                                client = originalClient;
                                clientExternalNumber = originalClientExternalNumber;
                                _log.InfoFormat("Read File '{0}'", fileInfo.FullName);
                                

                                // The sub-path computed by SubDirectoryTools drives both the
                                // target layout and the client switch below.
                                string subPath = SubDirectoryTools.GetSubPath(remoteDirectory, fileInfo.FullName);
                                if (false == string.IsNullOrWhiteSpace(subPath)) { _log.InfoFormat("Read SubPath: '{0}'", subPath); }

                                string targetPath = targetDirectoryName;
                                if (copyDirectoryToTarget)
                                {
                                    // With the structure copied, a file found under subfolder A
                                    // goes to target\A; without it, every file lands directly in
                                    // the target.
                                    targetPath = !string.IsNullOrWhiteSpace(subPath) ? Path.Combine(targetDirectoryName, subPath) : targetDirectoryName;
                                }
                                
                                // A file still held open elsewhere is skipped without a log entry
                                // and is retried on a later pass.
                                if (FileLockCheck.IsFileLocked(fileInfo)) { continue; }


                                if (!Directory.Exists(targetPath))
                                {
                                    _log.InfoFormat("Create and Use Target Directory {0}", targetPath);
                                    Directory.CreateDirectory(targetPath);
                                }
                                else
                                {
                                    _log.InfoFormat("Use Target Directory {0}", targetPath);
                                }

                                var fileName = fileInfo.Name;
                                DocumentContainer documentContainer;

                                // Verzeichnisstruktur gefunden? Vordefinierter Mandant wird verwendet (über das Unterverzeichnis!), falls ClientNumber in diesem nicht definiert ist
                                if (false == string.IsNullOrWhiteSpace(subPath))
                                {
                                    var subPathMandant = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.REMOTE_FILE_IMPORT_USE_PARENTFOLDER_AS_CLIENTNUMBER, 
                                                                                                        true, 
                                                                                                        clientExternalNumber);

                                    // Example: the caller's client is 1000 and the file lies under
                                    // subfolder 2000, so this file is imported for client 2000.
                                    if ((subPathMandant == true) && 
                                        (false == string.Equals(clientExternalNumber, subPath)))
                                    {
                                        _log.InfoFormat("Wechsel Mandantenkontext von '{0}' zu '{1}'", clientExternalNumber, subPath);
                                        // This change applies to the current file only; the
                                        // client context is reset for each file.
                                        clientExternalNumber = subPath;
                                    }
                                }

                                if (false == string.IsNullOrWhiteSpace(clientExternalNumber))
                                {
                                    // Auftragskontext erfassen 
                                    if ((client == null) || (client.ExternalNumber != clientExternalNumber))
                                    {
                                        var serviceClientService = Kernel.Instance.Get<IClientService>();
                                        client = serviceClientService.GetByExternalNumber(clientExternalNumber);
                                    }
                                }

                                documentContainer = new DocumentContainer
                                                    {
                                                        Header =
                                                        {
                                                            AssignedProfileName = profile.Name,
                                                            AssignedProfileId   = profile.Id
                                                        },
                                                    };

                                if (client == null) // defaultwert - kein Kontext ermittelt
                                {
                                    documentContainer.Header.ClientId = Client.NonClientId;
                                }
                                else
                                {
                                    documentContainer.Header.ClientId = client.Id;
                                    // The number is taken back from the resolved client, so the
                                    // barcode below uses the stored value.
                                    clientExternalNumber = client.ExternalNumber;

                                    DocumentContainerWelvorioFileHelper.AddFieldByImport(documentContainer, "ExternalClientNumber", client.ExternalNumber);
                                    DocumentContainerWelvorioFileHelper.AddFieldByImport(documentContainer, "MandantNo",             client.ExternalNumber);
                                    DocumentContainerWelvorioFileHelper.AddFieldByImport(documentContainer, "CompanyOrganizationvalreZa3", client.ExternalNumber);
                                }
                                
                                DocumentContainerWelvorioFileHelper.AddFieldByImport(documentContainer, "OriginalFileName",                  fileInfo.Name);
                                DocumentContainerWelvorioFileHelper.AddFieldByImport(documentContainer, "OriginalImportDirectoryPath",       fileInfo.DirectoryName);
                                                        // Example: remote C:\in with the file in C:\in\A\B
                                                        // gives A\B; a file in the root itself gives an
                                                        // empty name.
                                                        var subdirectoryPath = fileInfo.DirectoryName.Replace(remoteDirectory, "").Trim('\\', '/');
                                DocumentContainerWelvorioFileHelper.AddFieldByImport(documentContainer, "OriginalImportDirectoryName",       subdirectoryPath);

                                // Barcode creation needs the setting enabled (default true) and a
                                // non-blank scope (default Email).
                                if (profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.REMOTE_FILE_IMPORT_ENABLE_BARCODE_CREATION, true, clientExternalNumber) &&
                                    (false == string.IsNullOrWhiteSpace(emailScope)))
                                {
                                    IGetFieldText getFieldText = new DocumentContainerGetFieldTextAdapter(documentContainer);

                                    var barcode                = barcodeService.CreateBarcode(clientExternalNumber, emailScope, getFieldText);

                                    if (string.IsNullOrWhiteSpace(barcode) == false)
                                    {
                                        // The file is renamed to the barcode and keeps its
                                        // extension, e.g. scan.PDF with barcode X1 becomes X1.PDF;
                                        // the metadata file and related files follow this new
                                        // name.
                                        fileName                                                 = barcode + fileInfo.Extension;

                                        _log.Info($"Created Barcode {barcode} for {fileInfo.FullName} and Client: {clientExternalNumber}");
                                        documentContainer.Barcode                                = barcode;

                                        DocumentContainerWelvorioFileHelper.AddFieldByImport(documentContainer, "Barcode", barcode);
                                    }
                                }

                                DocumentContainerWelvorioFileHelper.AddFieldByImport(documentContainer, "FileName", Path.GetFileName(fileName));

                                _log.InfoFormat("Write WELVORIO for {0} to {1}", fileName, targetPath);
                                // The metadata file is written before the document or any related
                                // file is moved.
                                DocumentContainerWelvorioFileHelper.SaveToWelvorioFile(documentContainer,
                                                                                 targetPath,
                                                                                 fileName,
                                                                                 profile,
                                                                                 false);

                                // Ziel name in Abhängigkeit der Ersetzung des Barcodes ermitteln

                                var relatedFiles = GetRelatedFiles(fileInfo);
                                if (relatedFiles.Any())
                                {
                                    _log.InfoFormat("Write RelatedFiles for {0}", fileName);
                                    foreach (var relatedFile in relatedFiles)
                                    {
                                        // Companions are renamed to the final base name, e.g.
                                        // scan.xml beside scan.pdf becomes X1.xml; an existing
                                        // file of that name is deleted first because File.Move
                                        // does not overwrite.
                                        var targetRelatedFileName = Path.Combine(targetPath, Path.ChangeExtension(fileName, Path.GetExtension(relatedFile)));
                                        if (File.Exists(targetRelatedFileName))
                                        { File.Delete(targetRelatedFileName); }
                                        _log.InfoFormat("Write RelatedFile {0}", targetRelatedFileName);
                                        File.Move(relatedFile, targetRelatedFileName);
                                    }
                                }

                                string targetFile = Path.Combine(targetPath, fileName);
                                // MoveTo throws if the target file exists; the per-file catch logs
                                // it and the source stays in the remote folder.
                                fileInfo.MoveTo(targetFile);
                                _log.InfoFormat("Write File to {0}", targetFile);
                            }
                            catch (Exception exFile)
                            {
                                _log.Error(exFile);
                            }
                        }
                    }
                    catch (Exception exDir)
                    {
                        _log.Error(exDir);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Lists at most 100 importable files from a folder, ordered by oldest last access first,
        /// so a large backlog is worked through over several runs.
        /// </summary>
        public static List<FileInfo> GetFiles(string remoteDirectory, 
                                              int lastAccessTimeInSeconds, 
                                              int minFileSizeToImportInBytes, 
                                              bool onlySubdir,
                                              SearchOption searchOption, 
                                              params string[] searchPattern)
        {
            // A file qualifies only if its lowercased extension is listed, its last access and
            // last write are both older than lastAccessTimeInSeconds, and its length is strictly
            // above the minimum. Example: with 30 seconds and 1024 bytes, a 1024-byte file, or one
            // written 10 seconds ago, is skipped.
            var remoteDirectoryInfo = new DirectoryInfo(remoteDirectory);

            // Abarbeitungslimit von 100 Dokumenten pro Batch - sonst Locks, Hängen

            var flist = remoteDirectoryInfo.EnumerateFiles("*.*", searchOption)
                                          .Where(fileInfo => searchPattern.Contains(fileInfo.Extension.ToLower()) &&
                                                             (lastAccessTimeInSeconds <= 0 || fileInfo.LastAccessTime.AddSeconds(lastAccessTimeInSeconds) < DateTime.Now) &&
                                                             (lastAccessTimeInSeconds <= 0 || fileInfo.LastWriteTime.AddSeconds(lastAccessTimeInSeconds) < DateTime.Now) &&
                                                             (minFileSizeToImportInBytes <= 1 || fileInfo.Length > minFileSizeToImportInBytes))
                                          .OrderBy(fileInfo => fileInfo.LastAccessTime)
                                          .Take(100)
                                          .ToList();

            List<FileInfo> files = new List<FileInfo>(flist);

            // Bei onlySubdir nur Dokumente verarbeiten, die in Unterverzeichnissen liegen.
            // Die Dokumente müssen in den Stammverzeichnissen ignoriert werden.
            if (onlySubdir)
            {
                List<FileInfo> filesWithParentDirectory = new List<FileInfo>();

                foreach (FileInfo fileInfo in files)
                {
                    // A file without a directory name cannot be compared to the root, so it is
                    // kept.
                    if (string.IsNullOrWhiteSpace(fileInfo.DirectoryName))
                    {
                        _log.Info($"Add {fileInfo.FullName} for Import");
                        filesWithParentDirectory.Add(fileInfo);
                        continue;
                    }
                    
                    // Files directly in the root are dropped; the test is an exact, case-sensitive
                    // string match against the root's full path.
                    if (false == fileInfo.DirectoryName.Equals(remoteDirectoryInfo.FullName))
                    {
                        _log.Info($"Add {fileInfo.FullName} for Import from {fileInfo.DirectoryName} as Subfolder from {remoteDirectoryInfo.FullName}");
                        filesWithParentDirectory.Add(fileInfo);
                        continue;
                    }
                    _log.Warn($"Ignore {fileInfo.FullName} for Import from {fileInfo.DirectoryName} vs {remoteDirectoryInfo.FullName} by '{ProfileCustomSettingConstants.REMOTE_FILE_IMPORT_SEARCH_SUBDIRECTORIES_ONLY}'");
                }
                files = filesWithParentDirectory;
            }

            return files;
        }
        
        /// <summary>
        /// Returns the other files in the same folder that share the base name, e.g. scan.xml and
        /// scan.txt for scan.pdf; the file itself is excluded by full path.
        /// </summary>
        private IEnumerable<string> GetRelatedFiles(FileInfo fileInfo)
        {
            if(fileInfo == null) throw new ArgumentNullException(nameof(fileInfo));

            var filter = Path.GetFileNameWithoutExtension(fileInfo.Name) + ".*";
            var relatedFiles = Directory.GetFiles(fileInfo.DirectoryName, filter).Where(c => c != fileInfo.FullName).ToList();
            return relatedFiles;
        }
    }
}
