/*
 * Closes a small gap between a document's recognized gross total and the sum of a line-item
 * table's gross column by adding the whole gap to one cell of that column. The main
 * SolveDifference finds the gross and net columns from the table's internal name and reads the
 * totals through GetFieldValue, which accepts only results whose source is learning. It refuses to
 * adjust when the gross gap or the net gap is larger than the allowed maximum. Once the checks
 * pass, the gross cells are wrapped in rounding adapters and the private overload picks the cell
 * to change. Each failure returns false with a German message, and any exception is logged and
 * turned into the same result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using Ninject;

namespace valreza.Buchhaltung
{
    /// <summary>
    /// Stateless apart from the two fields, so a single instance can serve many documents. Each
    /// call reads its field definitions from the kernel's IFieldService.
    /// </summary>
    [Programmability("Brutto Cent-Differenzen mit der am weitesten von einer Rundung entfernten Buchungszeile verrechnen")]
    public class CentDiffernceSolver : ICentDiffernceSolver
    {
        /// <summary>
        /// This static logger is used by the instance methods and the static helpers alike, so the
        /// helpers need no instance.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof (CentDiffernceSolver));

        private readonly ILogService _logService = Kernel.Instance.Get<ILogService>();

        /// <summary>
        /// Does the same work as the overload below and throws its message away, so callers only
        /// learn whether the adjustment succeeded.
        /// </summary>
        public bool SolveDifference(RecognitionDocument document, LineItemDataTable table, decimal maxAmountDiffToSolve)
        {
            string message;
            return SolveDifference(document, table, maxAmountDiffToSolve, out message);
        }

        public bool SolveDifference(RecognitionDocument document, LineItemDataTable table, decimal maxAmountDiffToSolve, out string message)
        {
            try
            {
                // An empty table is rejected here, before any field lookup, so the later cell
                // selection always has at least one row to choose from.
                if (table.Rows.Count == 0)
                {
                    message = "Keine Zeilen vorhanden!";
                    return false;
                }

                var fieldService = Kernel.Instance.Get<IFieldService>();

                var grossColumnField = default(Field);
                Field netColumnField;
                if (!GetNetAndGrossColumn(table, fieldService, out grossColumnField, out netColumnField))
                {
                    message = "Keine Brutto/Netto Spalte vorhanden!";
                    return false;
                }


                decimal? grossValue;
                if (!GetGrossTotalValue(document, fieldService, out grossValue))
                {
                    message = "Kein Endbetrag Bruttogesamt vorhanden!";
                    return false;
                }

                if (grossValue == null)
                {
                    message = "Brutto gesamt ist leer";
                    return false;
                }

                var sumGross = table.GetColumnAmount(grossColumnField.Name);
                if (sumGross == null)
                {
                    message = "Bruttospalte nicht in der Tabelle vorhanden!";
                    return false;
                }

                // The gap is taken between absolute values, so a credit note with negative amounts
                // is compared the same way as an invoice. For example, a total of 100.00 and a
                // column sum of 99.98 give 0.02. A total of -100.00 and a sum of -99.98 also give
                // 0.02.
                var difference = Math.Abs(grossValue.Value) - Math.Abs(sumGross.Value);
                // maxAmountDiffToSolve is the largest gap that still counts as rounding. A larger
                // gap points to rows that were recognized wrongly, and the message guesses which
                // way from the sign.
                if (Math.Abs(difference) > maxAmountDiffToSolve)
                {
                    var reason = difference < 0
                                     ? "Es wurden ggf. zu viele Positionen erkannt!"
                                     : "Es wurden ggf. zu wenige Positionen erkannt!";
                    message =
                        string.Format("Abweichung für Brutto Betrag ist zu hoch! Feld:{0}-Tabelle:{1}=Differenz:{2} ({3})",
                                      Math.Abs(grossValue.Value),
                                      Math.Abs(sumGross.Value),
                                      difference, reason);
                    return false;
                }

                // The net check runs even when the gross gap is below a cent. It can only fail
                // this call: if no net total is found, it returns true and the message it sets is
                // replaced by null further down.
                if (!AreNetAmountsCorrect(document, maxAmountDiffToSolve, out message, table, netColumnField, fieldService))
                    return false;

                // Gaps smaller than one cent are treated as balanced, and no cell is touched.
                if (Math.Abs(difference) < 0.01M)
                {
                    _log.DebugFormat("Keine Differenz vorhanden!");
                    message = null;
                    return true;
                }

                // GetOrCreateCell gives every row a gross cell, so a row without an amount can
                // still be chosen to take the gap.
                var grossCells = table.Cast<LineItemDataRow>().Select(lineItemDataRow => lineItemDataRow.GetOrCreateCell(grossColumnField.Name)).ToList();
                
                // The difference from the absolute comparison takes the sign of the column sum (of
                // the total when the sum is zero), so the sum's amount moves to the total's.
                if (sumGross.Value > 0 || (sumGross.Value == 0 && grossValue.Value > 0))
                {
                }
                else
                {
                    // Negative case traced: a sum of -99.98 and a total of -100.00 give 0.02.
                    // Negated, it becomes -0.02, and adding that to a cell brings the sum to
                    // -100.00.
                    difference = (difference * (-1));
                }

                // Only one cell receives the full gap. A null result means the list of cells was
                // empty.
                var cell = SolveDifference(grossCells, difference);

                if (cell != null)
                    _log.InfoFormat("{0} wurde gerundet!", cell);

                // Runs on developer machines only. It sums the column again after the change and
                // logs an error if the total is still more than a cent above it. The try/catch
                // keeps this check from affecting the result.
                if (DebugTools.IsDevelperPC())
                {
                    try
                    {
                        var dif = Math.Abs(grossValue.Value) - Math.Abs(table.GetColumnAmount(grossColumnField.Name).Value);
                        if (dif > 0.01M)
                        {
                            _log.ErrorFormat("Cents wurden nicht richtig aufgelöst! Differenz ist : {0}", dif);
                        }
                    }
                    catch (Exception e)
                    {
                        _log.Error(e);
                    }
                }

                message = null;
                return true;
            }
            catch (Exception e)
            {
                _log.Error(e);
                message = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns true when no net total can be read, because the net check is optional. It
        /// returns false only when the net column sum is missing or its gap with the net total is
        /// larger than the maximum.
        /// </summary>
        private static bool AreNetAmountsCorrect(RecognitionDocument document, decimal maxAmountDiffToSolve, out string message, LineItemDataTable table, Field netColumnField, IFieldService fieldService)
        {
            decimal? sumNet;
            if (!GetNetTotalValue(document, fieldService, out sumNet))
            {
                message = "Kein Endbetrag Nettogesamt vorhanden!";
                return true;
            }

            if (sumNet == null)
            {
                message = "Netto gesamt ist leer";
                return true;
            }

            var sumNet2 = table.GetColumnAmount(netColumnField.Name);
            if (sumNet2 == null)
            {
                message = "Nettospalte nicht in der Tabelle vorhanden!";
                return false;
            }

            // Uses the same absolute-value comparison as the gross check. Nothing is changed here;
            // the net side is only validated.
            var difference = Math.Abs(sumNet.Value) - Math.Abs(sumNet2.Value);
            if (Math.Abs(difference) > maxAmountDiffToSolve)
            {
                var reason = difference < 0
                                 ? "Es wurden ggf. zu viele Positionen erkannt!"
                                 : "Es wurden ggf. zu wenige Positionen erkannt!";
                message =
                    string.Format("Abweichung für Netto Betrag ist zu hoch! Feld:{0}-Tabelle:{1}=Differenz:{2} ({3})",
                                  Math.Abs(sumNet.Value),
                                  Math.Abs(sumNet2.Value),
                                  difference, reason);
                return false;
            }

            message = "";
            return true;
        }

        /// <summary>
        /// Prefers the NetTotal field. If that cannot be read, it adds up whichever of Net, Net2
        /// and Net3 have values. For example, Net = 80 and Net3 = 5 give 85. The result is false
        /// only when none of the four fields yields a value.
        /// </summary>
        private static bool GetNetTotalValue(RecognitionDocument document, IFieldService fieldService, out decimal? netTotalValue)
        {
            var result = GetFieldValue(document, fieldService, out netTotalValue, "NetTotal", true);
            if (!result)
            {
                decimal? netTotal;
                // The boolean results are ignored on purpose. A failed lookup leaves its out value
                // null, and the null checks below skip that value.
                GetFieldValue(document, fieldService, out netTotal, "Net", true);
                decimal? netTotal2;
                GetFieldValue(document, fieldService, out netTotal2, "Net2", true);
                decimal? netTotal3;
                GetFieldValue(document, fieldService, out netTotal3, "Net3", true);

                if (netTotal != null || netTotal2 != null || netTotal3 != null)
                {
                    netTotalValue = 0.0M;
                    if (netTotal != null)
                        netTotalValue += netTotal;
                    if (netTotal2 != null)
                        netTotalValue += netTotal2;
                    if (netTotal3 != null)
                        netTotalValue += netTotal3;

                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Resolves the field by internal name and reads the document's final recognition result
        /// for it. It returns false with a warning if there is no result, if onlyLearning is set
        /// and the source is not learning, or if the value is not a decimal.
        /// </summary>
        private static bool GetFieldValue(RecognitionDocument document, IFieldService fieldService, out decimal? decimalValue, 
            string internalName, bool onlyLearning = true)
        {
            var field = fieldService.GetFieldByInternalName(internalName);
            
            var recognitionResult = document.GetFinalResult(field);
            if (recognitionResult == null)
            {
                _log.WarnFormat("Kein Erkennungs-Ergebnis für {0} vorhanden!", internalName);
                decimalValue = null;
                return false;
            }
            if (onlyLearning && !recognitionResult.RecognitionSource.IsLearning())
            {
                _log.WarnFormat("Kein Erkennungs-Ergebnis aus Training vorhanden!", internalName);
                decimalValue = null;
                return false;
            }

            decimalValue = recognitionResult.InternalValue as decimal?;
            if (decimalValue == null)
            {
                _log.WarnFormat("Kein Wert für {0} vorhanden!", internalName);
                return false;
            }

            return true;
        }

        private static bool GetGrossTotalValue(RecognitionDocument document, IFieldService fieldService, out decimal? grossValue)
        {
            return GetFieldValue(document, fieldService, out grossValue, "Gross", true);
        }

        /// <summary>
        /// Only two table kinds are supported: accounting tables use the posting columns, and
        /// invoice line items use the total-price columns. Success depends only on finding the
        /// gross field, so netColumnField may still be null when this returns true.
        /// </summary>
        private static bool GetNetAndGrossColumn(LineItemDataTable table, IFieldService fieldService, out Field grossColumnField, out Field netColumnField)
        {
            if (table.InternalName == "AccountingTable")
            {
                grossColumnField = fieldService.GetFieldByInternalName("PostingGross");
                netColumnField = fieldService.GetFieldByInternalName("PostingNet");
            }
            else if (table.InternalName == "Invoice Line Items")
            {
                grossColumnField = fieldService.GetFieldByInternalName("TotalPriceGross");
                netColumnField = fieldService.GetFieldByInternalName("TotalPrice");
            }
            else
            {
                _log.WarnFormat("Keine Implementierung zur Bruttoberechnung für {0} vorhanden", table.InternalName);
                grossColumnField = null;
                netColumnField = null;
                return false;
            }

            if (grossColumnField == null)
            {
                _log.WarnFormat("Keine Spalte zum Berechnen von Brutto vorhanden ({0})!", table.InternalName);
                return false;
            }
            return true;
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public LineItemDataCell SolveDifference(List<LineItemDataCell> grossCells, decimal missingDecimalsInTable)
        {
            // Each cell is wrapped for cent precision (two decimals) before the choice is made.
            // For an empty list, the private overload returns null.
            var decimalCellAdapters = grossCells.Select(x => new LineItemDataCellRoundingAdapter(x, 2)).ToList();
            return SolveDifference(decimalCellAdapters, missingDecimalsInTable);
        }

        private LineItemDataCell SolveDifference(List<LineItemDataCellRoundingAdapter> decimalCellAdapters, decimal missingDecimalsInTable)
        {
            // IsNearRounding is a bool, so sorting in descending order puts true first.
            // OrderByDescending keeps the original order among equal keys, so this picks the first
            // cell whose adjusted value would not already be a whole cent, or the first cell
            // overall if there is none.
            LineItemDataCellRoundingAdapter result = decimalCellAdapters.OrderByDescending(x => x.IsNearRounding(missingDecimalsInTable)).FirstOrDefault();
            if (result != null)
            {
                // Writing through the adapter updates the underlying cell. If the cell holds no
                // decimal, the sum is null, nothing changes, and the cell is still returned.
                result.DecimalValue += missingDecimalsInTable;
                return result.Cell;
            }
            return null;
        }

        /// <summary>
        /// Wraps a line-item cell so its InternalValue can be read and written as a nullable
        /// decimal and tested against a rounding precision.
        /// </summary>
        private class LineItemDataCellRoundingAdapter
        {
            private readonly LineItemDataCell _cell;
            private bool _isNearRounding;
            private readonly int _decimalsToRoundTo;

            public LineItemDataCell Cell
            {
                get { return _cell; }
            }

            public LineItemDataCellRoundingAdapter(LineItemDataCell cell, int decimalsToRoundTo = 2)
            {
                _cell = cell;
                _decimalsToRoundTo = decimalsToRoundTo;
            }

            public decimal? DecimalValue
            {
                get { return _cell.InternalValue as decimal?; }
                // The cell's Set is called only when the new value differs from the current one,
                // so setting an unchanged value leaves the cell alone.
                set
                {
                    var cellDecimalValue = _cell.InternalValue as decimal?;
                    if (cellDecimalValue != value)
                    {
                        _cell.Set(value);
                    }
                }
            }

            /// <summary>
            /// Adds the proposed change and then rounds the result up to _decimalsToRoundTo places.
            /// It returns true when that rounding changes the value, that is, when the adjusted
            /// amount has digits beyond the rounding precision.
            /// </summary>
            public bool IsNearRounding(decimal modifyValue)
            {
                var modifiedValue = DecimalValue + modifyValue;
                var roundedUpValue = modifiedValue.Round(_decimalsToRoundTo, RoundingMode.Up);
                return roundedUpValue != modifiedValue;
            }
        }
    }

    /// <summary>
    /// Both overloads let a caller balance gross cents without knowing the implementation, which is
    /// resolved through the kernel.
    /// </summary>
    public interface ICentDiffernceSolver
    {
        bool SolveDifference(RecognitionDocument document, LineItemDataTable table, decimal maxAmountDiffToSolve, out string message);
        bool SolveDifference(RecognitionDocument document, LineItemDataTable table, decimal maxAmountDiffToSolve);
    }
}
