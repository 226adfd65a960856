/*
 * Maps network drives from a key/value settings dictionary. For each letter A to Z it looks for
 * NetworkDrive_{letter}_ShareName and, if present, maps that share with the letter's optional user
 * name and password through a command-line connector. A letter already used by a non-network drive
 * is refused. One used by a network drive is skipped unless
 * NetWorkDrive_ForceUnMapDriveForDuplicates is true, in which case it is unmapped first. Errors
 * are logged per letter, so one failing drive does not stop the others.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
namespace valreza.CaptureThis.Common.NetworkShares
{
  public class MapSharesController
  {
    private static readonly ILog _log = LogManager.GetLogger(typeof(valreza.CaptureThis.Common.NetworkShares.MapSharesController));

    /// <summary>
    /// A new connector is made for each letter, so the settings of one mapping do not carry over to
    /// the next.
    /// </summary>
    private static INetworkDriveConnector CreateNetworkDriveConnector()
    {
      return new CommandlineNetUseConnector();
    }

    public void MapShares(Dictionary<string, string> mappingData)
    {
      // Adding index 0..25 to 'A' gives the letters; index 18 gives "S" and the key
      // NetworkDrive_S_ShareName.
      char firstDrive = 'A';
      bool? forceUnMapSetting = mappingData.GetBooleanForKey("NetWorkDrive_ForceUnMapDriveForDuplicates");
      // A missing setting (null) counts as false.
      bool forceUnMap = forceUnMapSetting == true;
      for (int index = 0; index < 26; ++index)
      {
        string driveChar = ((char) (firstDrive + index)).ToString();
        try
        {
          string key = $"NetworkDrive_{driveChar}_ShareName";
          if (mappingData.ContainsKey(key))
          {
            INetworkDriveConnector connector = valreza.CaptureThis.Common.NetworkShares.MapSharesController.CreateNetworkDriveConnector();
            connector.LocalDrive = driveChar;
            // DriveInfo.Name has the form S:\, so this finds whether the letter is already in use.
            System.IO.DriveInfo drive = System.IO.DriveInfo.GetDrives().FirstOrDefault(x => x.Name == driveChar + ":\\");
            if (drive != null)
            {
              if (drive.DriveType != System.IO.DriveType.Network)
                throw new System.NotSupportedException($"Drive {driveChar} is already used for non Networkdrive {drive}");
              // Without the force setting, an existing network mapping on this letter is left as
              // it is.
              if (!forceUnMap)
                continue;
              connector.UnMapDrive();
            }
            // All settings of this letter, told apart by suffix; a missing suffix yields a null
            // value from the default KeyValuePair.
            List<KeyValuePair<string, string>> list = mappingData.Where(x => x.Key.StartsWith($"NetworkDrive_{driveChar}_")).ToList();
            string shareName = list.FirstOrDefault(x => x.Key.EndsWith("_ShareName")).Value;
            if (string.IsNullOrWhiteSpace(shareName))
              throw new System.OperationCanceledException("Path for Share not set!");
            string password = list.FirstOrDefault(x => x.Key.EndsWith("_Password")).Value;
            string userName = list.FirstOrDefault(x => x.Key.EndsWith("_UserName")).Value;
            // On a machine that DebugTools identifies, the share is skipped when IgnoreForVALREZA
            // returns true for the user name.
            if (DebugTools.IsValrezaPC() && valreza.CaptureThis.Common.NetworkShares.MapSharesController.IgnoreForVALREZA(userName))
            {
              valreza.CaptureThis.Common.NetworkShares.MapSharesController._log.WarnFormat("{0} is Skipped for this PC by {1}", shareName, userName);
            }
            else
            {
              valreza.CaptureThis.Common.NetworkShares.MapSharesController._log.InfoFormat("Connect '{0}' to {1} by {2}", shareName, driveChar, userName);
              connector.ShareName = shareName;
              // Force and non-persistent are set for every mapping; the overload is chosen by
              // which credentials are present: user name with password, password alone, or none.
              connector.Force = true;
              connector.Persistent = false;
              if (!string.IsNullOrWhiteSpace(userName) && !string.IsNullOrWhiteSpace(password))
                connector.MapDrive(userName, password);
              else if (!string.IsNullOrWhiteSpace(password))
                connector.MapDrive(password);
              else
                connector.MapDrive();
            }
          }
        }
        catch (System.Exception ex)
        {
          valreza.CaptureThis.Common.NetworkShares.MapSharesController._log.Error(ex);
        }
      }
    }

    /// <summary>
    /// Returns false only when the lower-cased user name contains one of two fixed substrings, true
    /// otherwise.
    /// </summary>
    private static bool IgnoreForVALREZA(string userName)
    {
      string lower = userName.ToLower();
      if (lower.Contains("jdoe") || lower.Contains("valreza"))
        return false;
      return true;
    }
  }
}
