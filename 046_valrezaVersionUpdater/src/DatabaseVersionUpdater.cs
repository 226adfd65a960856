/*
 * Brings a database up to the running application's version by running update steps in order and
 * reporting progress through events and an optional event manager. Update blocks concurrent runs
 * in two ways: a cross-process mutex keyed by database name, and a static flag under a static
 * lock. It then checks the database version against the assembly file version and the minimum
 * supported version. It runs permanent pre-steps, the selected steps and permanent post-steps.
 * InitializeUpdater must fill the step list before GetRelevantUpdater reads it. CheckForUpdate
 * only compares the two versions, and can optionally launch a separate updater executable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.Assemblies;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Lock;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.SQL;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using valreza.Learning;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Core.IServices.Version;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Version;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.VersionManagement;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.VersionUpdater.Interfaces;
using Ninject;
using System.IO;


namespace valreza.VersionUpdater
{
    public class DatabaseVersionUpdater : IVersionUpdater
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DatabaseVersionUpdater));
        private readonly IVersionService _versionService;
        
        /// <summary>
        /// Null until InitializeUpdater runs inside Update; it is rebuilt on every Update call, and
        /// GetRelevantUpdater iterates it directly.
        /// </summary>
        private List<IVersionUpdateStep> _allVersionUpdaters = null;
        
        private static readonly object _updateLock = new object();
        /// <summary>
        /// Static, so it is shared by every instance in the process; it is set and cleared only
        /// inside Update.
        /// </summary>
        private static bool _isRunning = false;

        private readonly IEventManager _eventManager;

        private readonly ITranslationService _translationService;

        /// <summary>
        /// Row count seen by the previous CheckUpdate call, shared across instances; it starts at
        /// 0, so the first check can never report a decrease.
        /// </summary>
        private static int _lastAddressMappingsCount;

        public DatabaseVersionUpdater(IVersionService versionService)
            : this(versionService, null)
        {
        }

        /// <summary>
        /// eventManager may be null and every use checks for that; the translation service is
        /// resolved from the global kernel, not passed in.
        /// </summary>
        public DatabaseVersionUpdater(IVersionService versionService, IEventManager eventManager)
        {
            if (versionService == null)
                throw new ArgumentNullException("versionService");

            _versionService = versionService;

            _eventManager = eventManager;

            _translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
        }

        public void Update(IServiceFactory serviceFactory, IDbConnection dbConnection)
        {
            Update(serviceFactory, dbConnection, false);
        }

        /// <summary>
        /// When runInDevelopmentUpdates is true, the step path runs even if both versions are
        /// equal, and steps flagged InDevelopment are included up to the assembly version.
        /// </summary>
        public void Update(IServiceFactory serviceFactory, IDbConnection dbConnection, bool runInDevelopmentUpdates)
        {
            if (serviceFactory == null) throw new ArgumentNullException("serviceFactory");
            if (dbConnection == null) throw new ArgumentNullException("dbConnection");

            // Cheap early exit without locking; the flag is checked again under the lock below to
            // close the race.
            if (_isRunning) return;

            // The key includes the database name, so runs against different databases do not block
            // each other; for a database "Main" the key is
            // "valreza.capturethis.Main.updater.lock".
            var updaterLockKey = "valreza.capturethis." + dbConnection.Database + ".updater.lock";

            using (var mutex = new MutexTaskLock(updaterLockKey))
            {

                bool lockAcquired = mutex.TrySetLock(1000, 500); //LOCK for other Systems (Persons)
                // Failing to get the lock is reported and logged, but it returns normally instead
                // of throwing.
                if (lockAcquired == false)
                {
                    var msg = "Updater is already running -> new Updater is denied.";
                    _log.Error(msg);
                    if (_eventManager != null)
                    {
                        _eventManager.OnReportProgress(msg, 0);
                    }
                    return;
                }

                lock (_updateLock) // LOCK for multi threads in the executing instance
                {

                    // Second check under the lock; the flag is cleared only in the finally below,
                    // so a failed run does not block later runs.
                    if (_isRunning) return;
                    _isRunning = true;// lock

                    try
                    {

                        // The revision is zeroed for comparisons; the session keeps a separate
                        // copy that includes the revision.
                        var assemblyVersion = GetAssemblyVersion();

                        var dbVersion = GetDatabaseVersion();

                        UpdaterSession.Instance.AssemblyVersion = assemblyVersion;
                        UpdaterSession.Instance.AssemblyVersionWithRevision = GetAssemblyVersion(true);
                        UpdaterSession.Instance.DatabaseVersion = dbVersion;

                        if (_log.IsDebugEnabled)
                            _log.DebugFormat("Assembly: {0} Database: {1}", assemblyVersion, dbVersion);

                        // A database newer than the application is refused before anything is
                        // opened or changed.
                        if (dbVersion > assemblyVersion)
                        {
                            string msgFormatSource = _translationService.Translate(TranslationKeys.Datenbank_p0_neuer_als_Assembly_p1);
                            var errMsg = string.Format(msgFormatSource, dbVersion, assemblyVersion);
                            throw new AssemblyVersionObsoleteException(errMsg);
                        }

                        // Major versions below 4 get their own translated message; this check
                        // comes before the 4.10.18 minimum check.
                        if (dbVersion.Major < 4)
                        {
                            string msgFormatSource = _translationService.Translate(TranslationKeys.Version_Feldtypen_migration);
                            var errMsg = string.Format(msgFormatSource, dbVersion);
                            throw new InvalidOperationException(errMsg);
                        }

                        //because of Version 4.0.21.0 DepartmentGroups
                        if (dbVersion < new Version(4, 10, 18, 0)) //ReportParameter.IsMultiValue 4.10.18.1
                        {
                            string msg = String.Format("Update to CaptureThis! 4.10.18 before you run this Update (Current Version: {0})", dbVersion);
                            throw new InvalidOperationException(msg);
                        }

                        // Steps are created with this same connection before it is opened, so they
                        // share its state.
                        InitializeUpdater(dbConnection);

                        // Opened only if closed; on the step path the finally below closes it
                        // again.
                        if (dbConnection.State == ConnectionState.Closed)
                            dbConnection.Open();
                        
                        // A failed lookup of the system user is only logged, and the session Login
                        // is left as it was.
                        try
                        {
                            var loginService = IoC_Kernel.Kernel.Instance.Get<IUserLoginService>();
                            var usrSys = loginService.GetUserByName("valreza");
                            UpdaterSession.Instance.Login = new Login(usrSys);
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                        }

                        // Both session flags are set before any step runs, so steps can read them.
                        CheckForEmptyDB(serviceFactory);

                        CheckForDeveloperDatabase(dbConnection);
                        
                        if (dbVersion < assemblyVersion | runInDevelopmentUpdates)
                        {

                            var stopWatch = new Stopwatch();
                            stopWatch.Start();

                            try
                            {
                                // Only steps of module "CaptureThis.Core" are considered.
                                var updates = GetRelevantUpdater(dbVersion, assemblyVersion, "CaptureThis.Core", runInDevelopmentUpdates).ToList();

                                // An empty selection is only logged; the pre and post steps still
                                // run.
                                if (updates.Count == 0)
                                {
                                    string msgFormatSource = _translationService.Translate(TranslationKeys.Keine_Updates_fuer_db_p0_app_p1_);
                                    var msg = string.Format(msgFormatSource, dbVersion, assemblyVersion);
                                    WriteLog(msg);
                                }

                                // The default profile is dumped before any step changes data.
                                CreateSerializedProfileBackupAndWriteToLogPath();//For Debugging the Migration

                                var permanentUpdates = new PermanentUpdates(dbConnection);

                                permanentUpdates.RunPreUpdateSteps(dbVersion, serviceFactory, WriteLog);

                                for (int i = 0; i < updates.Count; i++)
                                {
                                    var updateStep = updates[i];

                                    // Progress is based on the 1-based position of the step, so
                                    // the last step reports completion.
                                    int progress = MathExtensions.GetPercent(updates.Count, (i + 1));

                                    try
                                    {
                                        if (_eventManager != null)
                                        {
                                            _eventManager.OnReportProgress(updateStep.Version?.ToString() + " " + updateStep.Description, progress);
                                        }

                                        OnVersionUpdateStepStarted(new VersionUpdateStepStartedEventArgs(updateStep.Version, updateStep.Description, progress));
                                        // Pumps the WinForms message loop so the UI can repaint
                                        // while the update runs on this thread.
                                        Application.DoEvents();

                                        if (Environment.UserInteractive)
                                        {
                                            Console.WriteLine("Execute Update {0} - {1}", updateStep.Version, updateStep.Description);
                                        }
                                        _log.InfoFormat("Execute Update {0} - {1}", updateStep.Version, updateStep.Description);

                                        // Assigned before ExecuteUpdate so the step can send
                                        // messages that carry its own version and progress.
                                        updateStep.WriteInfoToUI = (string message) =>
                                        {
                                            message = "Info: " + message;
                                            VersionUpdateStepProcessingEventArgs e = new VersionUpdateStepProcessingEventArgs(updateStep.Version, message, progress);
                                            OnVersionUpdateStepProcessing(e);
                                            Application.DoEvents();
                                        };

                                        var subStopWatch = new Stopwatch();
                                        subStopWatch.Start();

                                        var updateResult = updateStep.ExecuteUpdate(serviceFactory);

                                        subStopWatch.Stop();
                                        _log.InfoFormat("Run Updater {0} in {1}ms", updateStep.Version, subStopWatch.ElapsedMilliseconds);

                                        // A failed result ends the whole run; the step's message
                                        // is appended to the translated text, and the step version
                                        // fills {0}.
                                        if (!updateResult.Success)
                                        {
                                            string msgFormatSource = _translationService.Translate(TranslationKeys.Update_p0_nicht_erfolgreich);
                                            if (!string.IsNullOrWhiteSpace(updateResult.Message))
                                            {
                                                msgFormatSource += ": " + updateResult.Message;
                                            }
                                            var errMsg = string.Format(msgFormatSource, updateStep.Version);
                                            throw new VersionUpdateFailedException(errMsg);
                                        }

                                        // Active only on a developer PC or when a debugger is
                                        // attached.
                                        CheckUpdate();

                                        // Ui Update für progress
                                        var en = new VersionUpdateStepCompletedEventArgs(updateStep.Version, updateStep.Description, progress, subStopWatch.Elapsed);

                                        OnVersionUpdateStepCompleted(en);
                                        Application.DoEvents();


                                        // add VersionInformationEntry
                                        var nextUpdate = GetNextUpdateStep(i, updates);
                                        // Several steps may share a version and are ordered by
                                        // Index, so the entry is written only after the last one
                                        // of the group. For steps 4.11.0/1, 4.11.0/2 and 4.11.1/1,
                                        // entries are written after the second and the third.
                                        if (nextUpdate == null || updateStep.Version != nextUpdate.Version)
                                        {

                                            string vBigger = updateStep.Version.ToString();
                                            string msgFormatSource = _translationService.Translate(TranslationKeys.Automatisches_Update_um_p0);
                                            var msg = string.Format(msgFormatSource, DateTime.Now.ToString("yyyy.MM.dd HH:mm"));

                                            var versionInfo = new VersionEntry(vBigger, msg, updateStep.Description, updateStep.Module);
                                            // These entries are what GetDatabaseVersion later
                                            // reads back through the version service, so a run
                                            // that stops midway leaves the last completed group
                                            // recorded.
                                            _versionService.Insert(versionInfo);
                                        }

                                    }
                                    catch (Exception ex)
                                    {
                                        // The failure is reported to listeners before the
                                        // exception is rethrown; the outer catch then logs it as
                                        // fatal.
                                        OnVersionUpdateStepProcessing(new VersionUpdateStepProcessingEventArgs(updateStep.Version, "Failed: " + updateStep.Description + " Error: " + ex, progress));
                                        throw;
                                    }

                                }

                                // Post-steps run only if every selected step succeeded.
                                permanentUpdates.RunPostUpdateSteps(dbVersion, serviceFactory, WriteLog);

                            }
                            finally
                            {

                                // The connection is closed whether the steps succeed or throw.
                                if (dbConnection.State != ConnectionState.Closed)
                                    dbConnection.Close();
                            }

                            stopWatch.Stop();

                            // The elapsed time is logged only in interactive sessions.
                            if (Environment.UserInteractive)
                            {
                                string msg = String.Format("Finished in {0}", HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(stopWatch.Elapsed));
                                _log.Info(msg);
                                Console.WriteLine(msg);
                            }
                        }
                        else
                        {
                            // update db but no updater found
                            PermanentUpdates permanentUpdates = new PermanentUpdates(dbConnection);
                            // This path still runs the permanent steps, based on the current
                            // database version.
                            permanentUpdates.RunPreUpdateSteps(dbVersion, serviceFactory, WriteLog);
                            permanentUpdates.RunPostUpdateSteps(dbVersion, serviceFactory, WriteLog);
                        }

                    }
                    catch (NoUpdatesDefinedException)
                    {
                        // Rethrown without the fatal log that every other exception gets.
                        throw;
                    }
                    catch (Exception ex)
                    {
                        _log.Fatal(ex);
                        throw;
                    }
                    finally
                    {
                        // Always reset, so a later call can run even after a failure.
                        _isRunning = false;
                    }

                } // LOCK for multi threads in the executing instance

                // Reached only when the inner block completes normally; paths that return or throw
                // leave the lock only through the using disposal.
                mutex.ReleaseMyLock();

            } // LOCK for other Systems (Persons)

        }


        /// <summary>
        /// Writes the default profile as bytes to a timestamped .bin file in the log directory.
        /// </summary>
        private static void CreateSerializedProfileBackupAndWriteToLogPath()
        {
            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            Profile profile = profileService.GetDefaultProfile();
            
            byte[] profileByteArray = profile.ToByteArray();
            string logDirectory = LogHelper.GetLogDirectory();
            string fileName = "Profile_" + ToDefaultString.ToStringByDefaultLogFormat(DateTime.Now) + ".bin";
            string fullPath = Path.Combine(logDirectory, fileName);
            File.WriteAllBytes(fullPath, profileByteArray);
        }

        /// <summary>
        /// Passed to the permanent steps as their logging callback; it has no version and progress
        /// 0.
        /// </summary>
        public void WriteLog(string message)
        {
            message = "Info: " + message;
            VersionUpdateStepProcessingEventArgs e = new VersionUpdateStepProcessingEventArgs(null, message, 0);
            OnVersionUpdateStepProcessing(e);
            Application.DoEvents();
        }


        private static void CheckForDeveloperDatabase(IDbConnection dbConnection)
        {
            // Outside developer PCs and the automated test server, the flag is never set here.
            if (DebugTools.IsDeveloperPC() || DebugCTTools.IsAutomatedTestServer())
            {
                // Upper-casing makes the name match case-insensitive.
                var dbNameUpper = dbConnection.Database.ToUpper();
                UpdaterSession.Instance.IsDevelopmentDatabase = (
                    
                    dbNameUpper.Contains("MUSTERBELEGE") ||
                    dbNameUpper.Contains("DEVELOPMENT")
                    
                    );
            }
        }

        /// <summary>
        /// Tracks the AddressMappings row count across steps and breaks into the debugger once if
        /// it drops.
        /// </summary>
        private static void CheckUpdate()
        {
            if (DebugTools.IsDeveloperPC() || Debugger.IsAttached)
            {
                var lastChangeOnService = IoC_Kernel.Kernel.Instance.Get<ILastChangeOnService>();

                var rowCount = lastChangeOnService.GetRowCountOf("AddressMappings");

                Console.WriteLine("AddressMappings: {0}", rowCount);

                if (_lastAddressMappingsCount > rowCount)
                {
                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("AddressMappings-Count has decreased!");
                }

                _lastAddressMappingsCount = rowCount;

            }

        }

        private static void CheckForEmptyDB(IServiceFactory serviceFactory)
        {
            var documentService = serviceFactory.Get<IDocumentService>();
            // The database counts as empty when the document service returns no archive ids.
            var isDbEmpty = (documentService.GetAllArchiveIds().Any() == false);
            UpdaterSession.Instance.IsDatabaseEmpty = isDbEmpty;
        }

        private static IVersionUpdateStep GetNextUpdateStep(int updatesIndex, List<IVersionUpdateStep> updaters)
        {
            var nextUpdateIndex = updatesIndex + 1;

            // Returns null for the last step, which makes the caller write a version entry.
            var nextUpdate = nextUpdateIndex < updaters.Count ? updaters[nextUpdateIndex] : null;

            return nextUpdate;
        }


        public Version GetAssemblyVersion(bool withRevision = false)
        {
            var assemblyFileVersionAttrribute = Assembly
                .GetAssembly(typeof(valreza.Learning.IMainManager))
                .GetCustomAttributes(typeof(AssemblyFileVersionAttribute), true)
                .FirstOrDefault() as AssemblyFileVersionAttribute;

            if (assemblyFileVersionAttrribute == null)
            {
                throw new NoAssemblyVersionSetException("Keine Version für Assembly gesetzt");
            }

            var fullVersion = new Version(assemblyFileVersionAttrribute.Version);

            Version version = new Version(fullVersion.Major, fullVersion.Minor, fullVersion.Build, withRevision ? fullVersion.Revision : 0);

            return version;
        }

        public Version GetDatabaseVersion()
        {
            var versionEntry = _versionService.ActualVersion;
            // A missing current entry is treated as a corrupt version table rather than as version
            // zero.
            if (versionEntry == null)
            {
                string msgFormatSource = _translationService.Translate(TranslationKeys.Keine_Versionseintraege_in_Datenbank);

                throw new DatabaseVersionTableCorruptException(msgFormatSource);
            }

            var dbVersion = versionEntry.Version;
            return dbVersion;
        }

        /// <summary>
        /// Each type found in the assembly from Assembly.GetCallingAssembly is created through
        /// Activator, so it needs a parameterless constructor. Hidden steps are dropped, and the
        /// rest are sorted by Version then Index.
        /// </summary>
        private void InitializeUpdater(IDbConnection dbConnection)
        {
            var allVersionUpdaters = new List<IVersionUpdateStep>();
            var updaterTypes = AssemblyManager.GetAllInterfaceTypes(typeof(IVersionUpdateStep), Assembly.GetCallingAssembly());

            foreach (var updaterType in updaterTypes)
            {
                var updater = (IVersionUpdateStep)Activator.CreateInstance(updaterType);
                updater.SqlScriptRunner = new SqlScriptRunner(dbConnection);
                updater.DbConnection = dbConnection;
                allVersionUpdaters.Add(updater);
            }

            _allVersionUpdaters = allVersionUpdaters
                .Where(updateStep => updateStep.IsHidden == false)
                .OrderBy(updateStep => updateStep.Version)
                .ThenBy(updateStep => updateStep.Index)
                .ToList();
        }

        private bool IsVersionBigger(Version v1, Version v2)
        {
            return (v1.Major > v2.Major) || ((v1.Major == v2.Major) && (v1.Minor > v2.Minor))
                   || ((v1.Major == v2.Major) && (v1.Minor == v2.Minor) && (v1.Build > v2.Build));
        }

        /// <summary>
        /// Selects steps of the module whose version is at most the assembly version and either
        /// above the database version or InDevelopment with the flag set. For database 4.12.3 and
        /// assembly 4.12.5, steps 4.12.4 and 4.12.5 qualify, and 4.12.6 never does.
        /// </summary>
        private ICollection<IVersionUpdateStep> GetRelevantUpdater(Version dbVersion, Version assemblyVersion, string module, bool runInDevelopmentUpdates)
        {
            var updaters = new List<IVersionUpdateStep>();

            foreach (var updateStep in _allVersionUpdaters)
            {
                if (updateStep.Module == module)
                {
                    // A non-short-circuit and on two plain booleans, which gives the same result
                    // as &&.
                    bool isInUpdateMode = updateStep.InDevelopment & runInDevelopmentUpdates;
                    
                    if (IsVersionBigger(updateStep.Version, assemblyVersion) == false)
                    {
                        if (isInUpdateMode || IsVersionBigger(updateStep.Version, dbVersion))
                        {
                            updaters.Add(updateStep);
                        }
                    }
                }
            }

            // Sorted again by Version then Index, so the order does not depend on the source list.
            var orderedUpdaters = updaters
                .OrderBy(updateStep => updateStep.Version)
                .ThenBy(updateStep => updateStep.Index)
                .ToList();

            ICollection<IVersionUpdateStep> result = orderedUpdaters;
            return result;
        }

        public event VersionUpdateStepCompletedEventHandler VersionUpdateStepCompleted;
        public event VersionUpdateStepProcessingEventHandler VersionUpdateStepProcessing;
        public event VersionUpdateStepStartedEventHandler VersionUpdateStepStarted;

        /// <summary>
        /// Each raiser invokes its event only when a handler is attached.
        /// </summary>
        public void OnVersionUpdateStepProcessing(VersionUpdateStepProcessingEventArgs e)
        {
            if (VersionUpdateStepProcessing != null)
            {
                VersionUpdateStepProcessing(this, e);
            }
        }

        public void OnVersionUpdateStepCompleted(VersionUpdateStepCompletedEventArgs e)
        {
            if (VersionUpdateStepCompleted != null)
            {
                VersionUpdateStepCompleted(this, e);
            }
        }

        public void OnVersionUpdateStepStarted(VersionUpdateStepStartedEventArgs e)
        {
            if (VersionUpdateStepStarted != null)
            {
                VersionUpdateStepStarted(this, e);
            }
        }

        public void Reset()
        {
            // Forwards to the version service.
            _versionService.Reset();
        }

        public UpdateCheckResult CheckForUpdate(bool autoRunUpdater = false)
        {
            var latestVersion = _versionService.ActualVersion;

            // Throws before GetDatabaseVersion, which would otherwise throw its own translated
            // exception for the same case.
            if (latestVersion == null)
            {
                throw new InvalidOperationException("Version not initialized!");
            }

            var dbVersion = GetDatabaseVersion();
            var appVersion = GetAssemblyVersion(false) ;

            if (dbVersion < appVersion)
            {
                if (autoRunUpdater)
                {
                    // The current process's friendly name is passed to the updater as its
                    // /application argument.
                    var appPath = AppDomain.CurrentDomain.FriendlyName;
                    var exe = "CaptureThis.Updater.exe";
                    var exePath = AppDomain.CurrentDomain.BaseDirectory;

                    // The updater is first looked up relative to the current directory, then in
                    // the application's base directory.
                    if (File.Exists(exe) == false)
                    {
                        exe = Path.Combine(exePath, exe);
                    }

                    if (File.Exists(exe) == false)
                    {
                        string msgFormatSource = _translationService.Translate(TranslationKeys.Updater_nicht_gefunden);
                        // Throws with the combined path when neither location has the file.
                        throw new FileNotFoundException(msgFormatSource, exe);
                    }



                    // The connection string is taken from a new connection built by the factory,
                    // and each argument is wrapped in quotes.
                    string connectionString = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>().Create().GetConnectionString();

                    var args = new List<string>();
                    args.Add("\"/application=" + appPath + "\"");
                    args.Add("\"/connectionString=" + connectionString + "\"");

                    if (ConsoleTools.HasConsole)
                    {
                        // Asks the updater to use the console when this process has one.
                        args.Add("/CONSOLE");
                    }

                    // Starts the updater without waiting for it, so the result below reflects the
                    // versions before the update.
                    Process.Start(exe, String.Join(" ", args));
                }

                return new UpdateCheckResult(dbVersion, appVersion);
            }

            if (dbVersion > appVersion)
            {
                // A newer database only logs a warning here, whereas Update refuses to run in that
                // case.
                _log.Warn("Datenbank ist neuer als das LearningTool");

                return new UpdateCheckResult(dbVersion, appVersion);
            }

            return new UpdateCheckResult(dbVersion, appVersion);
        }
    }
}
