/*
 * Builds a map from new sender numbers to old ones. Two sender CSV files are read into normalized
 * records and grouped by Mandant. Each new record without an AlteNummer is then matched against
 * the old records of the same Mandant. FindMatchingRecord writes the match straight into the new
 * record, and the write pass reads the results from there. Progress is reported once per new
 * record and once at the end.
 */
using valreza.AF.Common.CSV;
using valreza.AF.Common.Logging;
using valreza.ImportExport.Import;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using valreza.MasterDataMigration.Domain;
using static valreza.AF.Common.Extensions.StringNormalizationAndCorrectionExtensions;

namespace valreza.MasterDataMigration.MigrationLogic
{
    public class SenderOldNewMapping
    {
        private readonly static ILog _log = LogManager.GetLogger(typeof(SenderOldNewMapping));


        /// <summary>
        /// Reads the whole CSV into a DataTable and turns each row into a record through
        /// CreateAddress. Rows with a blank Nummer are logged and dropped, so the result can be
        /// shorter than the row count.
        /// </summary>
        private List<AddressForMapping> GetData(string fileName)
        {
            var senders = new List<AddressForMapping>();
            var senderDataTable = new CSVtoDataTableConverter().ReadFromFile(fileName, CSVConfig.DEFAULT, null);


            for (var index = 0; index < senderDataTable.Rows.Count; index++)
            {
                var addressToImport = CreateAddress(senderDataTable, senderDataTable.Rows[index]);
                // Nummer is what an old row supplies as AlteNummer and what a new row writes as
                // NewValue, so a row without it is useless on either side.
                if (string.IsNullOrWhiteSpace(addressToImport.Nummer))
                {
                    _log.WarnFormat($"Entry without Number: {addressToImport}");
                    continue;
                }
                PepareForEqualityCheck(addressToImport);
                senders.Add(addressToImport);
            }

            return senders;
        }

        /// <summary>
        /// Rewrites, in place, the fields that FindMatchingRecord compares, leaving Nummer,
        /// AlteNummer, PLZ and Mandant as read. Each field it touches must be non-null, which
        /// CreateAddress ensures by substituting empty strings.
        /// </summary>
        private static void PepareForEqualityCheck(AddressForMapping addressToImport)
        {
            addressToImport.Name = addressToImport.Name.ToLower().RemoveSpecialCharsAndWhitespaces();
            addressToImport.Straße = addressToImport.Straße.ToLower().RemoveSpecialCharsAndWhitespaces();
            addressToImport.Ort = addressToImport.Ort.ToLower().RemoveSpecialCharsAndWhitespaces();
            addressToImport.UmsatzsteuerId = addressToImport.UmsatzsteuerId.ToLower().RemoveSpecialCharsAndWhitespaces();
            addressToImport.Steuernummer = addressToImport.Steuernummer.ToLower().RemoveSpecialCharsAndWhitespaces();
            addressToImport.IBAN = addressToImport.IBAN.ToLower().RemoveSpecialCharsAndWhitespaces();
        }

        /// <summary>
        /// Optional columns that are missing from the file become empty strings. Nummer and Name
        /// are read without a Columns.Contains check, so a file lacking either column makes the
        /// DataRow indexer throw.
        /// </summary>
        private AddressForMapping CreateAddress(DataTable senderDataTable, DataRow datarow)

