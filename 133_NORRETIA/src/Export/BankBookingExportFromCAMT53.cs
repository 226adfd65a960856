/*
 * Turns a parsed CAMT.053 document into an xbaimport XML file. Export writes one head row holding
 * the opening balance date, the reconciliation account and a text with the statement number and
 * both balances. AddGroup then adds one group per entry across all statements, each holding one
 * posting row from AddGroupRow. After saving, the source file is moved to Importiert. Any
 * exception moves it to Error instead and is rethrown. Init must run first so that the directory,
 * client folder and account are set.
 */
using System;
using System.Linq;
using System.IO;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CAMT35;
using valreza.CAMT35.Models;

using System.Xml.Linq;

namespace NORRETIA.Export
{
  public class BankBookingExportFromCAMT53 : BankBookingExportBase
  {
    private static readonly ILog _log = LogManager.GetLogger(typeof(BankBookingExportFromMT940));
    public string Export(Document camtDoc, FileInfo sourceFileInfo)
    {
      _log.InfoFormatOrConsole(string.Format("BankBookingExportFromCAMT53: {0}", sourceFileInfo));
      // The text NULL from the client configuration switches on the per-transaction account lookup
      // in SetAcmsKonto.
      if(_AcmsKonto == "NULL")
      {
         norretiaImport = true;
      }
      var groups = camtDoc.BkToCstmrStmt;
      var groupHeader = groups.GrpHdr;
      var msgId = groupHeader.MsgId;
      _log.InfoFormatOrConsole("MsgId: " + msgId);

      try
      {
        const string extension = ".xml";
        string fileName = GetFileName();
        string xmlExportFileName = _exportDirectory + @"\Kontoauszüge\Exportiert\" + _MandantPath + @"\" + fileName + extension;
        // Create Root
        XElement xbaImport = CreateXbaRootElement();
        XElement rgTable = new XElement("Table",
                                        new XAttribute("Name", "Erfassung"),
                                        new XAttribute("Art", "Bank"));
        xbaImport.Add(rgTable);

        // Positions
        var blocks = groups.Stmt;
        // Saldo
        var block = blocks.FirstOrDefault();
        // Both balances are read from the first statement only, even when the document holds
        // several: the first balance coded OPBD is the opening balance and the last coded CLBD is
        // the closing balance.
        var balance_AB = block.Bal.FirstOrDefault(x => x.Tp.CdOrPrtry.Item == "OPBD");
        var amount = balance_AB.Amt;
        var balance_EB = block.Bal.LastOrDefault(x => x.Tp.CdOrPrtry.Item == "CLBD");
        var balance_EB_Amount = balance_EB.Amt;

        XElement rgRow = new XElement("row");
        // The head date stays null when no opening balance is found.
        var buchungsdatum = balance_AB != null ? balance_AB.Dt.Item.ToString("dd.MM.yyyy") : null;
        rgRow.Add(AddElementWithoutAttribute("Buchungsdatum", buchungsdatum));
        rgRow.Add(AddElementWithoutAttribute("Abstimmkonto", Konto));
        if (amount != null && balance_EB_Amount != null)
        {
          // D and C become S and H and are appended after each amount in the head text; for
          // example, a credit opening balance reads AB followed by the amount and H.
          var debitCreditIdentifier = ConvertDebitCreditIdentifierForHeadline(balance_AB.GetDebitCreditIdentifier());
          var debitCreditIdentifierEB = ConvertDebitCreditIdentifierForHeadline(balance_EB.GetDebitCreditIdentifier());
          
          var mt40Nummer = block.ElctrncSeqNb;
          var bookingText = AddElementWithoutAttribute("Text", "Commerzbank 123456789000 - Auszug " + mt40Nummer + " - AB " + amount.Value + debitCreditIdentifier + " EB " + balance_EB_Amount.Value + debitCreditIdentifierEB);
          rgRow.Add(bookingText);
        }

        // Tabelle
        var rgGroup = new XElement("Table", new XAttribute("Name", "BelegeSH"));
        AddGroup(rgGroup, blocks);

        // Append
        rgTable.Add(rgRow);
        // Nests the BelegeSH table of groups inside the head row.
        rgRow.Add(rgGroup);
        SaveXBA(xmlExportFileName, extension, xbaImport);
        MoveBankbookingFile(sourceFileInfo, _exportDirectory);
        // Returns the path built above. SaveXBA's result, which differs when a file of that name
        // already existed, is not used here.
        return xmlExportFileName;

      }
      catch (Exception)
      {
        MoveErrorBankbookingFile(sourceFileInfo, _exportDirectory);
        throw;
      }
    }

