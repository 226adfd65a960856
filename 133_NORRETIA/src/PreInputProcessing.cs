/*
 * Batch pre-processing step that converts bank statements for each configured client. Process
 * reads the client list from the profile, splits each entry into client folder and account, and
 * calls CheckPath for each one. CheckPath sends every file in <target>\<client>, by extension, to
 * the MT940 or CAMT.053 importer. Errors are logged per file, per client entry and overall, so one
 * failing file or entry does not stop the rest. The two importer objects are shared by all
 * clients.
 */
using System;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using NORRETIA.CAMT53;
using NORRETIA.Mt940Import;

namespace NORRETIA
{
  [Programmability("Convert MT940 + CAMT53 to - NORRETIA", 999999)]
  public class PreInputProcessing : IPreInputBatchProcessing
  {
    private static readonly ILog _log = LogManager.GetLogger(typeof(PreInputProcessing));
    public void Process(string targetDirectoryName, Profile profile)
    {
      try
      {
        var bankBookingXmlExportPath = profile.GetCustomSettingValue(ProfileCustomSettingConstants.BankBookingXmlExport_Path, @"C:\Contoso\Import");
        // Each comma-separated entry has the form "client_account", e.g. "KRD_1267" gives client
        // folder KRD and account 1267; "NORRETIA_NULL" passes the text NULL as the account.
        var bankBookingXmlMandantconfig = profile.GetCustomSettingValue(ProfileCustomSettingConstants.BankBookingMandant_Path, "APR_1363,NORRETIA_NULL,KRD_1267,FP_1264,MKL_1265");

            // A missing target directory ends the run with an error log and imports nothing.
            if (!System.IO.Directory.Exists(targetDirectoryName))
            {
                _log.Error(targetDirectoryName + @" existiert nicht");
                return;
            }
            var bankBookingXmlMandant = bankBookingXmlMandantconfig.Split(',');
            if(bankBookingXmlMandant.Any())
            {
                    var mt940Import = new Mt940Import.Mt940Import();
                    var camt53Import = new CAMT53Import();
                    foreach(var imp in bankBookingXmlMandant)
                    {
                    try
                    {
                        // Parts after a second underscore are ignored. An entry without an
                        // underscore, including the single empty entry an empty setting yields,
                        // makes subIMP[1] throw, and that entry is logged and skipped.
                        var subIMP = imp.Split('_');
                        var mandant = subIMP[0];
                        var acmsKonto = subIMP[1];
                        CheckPath(profile, targetDirectoryName, mandant, acmsKonto, mt940Import, camt53Import);
                    }
                    catch(Exception exc)
                    {
                        _log.Error(exc);
                    }
                }
            }
      }
      catch (Exception exc)
      {
        _log.Error(exc);
      }
    }

    private static void CheckPath(Profile profile, string targetDirectoryName, string mandant, string acmsKonto, Mt940Import.Mt940Import mt940Import, CAMT53Import camt53Import)
    {
      // Client names are folder names under the target directory; a missing folder is only logged
      // at info level.
      var mandantPath = System.IO.Path.Combine(targetDirectoryName, mandant);
      if(System.IO.Directory.Exists(mandantPath))
      {
            _log.InfoFormatOrConsole("Check Path: " + mandantPath);
        var importFiles = System.IO.Directory.GetFiles(mandantPath);
        foreach (var file in importFiles)
        {
          try
          {
            // A file that reaches Export is moved out of this folder either way, so the next run
            // does not see it again. A file that fails earlier, for example while parsing, stays
            // where it is.
            if (FileTools.IsExtension(file, ".txt"))
            {
              mt940Import.Import(file, profile, mandant, acmsKonto);
            }
            else if (FileTools.IsExtension(file, ".STA")) // for test
            {
              mt940Import.Import(file, profile, mandant, acmsKonto);
            }
            else if (FileTools.IsExtension(file, ".XML"))
            {
              camt53Import.Import(file, profile, mandant, acmsKonto);
            }
            else
            {
              _log.WarnFormatOrConsole("Unsupported File: " + file);
            }
          }
          catch (Exception exc)
          {
            _log.Error(exc);
          }
        }
      }
      else
      {
            _log.InfoFormatOrConsole(mandantPath + " does not exist");
      }
    }
  }
}