        {
            var address = new AddressForMapping();
            address.Nummer = (datarow["Nummer"]?.ToString() ?? "").Trim();
            // A non-blank AlteNummer in the new file counts as an existing mapping. Matching is
            // skipped for it, but it is still written to the output.
            address.AlteNummer = senderDataTable.Columns.Contains("AlteNummer") ? MasterdataTextNormalizer.NormalizeText((datarow["AlteNummer"]?.ToString() ?? "").Trim()) : string.Empty;
            address.Nummer2 = senderDataTable.Columns.Contains("Nummer2") ? MasterdataTextNormalizer.NormalizeText((datarow["Nummer2"]?.ToString() ?? "").Trim()) : string.Empty;
            address.Mandant = senderDataTable.Columns.Contains("Mandant") ? MasterdataTextNormalizer.NormalizeText((datarow["Mandant"]?.ToString() ?? "").Trim()) : string.Empty;
            address.Name = MasterdataTextNormalizer.NormalizeText(datarow["Name"]?.ToString() ?? "", false);
            // Straße, PLZ and Ort skip NormalizeText. PLZ also skips PepareForEqualityCheck, so it
            // is compared exactly as it appears in the file.
            address.Straße = senderDataTable.Columns.Contains("Straße") ? datarow["Straße"]?.ToString() ?? "" : "";
            address.PLZ = senderDataTable.Columns.Contains("PLZ") ? datarow["PLZ"]?.ToString() ?? "" : "";
            address.Ort = senderDataTable.Columns.Contains("Ort") ? datarow["Ort"]?.ToString() ?? "" : "";
            address.UmsatzsteuerId = senderDataTable.Columns.Contains("UmsatzsteuerId") ? MasterdataTextNormalizer.NormalizeText(datarow["UmsatzsteuerId"]?.ToString() ?? "") : "";
            address.Steuernummer = senderDataTable.Columns.Contains("Steuernummer") ? MasterdataTextNormalizer.NormalizeText(datarow["Steuernummer"]?.ToString() ?? "") : "";
            address.IBAN = senderDataTable.Columns.Contains("IBAN") ? MasterdataTextNormalizer.NormalizeText(datarow["IBAN"]?.ToString() ?? "") : string.Empty;
            return address;
        }

