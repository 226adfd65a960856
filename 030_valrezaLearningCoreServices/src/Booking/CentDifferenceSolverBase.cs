/*
 * Reconciles a line-item table's gross column with the document's gross total when the two differ
 * by only a few cents. The public entry point finds the gross and net columns for the table and
 * reads the gross total, and where available the net total, through the subclass's GetFieldValue.
 * It rejects the table when either gap exceeds the allowed maximum. A remaining gap of at least
 * half a cent is then added, with its sign adjusted, to one gross cell chosen through a rounding
 * adapter. Subclasses only decide where field recognition results come from, while every check and
 * the correction itself are defined here.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Translation;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Core.Services.Booking
{
    public abstract class CentDifferenceSolverBase : ICentDifferenceSolver
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(CentDifferenceSolverBase));

        /// <summary>
        /// Wraps one table cell so its decimal value can be read, written and tested for sub-cent
        /// precision; a write updates both the cell's value and its displayed text.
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
                set
                {
                    // Writes only when the value actually changes, so an equal value leaves the
                    // cell and its text untouched.
                    if (_cell.InternalValue as decimal? != value)
                    {
                        _cell.Set(value);

                        if (value != null)
                        {
                            // Keeps the text in step with the corrected value; a null value leaves
                            // the previous text in place.
                            _cell.Text = value.Value.ToString("#.##");
                        }
                    }
                }
            }

            /// <summary>
            /// Returns true when adding the amount leaves digits beyond the rounding precision. For
            /// example, 10.005 + 0.01 = 10.015, which rounds to a different two-decimal value, so
            /// the cell already carries sub-cent precision.
            /// </summary>
            public bool IsNearRounding(decimal modifyValue)
            {
                var test = DecimalValue + modifyValue;
                var rounded = test.Round(_decimalsToRoundTo);
                return rounded != test;
            }
        }

        /// <summary>
        /// Each subclass implements this to fetch a field's recognized decimal, returning false
        /// when no usable value exists; onlyLearningOrCalculatedSafe restricts which recognition
        /// sources count.
        /// </summary>
        protected abstract bool GetFieldValue(IFieldService fieldService, out decimal? outValue, string internalName, bool onlyLearningOrCalculatedSafe = true);

        /// <summary>
        /// Builds the translation key and its six parameters for a gap too large to fix;
        /// amountFromField and amountFromTable must be non-null because their Value is read.
        /// </summary>
        protected void SetCentDifferenceMessage(string internalTableName, decimal missingCentsInTable, decimal? amountFromField,
                                                decimal? amountFromTable, string columnFieldInternalName, string internalNameField, out string message, out string[] messageParameter)
        {
            // A negative gap means the table's absolute sum exceeds the field's and selects
            // Ggf_zuviele_positionen; zero or a positive gap selects Ggf_zuwenige_positionen.
            var prefixMessage = missingCentsInTable < 0 ? TranslationKeys.Ggf_zuviele_positionen : TranslationKeys.Ggf_zuwenige_positionen;
            // Both amounts are shown without sign in the current culture's currency format, while
            // the difference keeps its sign.
            var amountFromFieldFormat = Math.Abs(amountFromField.Value).ToString("C");
            var amountFromTableFormat = Math.Abs(amountFromTable.Value).ToString("C");
            // Falls back to the generic field name when the column field's internal name is null.
            var columnFieldInternal1 = columnFieldInternalName ?? internalNameField;
            var amountDifferenceFormat = missingCentsInTable.ToString("C");
            // The order matters: the entries fill placeholders p0 to p5 of the message key in
            // turn.
            messageParameter = new[] { internalTableName, columnFieldInternal1, amountFromFieldFormat, amountFromTableFormat, amountDifferenceFormat, prefixMessage };
            message = TranslationKeys.In_Tabelle_p0_Abweichung_p1_Feld_p2_Tabell_p3_Differenz_p4_Hinweis_p5;
        }

        /// <summary>
        /// Verteilt die fehlenden bzw. zuviel vorhanden Cents eines rundungsgefährdeten Feldes einer Tabelle. Der Berechnung liegt die
        /// von MS berechnete Gesamtsumme (Wert im Feld) des Belegs zu Grunde. Bei aktiver Erkennung werden zudem die Erkennungsergebnisse
        /// von betroffenen Tabellenfeldern bereinigt. Dies ist notwendig da über die Lernfunktion die Summe von einem rundungsbehafteten
        /// Feld nicht sinnvoll trainiert werden kann.
        /// </summary>
        /// <param name="table">Betroffene Tabelle</param>
        /// <param name="maxAmountDiffToSolve">Defaultwert 0.1</param>
        public bool SolveDifference(LineItemDataTable table, decimal maxAmountDiffToSolve)
        {
            string message;
            string[] messageParameter;
            return SolveDifference(table, maxAmountDiffToSolve, out message, out messageParameter);
        }

        /// <summary>
        /// Runs the checks in a fixed order, and each failure returns false with a translation key
        /// and parameters: rows present, known columns, a gross total, a gross column sum, a gross
        /// gap within maxAmountDiffToSolve, then the net check. Only after all of these pass is the
        /// gross column changed. Any exception is logged and its text becomes the message.
        /// </summary>
        public bool SolveDifference(LineItemDataTable table, decimal maxAmountDiffToSolve, out string message, out string[] messageParameter)
        {
            // Default parameters for messages that name only the table; later branches overwrite
            // its first entry or replace the array.
            messageParameter = new[] { table.InternalName };

            try
            {
                if (table.Rows.Count == 0)
                {
                    message = TranslationKeys.Keine_Zeilen_p0_vorhanden;
                    return false;
                }

                var fieldService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldService>();

                Field grossColumnField;
                Field netColumnField;
                string columnMessage;
                if (!GetNetAndGrossColumn(table, fieldService, out grossColumnField, out netColumnField, out columnMessage))
                {
                    message = columnMessage;
                    return false;
                }

                decimal? grossTotalValue;
                if (!GetGrossTotalValue(fieldService, out grossTotalValue))
                {
                    messageParameter[0] = "Gross";
                    message = TranslationKeys.Kein_Erkennungsergebnis_fuer_p0;
                    return false;
                }

                if (grossTotalValue == null)
                {
                    messageParameter[0] = "Gross";
                    message = TranslationKeys.Erkennungsergebnis_fuer_p0_ungueltig;
                    return false;
                }

                var grossAmountFromTable = table.GetColumnAmount(grossColumnField.Name);
                if (grossAmountFromTable == null)
                {
                    messageParameter = new[] { table.InternalName, grossColumnField.InternalName };
                    message = TranslationKeys.In_p0_ist_p1_leer;
                    return false;
                }

                // Compares absolute values so the sign of credit documents has no effect. For
                // example, a total of 100.00 and a table sum of 99.98 give 0.02, which is within
                // the default limit of 0.1.
                var missingGrossCentsInTable = Math.Abs(grossTotalValue.Value) - Math.Abs(grossAmountFromTable.Value);

                if (Math.Abs(missingGrossCentsInTable) > maxAmountDiffToSolve)
                {
                    SetCentDifferenceMessage(table.InternalName, missingGrossCentsInTable, grossTotalValue, grossAmountFromTable,
                                             grossColumnField.InternalName, "Gross", out message, out messageParameter);
                    return false;
                }

                // The net comparison only guards the correction; net cells are never changed.
                if (!AreNetAmountsCorrect(maxAmountDiffToSolve, table, netColumnField, fieldService, out message, out messageParameter))
                {
                    return false;
                }

                // Gaps under half a cent count as zero, so amounts that agree to the cent are left
                // alone.
                const decimal epsilonTolerance = 0.005m;
                if (Math.Abs(missingGrossCentsInTable) < epsilonTolerance)
                {
                    _log.DebugFormat("Keine Differenz vorhanden!");
                    message = null;
                    return true;
                }

                return SolveDifference(table, out message, grossColumnField, grossTotalValue, grossAmountFromTable, missingGrossCentsInTable);
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                message = exception.Message;
                return false;
            }
        }

        /// <summary>
        /// Turns the absolute-value gap into a signed amount to add to the gross column, applies it
        /// to one cell and returns true with a null message.
        /// </summary>
        private bool SolveDifference(LineItemDataTable table, out string message, Field grossColumnField, decimal? grossTotalValue, decimal? grossAmountFromTable, decimal missingGrossCentsInTable)
        {
            // GetOrCreateCell gives rows that lack a gross cell a new one, so every row is a
            // candidate.
            var grossColumnDataCells = table
                                            .Cast<LineItemDataRow>()
                                            .Select(lineItemDataRow => lineItemDataRow.GetOrCreateCell(grossColumnField.Name))
                                            .ToList();

            // When total and table share a sign the gap is applied in the direction of that sign.
            if (grossTotalValue > 0 && grossAmountFromTable > 0 || grossTotalValue < 0 && grossAmountFromTable < 0)
            {
                // Debit Credit
                if (grossTotalValue < 0)
                {
                    // For example, with a total of -100.00 and a table of -99.98, the gap 0.02
                    // becomes -0.02, so adding it moves the table to -100.00.
                    missingGrossCentsInTable *= -1;
                }
            }
            else
            {
                // Here the signs differ or one side is zero, so the opposite direction is tried
                // first and kept unless the resulting gap of absolute values exceeds the
                // correction itself. For example, with a total of 0.03 and a table of -0.01, the
                // gap 0.02 becomes -0.02, the table would reach -0.03, and the difference of
                // absolute values is 0, so -0.02 stays.
                missingGrossCentsInTable *= -1;
                var test = missingGrossCentsInTable + grossAmountFromTable.Value;
                var diff = Math.Abs(test) - Math.Abs(grossTotalValue.Value);
                if (Math.Abs(diff) > Math.Abs(missingGrossCentsInTable))
                {
                    missingGrossCentsInTable *= -1;
                }
            }

            var nearRoundingCell = SolveDifference(grossColumnDataCells, missingGrossCentsInTable);
            if (nearRoundingCell != null)
            {
                _log.InfoFormat("{0} wurde um {1} gerundet!", nearRoundingCell, missingGrossCentsInTable);
            }

            // On developer machines, recomputes the gap after the correction and logs an error
            // when more than a cent is still missing; failures here are logged and never change
            // the result.
            if (DebugTools.IsDeveloperPC())
            {
                try
                {
                    var grossAmountFromTableEnd = table.GetColumnAmount(grossColumnField.Name);
                    var missingCentsEnd = Math.Abs(grossTotalValue.Value) - Math.Abs(grossAmountFromTableEnd.Value);
                    if (missingCentsEnd > 0.01m)
                    {
                        _log.ErrorFormat("Cents wurden nicht richtig aufgelöst! Differenz ist : {0}", missingCentsEnd);
                    }
                }
                catch (Exception exception)
                {
                    _log.Error(exception);
                }
            }

            message = null;
            return true;
        }

        /// <summary>
        /// Checks the net total against the net column sum using the same absolute-value rule as
        /// the gross check. A missing or non-decimal net total does not block the correction: the
        /// method returns true, and the caller later overwrites the message set here.
        /// </summary>
        private bool AreNetAmountsCorrect(decimal maxAmountDiffToSolve, LineItemDataTable table, Field netColumnField,
                                          IFieldService fieldService, out string message, out string[] messageParameter)
        {
            messageParameter = new[] { table.InternalName };

            decimal? netTotalValue;
            // Tables filled by learning accept only learned or safely calculated net totals.
            var onlyLearningOrCalculatedSafe = table.RecognitionSource.IsLearning();
            if (!GetNetTotalValue(fieldService, out netTotalValue, onlyLearningOrCalculatedSafe))
            {
                messageParameter[0] = "NetTotal";
                message = TranslationKeys.Kein_Erkennungsergebnis_fuer_p0;
                return true;
            }

            if (netTotalValue == null)
            {
                messageParameter[0] = "NetTotal";
                message = TranslationKeys.Erkennungsergebnis_fuer_p0_ungueltig;
                return true;
            }

            var netAmountFromTable = table.GetColumnAmount(netColumnField.Name);
            if (netAmountFromTable == null)
            {
                messageParameter = new[] { table.InternalName, netColumnField.InternalName };
                message = TranslationKeys.Tabelle_p0_keine_Spalte_p1;
                return false;
            }

            var missingNetCentsInTable = Math.Abs(netTotalValue.Value) - Math.Abs(netAmountFromTable.Value);
            if (Math.Abs(missingNetCentsInTable) > maxAmountDiffToSolve)
            {
                SetCentDifferenceMessage(table.InternalName, missingNetCentsInTable, netTotalValue, netAmountFromTable,
                                         netColumnField.InternalName, "NetTotal", out message, out messageParameter);
                return false;
            }

            message = "";
            return true;
        }

        /// <summary>
        /// Maps the two supported table names to their gross and net column fields; any other
        /// table, or a gross field that can't be found, fails with a logged warning.
        /// </summary>
        private static bool GetNetAndGrossColumn(LineItemDataTable table, IFieldService fieldService, out Field grossColumnField, out Field netColumnField, out string columnMessage)
        {
            columnMessage = "";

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
                columnMessage = TranslationKeys.Keine_Bruttoberechnung_p0;
                _log.WarnFormat(columnMessage, table.InternalName);
                grossColumnField = null;
                netColumnField = null;
                return false;
            }

            if (grossColumnField == null)
            {
                columnMessage = TranslationKeys.Keine_Spalte_Bruttoberechnung_p0;
                _log.WarnFormat(columnMessage, table.InternalName);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Works directly on cells: wraps each one with two-decimal rounding and adds the amount to
        /// one of them, returning that cell, or null for an empty list.
        /// </summary>
        public LineItemDataCell SolveDifference(List<LineItemDataCell> grossCells, decimal missingDecimalsInTable)
        {
            var decimalCellAdapters =
                grossCells
                    .Select(x => new LineItemDataCellRoundingAdapter(x))
                    .ToList();

            return SolveDifference(decimalCellAdapters, missingDecimalsInTable);
        }

        private LineItemDataCell SolveDifference(List<LineItemDataCellRoundingAdapter> decimalCellAdapters, decimal missingDecimalsInTable)
        {
            // Ordering by a bool puts first the cells that would hold sub-cent digits after the
            // change. OrderByDescending is stable, so among equal cells the earliest row wins, and
            // when no cell is flagged the first cell is used.
            var min = decimalCellAdapters
                .OrderByDescending(x => x.IsNearRounding(missingDecimalsInTable))
                .FirstOrDefault();

            if (min != null)
            {
                var currentValue = min.DecimalValue;

                try
                {
                    // Rows whose debit/credit key is S receive the amount with its sign reversed;
                    // lookup errors are logged and the amount stays as it was.
                    var debitCreditCell = min.Cell.ParentRow?.GetCellByInternalName("DebitAndCreditSign");
                    if (debitCreditCell != null)
                    {
                        if ((debitCreditCell.InternalValue as IValueRow)?.Key == "S")
                        {
                            missingDecimalsInTable *= -1;
                        }
                    }
                }
                catch (Exception exception)
                {
                    _log.Error(exception);
                }

                // The amount is rounded to whole cents before it is added, so 0.0249, for example,
                // adds 0.02.
                min.DecimalValue = currentValue + Math.Round(missingDecimalsInTable, 2);

                return min.Cell;
            }

            return null;
        }

        /// <summary>
        /// Prefers the NetTotal field; if it is unusable, sums whichever of Net, Net2 and Net3 are
        /// usable, so Net 50.00 and Net3 20.00 give 70.00. Returns false when none of them are
        /// usable.
        /// </summary>
        protected bool GetNetTotalValue(IFieldService fieldService, out decimal? netTotalValue, bool onlyLearningOrCalculatedSafe = true)
        {
            var success = GetFieldValue(fieldService, out netTotalValue, "NetTotal", onlyLearningOrCalculatedSafe);

            if (!success)
            {
                decimal? net1;
                GetFieldValue(fieldService, out net1, "Net", onlyLearningOrCalculatedSafe);
                decimal? net2;
                GetFieldValue(fieldService, out net2, "Net2", onlyLearningOrCalculatedSafe);
                decimal? net3;
                GetFieldValue(fieldService, out net3, "Net3", onlyLearningOrCalculatedSafe);

                if (net1 != null || net2 != null || net3 != null)
                {
                    netTotalValue = 0.0m;
                    if (net1 != null)
                    {
                        netTotalValue += net1;
                    }

                    if (net2 != null)
                    {
                        netTotalValue += net2;
                    }

                    if (net3 != null)
                    {
                        netTotalValue += net3;
                    }

                    success = true;
                }
            }

            return success;
        }

        protected bool GetGrossTotalValue(IFieldService fieldService, out decimal? grossValue)
        {
            // The gross total is accepted from any recognition source.
            const bool onlyLearningOrCalculatedSafe = false;
            return GetFieldValue(fieldService, out grossValue, "Gross", onlyLearningOrCalculatedSafe);
        }

        /// <summary>
        /// Shared by both subclasses: a null result, a result from a disallowed source or a
        /// non-decimal value yields false with decimalValue null and a logged warning.
        /// </summary>
        protected bool GetFieldValue(out decimal? decimalValue, string internalName, bool onlyLearningOrCalculatedSafe, ISimpleRecognitionResult recognitionResult)
        {
            if (recognitionResult == null)
            {
                _log.WarnFormat("Kein Erkennungs-Ergebnis für {0} vorhanden!", internalName);
                decimalValue = null;
                return false;
            }

            // When restricted, only learning sources, or Learning_Calculated results whose
            // validity is safe, are accepted.
            if (onlyLearningOrCalculatedSafe && !(recognitionResult.RecognitionSource.IsLearning() || recognitionResult.RecognitionSource == RecognitionSource.Learning_Calculated && recognitionResult.Validity.IsSafe()))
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
    }
}
