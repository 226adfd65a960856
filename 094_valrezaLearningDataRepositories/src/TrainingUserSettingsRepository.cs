/*
 * Keeps one TrainingUserSettings object as a binary file in the user's profile folder.
 * GetConfigFile builds the path by combining the CaptureThis user path from CaptureThisPathHelper
 * with TrainingUserSettings.bin. Load and Save both call GetConfigFile, so they read and write the
 * same file. Neither method lets an exception escape; failures are only logged.
 */
using System;
using System.IO;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Serialization;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.DocumentMonitor;
using valreza.CaptureThis.Common.Training;
using valreza.Learning.Data.IRepositories;
using Ninject;

namespace valreza.Learning.Data.Repositories
{
    public class TrainingUserSettingsRepository : RepositoryBase, ITrainingUserSettingsRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof (TrainingUserSettingsRepository));

        #region Implementation of ITrainingUserSettingsRepository
        public TrainingUserSettings Load()
        {
            TrainingUserSettings trainingUserSettings;
            try
            {
                var path = GetConfigFile();
                // A missing file is not treated as an error: a new default TrainingUserSettings is
                // returned. The catch below does the same when reading or deserializing throws.
                if(File.Exists(path))
                {
                    trainingUserSettings = BinarySerializer.Deserialize<TrainingUserSettings>(path);
                    _log.InfoFormatOrConsole("Loaded TrainingUserSettings from " + path);
                }
                else
                {
                    trainingUserSettings = new TrainingUserSettings();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                trainingUserSettings = new TrainingUserSettings();
            }

            return trainingUserSettings;
        }

        public void Save(TrainingUserSettings documentMonitorFilter)
        {
            try
            {
                var path = GetConfigFile();

                _log.InfoFormatOrConsole("Save TrainingUserSettings to " + path);
                // Errors while serializing or writing are logged and swallowed, so the caller gets
                // no sign that the save failed. The "Saved" log line is reached only when
                // serialization succeeds.
                BinarySerializer.Serialize(documentMonitorFilter, path);
                _log.InfoFormatOrConsole("Saved TrainingUserSettings to " + path);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        private static string GetConfigFile()
        {
            var captureThisUserPath = CaptureThisPathHelper.GetCaptureThisPathInUserUserProfile();

            var path = Path.Combine(captureThisUserPath, "TrainingUserSettings.bin");
            return path;
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Only passes the unit of work to RepositoryBase. Load and Save work on the file and do
        /// not use it.
        /// </summary>
        public TrainingUserSettingsRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
}
        #endregion
    }
}
