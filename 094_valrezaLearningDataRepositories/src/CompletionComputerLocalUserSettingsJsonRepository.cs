/*
 * Keeps per-user completion settings as a JSON file in the CaptureThis folder of the user profile,
 * one file per id. Load and Save build the path with the same GetSettingsFile, so settings saved
 * under an object's GetFirstId() are found by a later Load with that id. Neither method uses the
 * database connection from the unit of work.
 */
using System;
using System.IO;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Data;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Completion;
using valreza.Learning.Data.IRepositories;
using Newtonsoft.Json;

namespace valreza.Learning.Data.Repositories
{ 
    /// <summary>
    /// The single place that makes fresh settings objects, used whenever no stored settings can be
    /// read.
    /// </summary>
    public static class CompletionComputerLocalUserSettingsFactory
    {
        public static CompletionComputerLocalUserSettings Create()
        {
            return new CompletionComputerLocalUserSettings();
        }
    }

    public class CompletionComputerLocalUserSettingsJsonRepository : RepositoryBase, ICompletionComputerLocalUserSettingsRepository
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(CompletionComputerLocalUserSettingsJsonRepository));

        public CompletionComputerLocalUserSettingsJsonRepository(IUnitOfWork unitOfWork) :
            base(unitOfWork)
        {
        }

        /// <summary>
        /// Returns the stored settings for id, or fresh settings when the file is missing or
        /// reading or deserializing fails. Failures are logged and never thrown.
        /// </summary>
        public CompletionComputerLocalUserSettings Load(string id)
        {
            try
            {
                string fileSettings=GetSettingsFile(id);

                if (!File.Exists(fileSettings ))
                    return CompletionComputerLocalUserSettingsFactory.Create();

                using (StreamReader file = File.OpenText(fileSettings))
                using (JsonTextReader reader = new JsonTextReader(file))
                {
                    JsonSerializer serializer = new JsonSerializer();
                    return serializer.Deserialize<CompletionComputerLocalUserSettings>(reader);
                }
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
                string fileSettings=GetSettingsFile(completionComputerLocalUserSettings.GetFirstId());

			    var serializedPipeThisSettings = JsonConvert.SerializeObject(completionComputerLocalUserSettings);
 
			    // Passing false overwrites any earlier file instead of appending to it. Any error
			    // is only logged, so the caller is not told that the save failed.
			    using (var outputFile = new StreamWriter(fileSettings , false))
				    outputFile.Write(serializedPipeThisSettings);

            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }

        }
                 
        private static string GetSettingsFile(string id)
        {
            string captureThisPath = CaptureThisPathHelper.GetCaptureThisPathInUserUserProfile();

            // The id is prefixed with no separator, so id 42 gives
            // 42CompletionComputerLocalUserSettings.json.
            string fileSettings = Path.Combine(captureThisPath, id + "CompletionComputerLocalUserSettings.json");
            return fileSettings;
        }
    }
}
