/*
 * Polls one input folder per configured profile and turns each waiting file into a workflow
 * document. RunLoop sets up the database, loads the profile, lets PrepareRun copy the profile's
 * input-station settings into instance fields, and then calls RunWithErrorHandling, which is
 * inherited. The Action overrides pass one DocumentProcesingState along. ActionGetDoc picks and
 * reads a file, the two validators check it, ActionProcessDoc adds sidecar, OCR, client and
 * supplier data, and ActionPutDoc creates the document and then backs up, renames or deletes the
 * source, or marks it as an error file. The _problematicFiles list and several static timestamps
 * and flags carry state from one pass to the next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Security;
using System.Security.Permissions;
using System.ServiceModel;
using System.Threading;
using valreza.AF.Common;
using valreza.AF.Common.Converter;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.AF.Data;
using valreza.AF.Data.NHibernate;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.App;
using valreza.CaptureThis.Common.Enums;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Files;
using valreza.CaptureThis.Common.NetworkShares;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using valreza.ImportExport;
using valreza.ImportExport.DocumentFileImport;
using valreza.ImportExport.Import;
using valreza.Imaging;
using valreza.Imaging.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Converter;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.IServices.Reports;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using valreza.Workflow.Core.Exceptions;
using valreza.Workflow.Core.Stations;
using Ninject;

namespace valreza.Workflow.Services.Stations.Input
{
    /// <summary>
    /// The same instance serves every profile in turn. PrepareRun overwrites the settings fields
    /// for each profile, but _problematicFiles and _duplicateFileDetector keep their contents
    /// across profiles. The static fields are shared by every instance in the process.
    /// </summary>
    public class WorkstationImportImpl : SharedAutoStationAsAService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(WorkstationImportImpl));
        /// <summary>
        /// Throttle stamp for DeleteToOldBackups. The backup purge runs at most once every 12 hours
        /// per process, whichever profile triggers it.
        /// </summary>
        private static DateTime _lastCleanup = DateTime.MinValue;
        /// <summary>
        /// Suffix that CreateErrorFiles appends to a failed source file, for example "a.pdf"
        /// becomes "a.pdf.err". ActivateErrorFiles strips it again to put the file back in the
        /// queue.
        /// </summary>
        private static string _ExtensionForErrorFiles = ".err";
        /// <summary>
        /// Throttle stamp for RestoreErrorFiles, which runs at most once every 24 hours per
        /// process.
        /// </summary>
        private static DateTime _lastErrorFileRestore = DateTime.MinValue;

        public WorkstationImportImpl()
        {
        }

        /// <summary>
        /// The base initialization must succeed before the imaging license is checked. A false
        /// return from the license helper and a thrown exception both make initialization fail.
        /// Only the exception path raises RtStationError, and it reports a KeyNotFoundException
        /// that names the license key setting.
        /// </summary>
        protected override bool Initialize()
        {
            _log.Debug("Initialize");
            if (!base.Initialize())
                return false;
            try
            {
                if (!GdPictureLicenseHelper.InitializeGdPictureLicense(false))
                {
                    return false;
                }
            } catch (Exception ex)
            {
                if (_log.IsErrorEnabled) _log.Error("Initialisierung von GdPicture Imaging ist fehlgeschlagen.", ex);
                if (RtStationError != null) RtStationError.FireEvent(new StationRuntimeErrorEventArgs(Identity, new DocumentProcesingState(CommandOrActionResult.ProcessingError, new KeyNotFoundException("ImageEngineLicenceKey")), "Initialisation: Image Engine"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Current input folder path. PrepareRun sets it from the "InputLocation" setting, and
        /// RunLoop sets it again from the same setting after PrepareRun has run. When the setting
        /// disappears, the last known value is kept.
        /// </summary>
        private string _location = null;
        private Profile _profile = null;
        /// <summary>
        /// Lower-case extensions, each with a leading dot, that a file must have to be imported.
        /// PrepareRun fills the list, and AddPdfFileAttachmentsToContainer and CleanupPath reuse
        /// it.
        /// </summary>
        private string[] _search_pattern;
        private bool _with_subdir;
        private string _ocrdata_ext;
        private bool _import_with_ocr_data;
        private string _rename_suffix;
        private string _backup_location;
        private DirectoryInfo _inputDirectory;
        private const string _licenseErrorLogFileName = "License-Error.log";
        private DuplicateFileDetector _duplicateFileDetector;
        /// <summary>
        /// Static and tri-state. While it is null or false, the next empty scan logs "No Files"
        /// once and sets it to true. The message stays silent until a file is found again, which
        /// resets it to false.
        /// </summary>
        private static bool? _isInEmptyQueueMode;
        /// <summary>
        /// File names without paths that failed during selection, reading or processing.
        /// SelectFileToImport skips them by name alone and ignores case, so a file with the same
        /// name in another subfolder is skipped too. The list is emptied only when a scan finds
        /// nothing to import.
        /// </summary>
        private readonly List<string> _problematicFiles = new List<string>();
        /// <summary>
        /// Stays at the enum default when "AfterInputAction" is missing or cannot be parsed.
        /// ActionPutDoc uses it to choose what happens to the source file after a successful
        /// import.
        /// </summary>
        private AfterInputAction _afterInputAction = default(AfterInputAction);
        /// <summary>
        /// Only has an effect together with _with_subdir. ActionProcessDoc then fills a
        /// SupplierRefId field from the name of the file's first subfolder.
        /// </summary>
        private bool _customerSupplierNoInFolder = false;
        /// <summary>
        /// Serializes PrepareRun, because it rewrites many fields that the Action methods read and
        /// may also write back into the settings dictionary.
        /// </summary>
        private readonly object _prepareRunLock = new object();

        /// <summary>
        /// Returns false, so that RunLoop waits instead of importing, in these cases: settings is
        /// null, the input folder is missing on a non-developer machine, the backup folder cannot
        /// be prepared, or the input path cannot be turned into a DirectoryInfo. Every setting has
        /// a default, so a sparse dictionary still yields a usable configuration.
        /// </summary>
        protected bool PrepareRun(Dictionary<string, string> settings)
        {
            if (settings == null)
            {
                if (_log.IsWarnEnabled) _log.Warn("Vorbereitung fehlgeschlagen: Das settings Objekt ist null");
                return false;
            }
            lock (_prepareRunLock)
            {
                // aktueller Input Ordner
                if (settings.ContainsKey("InputLocation"))
                {
                    // A present "InputLocation" always wins over the previous location. The change
                    // is logged only when an earlier, non-blank location existed.
                    var targetLocation = settings["InputLocation"];
                    if (!string.IsNullOrWhiteSpace(_location) && targetLocation != _location)
                    {
                        _log.InfoFormatOrConsole("Set Import Path from '" + _location + "' to '" + targetLocation + "'");
                    }
                    _location = targetLocation;
                }
                else
                {
                    // A missing key keeps the previously known location. On the very first call
                    // this leaves an empty string, which the DirectoryInfo step at the end turns
                    // into a false return.
                    if (string.IsNullOrWhiteSpace(_location))
                    {
                        _location = string.Empty;
                    } else
                    {
                        _log.WarnFormat("STATION_INPUT_INPUT_LOCATION does not exist. Use Last known: {0}", _location);
                    }
                }

                // An empty location only logs here. Execution continues, and the failure shows up
                // later when new DirectoryInfo("") throws inside the try block and PrepareRun
                // returns false.
                if (string.IsNullOrEmpty(_location))
                {
                    if (_log.IsWarnEnabled) _log.Warn("Vorbereitung fehlgeschlagen: Der Input Ordner Name ist nicht angegeben.");
                }
                else
                {

                    // A missing folder ends the preparation on production machines. On developer
                    // machines it is remapped. A UNC path such as \\srv\share\in becomes
                    // C:\REMOTE_IMPORT\srv\share\in. A local path on an unknown drive or a CD-ROM
                    // becomes the IMPORT folder under the debugging path. Any other local path
                    // keeps its value.
                    if (!Directory.Exists(_location))
                    {
                        // The leading backslash only chooses which warning text is logged. Both
                        // branches continue the same way.
                        if (_location.StartsWith(@"\")) {
                            _log.WarnFormat("Der Netzwerk Pfad '{0}' existiert nicht! (User: {1})", _location, Environment.UserDomainName + "\\" + Environment.UserName);
                        }else { 
                            _log.WarnFormat("Der Lokale Pfad '{0}' existiert nicht! (User: {1})", _location, Environment.UserDomainName + "\\" + Environment.UserName);
                        }
                        if (DebugTools.IsDeveloperPC())
                        {
                            if(_location.StartsWith(@"\\"))
                            {
                                var targetLocation = _location.Replace(@"\\", @"C:\REMOTE_IMPORT\");
                                if (!string.IsNullOrWhiteSpace(_location) && targetLocation != _location)
                                {
                                    _log.InfoFormatOrConsole("Set Import Path from '" + _location + "' to '" + targetLocation + "'");
                                }
                                _location = targetLocation;
                            } else
                            {
                                var driveInfos = DriveInfo.GetDrives();
                                var drive = driveInfos.FirstOrDefault(x => _location.StartsWith(x.Name));

                                if (drive == null || drive.DriveType == DriveType.CDRom)
                                {
                                    var targetLocation = Path.Combine(DebugTools.GetDebuggingPath(true), "IMPORT");
                                    if (!string.IsNullOrWhiteSpace(_location) && targetLocation != _location)
                                    {
                                        _log.InfoFormatOrConsole("Set Import Path from '" + _location + "' to '" + targetLocation + "'");
                                    }
                                    _location = targetLocation;
                                    _log.WarnFormat("Set Path to {0}", _location);
                                }
                            }


                            // Writing the remapped path back matters because RunLoop reads
                            // "InputLocation" from the same dictionary right after PrepareRun.
                            // Without this line RunLoop would restore the unreachable original
                            // path.
                            settings["InputLocation"] = _location;
                        }
                        else
                        {
                            return false;
                        }
                        // Only the developer branch reaches this point, since the other branch has
                        // already returned. The remapped folder is created so that it can be
                        // scanned at once.
                        if (!Directory.Exists(_location))
                        {
                            _log.WarnFormat("Create CreateDirectory: {0}", _location);
                            Directory.CreateDirectory(_location);
                        }
                    }

                }
                // zu importierende Dateitypen
                var pattern = settings.ContainsKey("InputFileTypes") ? settings["InputFileTypes"] : "*"; ;
                // Abschneiden der Fileendungen   .xxx  und Umwandlung in einen String Array
                _search_pattern = pattern.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                // Ergänzen der Fileendungen um einen Punkt und in Kleinbuchstaben
                for (int i = 0; i < _search_pattern.Length; i++)
                {
                    // Normalizes each entry. For example "PDF;.tif;" splits into "PDF" and ".tif",
                    // and the empty tail is dropped. The result is ".pdf" and ".tif", which
                    // matches the lower-cased FileInfo.Extension used in the file filters.
                    var element = _search_pattern[i];
                    if (!element.StartsWith(".")) element = "." + element;
                    _search_pattern[i] = element.ToLower();
                }
                
                // Reads "GetSupplierByFolder". A value that is missing or not a boolean yields
                // false.
                _customerSupplierNoInFolder = GetCustomerSupplierInFolder(settings);

                // auch in Unterverzeichnissen?

                _with_subdir = false;
                // The default is "N". BooleanConverter falls back to false for text it cannot
                // read, so subfolder scanning is only enabled for a value it reads as true.
                var tmp = settings.ContainsKey("SearchInSubDirs") ? settings["SearchInSubDirs"] : "N";
                if (BooleanConverter.ToBoolean(tmp, false))
                {
                    _with_subdir = true;
                }
                

                var tmpWithOcr = settings.ContainsKey("WithOCRData") ? settings["WithOCRData"] : "N";
                // Any value that starts with Y or y, for example "Yes" or "y", turns on OCR
                // import. Every other value, including "true", leaves it off.
                _import_with_ocr_data = tmpWithOcr.StartsWith("Y", StringComparison.InvariantCultureIgnoreCase);

                // May hold several extensions separated by ';' and with optional '*' characters.
                // ImportOcrFiles strips the stars and splits the list.
                _ocrdata_ext = settings.ContainsKey("OCRDataFileExt") ? settings["OCRDataFileExt"] : "ocrXml";


                var tmpAfterInputAction = settings.ContainsKey("AfterInputAction") ? settings["AfterInputAction"] : "0";
                // Enum.TryParse accepts a member name or a numeric string, and the default text is
                // "0". When parsing fails, the out parameter is reset explicitly so the field
                // never keeps a partial value.
                if (!Enum.TryParse(tmpAfterInputAction, out _afterInputAction))
                {
                    _afterInputAction = default(AfterInputAction);
                }

                // Defaults to ".ready". A value without a dot gets one added, so "done" becomes
                // ".done".
                _rename_suffix = settings.ContainsKey("RenameSuffix") ? settings["RenameSuffix"] : ".ready";
                if (!_rename_suffix.StartsWith(".")) _rename_suffix = "." + _rename_suffix;

                // An empty backup location means no backup folder is prepared. A missing folder is
                // created. On developer machines, or when a debugger is attached, an unreachable
                // UNC or drive path is first redirected to the debugging Backup folder and written
                // back to the settings. Any exception raises RtStationError and makes PrepareRun
                // return false, so the profile is skipped for this pass.
                _backup_location = settings.ContainsKey("BackupLocation") ? settings["BackupLocation"] : string.Empty;
                try
                {
                    // Einen Ordner für die gesicherten Dateien erzeugen, wenn es diesen noch nicht gibt.
                    if (!string.IsNullOrEmpty(_backup_location))
                    {
                        if (!Directory.Exists(_backup_location))
                        {
                            if (DebugTools.IsDeveloperPC() || Debugger.IsAttached)
                            {
                                if (_backup_location.StartsWith(@"\\"))
                                {
                                    var targetLocation = Path.Combine(DebugTools.DebuggingPath, "Backup");
                                    _log.InfoFormatOrConsole("Set Backup Path from '" + _backup_location + "' to '" + targetLocation + "'");
                                    _backup_location = targetLocation;
                                } else
                                {
                                    var driveInfos = DriveInfo.GetDrives();
                                    var drive = driveInfos.FirstOrDefault(x => _backup_location.StartsWith(x.Name));

                                    if (drive == null || drive.DriveType == DriveType.CDRom)
                                    {
                                        var targetLocation = Path.Combine(DebugTools.DebuggingPath, "Backup");
                                        _log.InfoFormatOrConsole("Set Backup Path from '" + _backup_location + "' to '" + targetLocation + "'");
                                        _backup_location = targetLocation;
                                    }
                                }
                                settings["BackupLocation"] = _backup_location;
                            }
                            _log.InfoFormat("Create Backup PATH: {0}", _backup_location);
                            Directory.CreateDirectory(_backup_location);
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (_log.IsErrorEnabled) _log.ErrorFormat("Vorbereitung des Backup Ordners fehlgeschlagen! {0} ({1})", _backup_location, ex);
                    if (RtStationError != null) RtStationError.FireEvent(new StationRuntimeErrorEventArgs(Identity, new DocumentProcesingState(CommandOrActionResult.ProcessingError, ex), "Initialisation: Backup"));
                    return false;
                }
                try
                {
                    _log.Debug(_location);
                    // Building a DirectoryInfo does not touch the disk, but it throws for an empty
                    // or malformed path. That is where a missing "InputLocation" ends up as a
                    // failed preparation.
                    _inputDirectory = new DirectoryInfo(_location);
                }
                catch (Exception ex)
                {
                    if (_log.IsErrorEnabled) _log.Error("Vorbereitung des Input Ordners fehlgeschlagen", ex);
                    if (RtStationError != null) RtStationError.FireEvent(new StationRuntimeErrorEventArgs(Identity, new DocumentProcesingState(CommandOrActionResult.ProcessingError, ex), "Initialisation: Input Ordner"));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Convert.ToBoolean accepts only "True" or "False", in any letter case. Text such as "Y"
        /// or "1" throws a FormatException. The catch logs it and returns false, and a missing or
        /// empty value logs a warning and also yields false.
        /// </summary>
        private bool GetCustomerSupplierInFolder(IDictionary<string, string> settings)
        {
            try
            {
                if(settings.ContainsKey("GetSupplierByFolder")) { 
                    var tmpGetCustomerSupplierInput = settings["GetSupplierByFolder"];
                    if (!string.IsNullOrEmpty(tmpGetCustomerSupplierInput))
                    {
                        _log.DebugFormat("STATION_INPUT_SUPPLIER_FOLDER: {0}", tmpGetCustomerSupplierInput);
                        return Convert.ToBoolean(tmpGetCustomerSupplierInput);
                    }
                }
                if (_log.IsWarnEnabled) _log.Warn("Vorbereitung fehlgeschlagen: STATION_INPUT_SUPPLIER_FOLDER wurde nicht angegeben.");
            }
            catch (Exception)
            {
                if (_log.IsErrorEnabled) _log.Error("Vorbereitung fehlgeschlagen: STATION_INPUT_SUPPLIER_FOLDER konnte nicht ermittelt werden. ");
            }
            return false;
        }

        /// <summary>
        /// Commands that create, open, reopen, close or save a document request the header, the
        /// image container structure and the field and line item structures. Delete, invalidate,
        /// presave, recover, sink and suspend need only the header. ActionPutDoc still widens the
        /// data set for cmdDocCreate per document.
        /// </summary>
        protected override void InitializeDocCommands()
        {
            base.InitializeDocCommands();
            cmdDocClose.StandardRequestData =
                    cmdDocCreate.StandardRequestData =
                    cmdDocOpen.StandardRequestData =
                    cmdDocReopen.StandardRequestData =
                    cmdDocSave.StandardRequestData = RelevantDocumentData.Document_Header | RelevantDocumentData.ImageContainer_StructureSnapshot | RelevantDocumentData.Field_DataStructure | RelevantDocumentData.LineItem_DataStructure;

            cmdDocDelete.StandardRequestData =
            cmdDocInvalidate.StandardRequestData =
            cmdDocPresave.StandardRequestData =
            cmdDocRecover.StandardRequestData =
            cmdDocSink.StandardRequestData =
            cmdDocSuspend.StandardRequestData = RelevantDocumentData.Document_Header;
        }

        /// <summary>
        /// Returns the name of the first folder below the input folder on the given path, or an
        /// empty string. Example: input "C:\In", path "C:\In\4711\a.pdf". inputPath becomes
        /// "C:\In\" with length 6, the search starts at index 7 and finds the separator at 10, and
        /// GetFileName("C:\In\4711") gives "4711". A file directly in "C:\In" has no further
        /// separator and yields "".
        /// </summary>
        protected string Get1StSubDir(string path)
        {
            string retVal = string.Empty;
            var inputPath = _inputDirectory.FullName;
            if (!inputPath.EndsWith(Path.DirectorySeparatorChar.ToString())) inputPath += Path.DirectorySeparatorChar;
            if (path.StartsWith(inputPath))
            {
                var ix3 = path.IndexOf(Path.DirectorySeparatorChar, inputPath.Length + 1);
                if (ix3 > -1)
                {
                    retVal = Path.GetFileName(path.Substring(0, ix3)); // Unterverzeichnis
                }
            }
            return retVal;
        }

        /// <summary>
        /// Resolves the conversation service from the container and runs it. RunLoop calls this
        /// only when the queue is still empty after error files have been reactivated.
        /// </summary>
        private void RunConverter()
        {
            IConversationService svc = IoC_Kernel.Kernel.Instance.Get<IConversationService>();
            svc.RunConversation();
        }

        /// <summary>
        /// Runs every configured batch hook against the whole input folder, one after another. A
        /// failure in one hook is logged as fatal and does not stop the later hooks. A
        /// NullReferenceException adds a 15-second pause. A missing file or directory, or a
        /// cancelled operation, adds a 1-second pause.
        /// </summary>
        private void PreInputBatchProcessing(string targetDirectory, Profile profile)
        {
            if (profile.PreInputBatchTypeNames != null && profile.PreInputBatchTypeNames.Count > 0)
            {
                var assemblyService = IoC_Kernel.Kernel.Instance.Get<IAssemblyService>();

                foreach (var typeName in profile.PreInputBatchTypeNames)
                {
                    try
                    {
                        IPreInputBatchProcessing preInputBatchProcessing = assemblyService.GetInterfaceObject<IPreInputBatchProcessing>(typeName);
                        if (preInputBatchProcessing == null)
                        {
                            // A type name that cannot be turned into an object ends up in the
                            // general catch below. It is logged and the loop moves on to the next
                            // type.
                            throw new ArgumentNullException("Fehler. IPreInputBatchProcessing Typ konnte nicht erstellt werden");
                        }
                        preInputBatchProcessing.Process(targetDirectory, profile);
                    }
                    catch(NullReferenceException nr)
                    {
                        _log.Error(nr);
                        Thread.Sleep(TimeSpan.FromSeconds(15));
                        _log.Fatal("Fehler in IPreInputBatchProcessing " + typeName,nr);
                    }
                    catch (Exception ex)
                    {
                        if (ex is FileNotFoundException || ex is DirectoryNotFoundException || ex is OperationCanceledException)
                        {
                            Thread.Sleep(TimeSpan.FromSeconds(1));
                        }
                        _log.Error(ex);
                        _log.Fatal("Fehler in IPreInputBatchProcessing " + typeName, ex);
                    }
                }
            }
        }
        /// <summary>
        /// First updates the assembly binding redirects in the service's own config file. If that
        /// changes the file, the process exits with code 0 so that the new bindings take effect on
        /// restart. Errors in this step are only logged. After that, the polling loop runs until
        /// Running is cleared or the station is paused, and then the process exits with code 1.
        /// </summary>
        public override void RunLoop()
        {
            _log.Info("Start Import Service");
            try
            {
                // The path points to `.exe.config` file because
                // app.config will be renamed to executable name automatically during build
                string filePath = "valreza.Workflow.Services.Station.Input.exe.config";

                _log.Info("Updateing 'valreza.Workflow.Services.Station.Input.exe.config'");

                bool hasChanged = false;
                AppConfigBindingRedirectUpdater.CreateOrUpdateAssemblyBinding(AppConfigBindingRedirectUpdater.BindingRedirects.NewtonsoftJson, filePath, ref hasChanged);

                _log.Info("Updateing 'valreza.Workflow.Services.Station.Input.exe.config'");
                AppConfigBindingRedirectUpdater.CreateOrUpdateAssemblyBinding(AppConfigBindingRedirectUpdater.BindingRedirects.MicrosoftBcl, filePath, ref hasChanged);
                
                _log.Info($"Changed '{filePath}' {hasChanged}");

                if (hasChanged)
                {
                    _log.Info("Update changed 'valreza.Workflow.Services.Station.Input.exe.config'.");
                    _log.Info("Service is shutting down, please restart the service.");
                    Environment.Exit(0);
                }
            }
            catch (Exception ex)
            { 
                _log.Error(ex.ToString());
            }


            // isFirstRun is true only for the first pass. It forces every error file to be
            // reactivated and the license error log to be removed once at startup.
            for (bool isFirstRun = true; Running && !Paused; isFirstRun = false)
            {
                // A configuration with no profiles, or with only "Global", triggers
                // ResetAndInitialize and a 5-second pause. The foreach below then has nothing to
                // import, or skips "Global".
                if (ProfileConfigs.Count == 0 || ProfileConfigs.Count == 1 && ProfileConfigs.ContainsKey("Global"))
                {
                    _log.Warn("ProfileConfigs.Count == 0");
                    ResetAndInitialize();
                    Thread.Sleep(TimeSpan.FromSeconds(5));
                }
                try
                {
                    var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();

                    // Profiles are handled one after another in one pass. An exception that
                    // escapes a profile aborts the rest of the pass, and the catch blocks below
                    // decide whether the loop continues.
                    foreach (var ProfileConfig in ProfileConfigs)
                    {
                        if (ProfileConfig.Key == "Global") continue;

                        Dictionary<string, string> cfg = null;
                        if (ProfileConfigs != null && ProfileConfigs.ContainsKey(ProfileConfig.Key)) cfg = ProfileConfigs[ProfileConfig.Key];

                        // A profile without "ManagerDbConnectionString" throws here. The general
                        // catch raises RtStationError, and the loop retries on the next pass.
                        if (cfg == null || !cfg.ContainsKey("ManagerDbConnectionString")) throw new OperationCanceledException("Initialisation von Recognition manager ist fehlgeschlagen: DB Verbindungszeichenfolge wurde nicht in der Konfiguration gefunden.");


                        // Wichtig: Das DB Access Objekt mit der DB Connection Information versorgen
                        SetupNHibernate(cfg);
                        InitCheck();

                        // The profile is loaded by its configuration key. Its network shares are
                        // mapped before PrepareRun checks whether the input path exists.
                        _profile = profileService.GetByName(ProfileConfig.Key);

                        var networkShares = new MapSharesController();
                        networkShares.MapShares(_profile.CustomSettings);


                        // we dont want to use this profile on db so its not locked for updates from UI
                        IoC_Kernel.Kernel.Instance.Get<IProfileService>().DisableDbCommunication();

                        // alle anderen Einstellungen
                        Dictionary<string, string> settings = ProfileConfig.Value;

                        // The profile's "input" station settings replace the configuration file's
                        // dictionary for this profile. If the profile has no such entry, the error
                        // is logged and the configuration dictionary is used.
                        try
                        {
                            var stationSettings = _profile.WorkflowConfig.StationSettings["input"];
                            settings = stationSettings.Settings;
                        }
                        catch (Exception e)
                        {
                            _log.Error(e);

                        }

                        // When PrepareRun fails, ActionTimeout(10000) runs so that a missing
                        // folder does not turn the loop into a busy poll.
                        if (PrepareRun(settings))
                        {
                            // Reads the location again from the settings, which PrepareRun may
                            // have remapped on a developer machine. pathChanged compares it with
                            // the value that PrepareRun just stored.
                            var newLocation = settings.ContainsKey("InputLocation") ? settings["InputLocation"] : string.Empty;
                            if (string.IsNullOrEmpty(newLocation))
                            {
                                if (_log.IsWarnEnabled)
                                {
                                    _log.Warn("Vorbereitung fehlgeschlagen: Der Input Ordner Name ist nicht angegeben.");
                                }
                            }

                            var pathChanged = _location != newLocation;
                            if (!string.IsNullOrWhiteSpace(_location) & pathChanged)
                            {
                                _log.InfoFormatOrConsole("Changed Import Path from '" + _location + "' to '" + newLocation + "' by Profile");
                            }
                            _location = newLocation;

                            // After a path change, and on the first pass, every ".err" file below
                            // the folder is reactivated regardless of its age, and any old
                            // License-Error.log there is deleted.
                            if (pathChanged || isFirstRun) {
                                ActivateErrorFiles(newLocation, true);
                                ResetLicenseErrorFile(newLocation);
                            }

                            // Only a QueueEmpty result triggers the follow-up work. Error files
                            // older than 8 hours are reactivated, and if any were, the station
                            // runs once more. If the queue is still empty, batch hooks and the
                            // converter run. Empty folders are cleaned after any first result that
                            // was QueueEmpty.
                            var result = RunWithErrorHandling();
                            if (CommandOrActionResult.QueueEmpty == result)
                            {
                                if(ActivateErrorFiles(_location))
                                {
                                    result = RunWithErrorHandling();
                                }

                                if (CommandOrActionResult.QueueEmpty == result)
                                {
                                    PreInputBatchProcessing(_location, _profile);
                                    RunConverter();
                                }
                                CleanUpEmtpyFolders(_location, _profile);
                            }
                        }
                        else
                        {
                            //Der Ordner ist nicht vorhanden oder der Pfad ist fehlerhaft. Dann etwas warten, damit eine Überfrachtung des Systems vermieden wird.
                            ActionTimeout(10000);
                        }
                    }
                }
                catch (SecurityException secEx)
                {
                    // A license failure writes License-Error.log into the current input folder,
                    // clears Running and leaves the loop. The process then ends through
                    // Environment.Exit(1).
                    if (_log.IsErrorEnabled) _log.Error("Lizenzfehler.");
                    if (RtStationError != null)
                    {
                        RtStationError.FireEvent(new StationRuntimeErrorEventArgs(Identity, new DocumentProcesingState(CommandOrActionResult.CriticalError, secEx), "Licensing: Lizenzfehler"));
                    }
                    WriteLicenseErrorLogFile(_location, secEx);
                    Running = false;
                    break;
                }
                catch (ValrezaLicenseExpiredException licenseEx)
                {
                    if (_log.IsErrorEnabled) _log.Error("Lizenz ist abgelaufen.");
                    if (RtStationError != null)
                    {
                        RtStationError.FireEvent(new StationRuntimeErrorEventArgs(Identity, new DocumentProcesingState(CommandOrActionResult.CriticalError, licenseEx), "Licensing: Lizenz abgelaufen"));
                    }
                    WriteLicenseErrorLogFile(_location, licenseEx);
                    Running = false;
                    break;
                }
                catch (SqlException e)
                {
                    // Database and service communication errors only log the message and wait 30
                    // seconds, and the next pass retries. No RtStationError event is raised for
                    // them.
                    _log.Error(e.Message);
                    Thread.Sleep(TimeSpan.FromMinutes(0.5));
                }
                catch (CommunicationException e)
                {
                    _log.Error(e.Message);
                    Thread.Sleep(TimeSpan.FromMinutes(0.5));
                }
                catch (Exception ex)
                {
                    // Any other error raises RtStationError, and the loop continues at once with
                    // the next pass.
                    if (_log.IsErrorEnabled) _log.Error("Unerwartete Fehler beim Input: ", ex);
                    if (RtStationError != null) RtStationError.FireEvent(new StationRuntimeErrorEventArgs(Identity, new DocumentProcesingState(CommandOrActionResult.ProcessingError, ex), "Unerwartete Fehler beim Input"));
                }
            }
            _log.Info("Stop Import Service");
            // Reached whenever the loop ends, whether Running was cleared or the station was
            // paused, so the service always stops with exit code 1.
            Environment.Exit(1);
        }

        /// <summary>
        /// Overwrites License-Error.log in the input folder with local time, UTC time and the
        /// exception message. Nothing is written when the location is blank.
        /// </summary>
        private void WriteLicenseErrorLogFile(string location, Exception ex)
        {
            if (!string.IsNullOrWhiteSpace(location))
            {
                string filename = Path.Combine(location, _licenseErrorLogFileName);
                string content = $"{DateTime.Now} / UTC: {DateTime.UtcNow}: {ex.Message}";
                File.WriteAllText(filename, content);
            }
        }

        /// <summary>
        /// Deletes the license log when a profile starts with a new path or on the first pass, so a
        /// message from an earlier license failure does not remain after a restart.
        /// </summary>
        private void ResetLicenseErrorFile(string location)
        {
            string filename = Path.Combine(location, _licenseErrorLogFileName);

            if (File.Exists(filename))
            {
                File.Delete(filename);
            }
        }

        /// <summary>
        /// Empty subfolders are removed only when the profile's IMPORT_CLEAR_EMPTY_FOLDERS setting
        /// is true. It defaults to false.
        /// </summary>
        private void CleanUpEmtpyFolders(string location, Profile profile)
        {
            if (profile.GetCustomSettingValue("IMPORT_CLEAR_EMPTY_FOLDERS", false))
            {
                DirectoryTools.DeleteEmptyFolders(location);
            }
        }

        /// <summary>
        /// Moves ".err" files back to their original names so that the next scan sees them again.
        /// It searches all subfolders even when _with_subdir is off. It returns true if at least
        /// one file was moved, and a failure on a single file is logged without stopping the
        /// others.
        /// </summary>
        private bool ActivateErrorFiles(string pathToResetErrors, bool force = false)
        {
            try
            {
                if (!Directory.Exists(pathToResetErrors)) return false;

                // 16 × 30 = 480 minutes, which is 8 hours. Example: an error file last written at
                // 09:00 is skipped at 16:59 and reactivated at 17:01, provided its last access is
                // also older than 8 hours.
                int lastRunTimeInMinutes = 16 * 30;
                string[] errorFiles = Directory.GetFiles(pathToResetErrors, "*" + _ExtensionForErrorFiles, SearchOption.AllDirectories);
                bool resetDone = false;
                foreach (var errFilePath in errorFiles)
                {
                    try
                    {
                        var fileInfo = new FileInfo(errFilePath);
                        var lastAccess = fileInfo.LastAccessTime.AddMinutes(lastRunTimeInMinutes);
                        var lastWrite = fileInfo.LastWriteTime.AddMinutes(lastRunTimeInMinutes);
                        if (force || (lastAccess < DateTime.Now && lastWrite < DateTime.Now))
                        {
                            // The timestamps are refreshed before the move, so the reactivated
                            // file counts as freshly touched. SelectFileToImport's age filter, 30
                            // seconds by default, then holds it back briefly.
                            fileInfo.LastAccessTime = DateTime.Now;
                            fileInfo.LastWriteTime = DateTime.Now;

                            // For example "C:\In\a.pdf.err" becomes "C:\In\a.pdf".
                            string targetName = fileInfo.FullName.Replace(_ExtensionForErrorFiles, "");
                            if (File.Exists(targetName))
                            {
                                // If a file with the original name already exists, the error file
                                // stays as it is and is not counted as reset.
                                continue;
                            }
                            fileInfo.MoveTo(targetName);
                            resetDone = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }
                return resetDone;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// Parses the profile's connection string with SqlConnectionStringBuilder, which throws for
        /// unknown keywords. The same builder configures the connection factory, and its normalized
        /// string is stored for NHibernate. RunLoop must call this before any service that reads
        /// from the database.
        /// </summary>
        private static void SetupNHibernate(Dictionary<string, string> cfg)
        {
            SqlConnectionStringBuilder sqlCsb = new SqlConnectionStringBuilder();
            sqlCsb.ConnectionString = cfg["ManagerDbConnectionString"];
            var dbFactory = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();
            dbFactory.Setup(sqlCsb);

            NHibernateHelper.ConnectionString = sqlCsb.ConnectionString;
        }

        /// <summary>
        /// Runs the profile's per-file hooks in order. Unlike the batch hooks, any failure stops
        /// the remaining hooks and propagates. OperationCanceledException is rethrown unchanged,
        /// and any other exception is wrapped with the failing type name. ActionProcessDoc then
        /// catches it and marks the file as problematic.
        /// </summary>
        private void PreInputFileProcessing(string filename, Profile profile, DocumentContainer container, bool isAttatchment)
        {
            if (profile.PreInputFileTypeNames == null || !(profile.PreInputFileTypeNames.Count > 0))
            {
                return;
            }

            var assemblyService = IoC_Kernel.Kernel.Instance.Get<IAssemblyService>();

            foreach (var typeName in profile.PreInputFileTypeNames)
            {
                try
                {
                    IPreInputFileProcessing preInputFileProcessing = assemblyService.GetInterfaceObject<IPreInputFileProcessing>(typeName);
                    if (preInputFileProcessing == null)
                    {
                        throw new ArgumentNullException("Fehler. IPreInputFileProcessing Typ konnte nicht erstellt werden");
                    }
                    preInputFileProcessing.Process(filename, profile, container, isAttatchment);
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    throw new Exception("Fehler in PreInputFileProcessing " + typeName, ex);
                }
            }
        }

        /// <summary>
        /// Produces the document for one pass, or QueueEmpty. A missing input folder is recreated.
        /// A locked file is recorded as problematic and reported as ProcessingError without
        /// creating a document. Otherwise a new container is filled with the file's bytes, its PDF
        /// attachments and a CreationTime field. Any exception ends with ProcessingError and
        /// LastError set on the state.
        /// </summary>
        protected override DocumentProcesingState ActionGetDoc(DocumentProcesingState state)
        {
            if (!_inputDirectory.Exists)
            {
                _inputDirectory.Create();
                if (_log.IsErrorEnabled)
                {
                    _log.Warn("Input Ordner exisitierte nicht und wurde angelegt. " + _inputDirectory.FullName);
                }
            }

            Developer_CreateAndOpenDirectories();

            try
            {
                EmailProperties.ProfileName = _profile.DisplayName ?? _profile.Name;

                FileInfo fi = SelectFileToImport();
                if (fi == null || !fi.Exists)
                {
                    state.CurrentProcessingState = CommandOrActionResult.QueueEmpty;
                    // Thanks to the static flag, the "No Files" message is logged once per change
                    // into the empty state, not on every poll.
                    if (_isInEmptyQueueMode != true)
                    {
                        _isInEmptyQueueMode = true;
                        if (_log.IsInfoEnabled)
                        {
                            _log.InfoFormat("No Files in {0} (WithSubDir:{1})", _inputDirectory, _with_subdir);
                        }
                    }
                    return state;
                }
                _isInEmptyQueueMode = false;
                // A locked file is not read. Its name on the problematic list keeps later scans
                // away from it until an empty scan clears the list.
                if (fi.IsFileLocked())
                {
                    _problematicFiles.Add(fi.Name);
                    state.CurrentProcessingState = CommandOrActionResult.ProcessingError;
                    if (_log.IsWarnEnabled)
                    {
                        _log.WarnFormat("{0} is locked!", fi.FullName);
                    }
                    return state;
                }

                _log.InfoFormat("Import File '{0}'", fi.FullName);

                Guid dokumentId = Guid.NewGuid();

                // On internal or automated test machines, a GUID found in the file path becomes
                // the document id, so the same test file keeps its id between runs. If no GUID is
                // found, Guid.Empty is returned and the new random id stays.
                if (DebugTools.IsValrezaPC() || DebugCTTools.IsAutomatedTestServer())
                {
                    // Try to get dokumentId from file
                    Guid dokumentIdFrom = GuidFromStringParser.FindInString(fi.FullName);
                    if (dokumentIdFrom != Guid.Empty)
                    {
                        dokumentId = dokumentIdFrom;
                    }
                }
                // Dokument bekommt eine Nummer
                state.CurrentDocument = new DocumentContainer
                {
                    Header = new DocumentHeader { CurrentAction = DocumentControlAction.Opened, DocumentId = dokumentId, AssignedProfileName = _profile.Name, AssignedProfileId = _profile.Id },
                    PropPrio1 = 1,
                    PropPrio2 = 100,
                    PropWorkflow = Identity.WorkflowId,
                    PropCreationTime = DateTime.Now,
                    PropLastChangeOn = DateTime.Now,
                    PropLastLoadOn = DateTime.Now,
                    OriginMachineName = Environment.MachineName
                };

                // The file may have been moved or deleted between selection and reading. A
                // FileNotFoundException then goes through the inner catch, which puts the name on
                // the problematic list.
                string fileName = fi.FullName;

                CheckForExistanceOfFile(fileName);

                try
                {
                    DocumentContainerFile fileContainer = state.CurrentDocument.CreateDocumentFile(fi.Name, File.ReadAllBytes(fileName), fileName, Guid.Empty);

                    // A zero-byte read cancels the import. The default minimum size of 1 byte
                    // already filters such files, so this mainly matters when that setting is 0 or
                    // PreDefinedFileForImport is used.
                    if (fileContainer.FileContent.Length == 0)
                    {
                        throw new OperationCanceledException("Dokumentdatei wurde nicht geladen!");
                    }

                    // The file type must be classified first, because
                    // AddPdfFileAttachmentsToContainer only extracts attachments when
                    // GetFileType() reports a PDF.
                    fileContainer.ClassifyFileTypeAndFileTypeVersion();
                    AddPdfFileAttachmentsToContainer(state.CurrentDocument, fileContainer);
                    state.CurrentDocument.ClassifyDocumentContainerFilesByAttachments();
                    SetCreationTime(state);
                }
                catch (Exception e)
                {
                    // Puts the name on the problematic list and writes a detail error file next to
                    // the source, then rethrows so that the outer catch sets ProcessingError on
                    // the state.
                    _problematicFiles.Add(fi.Name);
                    ErrorFileHelper.CreateDetailErrorFile(e, fi);
                    throw;
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled) _log.Error("Fehler beim Suchen der Inputdateien", ex);
                state.CurrentProcessingState = CommandOrActionResult.ProcessingError;
                state.LastError = ex;
            }

            return state;
        }

        /// <summary>
        /// Works only on developer machines in interactive sessions. It opens an explorer window on
        /// the input folder. When the barcode syntax starts with a client-number level, it creates
        /// one subfolder per client external number. When the syntax contains the
        /// ReceiverOrganizationvalreZa2 level, it creates one subfolder per key of that value list.
        /// A folder that cannot be created is logged at debug level only.
        /// </summary>
        private void Developer_CreateAndOpenDirectories()
        {
            if (DebugTools.IsDeveloperPC() && Environment.UserInteractive)
            {
                ExplorerController.OpenAndRememberExplorer(_inputDirectory.FullName);
                string pattern = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.ImportBarcodeSyntax, @"\{Barcode}");

                bool hasStructure = !string.IsNullOrWhiteSpace(pattern) && (pattern.StartsWith(@"\{MandantNo}\") || pattern.StartsWith(@"\{ReceiverOrganizationvalreZa3}\"));
                if (hasStructure)
                {
                    IClientService clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                    var clients = clientService.GetClients();
                    foreach (var client in clients)
                    {
                        string path = Path.Combine(_inputDirectory.FullName, client.ExternalNumber);
                        if (!Directory.Exists(path))
                        {
                            try
                            {
                                Directory.CreateDirectory(path);
                            }
                            catch(Exception e)
                            {
                                _log.Debug(e);
                            }
                        }
                    }
                }
                
                if(pattern.Contains(@"\{ReceiverOrganizationvalreZa2}\"))
                {
                    // for development create all possibility levels
                    IValueListService valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();

                    IValueList valueList = valueListService.GetValueListByName("ReceiverOrganizationvalreZa2_ValueList", false);

                    IDatabaseSearchCache dbCache = valueListService.CreateDatabaseSearchCache(valueList, false);
                    // The client filter is switched off so that folders are created for the keys
                    // of every client.
                    dbCache.IgnoreClientFilter = true;
                    var searchresult = dbCache.GetKeyValues(null);

                    foreach(var s in searchresult)
                    {
                        string path = Path.Combine(_inputDirectory.FullName, s);
                        if (!Directory.Exists(path))
                        {
                            try
                            {
                                Directory.CreateDirectory(path);
                            }
                            catch (Exception e)
                            {
                                _log.Debug(e);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Extracts the attachments embedded in a PDF source file from its path on disk, keeping
        /// only names that match the import extension list. Each attachment is created through the
        /// container with an origin hint derived from the PDF and with the PDF's RowId as its
        /// parent. Non-PDF files return at once.
        /// </summary>
        private void AddPdfFileAttachmentsToContainer(DocumentContainer documentContainer, DocumentContainerFile documentContainerFile)
        {

            if (documentContainerFile.GetFileType() != FileType.Pdf) return;

            PdfAttachmentExtractor extractor = new PdfAttachmentExtractor();
            var attachments = extractor.GetAttachments(documentContainerFile.OriginHint, _search_pattern.ToList());

            foreach (var attachment in attachments)
            {
                string origin = extractor.CreateOriginHintForAttachment(documentContainerFile.OriginHint, attachment.Item1);
                DocumentContainerFile attachmentFile = documentContainer.CreateDocumentFile(attachment.Item1, attachment.Item2, origin, documentContainerFile.RowId);
            }
        }

        /// <summary>
        /// Stores the container's creation time in the "CreationTime" field, both as
        /// default-formatted text and as the typed value, and marks the value as internal rather
        /// than recognized.
        /// </summary>
        private static void SetCreationTime(DocumentProcesingState state)
        {
            var field = state.CurrentDocument.GetOrCreateDocumentField("CreationTime");
            var value = state.CurrentDocument.PropCreationTime;
            field.Set(value.ToStringByDefaultFormat(), value);
            field.RecognitionSource = RecognitionSource.InternalValue;
        }

        /// <summary>
        /// Case-insensitive linear search over the failed names. The scan filter calls it for every
        /// candidate file.
        /// </summary>
        private bool FileNameIsOnErrorList(string fileName)
        {
            foreach (string file in _problematicFiles)
            {
                if (file.Equals(fileName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// When set, SelectFileToImport returns this file without any of its filters: extension,
        /// age, size, error list, renaming, length check or duplicate check. It returns the same
        /// file on every call until the property is cleared.
        /// </summary>
        public FileInfo PreDefinedFileForImport { get; set; }

        /// <summary>
        /// Picks the next file to import. A candidate must have a listed extension, a last access
        /// and a last write older than the configured seconds (default 30, 0 disables), a size
        /// strictly above the minimum (default 1 byte, so a 1-byte file is skipped), must lie
        /// outside error or ignore folders and must not be on the problematic list. The oldest last
        /// access wins. Before it is returned, the chosen file may be renamed and checked for
        /// length and duplicates.
        /// </summary>
        private FileInfo SelectFileToImport()
        {
            if (PreDefinedFileForImport != null)
                return PreDefinedFileForImport;

            SearchOption opt = _with_subdir ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;

            var lastAccessTimeInSeconds = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.Import_LastAccessTimeInSeconds, 30);
            var minFileSizeToImportInBytes = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.Import_MinFileSizeInBytesForImport, 1);

            var fileNameSyntax = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.ImportBarcodeSyntax, @"\{Barcode}");
            bool enableClientRecognition = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.EnableClientRecognition, false);

            // The default for subfolders-only is true when client recognition is off and the
            // filename syntax contains "{MandantNo}\". With the default syntax "\{Barcode}" it is
            // false. A profile value for IMPORT_SEARCH_SUBDIRECTORIES_ONLY overrides this default.
            bool shouldImportWithSearchSubDirectoriesOnly = !enableClientRecognition && !string.IsNullOrWhiteSpace(fileNameSyntax) && fileNameSyntax.Contains(@"{MandantNo}\");
            bool searchSubDirectoriesOnly = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.IMPORT_SEARCH_SUBDIRECTORIES_ONLY, shouldImportWithSearchSubDirectoriesOnly);
            
            if (Environment.UserInteractive)
            {
                Console.WriteLine($" Check: {_inputDirectory} (SearchOption:{opt} - OnlySubdir:{searchSubDirectoriesOnly}) with FileNameSyntax:{fileNameSyntax}");
            }
            new LockFileCheckHelper().CheckAndCreateLockFiles(_inputDirectory);

            var fileInfoList = _inputDirectory.EnumerateFiles("*.*", opt).Where(fileInfo =>
                                    _search_pattern.Contains(fileInfo.Extension.ToLower())
                                    && (lastAccessTimeInSeconds <= 0 || fileInfo.LastAccessTime.AddSeconds(lastAccessTimeInSeconds) < DateTime.Now)
                                    && (lastAccessTimeInSeconds <= 0 || fileInfo.LastWriteTime.AddSeconds(lastAccessTimeInSeconds) < DateTime.Now)
                                    && (minFileSizeToImportInBytes <= 0 || (fileInfo.Length > minFileSizeToImportInBytes))
                                    && !IgnoreFolder(fileInfo)
                                    && !FileNameIsOnErrorList(fileInfo.Name)
                                ).OrderBy(fileInfo => fileInfo.LastAccessTime)
                                .ToList();

            // The free-space check on the backup location runs on every scan, even when no file is
            // waiting, before a file is chosen.
            var minSpaceReqOnDrive = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.MIN_SPACE_REQ_ON_DRIVE, 100);
            DiskTools.StopIfLessThanMinimalSpace(minSpaceReqOnDrive, _backup_location, true);
                                
            FileInfo fi = null;
            if (searchSubDirectoriesOnly)
            {
                List<FileInfo> tmpFileInfoList = new List<FileInfo>();
                int totalCount = fileInfoList.Count;
                for (int i = 0; i < totalCount; i++)
                {
                    FileInfo fileInfo = fileInfoList[i];
                    // String comparison with the input folder's full name, ignoring trailing
                    // separators. Root files are left where they are and logged on every scan.
                    bool isInRoot = fileInfo.DirectoryName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).Equals(_inputDirectory.FullName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
                    // Compares the file's folder with the input folder after trimming trailing
                    // separators on both, so "C:\In\" and "C:\In" match. Root files stay in place
                    // and produce a warning on each scan.
                    if (isInRoot)
                    {
                        _log.Warn(string.Format("{0} is in root Directory! (Profile:{1}={2})", fileInfo.FullName, nameof(ProfileCustomSettingConstants.IMPORT_SEARCH_SUBDIRECTORIES_ONLY), searchSubDirectoriesOnly));
                        continue;
                    }
                    tmpFileInfoList.Add(fileInfoList[i]);
                }
                fileInfoList = tmpFileInfoList;
            }

            // The list is ordered by last access time, so the file touched longest ago is imported
            // first.
            fi = fileInfoList.FirstOrDefault();

            if (_log.IsInfoEnabled)
            {
                string statustext = $"{fileInfoList.Count} Files for import waiting!";
                // The log gets the count only when files are waiting. Interactive sessions print
                // it to the console every time.
                if (fileInfoList.Any())
                {
                    _log.InfoFormat(statustext);
                }
                if (Environment.UserInteractive)
                {
                    Console.WriteLine(statustext);
                }
            }

            if (fi == null)
            {
                // An empty scan gives failed files another chance by clearing the problematic
                // list, and triggers the daily RestoreErrorFiles. The cleanup of old WELVORIO
                // files runs only on empty scans where the list was already empty.
                if (_problematicFiles.Any())
                {
                    _problematicFiles.Clear();
                    this.RestoreErrorFiles();
                }
                else
                {
                    CleanupPath(_inputDirectory, opt);
                }
            }

            if (fi != null)
            {
                try
                {
                    // alle Zeichen ersetzen, die es im Dateisystem nicht geben darf
                    var maxFileNameLength = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.MaxFileNameLength, 50);
                    var denyOnFileNameLengthMismatch = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.DenyOnFileNameLengthMismatch, false);

                    var useJalretorFallBack = _profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.CAN_USE_JALRETOR, false);

                    if (useJalretorFallBack)
                    {
                        maxFileNameLength = 30;
                        denyOnFileNameLengthMismatch = true; // because this indecator is important to use the fallback logic of operation
                    }

                    // Both helpers take fi by reference and may replace it. After these calls fi
                    // can point to a renamed file, and the caller reads that path.
                    FileNameTools.ReplaceIllegalChars(ref fi);

                    FileNameLengthCheck fileNameLengthCheck = new FileNameLengthCheck();
                    fileNameLengthCheck.CheckForFileNameLength(ref fi, maxFileNameLength, denyOnFileNameLengthMismatch);

                    // check for duplicate files
                    if (_profile.GetCustomSettingValue(ProfileCustomSettingConstants.IMPORT_ENABLE_DUPLICATE_DETECTION, DebugTools.IsDeveloperPC()))
                    {
                        if (_duplicateFileDetector == null) _duplicateFileDetector = new DuplicateFileDetector();
                        bool hasDuplicate = _duplicateFileDetector.HasDuplicate(fi);
                        if (hasDuplicate)
                        {
                            string msg = $"Duplicate detected! {fi.FullName}";
                            _log.ErrorFormat(msg);
                            Thread.Sleep(TimeSpan.FromSeconds(15));
                            throw new OperationCanceledException(msg);
                        }
                    }

                }
                catch (Exception e)
                {
                    if (fi != null)
                    {
                        _problematicFiles.Add(fi.Name);
                        ErrorFileHelper.CreateDetailErrorFile(e, fi);
                    }
                    throw;
                }
            }
            return fi;
        }

        /// <summary>
        /// Runs the restore helper over the input folder, honouring the subfolder setting, at most
        /// once per 24 hours. The stamp is set before the call, so a failing run also waits a full
        /// day. Errors are only logged.
        /// </summary>
        private void RestoreErrorFiles()
        {
            try
            {
                if (_lastErrorFileRestore < DateTime.Now.AddHours(-24))
                {
                    _lastErrorFileRestore = DateTime.Now;
                    var errorFileHelper = new valreza.CaptureThis.Common.Tools.RestoreErrorFileExtension();
                    errorFileHelper.CheckFiles(_inputDirectory.FullName, _with_subdir);
                }
            } catch(Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Deletes only files with an extension ending in WELVORIO that have lain untouched for 14
        /// days and have no sibling with the same base name. The pattern list must include that
        /// extension for them to be found.
        /// </summary>
        private void CleanupPath(DirectoryInfo inputDirectory, SearchOption opt)
        {
            try {
                // Example: with 14 days, a file last accessed and written 15 days ago passes the
                // age filter, and one touched 13 days ago does not. Errors anywhere in the sweep
                // are logged and end it.
                int lastAccessTimeInDays = 14;
                var filesOld = inputDirectory.EnumerateFiles("*.*", opt).Where(fileInfo =>
                                        _search_pattern.Contains(fileInfo.Extension.ToLower())
                                        && (lastAccessTimeInDays <= 0 || fileInfo.LastAccessTime.AddDays(lastAccessTimeInDays) < DateTime.Now)
                                        && (lastAccessTimeInDays <= 0 || fileInfo.LastWriteTime.AddDays(lastAccessTimeInDays) < DateTime.Now)
                                        && !IgnoreFolder(fileInfo)
                                        && !FileNameIsOnErrorList(fileInfo.Name)
                                    ).OrderBy(fileInfo => fileInfo.LastAccessTime).ToList();

                if (filesOld.Any())
                {
                    foreach (var file in filesOld)
                    {
                        // Only delete *.WELVORIO files
                        if (file.Extension.ToUpper().EndsWith("WELVORIO"))
                        {
                            string[] siblings = FileNameTools.GetSiblingsWithSameFileName(file.FullName, false);

                            if (siblings.Length == 0)
                            {
                                file.Delete();
                            }
                        }
                    }
                }

            } catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Checks the whole directory path of the file, including the input folder's own path,
        /// against the substrings FEHLER, ERROR and IGNORE, ignoring case. For example
        /// "D:\Scan\Errors\a.pdf" and "D:\Scan\IgnoreMe\b.pdf" are both skipped.
        /// </summary>
        private static bool IgnoreFolder(FileInfo fileInfo)
        {
            string upperDir = (fileInfo.DirectoryName ?? "").ToUpper();
            var isErrorFolder = (upperDir.Contains("FEHLER") || upperDir.Contains("ERROR"));
            return isErrorFolder || upperDir.Contains("IGNORE");
        }

        /// <summary>
        /// Throws FileNotFoundException with the path as the file name, so the caller's catch can
        /// treat a vanished file like any other read failure.
        /// </summary>
        private static void CheckForExistanceOfFile(string originHint)
        {
            if (!File.Exists(originHint))
            {
                throw new FileNotFoundException("Zu importierende Datei existiert nicht 'mehr'", originHint);
            }
        }

        /// <summary>
        /// States other than Ok pass through unchanged. A missing document or an empty document id
        /// becomes DocumentProcessError. An empty origin path on the first document file becomes
        /// FieldMissing, because ActionPutDoc needs that path to handle the source file.
        /// </summary>
        protected override DocumentProcesingState ActionValidateDocAfterGet(DocumentProcesingState state)
        {
            if (state.CurrentProcessingState != CommandOrActionResult.Ok)
                return state; // we handle to the Get only process

            if (state.CurrentDocument == null || state.CurrentDocument.Header.DocumentIdIsEmpty)
            {
                if (_log.IsWarnEnabled) _log.Warn("Fehler beim Input: Dokument ist nicht erstellt.");
                state.CurrentProcessingState = CommandOrActionResult.DocumentProcessError;
                return state;
            }

            if (String.IsNullOrEmpty(state.CurrentDocument.GetFirstDocumentFile().OriginHint))
            {
                if (_log.IsWarnEnabled) _log.Warn("Fehler beim Input: Originalpfad zu der Imagedatei ist leer.");
                state.CurrentProcessingState = CommandOrActionResult.FieldMissing;
                return state;
            }

            return state;
        }

        /// <summary>
        /// States other than Ok pass through unchanged. Any document file without content becomes
        /// FieldMissing. When OCR import is on, the first file must carry at least one OCR entry.
        /// ImportOcrFiles sets an empty dictionary when no OCR file is found, so that case also
        /// becomes FieldMissing.
        /// </summary>
        protected override DocumentProcesingState ActionValidateDocBeforPut(DocumentProcesingState state)
        {
            if (state.CurrentProcessingState != CommandOrActionResult.Ok)
                return state; // we handle to the ValidateDocAfterGet only process

            if (state.CurrentDocument != null && !state.CurrentDocument.Header.DocumentIdIsEmpty && state.CurrentDocument.DocumentFiles.Any(documentFile => documentFile.FileContent == null))
            {
                if (_log.IsWarnEnabled) _log.Warn("Fehler beim Input: Dokument ist nicht erstellt oder Imagedatei ist nicht geladen.");
                state.CurrentProcessingState = CommandOrActionResult.FieldMissing;
                return state;
            }

            Dictionary<OcrType, byte[]> ocrData = state.CurrentDocument?.GetFirstDocumentFile()?.OcrXmlFiles;
            if (_import_with_ocr_data && state.CurrentDocument != null && (ocrData == null || ocrData.Count == 0))
            {
                if (_log.IsWarnEnabled) _log.Warn("Fehler beim Input: OCR Daten müssen mitimportiert werden, die sind aber nicht im Dokument vorhanden.");
                state.CurrentProcessingState = CommandOrActionResult.FieldMissing;
                return state;
            }

            return state;
        }

        /// <summary>
        /// States other than Ok pass through unchanged, and a missing profile becomes
        /// ProcessingError. The sidecar files are read once. Each file with an origin path then
        /// gets OCR data, a log revision, the per-file hooks, a client fallback and the folder
        /// supplier field. A failing file sets ProcessingError, and the remaining files are still
        /// processed.
        /// </summary>
        protected override DocumentProcesingState ActionProcessDoc(DocumentProcesingState state)
        {
            if (state.CurrentProcessingState != CommandOrActionResult.Ok)
                return state; // we handle to the ValidateDocAfterGet only process

            if (_profile == null)
            {
                _log.Error("Profile not set!");
                state.CurrentProcessingState = CommandOrActionResult.ProcessingError;
                return state;
            }
            
            // The first file with an origin is the base name for the WELVORIO and EML sidecar files.
            string firstDocumentFileOriginHint = null;
            foreach (DocumentContainerFile documentFile in state.CurrentDocument.DocumentFiles)
            {
                if (!string.IsNullOrWhiteSpace(documentFile.OriginHint))
                {
                    firstDocumentFileOriginHint = documentFile.OriginHint;
                    break;
                }
            }

            // Both sidecars are read once per document, before the loop over files. A required but
            // missing WELVORIO throws here, outside the catch below.
            ImportWelvorioFiles(state.CurrentDocument, firstDocumentFileOriginHint);
            ImportEmlFile(state.CurrentDocument, firstDocumentFileOriginHint);

            foreach (var documentFile in state.CurrentDocument.DocumentFiles)
            {
                string fileName = documentFile.OriginHint;
                if (string.IsNullOrEmpty(fileName))
                    continue;

                try
                {
                    _log.Info("ActionProcessDoc: " + fileName);
                    EmailProperties.ProfileName = _profile.DisplayName ?? _profile.Name;
                    // OcrXmlFiles einlesen
                    ImportOcrFiles(documentFile, fileName);

                    IoC_Kernel.Kernel.Instance.Get<ILogService>().SetNextRevision((state.CurrentDocument.Header.DocumentId.ToString() ?? ""), "Import");

                    PreInputFileProcessing(fileName, _profile, state.CurrentDocument, documentFile.IsAttachment);


                    // Without client recognition, a document that has no client yet gets the only
                    // client when exactly one exists. With several clients or none, an error is
                    // logged and processing continues without a client.
                    if (!_profile.GetCustomSettingValue(ProfileCustomSettingConstants.EnableClientRecognition, false) && state.CurrentDocument.Header.ClientId < 1)
                    {
                        // für mehrdeutige Client-Installationen z.B. mehrere Lieferantennummerkreise
                        var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                        var clients = clientService.GetClients();
                        if (clients.Count == 1)
                        {
                            Client client = clients.FirstOrDefault();
                            if (client != null) state.CurrentDocument.Header.ClientId = client.Id;
                        }
                        else
                        {
                            string msg = "Client Recognition is not enabled! Provide a client on Import!";
                            _log.Error(msg);
                        }
                    }

                    // Example: input "C:\In" and file "C:\In\4711\a.pdf" give SupplierRefId
                    // "4711", marked as taken from the folder. A file in the root gets an empty
                    // text, because Get1StSubDir returns "".
                    if (_with_subdir && _customerSupplierNoInFolder)
                    {
                        var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                        DocumentField supplierNoField;
                        if (_profile != null)
                        {
                            var supplierFieldFromClient = clientService.GetSupplierNumberField(_profile.Id);
                        }

                        supplierNoField = new DocumentField
                        {
                            FieldName = "SupplierRefId",
                            FieldId = -1,
                            InternalFieldName = "SupplierRefId",
                            Page = 1,
                            Dark = false,
                            RecognitionSource = RecognitionSource.Folder,
                            Text = Get1StSubDir(fileName)
                        };

                        // Copies the folder name as the internal value, so the value matches the
                        // displayed text.
                        supplierNoField.InternalValue = supplierNoField.Text;

                        state.CurrentDocument.AddResult(supplierNoField.FieldName, supplierNoField);
                    }
                }
                catch (OperationCanceledException oce)
                {
                    // Both catches record the document file's name, not its path, so the next
                    // scans skip every file with that name. An OperationCanceledException logs
                    // only its message. Any other exception is logged in full.
                    _problematicFiles.Add(documentFile.FileName);
                    if (_log.IsErrorEnabled) _log.ErrorFormat("Fehler beim Auslesen der Inputdateien: {0}", oce.Message);
                    state.CurrentProcessingState = CommandOrActionResult.ProcessingError;
                    state.LastError = oce;
                }
                catch (Exception e)
                {
                    _problematicFiles.Add(documentFile.FileName);
                    if (_log.IsErrorEnabled) _log.ErrorFormat("Fehler beim Auslesen der Inputdateien: {0}", e);
                    state.CurrentProcessingState = CommandOrActionResult.ProcessingError;
                    state.LastError = e;
                }
            }
            return state;
        }

        /// <summary>
        /// Works only when IMPORT_EML_FILE is on. "a.pdf" looks for "a.eml" next to it. An empty
        /// EML file is logged and not attached. If no file has an origin path,
        /// Path.ChangeExtension(null) returns null, File.Exists(null) is false, and nothing
        /// happens.
        /// </summary>
        private void ImportEmlFile(DocumentContainer documentContainer, string documentFileName)
        {
            bool importOtherFormats = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.IMPORT_EML_FILE, false);
            if (!importOtherFormats)
            {
                return;
            }

            string file = Path.ChangeExtension(documentFileName, "eml");
            if (File.Exists(file))
            {
                byte[] fileContent = File.ReadAllBytes(file);
                if (fileContent.Length == 0)
                {
                    _log.ErrorFormatOrConsole("EML-File: " + @file + " is empty");
                    return;
                }

                DocumentContainerFile fileContainer = documentContainer.GetOrCreateDocumentFile(Path.GetFileName(file), fileContent);
                fileContainer.WriteFileType(FileType.FileOther);
            }
        }

        private void ImportWelvorioFiles(DocumentContainer documentContainer, string documentFileName)
        {
            // Example: "a.pdf" looks for "a.welvorio". The importer reads it into the document before
            // its bytes are attached.
            string file = Path.ChangeExtension(documentFileName, "welvorio");
            if (File.Exists(file))
            {
                var importer = IoC_Kernel.Kernel.Instance.Get<ICaptureThisStandardFileImporter>();
                // The importer reads the WELVORIO contents into the container. WriteAnalyseData
                // then takes its snapshot of the document as it stands after that import.
                importer.Import(documentContainer, file);

                WriteAnalyseData(documentContainer);
                
                byte[] fileContent = File.ReadAllBytes(file);
                // An empty sidecar is only logged, and the importer has already run on it. A
                // non-empty one is attached to the container as a WELVORIO file.
                if (fileContent.Length == 0)
                {
                    _log.ErrorFormatOrConsole("WELVORIO-File: " + @file + " is empty");
                    return;
                }

                DocumentContainerFile fileContainer = documentContainer.GetOrCreateDocumentFile(Path.GetFileName(file), fileContent);
                fileContainer.WriteFileType(FileType.WELVORIOFile);
            }
            else if (_profile.GetCustomSettingValue(ProfileCustomSettingConstants.IMPORT_WELVORIO_IS_REQUIRED, false))
            {
                // A required but missing sidecar cancels processing. The exception leaves
                // ActionProcessDoc, because this call sits outside its per-file catch.
                throw new OperationCanceledException("Keine WELVORIO-Datei mit Endung 'welvorio' gefunden! Eine WELVORIO-Datei muss vorhanden sein!");
            }
        }

        /// <summary>
        /// Writes field-value time series data under the tag "Import" only when WRITEANALYSEDATA is
        /// on. A second profile setting decides whether a session context is used. Only a found
        /// WELVORIO file leads here.
        /// </summary>
        private void WriteAnalyseData(DocumentContainer documentContainer)
        {
            bool writeAnalyseData = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.WRITEANALYSEDATA, false);
            if (!writeAnalyseData)
            {
                return;
            }
            IFieldValueTimeSeriesDataService service = IoC_Kernel.Kernel.Instance.Get<IFieldValueTimeSeriesDataService>();

            bool hasSessionContext = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.WRITEFIELDVALUETIMESERIESDATASESSION, false);
            service.WriteFieldValueTimeSeriesData(documentContainer, "Import", hasSessionContext, "", true);
        }

        /// <summary>
        /// When OCR import is on, the file's OCR dictionary is always replaced by a new, empty one,
        /// even if no extension is configured. Example: "*.ocrXml;hocr" becomes ".ocrXml" and
        /// ".hocr", so "a.pdf" is checked for "a.ocrXml" and "a.hocr". A missing file is skipped. A
        /// file whose OCR type is unknown cancels processing.
        /// </summary>
        private void ImportOcrFiles(DocumentContainerFile documentFile, string documentFileName)
        {
            if (!_import_with_ocr_data)
            {
                return;
            }

            documentFile.OcrXmlFiles = new Dictionary<OcrType, byte[]>();

            string ext = _ocrdata_ext;

            if (string.IsNullOrWhiteSpace(ext))
            {
                return;
            }

            ext = ext.Replace("*", "");

            var exts = ext.Split(';');
            foreach (var singleExt in exts)
            {
                var file = Path.ChangeExtension(documentFileName, !singleExt.StartsWith(".") ? "." + singleExt : singleExt);
                if (!File.Exists(file))
                {
                    _log.Info("Keine OCR Datei '" + documentFileName + "." + ext + "' für den Import zu gefunden");
                    continue;
                }

                var ocrType = file.GetOcrType();
                if (ocrType == OcrType.Unknown)
                {
                    throw new OperationCanceledException("Fehler unbekannte OCR Datei im Input Ordner " + file);
                }

                var fileContent = File.ReadAllBytes(file);

                // Dictionary.Add throws if two extensions map to the same OCR type.
                documentFile.OcrXmlFiles.Add(ocrType, fileContent);
            }
        }

        /// <summary>
        /// On Ok, creates the document through cmdDocCreate and, if the state is still Ok, applies
        /// the configured after-input action to the source file and its related files.
        /// ProcessingError and FieldMissing rename the source to an error file, and CriticalError
        /// pauses 15 seconds. Earlier failures that are not QueueEmpty also rename the source when
        /// a document with an id exists. The returned state keeps the final result.
        /// </summary>
        protected override DocumentProcesingState ActionPutDoc(DocumentProcesingState state)
        {
            // The first document file's origin path identifies the source file. It is null when no
            // document was created.
            var fileName = state.CurrentDocument?.GetFirstDocumentFile()?.OriginHint;

            #region Put Doc

            if (state.CurrentProcessingState == CommandOrActionResult.Ok)
            {
                _log.InfoFormat("ActionPutDoc {0}", fileName);
                try
                {
                    // Starts from the same data as the standard create command and adds OCR
                    // results, field values, line item values and the original file only when this
                    // document has them.
                    RelevantDocumentData docData = RelevantDocumentData.Document_Header | RelevantDocumentData.ImageContainer_StructureSnapshot | RelevantDocumentData.Field_DataStructure | RelevantDocumentData.LineItem_DataStructure;

                    if (_import_with_ocr_data)
                    {
                        docData |= RelevantDocumentData.OCR_Result;
                    }

                    if (state.CurrentDocument.FieldCollection.Count > 0)
                    {
                        docData |= RelevantDocumentData.Field_ValueData;
                    }

                    if (state.CurrentDocument.LineItemData.Count > 0)
                    {
                        docData |= RelevantDocumentData.LineItem_ValueData;
                    }

                    if (state.CurrentDocument.OriginalInputFile != null)
                    {
                        docData |= RelevantDocumentData.ImageContainer_OriginalFileData;
                    }

                    this.cmdDocCreate.Prepare(state.CurrentDocument, docData, true);
                    var rcr = this.cmdDocCreate.Execute(state.CurrentDocument);
                    // The command result is copied into the state. It can change the state away
                    // from Ok, which decides which branch below handles the source file.
                    state.ReadExternalCommandResult(rcr);

                    string message = $"Imported File {state.CurrentDocument.Barcode}";
                    WriteLog(message, state.CurrentDocument);
                }
                catch (Exception e) {
                    if (_log.IsErrorEnabled) _log.Error("Fehler beim Erzeugen eines neuen Dokumentes (" + state.CurrentDocument.Header.DocumentId.ToString() + ")", e);
                    // An earlier failure state from the command result is kept, and only an Ok
                    // state is replaced by ProcessingError.
                    if (state.CurrentProcessingState == CommandOrActionResult.Ok)
                    {
                        state.CurrentProcessingState = CommandOrActionResult.ProcessingError;
                        state.LastError = e;
                    }
                }

                FileInfo fi = new FileInfo(fileName);
                
                try
                {
                    // Related files are collected before the action, so that backup and delete
                    // handle them together with the source file.
                    IEnumerable<string> relatedFiles = fi.GetRelatedFiles();

                    if (state.CurrentProcessingState == CommandOrActionResult.Ok)
                    {

                        ILogService logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
                        logService.WriteLog(state.CurrentDocument, $"Execute {_afterInputAction} for {fi.FullName}");

                        _log.InfoFormat("Create Backup for {0} by Action:{1} Parameters: Path={2}\\ Suffix={3}", fi.FullName, _afterInputAction, _backup_location, _rename_suffix);

                        // Each enum value maps to one helper call. Any value not listed falls back
                        // to SetToImportedExtension.
                        BackupHelper backupHelper = new BackupHelper(_backup_location, _rename_suffix, _inputDirectory);

                        if (AfterInputAction.RenameFile == _afterInputAction)
                        {
                            backupHelper.Rename(fi);
                        }
                        else if (AfterInputAction.BackupAndDeleteFile == _afterInputAction)
                        {
                            backupHelper.BackupAndDelete(fi, relatedFiles);
                        }
                        else if (AfterInputAction.BackupAndLeaveFile == _afterInputAction)
                        {
                            backupHelper.Backup(fi, relatedFiles);
                        }
                        else if (AfterInputAction.DeleteFile == _afterInputAction)
                        {
                            backupHelper.Delete(fi, relatedFiles);
                        }
                        else if (AfterInputAction.BackupAndRenameSuffix == _afterInputAction)
                        {
                            backupHelper.BackupAndRename(fi, relatedFiles);
                        }
                        else if (AfterInputAction.BackupAndRenameSuffixAndDelete == _afterInputAction)
                        {
                            backupHelper.BackupRenameAndDelete(fi, relatedFiles);
                        } else
                        {
                            backupHelper.SetToImportedExtension(fi, relatedFiles);
                        }

                        // "Created Backup" is logged only when a backup location is set and the
                        // action is one of the four backup actions. Otherwise the log says that no
                        // backup was made.
                        if (!string.IsNullOrWhiteSpace(_backup_location) && IsBackup(_afterInputAction)) {
                            logService.WriteLog(state.CurrentDocument, "Created Backup to " + _backup_location);
                            if (DebugTools.IsDeveloperPC() && Environment.UserInteractive)
                            {
                                ExplorerController.OpenAndRememberExplorer(_backup_location);
                            }
                        } else
                        {
                            logService.WriteLog(state.CurrentDocument, "No Backup created");
                        }

                        // The purge of old backups runs only after a successful after-input
                        // action. Its own 12-hour stamp limits how often it actually deletes.
                        DeleteToOldBackups();
                    }
                    else if (state.CurrentProcessingState == CommandOrActionResult.ProcessingError || state.CurrentProcessingState == CommandOrActionResult.FieldMissing)
                    {
                        try
                        {
                            // A failure while renaming to an error file is only logged. The
                            // document state is not changed.
                            CreateErrorFiles(state, fi);
                        }
                        catch (Exception e)
                        {
                            if (_log.IsErrorEnabled) _log.Error("Fehler beim Umbenennen der Ursprungsdatei (" + fi.FullName + ") falls diese nicht importiert werden kann", e);
                        }
                    }
                    else if (state.CurrentProcessingState == CommandOrActionResult.CriticalError)
                    {
                        if (_log.IsErrorEnabled) _log.Error("Lizenzfehler");
                        Thread.Sleep(TimeSpan.FromSeconds(15));
                    }

                    if (state.CurrentDocument != null)
                    {
                        _log.Info( string.Format("ActionOutDoc: {0} {1}", state.CurrentDocument.ArchiveId, state.CurrentProcessingState) );
                    }
                }
                catch (Exception e)
                {
                    // If the after-input action itself fails, the document is marked
                    // ProcessingError and the source is renamed to an error file. The 15-second
                    // pause slows down repeated failures.
                    if (_log.IsErrorEnabled) _log.Error("Fehler beim Nach-dem-Input Aktion / Backup", e);
                    state.CurrentProcessingState = CommandOrActionResult.ProcessingError;
                    state.LastError = e;

                    CreateErrorFiles(state, fi);
                    Thread.Sleep(TimeSpan.FromSeconds(15));
                }
            }

            #endregion

            #region Create ErrorFiles after Duplicate 
            else
            {
                // QueueEmpty means there was no file, so nothing is renamed. Other failures rename
                // the source only when a document with an id was created.
                if (state.CurrentProcessingState != CommandOrActionResult.QueueEmpty)
                {
                    try
                    {
                        if (state.CurrentDocument != null && !state.CurrentDocument.Header.DocumentIdIsEmpty && fileName.Length > 0)
                        {
                            FileInfo fi = new FileInfo(fileName);
                            CreateErrorFiles(state, fi);
                        }
                    }
                    catch (Exception e)
                    {
                        if (_log.IsErrorEnabled) _log.Error("Fehler beim Umbenennen der Ursprungsdatei (" + fileName + ")", e);
                    }
                }
            }
            #endregion

            return state;
        }

        // own write function for specializability
        private static void WriteLog(string message, DocumentContainer documentContainer)
        {
            ILogService logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
            // Schreibe Log in die Datenbank
            logService.Insert(documentContainer.ArchiveId, message, documentContainer.Barcode, "Debug", EnvironmentTools.UserName, "Import");
        }

        /// <summary>
        /// True for exactly the four actions that copy the file to the backup location. Rename,
        /// delete and the default action are not counted.
        /// </summary>
        private bool IsBackup(AfterInputAction afterInputAction)
        {
            return afterInputAction == AfterInputAction.BackupAndLeaveFile
                || afterInputAction == AfterInputAction.BackupAndRenameSuffix
                || afterInputAction == AfterInputAction.BackupAndDeleteFile
                || afterInputAction == AfterInputAction.BackupAndRenameSuffixAndDelete;
        }

        /// <summary>
        /// At most once per 12 hours per process, deletes files older than the profile's maximum
        /// age (default 28 days) from every folder under the backup location. The stamp is set
        /// before the deletion, so a failure also waits 12 hours. Errors are only logged.
        /// </summary>
        private void DeleteToOldBackups()
        {
            try
            {
                if (_lastCleanup < DateTime.Now.AddHours(-12))
                {
                    _lastCleanup = DateTime.Now;
                    int tmpMaxAgeInDays = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.IMPORT_BACKUP_MAXAGE_IN_DAYS, 28);
                    var deleteFile = new DeleteFileByDateHelper();
                    deleteFile.DeleteFilesByDate(_backup_location,  tmpMaxAgeInDays, "*", SearchOption.AllDirectories);
                }
            } catch(Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Example: "C:\In\a.pdf" is moved to "C:\In\a.pdf.err", replacing an older error file with
        /// that name. MoveTo updates fi to the new path, so the detail file becomes
        /// "C:\In\a.pdf.detailErr". Any failure is logged and not rethrown.
        /// </summary>
        private static void CreateErrorFiles(DocumentProcesingState state, FileInfo fi)
        {
            try
            {
                _log.Info("Create ErrorFiles for " + fi.FullName);
                string tmpFile = fi.FullName + _ExtensionForErrorFiles;
                if (File.Exists(tmpFile))
                {
                    File.Delete(tmpFile);
                }
                if (!File.Exists(tmpFile))
                {
                    fi.MoveTo(tmpFile);
                }
                CreateDetailErrorFile(state, fi);
            } catch(Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Writes or overwrites the detail error file. It records the time, document id and client
        /// id when a document exists, then the top and inner exception messages, or "Unknown
        /// Error!" when the state has no error. An exception while writing adds a "FATAL" line to
        /// the same file.
        /// </summary>
        private static void CreateDetailErrorFile(DocumentProcesingState state, FileInfo fi)
        {
            string detailErrorFileName = Path.ChangeExtension(fi.FullName, ".detailErr");
            if (File.Exists(detailErrorFileName)) { File.Delete(detailErrorFileName); }
            using (StreamWriter sw = new StreamWriter(detailErrorFileName))
            {
                try
                {
                    if (state.CurrentDocument != null)
                    {
                        sw.WriteLine("DateTime: " + DateTime.Now.ToString());
                        sw.WriteLine("DocumentId: " + state.CurrentDocument.Header.DocumentId.ToString());
                        sw.WriteLine("ClientId:   " + state.CurrentDocument.Header.ClientId.ToString());
                    }

                    if (state.LastError != null)
                    {
                        sw.WriteLine("TOP   EX: " + state.LastError.Message);
                        if (state.LastError.InnerException != null) sw.WriteLine("INNER EX:" + state.LastError.InnerException.Message);
                    }
                    else
                    {
                        sw.WriteLine("Unknown Error!");
                    }
                }
                catch (Exception ex)
                {
                    sw.WriteLine("FATAL: " + ex.Message);
                }
            }
        }
    }
}
