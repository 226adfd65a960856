/*
 * Imports one MT940 file by parsing it, setting up an MT940 exporter with the profile, client
 * folder and account, and exporting. The source passed to Export is the parser's Mt940File, which
 * the exporter moves to Importiert or Error. Exceptions go on to the caller, and the returned
 * output path is not used.
 */
using System.IO;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Mt940;
using NORRETIA.Export;

namespace NORRETIA.Mt940Import
{
  public class Mt940Import
  {
    private static readonly ILog _log = LogManager.GetLogger(typeof(Mt940Import));
    public void Import(string file, Profile profile, string mandantPath, string acmsKonto)
    {
      _log.InfoFormatOrConsole("Check " + file + " for Mt940Import");
      FileInfo fileInfo = new System.IO.FileInfo(file);

      Mt940Parser _mt940Parser = new Mt940Parser();
      var mt940Blocks = _mt940Parser.ReadMt940(file);
      var bankBookingExport = new BankBookingExportFromMT940();
      bankBookingExport.Init(profile, mandantPath, acmsKonto);
      bankBookingExport.Export(mt940Blocks, mt940Blocks.Mt940File);
    }
  }
}
