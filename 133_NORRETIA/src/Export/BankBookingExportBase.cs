/*
 * Shared base for the bank booking exporters. Init must run before any export, because it stores
 * the client folder and account and reads the export directory from the profile. A subclass builds
 * an xbaimport XML tree with the helpers here and picks the posting accounts for each transaction.
 * It then saves the tree under the export directory in Kontoauszüge\Exportiert\<client> and moves
 * the source statement to Importiert, or to Error on failure, under the same export directory.
 * _AcmsKonto and norretiaImport are per-instance state that SetAcmsKonto reads and changes as
 * transactions are processed.
 */
using System;
using System.IO;
using System.Xml.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Entities.Profiles;

namespace NORRETIA.Export
{
  public abstract class BankBookingExportBase
  {
    private static readonly ILog _log = LogManager.GetLogger(typeof(BankBookingExportBase));
    /// <summary>
    /// Fixed account that the subclasses use both as the head row's Abstimmkonto and as the
    /// KontoSoll passed for every transaction row.
    /// </summary>
    protected const string Konto = "1211";
    /// <summary>
    /// Account booked when a transaction text lacks ACMS, or, in the NULL-account mode, when none
    /// of the listed numbers matches.
    /// </summary>
    protected const string DefaultKonto = "9999";
    protected string _exportDirectory;
    /// <summary>
    /// Defaults only; Init overwrites both fields with the values from the client configuration.
    /// </summary>
    protected string _AcmsKonto = "1363";
    protected string _MandantPath = "APR";

    /// <summary>
    /// Set by the subclasses' Export when the configured account is the text NULL. Nothing here
    /// resets it, so it stays on for later exports on the same instance.
    /// </summary>
    protected bool norretiaImport = false;

    protected abstract string GetFileName();

    public void Init(Profile profile, string mandantPath, string acmsKonto)
    {
      _MandantPath = mandantPath;
      _AcmsKonto = acmsKonto;

      // Falls back to the given directory when the profile has no value. The client subfolders
      // under it are created later, by SaveXBA and the move helpers.
      _exportDirectory = profile.GetCustomSettingValue(ProfileCustomSettingConstants.BankBookingXmlExport_Path, @"C:\Contoso\Export");
      if (!System.IO.Directory.Exists(_exportDirectory)) System.IO.Directory.CreateDirectory(_exportDirectory);
      if (DebugTools.IsDeveloperPC())
      {
        ExplorerController.OpenAndRememberExplorer(_exportDirectory);
      }
    }

    protected XElement CreateXbaRootElement()
    {
      XElement root = new XElement("xbaimport",
                                   new XAttribute("SoftwareCompany", "www.xba.net"),
                                   new XAttribute("ApplicationTo", "XBARW"),
                                   new XAttribute("ApplicationFrom", "XBARW_Kontierung"),
                                   new XAttribute("DatabaseFrom", "Bank"),
                                   new XAttribute("DatabaseTo", "XBARW"),
                                   new XAttribute("CompanyFrom", "XBA Software AG"),
                                   new XAttribute("CompanyTo", "'XBA Software AG' "),
                                   new XAttribute("Version", "1.01"));
      return root;
    }

    /// <summary>
    /// Hands the full path back through the out parameter, in the same form the subclasses build
    /// inline. The return value is only the extension, ready to pass on to SaveXBA.
    /// </summary>
    protected string GetFullExportFileName(out string xmlExportFileName)
    {
      string fileName = GetFileName();
      const string extension = ".xml";
      xmlExportFileName = _exportDirectory + @"\Kontoauszüge\Exportiert\" + _MandantPath + @"\" + fileName + extension;
      return extension;
    }

    /// <summary>
    /// Only in the import mode where the configured account was NULL: the first listed number found
    /// in the booking text picks the account. With no match, the default account is booked.
    /// </summary>
    protected void SetAcmsKonto(string bookingText)
    {
        if (norretiaImport)
        {
            // Reset on every call, so an account matched for an earlier transaction does not carry
            // over to this one.
            _AcmsKonto = DefaultKonto;
            // The checks run in this order and the first number found wins, so a text holding two
            // listed numbers gets the account of the earlier check.
            if (bookingText.ToLower().Contains("2038784"))
            {
                _AcmsKonto = "1461";
            }
            else if (bookingText.ToLower().Contains("2068906"))
            {
                _AcmsKonto = "1462";
            }
            else if (bookingText.ToLower().Contains("2068856"))
            {
                _AcmsKonto = "1463";
            }
            else if (bookingText.ToLower().Contains("2068831"))
            {
                _AcmsKonto = "1464";
            }
            else if (bookingText.ToLower().Contains("2211050"))
            {
                _AcmsKonto = "1465";
            }
        }
    }

