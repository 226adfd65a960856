/*
 * Builds the same xbaimport output as the CAMT.053 exporter, but from parsed MT940 blocks. It
 * writes a head row with the opening balance date, the reconciliation account and a text with the
 * statement number and balances. It then adds one group, with one posting row, for each
 * transaction of every block. The opening balance comes from the first block and the closing
 * balance from the last, and the currency is taken from each block. On success the source moves to
 * Importiert; on any exception it moves to Error and the exception is rethrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.Mt940;

using System.Xml.Linq;

namespace NORRETIA.Export
{
  public class BankBookingExportFromMT940 : BankBookingExportBase
  {
    private static readonly ILog _log = LogManager.GetLogger(typeof(BankBookingExportFromMT940));
    public string Export(ListMt940Block blocks, FileInfo sourceFileInfo)
    {
      _log.InfoFormatOrConsole(string.Format("BankBookingExportFromMT940: {0}", sourceFileInfo));
      // The text NULL from the client configuration switches on the per-transaction account lookup
      // in SetAcmsKonto.
      if(_AcmsKonto == "NULL")
      {
         norretiaImport = true;
      }
      try
      {
        string xmlExportFileName;
        const string extension = ".xml";
        string fileName;
        fileName = GetFileName();
        xmlExportFileName = _exportDirectory + @"\Kontoauszüge\Exportiert\" + _MandantPath + @"\" + fileName + extension;

        // Create Root
        XElement xbaImport = CreateXbaRootElement();
        XElement rgTable = new XElement("Table",
                                        new XAttribute("Name", "Erfassung"),
                                        new XAttribute("Art", "Bank"));
        xbaImport.Add(rgTable);

        // Positions
        // Saldo
        var block = blocks.Mt940Blocks.FirstOrDefault();
        // With an empty block list, the null-conditional access leaves both balances null. The
        // head date is then null, the balance text is skipped, and AddGroup adds no groups.
        var balanceAB = block?.OpeningBalance;
        var balanceEB = blocks.Mt940Blocks.LastOrDefault()?.ClosingBalance;
        XElement rgRow = new XElement("row");
        var buchungsdatum = balanceAB != null ? balanceAB.GetBookingDate().ToString("dd.MM.yyyy") : null;
        rgRow.Add(AddElementWithoutAttribute("Buchungsdatum", buchungsdatum));
        rgRow.Add(AddElementWithoutAttribute("Abstimmkonto", Konto));
        if (balanceAB != null && balanceEB != null)
        {
          // These marks are appended after each amount in the head text.
          var debitCreditIdentifier = balanceAB.ConvertDebitCreditIdentifier();
          var debitCreditIdentifierEB = balanceEB.ConvertDebitCreditIdentifier();
          // The head text uses the statement number of the first block.
          var statementNumber = block?.StatementNumber2;
          var bookingText = AddElementWithoutAttribute("Text", "Commerzbank 123456789000 - Auszug " + statementNumber + " - AB " + balanceAB.Amount + debitCreditIdentifier + " EB " + balanceEB.Amount + debitCreditIdentifierEB);
          rgRow.Add(bookingText);
        }

        // Tabelle
        var rgGroup = new XElement("Table", new XAttribute("Name", "BelegeSH"));
        AddGroup(rgGroup, blocks.Mt940Blocks);

        // Append
        rgTable.Add(rgRow);
        rgRow.Add(rgGroup);
        SaveXBA(xmlExportFileName, extension, xbaImport);
        MoveBankbookingFile(sourceFileInfo, _exportDirectory);
        // Returns the path built above; SaveXBA's result, which differs when a file of that name
        // already existed, is not used.
        return xmlExportFileName;
      }
      catch (Exception)
      {
        MoveErrorBankbookingFile(sourceFileInfo, _exportDirectory);
        throw;
      }
    }

    private void AddGroup(XElement rgTable, List<Mt940Block> blocks)
    {
      foreach (var block in blocks)
      {
        foreach (var transaction in block.Transactions)
        {
          var date = transaction.GetValutaDate();
          // The month is not zero-padded: a value date in March in block statement 12 gives
          // BB-<year>-3-12.
          var abNummer = string.Format("BB-{0}-{1}-{2}", date.Year, date.Month, block.StatementNumber2);
          var rgGroup = new XElement("group",
                                     new XAttribute("Beleg", abNummer),
                                     new XAttribute("Datum", date.ToString("dd.MM.yyyy")),
                                     new XAttribute("Waehrung", block.Currency));
          var bookingText = transaction.GetBookingText();
          _log.InfoFormatOrConsole("Process: " + abNummer + " " + bookingText);
          // The check for ACMS is case-sensitive. Only such texts go through SetAcmsKonto; all
          // others book to DefaultKonto.
          if (bookingText.Contains("ACMS"))
          {
                        SetAcmsKonto(bookingText);
            AddGroupRow(rgGroup, Konto, _AcmsKonto, transaction.TransactionAmount, bookingText, transaction.DebitCreditIdentifier);
          }
          else
          {
            AddGroupRow(rgGroup, Konto, DefaultKonto, transaction.TransactionAmount, bookingText, transaction.DebitCreditIdentifier);
          }
          rgTable.Add(rgGroup);
        }
      }
    }
    

    /// <summary>
    /// Same as the CAMT version, except the amount is a double. "0.00" rounds to two decimals, so
    /// 12.345 becomes 12.35 or 12.34, depending on its binary value, before a comma separator is
    /// swapped for a point.
    /// </summary>
    private void AddGroupRow(XElement rgGroup, string kontoSoll, string kontoHaben, double betrag, string postingText, string debitCreditIdentifier)
    {
      // PostingText
      XElement rgRow = new XElement("row");
      var opNummer = SearchBelegOp(postingText);
      var kundenNr = opNummer.GetCustomerNumber();
      SetPostingAccount(debitCreditIdentifier, rgRow, kontoSoll, kontoHaben, kundenNr);
      rgRow.Add(AddElementWithoutAttribute("Betrag", betrag.ToString("0.00").Replace(",", ".")));
      rgRow.Add(AddElementWithoutAttribute("BelegOP", ""));
      rgRow.Add(AddElementWithoutAttribute("Buchungstext", postingText));
      rgGroup.Add(rgRow);
    }

    protected override string GetFileName()
    {
      // Base name of the output file; SaveXBA adds a timestamp when a file with this name already
      // exists.
      string fileName = "Bankbuchungen_mt940_contoso";
      return fileName;
    }
  }
}
