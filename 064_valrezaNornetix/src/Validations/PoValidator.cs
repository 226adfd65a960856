/*
 * Checks a purchase order number taken from a captured document field against value lists, then
 * checks the supplier and the net total against the lookup for that number.
 * ValidatePoWithSupplierAndAmount rewrites the field with the first match and marks it plausible,
 * then runs the supplier check and the amount check in that order, and marks the field safe by
 * database only when the combined result passes. Failures are written through WriteLog to the log
 * service taken from the Ninject kernel.
 */
#region

using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.Learning.Core.IServices.Log;
using Ninject;

#endregion

namespace valreza.Nornetix.Validations
{
    public class PoValidator : global::Nornetix.ProgrammabilityHelper
    {
        /// <summary>
        /// WriteLog only logs while this is non-empty, together with the archive id and user name.
        /// </summary>
        private string _barcode;
        private string _archiveId;
        private string _userName;

        /// <summary>
        /// Resolved from the IoC kernel when each validator is created, not passed in.
        /// </summary>
        private readonly ILogService _logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();

        public bool ValidatePoWithSupplierAndAmount()
        {
            var foundPo = false;
            var supplierMismatch = false;
            // A null or empty number skips every check and returns false with nothing logged.
            var poNumber = GetFieldValueAsString(Constants.PONumberFieldName);

            if (!string.IsNullOrEmpty(poNumber))
            {
                List<string> foundPos;
                // On a hit the first matched value replaces the captured text, so later lookups
                // use poNumber as captured while the field holds the matched form.
                if (CheckValueList(poNumber, "OrderNo", "Bestellnummer", out foundPos))
                {
                    SetFieldValue(Constants.PONumberFieldName, foundPos.ElementAt(0));
                    SetFieldPlausible(Constants.PONumberFieldName);

                    // With no supplier number the supplier check is skipped, and foundPo stays
                    // false unless the amount check sets it.
                    var supplierNumber = GetFieldValueAsString("SupplierRefId");
                    if (!string.IsNullOrEmpty(supplierNumber))
                    {
                        var columnNames = new[] { "OrderNo", "Bestellnummer", "SenderNo" };
                        var results = GetColumnValuesFromValueList(poNumber, columnNames);
                        if (results != null && results.Count > 0)
                        {
                            // This is an exact string comparison, so "4711" in the field and
                            // "04711" in the list count as a mismatch.
                            if (results.Contains(supplierNumber))
                            {
                                foundPo = true;
                            }
                            else
                            {
                                foundPo = false;
                                supplierMismatch = true;
                                WriteLog(
                                    "Der Kreditor ist für die Bestellnummer ungültig. Kreditor:{0} Bestellnummer: {1}",
                                    new[] { supplierNumber, poNumber },
                                    "Error");
                            }
                        }
                        else
                        {
                            WriteLog(
                                "Für die Bestellnummer konnte kein Kreditor ermittelt werden. Nummer:{0}",
                                new[] { poNumber },
                                "Error");
                        }
                    }

                    // When this is null, the result comes from the supplier check alone.
                    var nettoSummaFromOcr = GetFieldValue("Netto Gesamt");
                    if (nettoSummaFromOcr != null)
                    {
                        if (!string.IsNullOrEmpty(poNumber))
                        {
                            // Only a value whose runtime type is exactly decimal is compared; any
                            // other type skips the amount check and keeps the supplier result.
                            if (nettoSummaFromOcr.GetType() == typeof(decimal))
                            {
                                var columnNames = new[] { "OrderNo", supplierNumber, "SenderNo", "Bestellnummer", "NetCash" };
                                var results = GetColumnValuesFromValueList(poNumber, columnNames);
                                if (results != null && results.Count > 0)
                                {
                                    var resultListAmounts = new List<decimal>();
                                    foreach (var result in results)
                                    {
                                        // Entries that do not parse as decimal, using the current
                                        // culture, are dropped without logging.
                                        decimal number = 0;
                                        if (decimal.TryParse(result, out number))
                                        {
                                            resultListAmounts.Add(number);
                                        }
                                    }

                                    // Decimal equality ignores scale, so an OCR value of 100.0
                                    // matches a list value of 100.00.
                                    if (resultListAmounts.Contains(((decimal)nettoSummaFromOcr)))
                                    {
                                        // A matching amount cannot undo a supplier mismatch: if
                                        // supplierMismatch is true and the amount matches, foundPo
                                        // still ends false.
                                        foundPo = !supplierMismatch;
                                    }
                                    else
                                    {
                                        // A wrong amount fails the order even when the supplier
                                        // matched.
                                        foundPo = false;
                                        WriteLog(
                                            "Der Betrag ist für die Avanti Bestellnummer ungültig. Kreditor:{0} Bestellnummer: {1}",
                                            new[] { supplierNumber, poNumber },
                                            "Error",
                                            "",
                                            "DEF");
                                    }
                                }
                                else
                                {
                                    WriteLog(
                                        "Für die Avanti Bestellnummer konnte kein Betrag ermittelt werden. Nummer:{0}",
                                        new[] { poNumber },
                                        "Error",
                                        "",
                                        "DEF");
                                }
                            }
                        }
                    }
                }
                else
                {
                    // "DEF" goes into the documentIssue parameter, marking this as a document
                    // issue rather than only a message.
                    WriteLog(
                        "Die AX Bestellnummer wurde nicht gefunden. Nummer:{0}",
                        new[] { poNumber },
                        "Error",
                        "",
                        "DEF");
                }
            }

            if (foundPo)
            {
                // Only a passing supplier or amount check reaches here. The amount check runs
                // after the supplier check and overwrites foundPo, but a matching amount yields
                // true only when the supplier check did not fail.
                SetFieldSafeByDatabase(Constants.PONumberFieldName);
            }

            return foundPo;
        }

        /// <summary>
        /// Parameters are passed to the log service in a fixed order, with the source fixed to
        /// "Nacherfassung"; messageParameter fills the {0} and {1} placeholders of the message.
        /// </summary>
        private void WriteLog(
            string message,
            string[] messageParameter = null,
            string logtype = "Info",
            string messagePrefix = "",
            string documentIssue = "",
            string documentIssueResolveAction = "")
        {
            // Without a barcode the message is dropped silently, so validation results do not
            // depend on logging.
            if (!string.IsNullOrEmpty(_barcode))
            {
                _logService.Insert(
                    _archiveId,
                    message,
                    _barcode,
                    logtype,
                    _userName,
                    "Nacherfassung",
                    messageParameter,
                    messagePrefix,
                    documentIssue,
                    documentIssueResolveAction);
            }
        }
    }
}
