/*
 * Reads and writes AutoTrainingUserSettings to a file through BinarySerializer. A missing file
 * yields fresh, empty settings instead of an error, so a first-time user starts with creation
 * enabled everywhere.
 */
using System;
using System.IO;
using valreza.AF.Common.Serialization;
using valreza.AF.Common.Tools;

namespace valreza.Completion.LookupAutoTraining
{
  public class AutoTrainingUserSettingsRepository
  {
    
    public AutoTrainingUserSettings Load(string fileName)
    {
      AutoTrainingUserSettings autoTrainingUserSettings;
      if (File.Exists(fileName))
      {
        autoTrainingUserSettings = BinarySerializer.Deserialize<AutoTrainingUserSettings>(fileName);
      }
      else
      {
        autoTrainingUserSettings = new AutoTrainingUserSettings();
      }
      
      return autoTrainingUserSettings;
    }

    public void Save(AutoTrainingUserSettings autoTrainingUserSettings, string fileName)
    {
      // Rejects null before anything is written.
      if (autoTrainingUserSettings == null)
        throw new ArgumentNullException("autoTrainingUserSettings");

      BinarySerializer.Serialize(autoTrainingUserSettings, fileName);
    }
    
  }
}
