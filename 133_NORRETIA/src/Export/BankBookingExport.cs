/*
 * Turns a parsed set of MT940 bank statement blocks into one XML booking import file, then files
 * the source statement away. Export reads the output folder from the profile and builds an
 * xbaimport root holding one Erfassung table. That table has one row carrying the booking date,
 * the reconciliation account and a summary text, and AddGroup then appends one group per
 * transaction. AddGroupRow and SetPostingAccount order the debit and credit accounts by each
 * transaction's D/C flag, using a customer number from OpenItems when one is found. After saving,
 * the source MT940 file moves to an Importiert folder, or to an Error folder if any step throws.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.Learning.Domain.Entities.Profiles;
using Ninject;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices.Log;
using valreza.Mt940;
using valreza.AF.Common.Tools;

namespace NORRETIA.Export
{
    public class BankBookingExport
    {
        /// <summary>
        /// Shared by all instances; only SearchBelegOp writes to it, at debug level, when an
        /// open-item lookup fails.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(BankBookingExport));

        private readonly ILogService _logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
        /// <summary>
        /// Bank account written as Abstimmkonto and placed on one side of every posting row.
        /// </summary>
        private const string Konto = "1211";
        /// <summary>
        /// Counter account for bookings without ACMS in the text, and for ACMS bookings in NULL
        /// mode whose text matches none of the known references.
        /// </summary>
        private const string DefaultKonto = "9999";
        /// <summary>
        /// Overwritten by every Export call before it is read; in NULL mode AddGroup also reassigns
        /// it per ACMS transaction, so its value carries over between transactions.
        /// </summary>
        private string _AcmsKonto = "1363";
        /// <summary>
        /// Client subfolder name used below Exportiert, Importiert and Error; set by Export before
        /// any path is built.
        /// </summary>
        private string _MandantPath = "APR";
        /// <summary>
        /// Nothing in this class sets it back to false, so once an Export call passes NULL, it
        /// stays true for later calls on the same instance.
        /// </summary>
        private bool norretiaImport = false;

        /// <summary>
        /// mandantPath selects the client subfolder. acmsKonto is the counter account for ACMS
        /// bookings, or the literal string NULL to choose that account per transaction from the
        /// booking text.
        /// </summary>
        public void Export(Profile profile, ListMt940Block blocks, string mandantPath, string acmsKonto)
        {
            // Falls back to the fixed default folder when the profile has no value for the
            // setting.
            string exportDirectory = profile.GetCustomSettingValue<string>(
                ProfileCustomSettingConstants.BankBookingXmlExport_Path,
                @"C:\Valreza\Export");


            if (!Directory.Exists(exportDirectory))
                Directory.CreateDirectory(exportDirectory);

            // Opens the export folder in Explorer only on a developer machine; production runs
            // skip this.
            if (DebugTools.IsDeveloperPC())
            {
                ExplorerController.OpenAndRememberExplorer(exportDirectory);
            }

            _MandantPath = mandantPath;
            _AcmsKonto = acmsKonto;

            if (_AcmsKonto == "NULL")
            {
                norretiaImport = true;
            }

            try
            {
                // GetFileName returns a fixed name, so every export for a client aims at the same
                // path; the existence check further down keeps earlier files.
                string fileName = exportDirectory +
                                  @"\Kontoauszüge\Exportiert\" + _MandantPath + "\\" +
                                  GetFileName(blocks) + ".xml";
                var exportDocument = new XElement("xbaimport",
                    new XAttribute("SoftwareCompany", "www.xba.net"),
                    new XAttribute("ApplicationTo", "XBARW"),
                    new XAttribute("ApplicationFrom", "XBARW_Kontierung"),
                    new XAttribute("DatabaseFrom", "Bank"),
                    new XAttribute("DatabaseTo", "XBARW"),
                    new XAttribute("CompanyFrom", "XBA Software AG"),
                    new XAttribute("CompanyTo", "'XBA Software AG' "),
                    new XAttribute("Version", "1.01"));



                var wlTable = new XElement("Table",
                    new XAttribute("Name", "Erfassung"),
                    new XAttribute("Art", "Bank")
                    );
                exportDocument.Add(wlTable);


                var rgRow = new XElement("row");

                // With no blocks, all four values are null. The Buchungsdatum element is then
                // written empty, because XElement ignores null content, and the Text element is
                // left out.
                var buchungsdatum = blocks.Mt940Blocks.FirstOrDefault()?.OpeningBalance.GetBookingDate().ToString("dd.MM.yyyy");
                var currentBlock = blocks.Mt940Blocks.FirstOrDefault()?.StatementNumber2;
                var abBalance = blocks.Mt940Blocks.FirstOrDefault()?.OpeningBalance;
                var ebBalance = blocks.Mt940Blocks.LastOrDefault()?.ClosingBalance;

                rgRow.Add(AddElementWithoutAttribute("Buchungsdatum", buchungsdatum));
                rgRow.Add(AddElementWithoutAttribute("Abstimmkonto", Konto));

                // The summary spans the whole file: the statement number and opening balance come
                // from the first block and the closing balance from the last block.
                if (abBalance != null && ebBalance != null)
                    rgRow.Add(AddElementWithoutAttribute("Text", $"Commerzbank 100203877600 - Auszug {currentBlock} - AB {abBalance.Amount}{abBalance.ConvertDebitCreditIdentifier()} EB {ebBalance.Amount}{ebBalance.ConvertDebitCreditIdentifier()}"));




                var rgTable = new XElement("Table",
                    new XAttribute("Name", "BelegeSH")
                    );

                AddGroup(rgTable, blocks.Mt940Blocks);


                // XElement children are live references, so attaching the row and then filling it
                // with the already built BelegeSH table still yields the complete tree at save
                // time.
                wlTable.Add(rgRow);
                rgRow.Add(rgTable);

                // An existing export is kept: the new file gets a millisecond timestamp suffix,
                // e.g. Bankbuchungen_mt940_valreza_20240101093015123.xml.
                if (File.Exists(fileName))
                {
                    var file = new FileInfo(fileName);
                    fileName = $@"{exportDirectory}\Kontoauszüge\Exportiert\{_MandantPath}\{file.Name.Replace(".xml", "")}_{DateTime.Now:yyyyMMddHHmmssfff}{".xml"}";
                }

                var folderName = exportDirectory + @"\Kontoauszüge\Exportiert\" + _MandantPath;

                // The client folder must exist before Save, which does not create missing
                // directories.
                if (!Directory.Exists(folderName))
                {
                    Directory.CreateDirectory(folderName);
                }

                exportDocument.Save(fileName ?? throw new InvalidOperationException());
                // The source statement moves only after the XML was written. If this move throws,
                // the catch block still tries to move the source to Error, while the saved XML
                // stays in place.
                MoveBankbookingFile(blocks.Mt940File, exportDirectory);
            }
            catch (Exception)
            {
                // The original exception is rethrown after the source file is parked in the Error
                // folder, so callers still see the failure.
                MoveErrorBankbookingFile(blocks.Mt940File, exportDirectory);
                throw;
            }


        }

        /// <summary>
        /// Each transaction of each block becomes its own group with a single row, in file order.
        /// </summary>
        private void AddGroup(XElement rgTable, List<Mt940Block> blocks)
        {
            List<Mt940Transaction> acmsTransactions = new List<Mt940Transaction>();
            string stNo = string.Empty;
            string cur = string.Empty;
            foreach (var block in blocks)
            {
                stNo = block.StatementNumber2;
                cur = block.Currency;
                foreach (var transaction in block.Transactions)
                {
                    // The voucher id uses the value date and the statement number. For example, a
                    // value date of 2024-03-05 in statement 12 gives BB-2024-3-12, because the
                    // month is not zero-padded.
                    DateTime date = transaction.GetValutaDate();
                    var rgGroup = new XElement("group",
                        new XAttribute("Beleg", $"BB-{date.Year}-{date.Month}-{block.StatementNumber2}"),
                        new XAttribute("Datum", date.ToString("dd.MM.yyyy")),
                        new XAttribute("Waehrung", block.Currency));
                    var betrag = transaction.TransactionAmount;
                    var postingText = transaction.GetBookingText();
                    // The match is case-sensitive, so only the upper-case ACMS marker counts.
                    if (postingText.Contains("ACMS"))
                    {
                        if (norretiaImport)
                        {

                            // An ACMS booking with none of these references is booked to the
                            // default account.
                            _AcmsKonto = DefaultKonto;
                            // The references are checked in the order listed and the first match
                            // wins. Lowercasing does not change these digit strings.
                            if (postingText.ToLower().Contains("2038784"))
                            {
                                _AcmsKonto = "1461";

                            }

                            else if (postingText.ToLower().Contains("2068906"))
                            {
                                _AcmsKonto = "1462";

                            }

                            else if (postingText.ToLower().Contains("2068856"))
                            {
                                _AcmsKonto = "1463";

                            }

                            else if (postingText.ToLower().Contains("2068831"))
                            {
                                _AcmsKonto = "1464";

                            }

                            else if (postingText.ToLower().Contains("2211050"))
                            {
                                _AcmsKonto = "1465";

                            }
                        }





                        // Outside NULL mode the account passed to Export is used for every ACMS
                        // booking.
                        AddGroupRow(rgGroup, Konto, _AcmsKonto, betrag, postingText, transaction.DebitCreditIdentifier);
                        rgTable.Add(rgGroup);
                    }
                    else
                    {
                        AddGroupRow(rgGroup, Konto, DefaultKonto, betrag, postingText, transaction.DebitCreditIdentifier);
                        rgTable.Add(rgGroup);
                    }
                }

            }

            if (acmsTransactions.Count > 1)
            {
                double betrag = 0;
                DateTime date = System.DateTime.Now;
                string postingText = string.Empty;
                foreach (var t in acmsTransactions)
                {
                    date = t.GetValutaDate();
                    postingText = t.GetBookingText();
                    if (t.DebitCreditIdentifier.Equals("D"))
                    {
                        betrag -= t.TransactionAmount;
                    }
                    else
                    {
                        betrag += t.TransactionAmount;
                    }
                }


                string DebitCreditIdentifier = "C";

                if (betrag < 0)
                {
                    DebitCreditIdentifier = "D";
                    betrag *= -1;
                }

                var rgGroup = new XElement("group",
                                        new XAttribute("Beleg", $"BB-{date.Year}-{date.Month}-{stNo}"),
                                        new XAttribute("Datum", date.ToString("dd.MM.yyyy")),
                                        new XAttribute("Waehrung", cur));
                AddGroupRow(rgGroup, Konto, DefaultKonto, Math.Round(betrag, 2), postingText, DebitCreditIdentifier);
                rgTable.Add(rgGroup);
            }

        }

        /// <summary>
        /// Builds one posting row: account pair, amount, an always-empty BelegOP and the booking
        /// text as Buchungstext.
        /// </summary>
        private void AddGroupRow(XElement rgGroup, string kontoSoll, string kontoHaben, double betrag, string postingText, string debitCreditIdentifier)
        {
            var rgRow = new XElement("row");
            OpenItems openItems = SearchBelegOp(postingText);
            // A non-empty customer number found in the posting text replaces the counter account;
            // a failed lookup leaves it unchanged.
            SetPostingAccount(debitCreditIdentifier, rgRow, kontoSoll, kontoHaben, openItems?.GetCustomerNumber());

            // The double is formatted with the current culture, and commas become dots. Under a
            // German culture 12.5 prints as 12,5 and ends up as 12.5; no fixed two decimals are
            // forced.
            rgRow.Add(AddElementWithoutAttribute("Betrag", betrag.ToString().Replace(",",".")));
            rgRow.Add(AddElementWithoutAttribute("BelegOP", ""));
            rgRow.Add(AddElementWithoutAttribute("Buchungstext", postingText));

            rgGroup.Add(rgRow);
        }

        /// <summary>
        /// Any exception from the OpenItems constructor is logged at debug level and turned into
        /// null, so a text that cannot be parsed never stops the export.
        /// </summary>
        private OpenItems SearchBelegOp(string postingText)
        {
            try
            {
                return new OpenItems(postingText);
            }
            catch (Exception e)
            {
                _log.Debug(e.Message ?? "");
                _log.Debug($"Fehler bei OP suche: {postingText}");
                return null;
            }
        }

        /// <summary>
        /// For a debit, the bank account 1211 goes to KontoHaben and the counter account or
        /// customer to KontoSoll. A credit is written the other way round. For example, a debit of
        /// 50 without ACMS gives KontoSoll 9999 and KontoHaben 1211.
        /// </summary>
        private void SetPostingAccount(string debitCreditIdentifier, XElement rgRow, string kontoSoll, string kontoHaben, string kundenNr)
        {
            if (!string.IsNullOrEmpty(kundenNr))
            {
                kontoHaben = kundenNr;
            }

            // Any identifier other than D or C adds neither account element, leaving a row with
            // only Betrag, BelegOP and Buchungstext.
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

            }
        }

        /// <summary>
        /// Wraps a value as element text; a null value yields an empty element.
        /// </summary>
        private static XElement AddElementWithoutAttribute(string elementName, string value)
        {
            var element = new XElement(elementName, value);
            return element;
        }

        private static XElement AddElementWithAttribute(string elementName, string value)
        {
            var element = new XElement(elementName, new XAttribute("contents", value));
            return element;
        }

        private List<Mt940Block> GroubBlocks(List<Mt940Block> blocks)
        {
            List<Mt940Block> newBlocks = new List<Mt940Block>();
            Mt940Transaction acmsTransaction = new Mt940Transaction();

            foreach (Mt940Block block in blocks)
            {
                Mt940Block nBlock = new Mt940Block();
                nBlock.AccountNumber = block.AccountNumber;
                nBlock.BLZ = block.BLZ;
                nBlock.ClosingBalance = block.ClosingBalance;
                nBlock.Currency = block.Currency;
                nBlock.InterimBalance60 = block.InterimBalance60;
                nBlock.InterimBalance62 = block.InterimBalance62;
                nBlock.OpeningBalance = block.OpeningBalance;
                nBlock.ReferenceNumber = block.ReferenceNumber;
                nBlock.SheetNo = block.SheetNo;
                nBlock.SheetNo2 = block.SheetNo2;
                nBlock.StatementNumber = block.StatementNumber;
                nBlock.StatementNumber2 = block.StatementNumber2;
                nBlock.TransactionReference = block.TransactionReference;
                nBlock.Transactions = new List<Mt940Transaction>();
                bool first = true;
                foreach (Mt940Transaction transaction in block.Transactions)
                {
                    if (transaction.GetBookingText().Contains("ACMS"))
                    {

                        acmsTransaction = transaction;

                        double amount = transaction.TransactionAmount;
                        if (acmsTransaction.DebitCreditIdentifier.Equals("D"))
                        {
                            amount -= acmsTransaction.TransactionAmount;
                        }
                        else
                        {
                            amount += acmsTransaction.TransactionAmount;
                        }

                        string DebitCreditIdentifier = "C";
                        if (amount < 0)
                        {
                            DebitCreditIdentifier = "D";
                            amount = Math.Abs(amount);
                        }
                        acmsTransaction.DebitCreditIdentifier = DebitCreditIdentifier;
                        acmsTransaction.TransactionAmount = acmsTransaction.TransactionAmount + amount;
                        if (first)
                        {
                            nBlock.Transactions.Add(acmsTransaction);
                        }
                        first = false;
                    }
                    else
                        nBlock.Transactions.Add(transaction);
                }
                newBlocks.Add(nBlock);
            }
            return newBlocks;
        }

        private string GetFileName(ListMt940Block block)
        {
            var fileName = "Bankbuchungen_mt940_valreza";
            return fileName;
        }

        /// <summary>
        /// Moves the processed statement into Importiert under the client folder, creating that
        /// folder first.
        /// </summary>
        private void MoveBankbookingFile(FileInfo blocksMt940File, string exportDirectory)
        {
            var sourcePath = blocksMt940File.FullName;
            var targetPath = exportDirectory + @"\Kontoauszüge\Importiert\" + _MandantPath;
            var filePath = targetPath + "\\" + blocksMt940File.Name;

            if (!Directory.Exists(targetPath))
                Directory.CreateDirectory(targetPath);


            // File.Move throws if a file of that name already exists in the target folder; inside
            // Export that exception leads to the Error move.
            File.Move(sourcePath, filePath);
        }

        /// <summary>
        /// Same move as above but into the Error folder; called only from Export's catch block,
        /// before the exception is rethrown.
        /// </summary>
        private void MoveErrorBankbookingFile(FileInfo blocksMt940File, string exportDirectory)
        {
            var sourcePath = blocksMt940File.FullName;
            var targetPath = exportDirectory + @"\Kontoauszüge\Error\" + _MandantPath;
            var filePath = targetPath + "\\" + blocksMt940File.Name;

            if (!Directory.Exists(targetPath))
                Directory.CreateDirectory(targetPath);


            File.Move(sourcePath, filePath);
        }
    }
}