        /// <summary>
        /// Sets AlteNummer on the new addresses in place, then writes every new address that has
        /// one. Being async void, the caller cannot await it; failures are logged and reported
        /// through progress.
        /// </summary>
        public async void CreateMappingFile(string oldSendersTableFileName, string newSendersTableFileName, string fileNameToWriteTo, IProgress<ProgressReport> progress)
        {
            // The method contains no await, so despite async void it runs synchronously to the end
            // on the caller's thread.
            try
            {
            var newSenders = GetData(newSendersTableFileName);
            var oldSenders = GetData(oldSendersTableFileName);
            // Grouping by Mandant keeps matching within one client. Rows with an empty Mandant,
            // including every row of a file without that column, form one group.
            var addressesGroupedByClient = newSenders.GroupBy(x => x.Mandant).ToList();
            var oldAddressesGroupedByClient = oldSenders.GroupBy(x => x.Mandant).ToList();
            var mappingExists = 0;
            var mappingsFound = 0;
            var mappingsNotFound = 0;
            foreach (var addressesForClient in addressesGroupedByClient)
            {
                var clientNo = addressesForClient.Key;
                var addresses = addressesForClient.ToList();
                // PercentComplete restarts for each Mandant and is computed before the record is
                // done. With 4 records it reports 0, 25, 50 and 75, and 100 comes only with the
                // final report.
                for (var index = 0; index < addresses.Count; index++)
                {
                    var newAddress = addresses[index];
                    if (!string.IsNullOrWhiteSpace(newAddress.AlteNummer))
                    {
                        mappingExists++;
                    }
                    else
                    {
                        // This is null when the old file has no rows for this Mandant, and
                        // FindMatchingRecord treats null as no match.
                        var mappingsForSameClient = oldAddressesGroupedByClient.FirstOrDefault(x => x.Key == clientNo)?.ToList();
                        // The match comes back through newAddress.AlteNummer, which is why the
                        // check below reads the address. foundBy only names the key that
                        // succeeded.
                        string foundBy = FindMatchingRecord(mappingsForSameClient, newAddress);

                        if (string.IsNullOrWhiteSpace(newAddress.AlteNummer))
                        {
                            _log.InfoFormat($"Found no Entry for {newAddress}");
                            mappingsNotFound++;
                        }
                        else
                        {
                            // The old record is looked up again only for the log line. Several old
                            // rows can share that Nummer, and only the first is logged.
                            var addressForMappings = mappingsForSameClient.Where(x => x.Nummer == newAddress.AlteNummer).ToList();
                            var oldEntry = addressForMappings.FirstOrDefault();
                            _log.InfoFormat($"Found {newAddress.AlteNummer} for {newAddress.Nummer} by {foundBy} ({newAddress} | {oldEntry})");
                            mappingsFound++;

                        }
                    }

                    var progressReport = new ProgressReport();
                    progressReport.Text = "Mandant: " + newAddress.Mandant + " New:" + newAddress.Nummer + " Old:" + newAddress.AlteNummer;
                    progressReport.PercentComplete = (index * 100) / addresses.Count;
                    progressReport.Context = "Create Mapping";
                    // progress must be non-null for the run to succeed. With null, this call
                    // throws, and the catch then only logs.
                    progress.Report(progressReport);
                }
            }

            // The list is built from newSenders in file order across all clients. It holds both
            // the mappings already present in the file and those just set by matching.
            var listOfData = new List<string>();
            foreach (var addressForMapping in newSenders)
            {
                if (!string.IsNullOrWhiteSpace(addressForMapping.AlteNummer))
                {
                    listOfData.Add(addressForMapping.Mandant + ";" + addressForMapping.AlteNummer + ";" + addressForMapping.Nummer + ";");
                }
            }
            // Only lines identical in all three parts are removed, so one old number can still map
            // to several new numbers.
            listOfData = listOfData.Distinct().ToList();
            using (StreamWriter sw = new StreamWriter(fileNameToWriteTo))
            {
                sw.WriteLine("ExternalClientNumber;OldValue;NewValue;");
                foreach (string line in listOfData)
                {
                    sw.WriteLine(line);
                }
                sw.Flush();
            }

            var finalProgressReport = new ProgressReport();
            // Rows dropped in GetData for a blank Nummer are counted in none of these totals.
            finalProgressReport.Text = $"Create Mapping finished. (Found:{mappingsFound} AlreadySet:{mappingExists} Notfound:{mappingsNotFound})  Wrote file to {fileNameToWriteTo}";
            finalProgressReport.PercentComplete = 100;
            finalProgressReport.Context = "Create Mapping";
            progress.Report(finalProgressReport);
            }
            catch (Exception ex)
            {
                // Success and failure both report 100 percent, so only the text tells them apart.
                _log.WarnFormat($"Create Mapping failed: {ex}");
                var failedProgressReport = new ProgressReport();
                failedProgressReport.Text = $"Create Mapping failed: {ex.Message}";
                failedProgressReport.PercentComplete = 100;
                failedProgressReport.Context = "Create Mapping";
                progress?.Report(failedProgressReport);
            }
        }