    protected void SetPostingAccount(string debitCreditIdentifier, XElement rgRow, string kontoSoll, string kontoHaben, string kundenNr)
    {
      // A customer number parsed from the posting text replaces kontoHaben, so such rows book
      // against the customer and not the passed account.
      if (!String.IsNullOrEmpty(kundenNr))
      {
        kontoHaben = kundenNr;
      }


      // D swaps the two accounts: with kontoSoll 1211 and kontoHaben 9999, a D row gets KontoSoll
      // 9999 and KontoHaben 1211, while C keeps them as given. Any other code adds no account
      // elements and only logs a warning.
      switch (debitCreditIdentifier) 
      {
      case "D":
          rgRow.Add(AddElementWithoutAttribute("KontoSoll", kontoHaben));
          rgRow.Add(AddElementWithoutAttribute("KontoHaben", kontoSoll));
          break;
      case "C":
          rgRow.Add(AddElementWithoutAttribute("KontoSoll", kontoSoll));
          rgRow.Add(AddElementWithoutAttribute("KontoHaben", kontoHaben));
          break;
      default:
          _log.WarnFormatOrConsole("Unsupported Identifier: " + debitCreditIdentifier);
          break;
      }
    }

    /// <summary>
    /// Returns null only when constructing OpenItems throws. A text without a reference still
    /// yields an object whose numbers are empty.
    /// </summary>
    protected OpenItems SearchBelegOp(string postingText)
    {
      try
      {
        return new OpenItems(postingText);
      }
      catch (Exception exc)
      {
        _log.Debug(exc.Message);
        _log.Debug("Fehler bei OP suche: " + postingText);
        return null;
      }
    }

    protected XElement AddElementWithoutAttribute(string elementName, string value)
    {
      return new XElement(elementName, value);
    }

    protected XElement AddElementWithAttribute(string elementName, string value)
    {
      // Puts the value into a contents attribute instead of the element text.
      return new XElement(elementName, new XAttribute("contents", value));
    }

    protected string SaveXBA(string xmlExportFileName, string extension, XElement xbaImport)
    {
      // If the target already exists, the name gets a millisecond timestamp, giving
      // name_yyyyMMddHHmmssfff.xml in the same folder. Replace strips every occurrence of the
      // extension from the file name, not only the trailing one.
      if (File.Exists(xmlExportFileName))
      {
        FileInfo fileInfo = new FileInfo(xmlExportFileName);
        xmlExportFileName = string.Format("{0}\\Kontoauszüge\\Exportiert\\{1}\\{2}_{3:yyyyMMddHHmmssfff}{4}", _exportDirectory, _MandantPath, fileInfo.Name.Replace(extension, ""), DateTime.Now, extension);
      }

      var dir = _exportDirectory + @"\Kontoauszüge\Exportiert\" + _MandantPath;

      if (!System.IO.Directory.Exists(dir))
      {
        System.IO.Directory.CreateDirectory(dir);
      }
      xbaImport.Save(xmlExportFileName ?? throw new InvalidOperationException());
      // Returns the name actually written, which differs from the argument when the timestamped
      // name was used.
      return xmlExportFileName;
    }

    /// <summary>
    /// Moves the statement into Importiert\&lt;client&gt; and keeps its file name. File.Move throws
    /// if a file of that name is already there, and the exception reaches the caller.
    /// </summary>
    protected string MoveBankbookingFile(FileInfo sourceFileInfo, string exportDirectory)
    {
      var sourceFile = sourceFileInfo.FullName;
      var dir = exportDirectory + @"\Kontoauszüge\Importiert\" + _MandantPath;
      var targetFile = dir + @"\" + sourceFileInfo.Name;

      if (!System.IO.Directory.Exists(dir))
      {
        System.IO.Directory.CreateDirectory(dir);
      }
      System.IO.File.Move(sourceFile, targetFile);
      return targetFile;
    }

    /// <summary>
    /// Same as MoveBankbookingFile, but the target is the Error\&lt;client&gt; folder. Export calls
    /// it from its catch block.
    /// </summary>
    protected string MoveErrorBankbookingFile(FileInfo sourceFileInfo, string exportDirectory)
    {
      var sourceFile = sourceFileInfo.FullName;
      var dir = exportDirectory + @"\Kontoauszüge\Error\" + _MandantPath;
      var targetFile = dir + @"\" + sourceFileInfo.Name;

      if (!System.IO.Directory.Exists(dir))
      {
        System.IO.Directory.CreateDirectory(dir);
      }
      System.IO.File.Move(sourceFile, targetFile);
      return targetFile;
    }
  }
}
