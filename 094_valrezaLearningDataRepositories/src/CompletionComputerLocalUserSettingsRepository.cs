/*
 * Stores the same per-user completion settings as the JSON repository, but in binary form through
 * BinarySerializer, in the same CaptureThis profile folder. Load and Save share GetSettingsFile,
 * and both log errors and swallow them.
 */
using System;
using System.IO;
using valreza.AF.Common.Logging;
using valreza.AF.Data;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Completion;
using valreza.Learning.Data.IRepositories;

namespace valreza.Learning.Data.Repositories
{ 
    public class CompletionComputerLocalUserSettingsRepository : RepositoryBase, ICompletionComputerLocalUserSettingsRepository
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(CompletionComputerLocalUserSettingsRepository));

        public CompletionComputerLocalUserSettingsRepository(IUnitOfWork unitOfWork) :
            base(unitOfWork)
        {
        }

        /// <summary>
        /// Gives fresh settings from CompletionComputerLocalUserSettingsFactory when the file for
        /// id is missing or cannot be deserialized. The failure is logged instead of reaching the
        /// caller.
        /// </summary>
        public CompletionComputerLocalUserSettings Load(string id)
        {
            try
            {
                string fileSettings=GetSettingsFile(id);

			    if (!File.Exists(fileSettings ))
			        return CompletionComputerLocalUserSettingsFactory.Create();

                return valreza.AF.Common.Serialization.BinarySerializer.Deserialize<CompletionComputerLocalUserSettings>(fileSettings);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }

            return CompletionComputerLocalUserSettingsFactory.Create();

        }

        /// <summary>
        /// Speichert die LocalUserSettings auf der Platte lokal im home folder
        /// </summary>
        
        public void Save(CompletionComputerLocalUserSettings completionComputerLocalUserSettings)
        {
            try
            {
                // The file is chosen by GetFirstId() of the settings, so Load must be called with
                // that same id to read it back. Errors are logged and not rethrown.
                string fileSettings=GetSettingsFile(completionComputerLocalUserSettings.GetFirstId());

                valreza.AF.Common.Serialization.BinarySerializer.Serialize(completionComputerLocalUserSettings, fileSettings);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }
                 
        private static string GetSettingsFile(string id)
        {
            string captureThisPath = CaptureThisPathHelper.GetCaptureThisPathInUserUserProfile();

            // Unlike the JSON variant, an underscore separates the id, so id 42 gives
            // 42_CompletionComputerLocalUserSettings.bin. The two formats never share a file.
            string fileSettings = Path.Combine(captureThisPath, id + "_CompletionComputerLocalUserSettings.bin");
            return fileSettings;
        }
    }
}