        /// <summary>
        /// Tries keys in a fixed order: UmsatzsteuerId, Steuernummer, IBAN, street with PLZ or Ort,
        /// then Name. Each key is tried only while AlteNummer is still blank and the new record's
        /// value for that key is non-blank. A key is accepted when its matches resolve to one old
        /// Nummer; an empty or ambiguous result falls through to the next key. The method returns
        /// the accepted key's name, or an empty string.
        /// </summary>
        private static string FindMatchingRecord(List<AddressForMapping> mappingsForSameClient, AddressForMapping addressForMapping)
        {
            string foundBy = string.Empty;
            if (mappingsForSameClient != null && mappingsForSameClient.Any())
            {
                if (string.IsNullOrWhiteSpace(addressForMapping.AlteNummer))
                {
                    if (!string.IsNullOrWhiteSpace(addressForMapping.UmsatzsteuerId))
                    {
                        var mappingsForCurrentAddress = mappingsForSameClient.Where(x => x.UmsatzsteuerId == addressForMapping.UmsatzsteuerId).ToList();
                        // Several matching rows are accepted only when they share one Nummer. Old
                        // rows 100 and 100 give AlteNummer 100, while 100 and 200 are ambiguous.
                        if (mappingsForCurrentAddress.Count == 1 || (mappingsForCurrentAddress.Count > 1 && mappingsForCurrentAddress.GroupBy(x => x.Nummer).Count() == 1))
                        {
                            foundBy = "UmsatzsteuerId";
                            addressForMapping.AlteNummer = mappingsForCurrentAddress[0].Nummer;
                        }
                    }
                }
                if (string.IsNullOrWhiteSpace(addressForMapping.AlteNummer))
                {
                    if (!string.IsNullOrWhiteSpace(addressForMapping.Steuernummer))
                    {
                        var mappingsForCurrentAddress = mappingsForSameClient.Where(x => x.Steuernummer == addressForMapping.Steuernummer).ToList();
                        if (mappingsForCurrentAddress.Count == 1 || (mappingsForCurrentAddress.Count > 1 && mappingsForCurrentAddress.GroupBy(x => x.Nummer).Count() == 1))
                        {
                            foundBy = "Steuernummer";
                            addressForMapping.AlteNummer = mappingsForCurrentAddress[0].Nummer;
                        }
                    }
                }
                if (string.IsNullOrWhiteSpace(addressForMapping.AlteNummer))
                {
                    if (!string.IsNullOrWhiteSpace(addressForMapping.IBAN))
                    {
                        var mappingsForCurrentAddress = mappingsForSameClient.Where(x => x.IBAN == addressForMapping.IBAN).ToList();
                        if (mappingsForCurrentAddress.Count == 1 || (mappingsForCurrentAddress.Count > 1 && mappingsForCurrentAddress.GroupBy(x => x.Nummer).Count() == 1))
                        {
                            foundBy = "IBAN";
                            addressForMapping.AlteNummer = mappingsForCurrentAddress[0].Nummer;
                        }
                    }
                }
                if (string.IsNullOrWhiteSpace(addressForMapping.AlteNummer))
                {
                    if (!string.IsNullOrWhiteSpace(addressForMapping.Straße))
                    {
                        // Old records are not filtered for blank values, so an empty PLZ on both
                        // sides still compares equal.
                        var mappingsForCurrentAddress = mappingsForSameClient.Where(x => x.Straße == addressForMapping.Straße && x.PLZ == addressForMapping.PLZ).ToList();
                        if (mappingsForCurrentAddress.Count == 1 || (mappingsForCurrentAddress.Count > 1 && mappingsForCurrentAddress.GroupBy(x => x.Nummer).Count() == 1))
                        {
                            foundBy = "StreetAndZip";
                            addressForMapping.AlteNummer = mappingsForCurrentAddress[0].Nummer;
                        }
                        // This check runs even after street-and-PLZ succeeded and overwrites that
                        // result. If PLZ gives 100 and Ort gives 200, AlteNummer ends as 200.
                        mappingsForCurrentAddress = mappingsForSameClient.Where(x => x.Straße == addressForMapping.Straße && x.Ort == addressForMapping.Ort).ToList();
                        if (mappingsForCurrentAddress.Count == 1 || (mappingsForCurrentAddress.Count > 1 && mappingsForCurrentAddress.GroupBy(x => x.Nummer).Count() == 1))
                        {
                            foundBy = "StreetAndCity";
                            addressForMapping.AlteNummer = mappingsForCurrentAddress[0].Nummer;
                        }
                    }
                }
                if (string.IsNullOrWhiteSpace(addressForMapping.AlteNummer))
                {
                    if (!string.IsNullOrWhiteSpace(addressForMapping.Name))
                    {
                        // Name is compared only after every other key failed to resolve.
                        var mappingsForCurrentAddress = mappingsForSameClient.Where(x => x.Name == addressForMapping.Name).ToList();
                        if (mappingsForCurrentAddress.Count == 1 || (mappingsForCurrentAddress.Count > 1 && mappingsForCurrentAddress.GroupBy(x => x.Nummer).Count() == 1))
                        {
                            foundBy = "Name";
                            addressForMapping.AlteNummer = mappingsForCurrentAddress[0].Nummer;
                        }
                    }
                }
            }

            return foundBy;
        }
    }
}
