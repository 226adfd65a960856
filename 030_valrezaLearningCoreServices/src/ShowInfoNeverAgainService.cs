/*
 * Keeps, for each user, a binary-serialized set of message identifiers that the user chose not to
 * see again. Load and Save map a user name to a .bin file under the application data folder and
 * read or write it through LoadFromFile and SaveToFile. ShowNeverAgain loads the settings, appends
 * an entry and saves them. MustShowMessage loads the settings and asks them whether the identifier
 * is suppressed.
 */
using valreza.AF.Common.Serialization;
using valreza.CaptureThis.Common;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.ServiceBase;
using System;
using System.IO;

namespace valreza.Learning.Core.Services
{
  public class ShowInfoNeverAgainService:ServiceBase.ServiceBase,IShowInfoNeverAgainService
  {
    #region Methods
    /// <summary>
    /// Load serialized Setting
    /// </summary>

    public ShowNeverAgainSettings LoadFromFile(string fileName)
    {
      ShowNeverAgainSettings settings;

      // A missing file is not an error. A fresh settings object is returned, so a user without a
      // saved file gets default settings.
      if (File.Exists(fileName))
      {
        settings = BinarySerializer.Deserialize<ShowNeverAgainSettings>(fileName);
      }
      else
      {
        settings= new ShowNeverAgainSettings();
      }
      return settings;
    }

    /// <summary>
    /// Save serialized Settings
    /// </summary>
    public void SaveToFile(ShowNeverAgainSettings settings, string fileName)
    {
      if (settings == null) throw new ArgumentNullException("settings");

      BinarySerializer.Serialize<ShowNeverAgainSettings>(settings, fileName);
    }

    #region Load
    public ShowNeverAgainSettings Load(string userName)
    {
      ShowNeverAgainSettings settings = LoadFromFile(CreatePathFromUsername(userName));      
      // Username is set after loading, so it matches the requested user even when the settings
      // object was newly created.
      settings.Username = userName;
      return settings;
    }
    #endregion

    #region Save
    public void Save(ShowNeverAgainSettings settings, string userName)
    {
      if (settings == null) throw new ArgumentNullException("settings");
      // Stamps the change time before writing, so the saved file carries it.
      settings.LastChangeOn = DateTime.Now;      
      SaveToFile(settings, CreatePathFromUsername(userName));
    }
    #endregion
    private string CreatePathFromUsername(string userName)
    {
      string folderPath = CaptureThisPathHelper.GetAppDataPath() + @"\ShowNeverAgainSettings";
      if (!Directory.Exists(folderPath))  Directory.CreateDirectory(folderPath);

      string fileName = Path.Combine(folderPath, userName + ".bin");
      return fileName;
    }
    #region MustShowMessage
    public bool MustShowMessage(string identifier, string userName)
    {
      ShowNeverAgainSettings settings = Load(userName);
      // The settings report whether the identifier is suppressed, and the result is negated so
      // that true means the message should be shown.
      bool mustShow = !settings.ShowNeverAgain(identifier, userName);    

      return mustShow;
    }
    #endregion

    #region ShowNeverAgain
    public void ShowNeverAgain(string identifier, string userName)
    {
      ShowNeverAgainSettings settings = Load(userName);
      // Each call loads the current file, adds one entry and saves the whole settings object back.
      settings.Entries.Add(new ShowNeverAgainSettingEntry() { Identifier = identifier});
      Save(settings, userName);
    }
    #endregion

    #endregion
  }
}
