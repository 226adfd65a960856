/*
 * Decides whether a supplier number should be left out of the master-data import by testing it
 * against a configured list of patterns. Each non-blank pattern is read as a regular expression if
 * IsRegex finds one of its marker characters in it. Otherwise it is a prefix wildcard, a suffix
 * wildcard or an exact match. The first pattern that matches logs a warning, adds an information
 * entry to the report passed in and ends the check with true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;

namespace valreza.ImportExport.Import
{
    public class SupplierImportFilter
    {
        private readonly ILog _log;
        private readonly string _externalNumber;
        /// <summary>
        /// Enumerated again on every call and must not be null. A lazy sequence is re-evaluated
        /// each time.
        /// </summary>
        private readonly IEnumerable<string> _supplierNumbersToIgnoreInImport;
        public SupplierImportFilter(ILog log, IEnumerable<string> supplierNumbersToIgnoreInImport)
        {
            _log = log;

            _supplierNumbersToIgnoreInImport = supplierNumbersToIgnoreInImport;
        }

        /// <summary>
        /// Patterns are tried in list order and the method returns at the first hit, so later
        /// patterns are not evaluated for that supplier.
        /// </summary>
        public bool ShouldSupplierBeIgnoredInImport(string clientNumber, CommonDataExchangeReport report, string supplierNumber)
        {
            if (string.IsNullOrWhiteSpace(supplierNumber))
            {
                _log.Warn("SenderNumber is empty");
                // A blank supplier number is never filtered out. It is only logged.
                return false;
            }

            foreach (var supplierNumberToIgnore in _supplierNumbersToIgnoreInImport)   //  supplier numers to exclude in import
            {
                if (string.IsNullOrWhiteSpace(supplierNumberToIgnore))
                {
                    continue; //  try next
                }

                // Errors are caught per pattern, so one bad entry does not stop the others. For
                // example, an invalid regex such as "[12" makes Regex.Match throw
                // ArgumentException, which is logged before the next pattern is tried.
                try
                {
                    var isRegex = IsRegex(supplierNumberToIgnore);
                    var isIgnored = false;

                    if (isRegex)
                    {
                        var match = System.Text.RegularExpressions.Regex.Match(supplierNumber, supplierNumberToIgnore);
                        isIgnored = match.Success;
                    }
                    else
                    {
                        // The trailing star is tested first, and Replace removes every star. So
                        // "40*" keeps "40123", and "*12*" becomes a prefix test for "12".
                        if (supplierNumberToIgnore.EndsWith("*"))
                        {
                            isIgnored = supplierNumber.StartsWith(supplierNumberToIgnore.Replace("*", ""));
                        }
                        else if (supplierNumberToIgnore.StartsWith("*"))
                        {
                            isIgnored = supplierNumber.EndsWith(supplierNumberToIgnore.Replace("*", ""));
                        }
                        else
                        {
                            // Exact match is ordinal and case-sensitive.
                            isIgnored = string.Equals(supplierNumber, supplierNumberToIgnore);
                        }
                    }

                    if (isIgnored)
                    {
                        var reportEntry = $"Der Lieferant mit der Nummer {supplierNumber} wurde gemäß der CustomSetting 'SUPPLIERS_TO_IGNORE_IN_IMPORT' aus dem Stammdatenimport ausgeschlossen";
                        _log.WarnFormat(reportEntry);
                        report.ReportEntries.Add(new ReportEntry(clientNumber, reportEntry, ReportEntryType.Information, null));
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }

            return false;
        }

        /// <summary>
        /// Only ^, $, (, [ and | mark a regex. "^40" and "A|B" are regexes, but "4.0" and "40*" are
        /// not and go through the wildcard or exact branches.
        /// </summary>
        private static bool IsRegex(string supplierNumberToIgnore)
        {
            return supplierNumberToIgnore.Contains("^") || supplierNumberToIgnore.Contains("$") || supplierNumberToIgnore.Contains("(") || supplierNumberToIgnore.Contains("[") || supplierNumberToIgnore.Contains("|");
        }
    }
}
