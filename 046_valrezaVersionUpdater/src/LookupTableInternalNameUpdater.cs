/*
 * Gives each lookup table that has no internal name a fixed internal category, chosen from German
 * keywords in its display name, and saves only the tables that were changed. The service factory
 * supplies the lookup table service, which both loads all tables and stores each changed one.
 * Tables whose names match no keyword are logged as warnings and left untouched. Tables that
 * already have an internal name are skipped, so running it again changes nothing already set.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.Lookup;
using System;
using System.Collections.Generic;

namespace valreza.VersionUpdater {
    public class LookupTableInternalNameUpdater {
        private static readonly ILog _log = LogManager.GetLogger(typeof(LookupTableInternalNameUpdater));

        public void UpdateLookupTableInternalNames(IServiceFactory serviceFactory) {
            var lookupVersionService = serviceFactory.Get<ILookupTableService>();
            // The same service instance loads the tables and later saves them, one
            // UpdateLookupTable call per changed table.
            IList<LookupTable> lookupTables = lookupVersionService.GetLookupTables();
            foreach (var table in lookupTables) {
                bool changeTable = false;
                // Only blank or whitespace internal names are filled in; an existing value is
                // never overwritten.
                if (string.IsNullOrWhiteSpace(table.InternalName)) {

                    // Upper-casing makes the keyword tests case-insensitive, so "Empfänger"
                    // becomes "EMPFÄNGER" and matches the Receiver branch.
                    string upperName = table.Name.ToUpper();
                    string internalName = string.Empty;

                    // Branch order decides ties: the first match wins, so "ERP Export" becomes
                    // FactualCheck, not Export. "PROJEKT" counts as accounting only when it is not
                    // part of "PROJEKTSPEZIFISCH", so those names reach the project-specific
                    // branches below.
                    if (upperName.Contains("KONTIERUNG") || upperName.Contains("SACHKONTO") || upperName.Contains("KOSTENSTELLE") || (upperName.Contains("PROJEKT") && !upperName.Contains("PROJEKTSPEZIFISCH"))) {
                        internalName = "Accounting";
                    } else if (upperName.Contains("GENEHMIGUNG") || upperName.Contains("ZUGRIFF") || upperName.Contains("VERTEILUNG")) {
                        internalName = "ApprovalWorkflow";
                    } else if (upperName.Contains("ERP") || upperName.Contains("WARENWIRTSCHAFT")) {
                        internalName = "FactualCheck";
                    } else if (upperName.Contains("ABSENDER")) {
                        internalName = "Sender";
                    } else if (upperName.Contains("RECEIVER") || upperName.Contains("EMPFÄNGER")) {
                        internalName = "Receiver";
                    } else if (upperName.Contains("DOKUMENTTYP")) {
                        internalName = "Doctype";
                    } else if (upperName.Contains("ZAHLUNGSDATEN")) {
                        internalName = "BankData";
                    } else if (upperName.Contains("DOKUMENTZUWEISUNG") || upperName.Contains("BELEGZUWEISUNG") || upperName.Contains("BENUTZERFILTER")) {
                        internalName = "UserAssignment";
                    } else if (upperName.Contains("EXPORT")) {
                        internalName = "Export";
                    } else if (upperName.Contains("RAHMENPREISE")) {
                        internalName = "ControlledPrice";
                    } else if (upperName.Contains("BETRAGSAUFTEILUNG")) {
                        internalName = "AmountSplitting";
                    } else if (upperName.Contains("PROJEKTSPEZIFISCH3")) {
                        internalName = "ProjectSpecific3";
                    } else if (upperName.Contains("PROJEKTSPEZIFISCH2")) {
                        internalName = "ProjectSpecific2";
                    } else if (upperName.Contains("PROJEKTSPEZIFISCH")) {
                        internalName = "ProjectSpecific";
                    } else {
                        _log.Warn($"No Implementation for {table.Name} to set InternalName of LookupTable");
                        // Skips to the next table without saving, since changeTable is still
                        // false.
                        continue;
                    }

                    if (!string.IsNullOrWhiteSpace(internalName)) {
                        _log.InfoFormatOrConsole($"Change InternalName LookupTable for {table.Name} to {internalName}");
                        table.InternalName = internalName;
                        changeTable = true;
                    }
                }
                if (changeTable) {
                    lookupVersionService.UpdateLookupTable(table);
                }
            }
        }
    }
}