    /// <summary>
    /// Maps D to S and C to H; any other code passes through unchanged.
    /// </summary>
    public string ConvertDebitCreditIdentifierForHeadline(string debitCreditIdentifier)
    {
      if (debitCreditIdentifier.Equals("D"))
        return "S";
      else
      {
          return debitCreditIdentifier.Equals("C") ? "H" : debitCreditIdentifier;
      }
    }

    private void AddGroup(XElement rgTable, AccountStatement9[] blocks)
    {
      foreach (var block in blocks)
      {
        decimal statementNumber = block.ElctrncSeqNb;
        foreach (var transaction in block.Ntry)
        {
          DateTime date = transaction.ValDt.Item;
          // The month is not zero-padded: a value date in March on statement 12 gives
          // BB-<year>-3-12. The number repeats for entries of the same month and statement.
          var abNummer = string.Format("BB-{0}-{1}-{2}", date.Year, date.Month, statementNumber);
          var rgGroup = new XElement("group",
                                     new XAttribute("Beleg", abNummer),
                                     new XAttribute("Datum", date.ToString("dd.MM.yyyy")),
                                     new XAttribute("Waehrung", transaction.GetCurrency()));

                    
          var bookingText = transaction.GetBookingText();
          _log.InfoFormatOrConsole("Process: " + abNummer + " " + bookingText);
          // The check for ACMS is case-sensitive. Outside the NULL mode, SetAcmsKonto leaves
          // _AcmsKonto as configured, so every ACMS entry books to that account. Other entries
          // book to DefaultKonto.
          if (bookingText.Contains("ACMS"))
          {
                        SetAcmsKonto(bookingText);
            AddGroupRow(rgGroup, Konto, _AcmsKonto, transaction.GetTransactionAmount(), bookingText, transaction.GetDebitCreditIdentifier());
          }
          else
          {
            AddGroupRow(rgGroup, Konto, DefaultKonto, transaction.GetTransactionAmount(), bookingText, transaction.GetDebitCreditIdentifier());
          }
          rgTable.Add(rgGroup);
        }
      }
    }

    private void AddGroupRow(XElement rgGroup, string kontoSoll, string kontoHaben, decimal betrag, string postingText, string debitCreditIdentifier)
    {
      // PostingText
      XElement rgRow = new XElement("row");
      // SearchBelegOp looks for a K<digits>-A<digits>-R<digits> reference. Its customer number, if
      // any, replaces kontoHaben in SetPostingAccount.
      var opNummer = SearchBelegOp(postingText);
      var kundenNr = opNummer.GetCustomerNumber();
      SetPostingAccount(debitCreditIdentifier, rgRow, kontoSoll, kontoHaben, kundenNr);
      // Formats the amount with two decimals in the current culture, then turns a comma separator
      // into a point, so 1234,50 becomes 1234.50. This format has no group separators.
      rgRow.Add(AddElementWithoutAttribute("Betrag", betrag.ToString("0.00").Replace(",", ".")));
      // Always written empty.
      rgRow.Add(AddElementWithoutAttribute("BelegOP", ""));
      rgRow.Add(AddElementWithoutAttribute("Buchungstext", postingText));
      rgGroup.Add(rgRow);
    }

    protected override string GetFileName()
    {
      // Base name of the output file; SaveXBA adds a timestamp when a file with this name already
      // exists.
      string fileName = "Bankbuchungen_camt53_contoso";
      return fileName;
    }
  }
}
