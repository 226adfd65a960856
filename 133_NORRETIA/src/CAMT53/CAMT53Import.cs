/*
 * Imports one CAMT.053 XML file by parsing it, handing the parsed document to a CAMT53 exporter
 * set up with the profile, client folder and account, and getting back the path of the written
 * XML. On a developer PC, XmlTools checks the input before the export and the output after it.
 * Errors from those checks are only logged, so they never stop the import. Exceptions from parsing
 * or exporting go on to the caller.
 */
using System;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Profiles;
using System.IO;
using valreza.CAMT35;
using NORRETIA.Export;

namespace NORRETIA.CAMT53
{
  public class CAMT53Import
  {
    private static readonly ILog _log = LogManager.GetLogger(typeof(CAMT53Import));
    public void Import(string file, Profile profile, string mandantPath, string acmsKonto)
    {
      _log.InfoFormatOrConsole("Check " + file + " for CAMT53Import");
      FileInfo fileInfo = new System.IO.FileInfo(file);

      try
      {
        if (DebugTools.IsDeveloperPC())
        {
          XmlTools xt = new XmlTools();
          xt.IsXmlFileValid(file);
        }
      }
      catch (Exception exc)
      {
        _log.Error(exc);
      }


      CAMT53Parser _camtParser = new CAMT53Parser();
      var camtDoc = _camtParser.ReadCAMT53(file);
      var bankBookingExport = new BankBookingExportFromCAMT53();
      bankBookingExport.Init(profile, mandantPath, acmsKonto);
      // Export also moves the source statement into the Importiert folder, or into Error when it
      // fails, so the path in file may no longer exist after this call.
      var exportPath = bankBookingExport.Export(camtDoc, fileInfo);
      
      try
      {
        if (DebugTools.IsDeveloperPC())
        {
          XmlTools xt = new XmlTools();
          xt.IsXmlFileValid(exportPath);
        }
      }
      catch (Exception exc)
      {
        _log.Error(exc);
      }
    }
  }
}
