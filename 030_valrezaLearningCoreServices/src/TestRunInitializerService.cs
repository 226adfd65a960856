/*
 * Prepares a test run's database profile and local folder tree from command-line arguments. Run
 * chains four steps: argument check, folder creation, database connection setup and profile
 * preparation. Each step runs only if the one before it succeeded. Run ends with a short console
 * countdown on success or a longer one on failure. CheckArgumentSuccess must run first because it
 * fills _instancePath, and every later folder and profile path is built from that field.
 * GetDatabaseAccess configures the connection factory from the IoC kernel before
 * PrepareAndUpdateProfile rewrites, saves and adjusts data through services resolved from the same
 * kernel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.HealthMonitor;
using valreza.Learning.Core.Services.CaptureIntelligence;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;

using Ninject;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// Holds one piece of state, _instancePath, which is filled in stages by Run's steps, so the
    /// private helpers are only meaningful after CheckArgumentSuccess and CheckDirectoriesSuccess
    /// have run.
    /// </summary>
    public class TestRunInitializerService : ITestRunInitializerService
    {
        private static readonly valreza.AF.Common.Logging.ILog _log = valreza.AF.Common.Logging.LogManager.GetLogger(typeof(TestRunInitializerService));

        /// <summary>
        /// Set from the InstancePath argument, then stripped of quotes and turned into a full path
        /// by CheckDirectoriesSuccess. It stays null until CheckArgumentSuccess runs.
        /// </summary>
        private string _instancePath;
        /// <summary>
        /// These four folder names are combined with _instancePath in two places:
        /// CheckDirectoriesSuccess creates the folders, and SetPaths and SetExportSettings write
        /// them into the profile. Changing a name moves both.
        /// </summary>
        private const string _exportFolderName = "Export";
        private const string _importFolderName = "Import";
        private const string _backupFolderName = "Backup";
        private const string _storageFolderName = "Storage";
        /// <summary>
        /// Written into all three mail receiver settings by SetMailsSettings after every other
        /// Mail_ setting has been blanked.
        /// </summary>
        private const string _mailReceiver = "qs@testrun.example";

        /// <summary>
        /// The nested ifs short-circuit, so a failed step skips all later ones. Any exception from
        /// a step is logged here and counted as failure. That includes the
        /// OperationCanceledException and connection errors that GetConString rethrows.
        /// </summary>
        public void Run(string[] args)
        {
            bool success = false;
            try
            {
                if (CheckArgumentSuccess(args))
                {
                    if (CheckDirectoriesSuccess())
                    {
                        if (GetDatabaseAccess(args))
                        {
                            success = PrepareAndUpdateProfile();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                success = false;
            }

            // The countdown is 5 on success and 15 on failure. The boolean passed along with it
            // reflects the outcome.
            if (success)
            {
                ConsoleTools.Countdown(5, true);
            }
            else
            {
                ConsoleTools.Countdown(15, false);
            }
        }


        private static void PrepareDarkProcessing(Profile profile)
        {
            try
            {
                // Hinterlege eine Custom Settings falls es noch uberhaupt keine Custom Settings in der Datenbank gibt
                ILastChangeOnService lsOnService = IoC_Kernel.Kernel.Instance.Get<ILastChangeOnService>();
                int csCount = lsOnService.GetRowCountOf("CustomSettings");
                if (csCount == 0)
                {
                    ICustomSettingService customSettingService = IoC_Kernel.Kernel.Instance.Get<ICustomSettingService>();
                    List<CustomSettingFormSearchContainer> formSearches = new List<CustomSettingFormSearchContainer>();

                    var cs = customSettingService.Create(profile.Id, formSearches);

                    cs.Prio = 1;

                    List<ICustomSettingCondition> conditions = CiTypeManager.GetCustomSettingConditions();
                    CustomSettingsConditionMapper csAcm = new CustomSettingsConditionMapper();
                    csAcm.Condition = conditions.FirstOrDefault(c => c.IsRelevantType(typeof(valreza.CaptureIntelligence.Services.CustomSettings.Conditions.AlwaysSuccesfulCheck)));
                    CustomSettingCondition csc = new CustomSettingCondition();
                    csAcm.Condition?.WriteConditionToSetting(cs, "", "", "", csc);
                    csAcm.Settings = csc.Settings;

                    cs.Conditions.Clear();
                    cs.Conditions.Add(csc);

                    ICIService ciService = IoC_Kernel.Kernel.Instance.Get<ICIService>();
                    if (cs.Id > 0)
                    {
                        ciService.UpdateCustomSetting(cs);
                    }
                    else
                    {
                        ciService.InsertCustomSetting(cs);
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        /// <summary>
        /// PrepareProfile changes the profile only in memory, and the Update call right after it
        /// persists those changes, so these two must stay in this order. Exceptions from loading,
        /// preparing or saving are not caught here and reach Run's catch. UpdateFieldsForTest
        /// catches its own errors. The method returns true whenever it completes.
        /// </summary>
        public bool PrepareAndUpdateProfile()
        {
            IProfileService profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();

            Profile profile = profileService.GetDefaultProfile();
            PrepareProfile(profile);
            profileService.Update(profile);
            UpdateFieldsForTest();
            DeaktivateMaintenaceMode();

            return true;
        }
        
        /// <summary>
        /// Only the entry returned by GetCurrentMaintenanceIfAny is switched off and saved. When
        /// there is none, nothing is written.
        /// </summary>
        private static void DeaktivateMaintenaceMode()
        {
            var maintenanceService = IoC_Kernel.Kernel.Instance.Get<IMaintenanceService>();
            var currentEntry = maintenanceService.GetCurrentMaintenanceIfAny();
            if (currentEntry != null)
            {
                currentEntry.Active = false;
                maintenanceService.InsertOrUpdate(currentEntry);
            }
        }

        /// <summary>
        /// The profile is edited in place, and saving it is left to PrepareAndUpdateProfile. If
        /// _instancePath sits only one level below a drive root, Parent.Parent is null and the
        /// FullName access throws, which Run records as failure.
        /// </summary>
        private void PrepareProfile(Profile profile)
        {
            DirectoryInfo instanceDir = new DirectoryInfo(_instancePath);
            DirectoryInfo learningDir = instanceDir.Parent.Parent;
            string clientExe = Path.Combine(learningDir.FullName, @"Versions\Current\Client\LearningTool.exe");
            string version = "";
            // The profile comment records the running assembly's file version with a "V:" prefix,
            // so the database shows which build prepared it.
            version = "V:" + VersionHelper.GetAssemblyFileVersion();
            profile.Comment = "Prepared for Test by 'TestRunInitializerService': " + version;

            // The suffix is added only when the upper-cased name does not already end in TEST, so
            // repeated runs do not stack suffixes. The Replace collapses a doubled dash: "Acme-"
            // becomes "Acme--TEST" and then "Acme-TEST". It also collapses any other "--" in the
            // name.
            if (!profile.DisplayName.ToUpper().EndsWith("TEST"))
            {
                profile.DisplayName = profile.DisplayName + "-TEST";
                profile.DisplayName = profile.DisplayName.Replace("--", "-");
            }
            SetPaths(profile);
            SetCustomSettings(profile);
        }



        /// <summary>
        /// The bare braces are not conditions. Export, import and backup paths are always
        /// overwritten with the instance subfolders, and the old value is only logged. The storage
        /// path goes through SetStoragePath, which may substitute an existing location.
        /// </summary>
        private void SetPaths(Profile profile)
        {
            string exPath = profile.GetExportPath();
            string exFolder = Path.Combine(_instancePath, _exportFolderName);
            {
                _log.InfoFormat("Changing Export Path from: " + exPath + " To: " + exFolder);
                profile.SetExportPath(exFolder);
            }

            string inPath = profile.GetInputPath();
            string inFolder = Path.Combine(_instancePath, _importFolderName);
            {
                _log.InfoFormat("Changing Import Path from: " + inPath + " To: " + inFolder);
                profile.SetInputPath(inFolder);
            }

            string backupPath = profile.GetBackupPath();
            string backupFolder = Path.Combine(_instancePath, _backupFolderName);
            {
                _log.InfoFormat("Changing Backup Path from: " + backupPath + " To: " + backupFolder);
                profile.SetBackupPath(backupFolder);
            }


            string storagePath = Path.Combine(_instancePath, _storageFolderName);
            {
                _log.InfoFormat("Changing Storage Path to: " + storagePath);
                SetStoragePath(profile, storagePath);
            }
        }

        /// <summary>
        /// Health monitoring is switched off first. Each of the three setters after it catches its
        /// own exceptions, so a failure in one still lets the others run.
        /// </summary>
        private void SetCustomSettings(Profile profile)
        {
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.HealthMonitor_Disabled, true);

            SetMailsSettings(profile);
            SetExportSettings(profile);
            SetMasterDataSyncSettings(profile);
        }

        /// <summary>
        /// The connection string is kept only if it contains "(local)", compared case-sensitively.
        /// "Server=(local);..." survives, while "Server=remote;..." becomes "". A missing setting
        /// reads as "" through the default and is then written back as "".
        /// </summary>
        private void SetMasterDataSyncSettings(Profile profile)
        {
            try
            {
                string masterDataSync = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.MasterDataSync_ConnectionString, "");
                if (!masterDataSync.Contains("(local)"))
                {
                    masterDataSync = "";
                    profile.SetCustomSettingValue(ProfileCustomSettingConstants.MasterDataSync_ConnectionString, masterDataSync);
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }
        /// <summary>
        /// Export is disabled and a dummy file is requested. Documents go to the same instance
        /// Export folder that SetPaths assigns as the profile's export path.
        /// </summary>
        private void SetExportSettings(Profile profile)
        {
            try
            {
                string exportPath = Path.Combine(_instancePath, _exportFolderName);

                profile.SetCustomSettingValue(ProfileCustomSettingConstants.NORNETIX_XTCON_MANUAL_EXPORT, true);
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.Jalretor_WriteDummyFileForExport, true);
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.Jalretor_DisableExport, true);
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.Jalretor_WriteDocumentToPath, exportPath);
                profile.SetCustomSettingValue("JalretorURLRoot", "http://NULL/produktiv/rechnungswesen/services/");
                profile.SetCustomSettingValue("JalretorLogin", "User=SUP;Password=pass;CompanyId=1");

                profile.SetCustomSettingValue(ProfileCustomSettingConstants.ExportHeaderData, true);
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        /// <summary>
        /// Keys are copied to a list first, so the loop writes into CustomSettings without
        /// enumerating that collection at the same moment.
        /// </summary>
        private void SetMailsSettings(Profile profile)
        {
            try
            {
                List<string> keys = profile.CustomSettings.Keys.ToList();
                foreach (string key in keys)
                {
                    // StartsWith here is case-sensitive, so keys beginning "mail_" keep their
                    // values. The receiver setters below overwrite the blanks for their own keys.
                    if (key.StartsWith("Mail_"))
                    {
                        profile.CustomSettings[key] = "";
                    }
                }
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.Mail_ReceiverEnduser, _mailReceiver);
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.Mail_ReceiverAdmin, _mailReceiver);
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.Mail_ReceiverGobal, _mailReceiver);
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.Mail_UseValreza, true);
                // Disable_Mails is forced to false, so mail stays active and is only redirected to
                // the receiver above.
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.Disable_Mails, false);
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        private string GetCustomerName(Profile profile)
        {
            string name = profile.DisplayName;
            try
            {
                IDBConnectionFactory connectionFactory = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();
                IDBConnection conect = connectionFactory.LastSetupDbConnection;

                string catalog = conect.Catalog.ToUpper().Replace("CAPTURETHIS_", "");
                string[] parts = catalog.Split('_');
                name = parts.First();
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
            return name;
        }

        /// <summary>
        /// Returns true only if the instance folder and all four subfolders exist or could be
        /// created. It stops at the first subfolder that fails, so later ones may then not exist.
        /// </summary>
        private bool CheckDirectoriesSuccess()
        {
            try
            {
                // Quotes are stripped before resolving, so an argument such as "\"C:\\Run 1\""
                // becomes C:\Run 1. GetFullPath then resolves a relative path against the current
                // working directory.
                _instancePath = _instancePath.Replace("\"", "");
                _instancePath = Path.GetFullPath(_instancePath);

                if (Path.IsPathRooted(_instancePath))
                {
                    try
                    {
                        if (!Directory.Exists(_instancePath))
                        {
                            Directory.CreateDirectory(_instancePath);
                        }
                    }
                    catch (Exception e)
                    {
                        _log.Error(_instancePath + " is no valid path");
                        _log.Error(e);
                        return false;
                    }

                    // A second existence check guards the subfolder creation after the creation
                    // attempt above.
                    if (Directory.Exists(_instancePath))
                    {
                        string storagePath = Path.Combine(_instancePath, _storageFolderName);
                        if (!CheckSubPath(storagePath))
                            return false;

                        string exportPath = Path.Combine(_instancePath, _exportFolderName);
                        if (!CheckSubPath(exportPath))
                            return false;

                        string inputPath = Path.Combine(_instancePath, _importFolderName);
                        if (!CheckSubPath(inputPath))
                            return false;

                        string backupPath = Path.Combine(_instancePath, _backupFolderName);
                        if (!CheckSubPath(backupPath))
                            return false;
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                return false;
            }
            _log.Info("Directories successfully set");
            return true;
        }

        /// <summary>
        /// Creating a folder that already exists is skipped. Any creation error is logged and
        /// turned into false rather than thrown.
        /// </summary>
        private bool CheckSubPath(string path)
        {
            try
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The connection string comes from the arguments through GetConString, which validates it
        /// and test-opens it. Its exceptions are not caught here and reach Run. Only a failure in
        /// factory Setup is caught, followed by a 5000 ms pause before returning false.
        /// </summary>
        private bool GetDatabaseAccess(string[] args)
        {
            _log.Info(String.Format("ARGS: {0}", (object)args));
            string connectionString = GetConString(args);
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                connectionString = DataBases.GetConnectionString();
                _log.Warn("Connection string taken from environment");

                if (string.IsNullOrWhiteSpace(connectionString))
                {
                    _log.Error("");
                    return false;
                }
            }

            try
            {
                IDBConnectionFactory connectionFactory = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();
                connectionFactory.Setup(connectionString);
            }
            catch (Exception e)
            {
                _log.Error(e);
                Thread.Sleep(5000);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The parser's LearningDB value is tried first, then a /DB= argument with quotes removed.
        /// If both are blank, an OperationCanceledException stops the run. A null DB value makes
        /// Replace throw instead, which also propagates.
        /// </summary>
        private string GetConString(string[] args)
        {
            LearningArgumentParser lap = new LearningArgumentParser(args);
            string connectionString = lap.LearningDB;
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                _log.Warn("No connection string found via LearningArgumentParser");
                _log.Warn("Using GetValueForArgument Args Extension");

                connectionString = args.GetValueForArgument("DB");
                connectionString = connectionString.Replace("\"", "");
                if (string.IsNullOrWhiteSpace(connectionString))
                {
                    throw new OperationCanceledException("No connection string found via Parameter \"/DB=...\"");
                }
            }
            else
            {
                _log.Info("Using connection string from LearningArgumentParser");
            }

            // User ID and Password must both be present, so a string without explicit credentials
            // is rejected. These OperationCanceledExceptions are caught by the catch below, logged
            // under the "not parseable" message and rethrown with their stack intact.
            try
            {
                // SqlConnectionStringBuilder throws an ArgumentException for malformed strings,
                // for example an unknown keyword. That also lands in the catch below.
                var con = new System.Data.SqlClient.SqlConnectionStringBuilder { ConnectionString = connectionString };
                if (string.IsNullOrWhiteSpace(con.UserID))
                {
                    throw new OperationCanceledException("No username in ConnectionString present");
                }
                if (string.IsNullOrWhiteSpace(con.Password))
                {
                    throw new OperationCanceledException("No Password in ConnectionString present");
                }
                _log.Info("Connection String validate via SqlConnectionStringBuilder");
            }
            catch (Exception e)
            {
                _log.Error("ConnectionString present, but not parseable via SqlConnectionStringBuilder");
                _log.Error(e);
                throw;
            }

            try
            {
                // A real connection is opened and disposed at once, purely as a reachability test.
                // A failure here is logged and rethrown, so Run reports it as failure.
                using (var conObj = new System.Data.SqlClient.SqlConnection(connectionString))
                {
                    conObj.Open();
                }

                _log.Info("Connection test successful");
            }
            catch (Exception e)
            {
                _log.Error("ConnectionString present and parsable but no connection could be established");
                _log.Error(e);
                throw;
            }

            return connectionString;
        }

        /// <summary>
        /// If the instance storage folder is missing, an existing StorageRootLocation is used
        /// instead. The setting is written whenever the chosen path is not empty.
        /// </summary>
        private void SetStoragePath(Profile profile, string storagePath)
        {
            try
            {
                // CheckDirectoriesSuccess normally creates the Storage folder, so this fallback to
                // the profile's existing StorageRootLocation applies only when that folder is
                // missing.
                if (!Directory.Exists(storagePath))
                {
                    if (profile.WorkflowConfig.StationSettings["system"].Settings.ContainsKey("StorageRootLocation"))
                    {
                        storagePath = profile.WorkflowConfig.StationSettings["system"].Settings["StorageRootLocation"];
                    }
                }
                if (!string.IsNullOrWhiteSpace(storagePath))
                {
                    if (!profile.WorkflowConfig.StationSettings["system"].Settings.ContainsKey("StorageRootLocation"))
                    {
                        profile.WorkflowConfig.StationSettings["system"].Settings.Add("StorageRootLocation", storagePath);
                    }
                    else
                    {
                        profile.WorkflowConfig.StationSettings["system"].Settings["StorageRootLocation"] = storagePath;
                    }
                }

                if (string.IsNullOrWhiteSpace(storagePath))
                {
                    _log.ErrorFormat("Storage Path is empty!");
                    return;
                }
                // A fallback location taken from the profile may not exist yet, so it is created
                // before being handed to the health monitor.
                if (!Directory.Exists(storagePath))
                {
                    Directory.CreateDirectory(storagePath);
                }


                IHealthMonitorService hms = IoC_Kernel.Kernel.Instance.Get<IHealthMonitorService>();
                // The health monitor receives the path under the fixed key "Workflow1".
                hms.SetStoragePath("Workflow1", storagePath);

                // An Explorer window is opened only for an empty storage folder. CreateDirectory
                // on an existing folder does nothing.
                if (DirectoryTools.IsDirectoryEmpty(storagePath))
                {
                    Directory.CreateDirectory(storagePath);
                    ExplorerController.OpenAndRememberExplorer(storagePath);
                }
            }
            catch (Exception e)
            {
                // Errors pause for 5000 ms and are then logged and swallowed, so a storage problem
                // does not fail PrepareProfile.
                Thread.Sleep(5000);
                _log.Error(e);
            }
        }

        /// <summary>
        /// The UStG14_Text field is written only when its MaxValueLength differs from 1000, so
        /// repeated runs cause no update. If the lookup returns null, the resulting exception is
        /// logged after a 5000 ms pause, and Run still succeeds.
        /// </summary>
        private void UpdateFieldsForTest()
        {
            try
            {
                IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                bool update = false;
                Field uStG14_Text = fieldService.GetFieldByInternalName("UStG14_Text");
                if (uStG14_Text.MaxValueLength != 1000)
                {
                    uStG14_Text.MaxValueLength = 1000;
                    update = true;
                }
                if (update)
                {
                    fieldService.Update(uStG14_Text);
                }
            }
            catch (Exception e)
            {
                Thread.Sleep(5000);
                _log.Error(e);
            }
        }

        /// <summary>
        /// Prüft ob alle Benötigten Argumente übergeben wurden
        /// </summary>
        private bool CheckArgumentSuccess(string[] args)
        {
            bool success = false;
            if (args.Length == 0)
            {
                _log.Error("No Arguments found");
                return false;
            }
            else
            {
                // Only the part before the first '=' is logged. "/DB=Server=x;Password=y" logs as
                // "/DB", and a null entry logs as an empty name.
                foreach (string arg in args)
                {
                    string argName = arg ?? "";
                    int separator = argName.IndexOf('=');
                    if (separator >= 0)
                    {
                        argName = argName.Substring(0, separator);
                    }
                    _log.Info("ARGUMENT " + argName);
                }
                // The value is stored in the shared field that every later step builds paths from.
                // A blank value makes the method return false.
                _instancePath = args.GetValueForArgument("InstancePath");
                if (!string.IsNullOrWhiteSpace(_instancePath))
                {
                    success = true;
                }
                else
                {
                    Thread.Sleep(5000);
                    _log.Error("Cloud not find Argument InstancePath");
                }
                return success;
            }
        }
    }
}
