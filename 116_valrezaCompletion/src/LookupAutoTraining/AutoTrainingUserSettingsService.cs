/*
 * Connects the user settings to the rest of the completion code: it maps a user name to a settings
 * file under the application data folder, loads and saves through
 * AutoTrainingUserSettingsRepository, and filters lookup tables. Process loads the current user's
 * settings once and asks the completion service for all lookup table ids. It keeps each id for
 * which IsCreationOfAutoLookupRulesEnabled still allows rules for the given profile, client,
 * sender and receiver.
 */
using System;
using System.Collections.Generic;
using System.IO;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CompletionV2.Services;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Completion.LookupAutoTraining
{
  public class AutoTrainingUserSettingsService
  {
  
    public AutoTrainingUserSettings Load(string userName)
    {
      var settings = new AutoTrainingUserSettingsRepository();
      AutoTrainingUserSettings autoTrainingUserSettings = settings.Load(CreatePathFromUsername(userName));
      // Username is not taken from the file; it is set after every load, so a copied or renamed
      // file still reports the requested user.
      autoTrainingUserSettings.Username = userName;
      return autoTrainingUserSettings;
    }

    public void Save(AutoTrainingUserSettings autoTrainingUserSettings, string userName)
    {
      if (autoTrainingUserSettings == null)
        throw new ArgumentNullException("autoTrainingUserSettings");

      // Stamps the local time on every save, changing the caller's instance.
      autoTrainingUserSettings.LastChangeOn = DateTime.Now;
      var userSettingsReposiory = new AutoTrainingUserSettingsRepository();
      userSettingsReposiory.Save(autoTrainingUserSettings, CreatePathFromUsername(userName));
    }

    /// <summary>
    /// Creates the folder on demand, so even a Load can have this side effect; the file is
    /// "&lt;userName&gt;.bin" inside that folder.
    /// </summary>
    private string CreatePathFromUsername(string userName)
    {
      // check path
      var path = CaptureThisPathHelper.GetAppDataPath() +"\\AutoTrainingUserSettings";
      if (!Directory.Exists(path))
        Directory.CreateDirectory(path);

      // user file path
      string fileName = Path.Combine(path, userName + ".bin");
      return fileName;
    }

    public List<int> Process(Profile chosenProfile, string clientNumber, string senderNumber, string receiverNumber)
    {
      var tableIdsToCreate = new List<int>();
      var autoTrainingUserSettings = Load(EnvironmentTools.UserName);
      List<int> lookupTableIds = CompletionSession.Instance.CompletionService.GetLookupsTableIds();
      foreach (var tableId in lookupTableIds)
      {
        // The result keeps the order in which the completion service returned the ids; an empty id
        // list yields an empty result.
        bool canCreate = autoTrainingUserSettings.IsCreationOfAutoLookupRulesEnabled(chosenProfile.Id, clientNumber,
                                                                                     senderNumber, receiverNumber,
                                                                                     tableId);
        if (canCreate)
        {
          tableIdsToCreate.Add(tableId);
        }
      }
      return tableIdsToCreate;
    }
  }
}
