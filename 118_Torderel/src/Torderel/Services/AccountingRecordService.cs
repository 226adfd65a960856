/*
 * Turns the rows of a DataTable into stored booking records and exports the unexported records as
 * semicolon-separated files. Insertion maps the columns of each row into an AccountingRecord. The
 * export groups the records, writes one file a group with WriteBatch, marks each record exported
 * with a shared export Id and time, and records the run. Every public method opens its own unit of
 * work and repository and commits only after all its writes. The profile overload reads the
 * records in one unit of work and exports them in a second.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Torderel.Torderel.Domain;
using Torderel.Torderel.Repositories;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;

namespace Torderel.Torderel.Services
{
    /// <summary>
    /// Keeps the booking records of the exported documents and writes the records not yet exported as
    /// EXTF*.csv files, one a client, advisor, period and type, which the external importer reads.
    /// </summary>
    public class AccountingRecordService : ServiceBase, IAccountingRecordService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(AccountingRecordService));
        /// <summary>
        /// Gives the amount a comma as its decimal separator.
        /// </summary>
        private static readonly CultureInfo German = new CultureInfo("de-DE");

        /// <summary>
        /// Exports the records of every client that are not yet exported.
        /// </summary>
        public void RunExport(string destinationDirectory, Profile profile, bool exportBeleglink, string bookingText)
        {
            if (profile == null) throw new ArgumentNullException(nameof(profile));

            List<AccountingRecord> records;
            using (var unitOfWork = CreateUnitOfWork())
            {
                // This unit of work is disposed before the export, which opens another one for its
                // updates.
                records = RepositoryFactory.Get<IAccountingRecordRepository>(unitOfWork).GetAllBookingItemsToExport();
            }
            RunExport(destinationDirectory, exportBeleglink, records, bookingText);
        }

        /// <summary>
        /// All rows go through one unit of work and a single Commit after the loop, so an exception
        /// on any row, such as an unparsable amount, skips Commit.
        /// </summary>
        public void InsertBookingItems(DataTable table, string beraterNummer)
        {
            if (table == null) throw new ArgumentNullException(nameof(table));

            using (var unitOfWork = CreateUnitOfWork())
            {
                var repository = RepositoryFactory.Get<IAccountingRecordRepository>(unitOfWork);
                foreach (DataRow row in table.Rows)
                {
                    DateTime belegdatum;
                    // A missing or unparsable date leaves belegdatum at DateTime.MinValue, because
                    // the result of TryParse is not checked; parsing follows the current culture.
                    DateTime.TryParse(Text(row, Constants.Datum), out belegdatum);
                    // Datum is the time of insertion, while Belegdatum comes from the row's date
                    // column. A missing column yields an empty string, except for Umsatz, where
                    // decimal.Parse of an empty string throws a FormatException. Every row gets
                    // the same Beraternummer from the argument.
                    repository.Insert(new AccountingRecord
                    {
                        ArchiveId = Text(row, Constants.ArchiveId),
                        Datum = DateTime.Now,
                        Mandant = Text(row, Constants.Mandant),
                        Konto = Text(row, Constants.Konto),
                        Gegenkonto = Text(row, Constants.Gegenkonto),
                        WKZ = Text(row, Constants.Währung),
                        Umsatz = decimal.Parse(Text(row, Constants.Umsatz)),
                        SollHaben = Text(row, Constants.SollHaben),
                        BUSchlüssel = Text(row, Constants.BU),
                        Belegdatum = belegdatum,
                        BelegFeld1 = Text(row, Constants.Belegfeld1),
                        BelegFeld2 = Text(row, Constants.Belegfeld2),
                        Kostenstelle1 = Text(row, Constants.Kostfeld1),
                        Kostenstelle2 = Text(row, Constants.Kostfeld2),
                        Buchungstext = Text(row, Constants.Buchungstext),
                        Beraternummer = beraterNummer,
                        Jahr = Text(row, Constants.Jahr),
                        Monat = Text(row, Constants.Monat),
                        Typ = Text(row, Constants.Typ),
                        UmsatzsteuerId = Text(row, Constants.UmsatzsteuerId)
                    });
                }
                unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Writes one file a batch, the booking text template (placeholders {Mandant}, {Beraternummer},
        /// {Jahr}, {Monat}, {Typ}) solved as its description, and marks its records exported.
        /// </summary>
        public void RunExport(string destinationDirectory, bool exportBelegLink, List<AccountingRecord> bookingItems, string bookingText)
        {
            // With nothing to export, the method returns before any unit of work is opened, so no
            // export run is recorded.
            if (bookingItems == null || bookingItems.Count == 0)
            {
                _log.InfoFormat("Keine Buchungssätze zum Export vorhanden");
                return;
            }

            // Taken once, so every record of this run gets the same ExportiertAm.
            var exportedOn = DateTime.Now;
            using (var unitOfWork = CreateUnitOfWork())
            {
                var repository = RepositoryFactory.Get<IAccountingRecordRepository>(unitOfWork);
                // The anonymous key compares its five fields by value: records for two clients in
                // the same month and of the same type form two batches, and so do two advisors for
                // one client.
                foreach (var batch in bookingItems.GroupBy(r => new { r.Mandant, r.Beraternummer, r.Jahr, r.Monat, r.Typ }))
                {
                    // A fresh Guid for each batch ties its records to its file; the N format gives
                    // 32 hex digits without hyphens, so batches that differ only in advisor still
                    // get distinct file names.
                    var exportId = Guid.NewGuid();
                    var first = batch.First();
                    var fileName = Path.Combine(destinationDirectory, $"EXTF_{first.Mandant}_{first.Jahr}_{first.Monat}_{first.Typ}_{exportId:N}.csv");
                    // The file is written before its records are marked, and Commit runs only
                    // after the last batch, so an exception midway leaves earlier files on disk
                    // without reaching Commit.
                    WriteBatch(fileName, batch.ToList(), exportBelegLink, SolveBookingText(bookingText, first));
                    _log.InfoFormat("{0} Buchungssätze exportiert nach {1}", batch.Count(), fileName);

                    foreach (var record in batch)
                    {
                        record.Exportiert = true;
                        record.ExportId = exportId;
                        record.ExportiertAm = exportedOn;
                        repository.Update(record);
                    }
                }
                // Adds one run row per call, in the same unit of work as the record updates.
                repository.ExportRunReady();
                unitOfWork.Commit();
            }
        }

        public List<AccountingRecord> GetRecordsToExport(string mandant)
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                // Read fills the list while the unit of work is open, so the list stays usable
                // after disposal.
                return RepositoryFactory.Get<IAccountingRecordRepository>(unitOfWork).GetAllBookingItemsToExportForClient(mandant);
            }
        }

        public void Insert(AccountingRecord record)
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                RepositoryFactory.Get<IAccountingRecordRepository>(unitOfWork).Insert(record);
                unitOfWork.Commit();
            }
        }

        public void Update(AccountingRecord record)
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                RepositoryFactory.Get<IAccountingRecordRepository>(unitOfWork).Update(record);
                unitOfWork.Commit();
            }
        }

        private static string Text(DataRow row, string column)
        {
            // A column absent from the table yields an empty string, and Convert.ToString turns
            // DBNull into an empty string as well.
            return row.Table.Columns.Contains(column) ? Convert.ToString(row[column]) : string.Empty;
        }

        private static string SolveBookingText(string template, AccountingRecord record)
        {
            // A null template becomes empty. A record value that is null removes its placeholder,
            // since string.Replace treats a null new value as empty. Replacements run in the order
            // shown.
            return (template ?? string.Empty)
                .Replace("{" + Constants.Mandant + "}", record.Mandant)
                .Replace("{" + Constants.Beraternummer + "}", record.Beraternummer)
                .Replace("{" + Constants.Jahr + "}", record.Jahr)
                .Replace("{" + Constants.Monat + "}", record.Monat)
                .Replace("{" + Constants.Typ + "}", record.Typ);
        }

        /// <summary>
        /// The first line names the batch (EXTF, advisor, client, year, month, description), the second
        /// the columns; the importer reads the lines after them.
        /// </summary>
        private static void WriteBatch(string fileName, List<AccountingRecord> records, bool exportBelegLink, string description)
        {
            // records[0] exists because a group from GroupBy always has at least one element.
            var first = records[0];
            // The order of the header must match the order of the values below; when
            // exportBelegLink is set, Beleglink is appended last in both.
            var columns = new List<string> { Constants.Umsatz, Constants.SollHaben, Constants.Währung, Constants.Konto, Constants.Gegenkonto, Constants.BU, Constants.Datum,
                Constants.Belegfeld1, Constants.Belegfeld2, Constants.Kostfeld1, Constants.Kostfeld2, Constants.Buchungstext, Constants.UmsatzsteuerId };
            if (exportBelegLink) columns.Add(Constants.Beleglink);

            var lines = new List<string>
            {
                string.Join(";", new[] { "EXTF", first.Beraternummer, first.Mandant, first.Jahr, first.Monat, description }.Select(Quote)),
                string.Join(";", columns.Select(Quote))
            };
            foreach (var record in records)
            {
                // Umsatz is written in German format with exactly two decimals and no thousands
                // separator, e.g. 1234.5 becomes 1234,50. The amount and the date are unquoted,
                // while every text field goes through Quote.
                var values = new List<string> { record.Umsatz.ToString("0.00", German), Quote(record.SollHaben), Quote(record.WKZ), Quote(record.Konto), Quote(record.Gegenkonto),
                    Quote(record.BUSchlüssel), record.Belegdatum.ToString("dd.MM.yyyy"), Quote(record.BelegFeld1), Quote(record.BelegFeld2), Quote(record.Kostenstelle1),
                    Quote(record.Kostenstelle2), Quote(record.Buchungstext), Quote(record.UmsatzsteuerId) };
                // the link names the document by its GUID in capitals, as the DMS index does
                if (exportBelegLink) values.Add(Quote(record.ArchiveId?.ToUpper()));
                lines.Add(string.Join(";", values));
            }
            // WriteAllLines overwrites any existing file of that name and ends each line with a
            // newline.
            File.WriteAllLines(fileName, lines, Encoding.Default);
        }

        private static string Quote(string text)
        {
            // Wraps the text in double quotes and doubles the quotes inside, so ab"c becomes
            // "ab""c"; null becomes a pair of quotes.
            return "\"" + (text ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }
    }
}
