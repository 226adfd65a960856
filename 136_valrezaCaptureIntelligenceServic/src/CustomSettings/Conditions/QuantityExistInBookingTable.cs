/*
 * Condition that passes when the booking table built from line items exists, has rows, has
 * recognition source LineItems, has a Quantity value in every row, and its amounts agree with the
 * Gross field according to TableAmountAndGrossEqual. Configuration is checked first: the Invoice
 * Line Items table definition and the Gross and Quantity fields must all be defined. Each failed
 * step logs an error and returns false at once, so later steps run only when earlier ones passed.
 * On success it marks line items as the booking table to use; exceptions are written only to the
 * class logger and fail the check.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Workflow.Core;
using Ninject;
using System;
using System.Linq;
using valreza.Translation;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    [CustomSettingCondition("Buchungstabelle vollständig aus Einzelpositionen mit Mengen", "", CustomSettingControlType.None, "Alle Buchungszeilen aus Einzelpositionen sind vollständig durch Training erkannt und haben eine Menge zugeordnet")]
    public class QuantityExistInBookingTable : BookingConditionLineItemBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(QuantityExistInBookingTable));

        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings, InternalCustomSettingsResult internalResult)
        {
            try
            {
                MessagePrefix = "Menge für Einzelpositionen:";
                var lineItemTables = Kernel.Instance.Get<ILineItemService>().GetTables();
                // Only the existence of this definition is checked; the rows examined below come
                // from the container's booking table, not from this definition's data table.
                var linIemTable = lineItemTables.FirstOrDefault(c => c.InternalName == "Invoice Line Items");
                if (linIemTable == null)
                {
                    WriteLog(BookingConditions.Constants.Positionsdatentabelle_nicht_definiert, "Error");
                    return false;
                }

                var fieldService = Kernel.Instance.Get<IFieldService>();
                var grossColumn = fieldService.GetFieldByInternalName("Gross");
                if (grossColumn == null)
                {
                    WriteLog(BookingConditions.Constants.Feld_fuer_Bruttobetrag_nicht_definiert, "Error");
                    return false;
                }

                var quantityColumn = fieldService.GetFieldByInternalName("Quantity");
                if (quantityColumn == null)
                {
                    WriteLog(BookingConditions.Constants.Feld_fuer_Menge_nicht_definiert, "Error");
                    return false;
                }

                // Works on the booking table derived from line items, so the check fails whenever
                // the container has no such table.
                var bookingDataTable = container.BookingTableFromLineItems;
                if (bookingDataTable == null)
                {
                    WriteLog(BookingConditions.Constants.Buchungstabelle_Positionsdaten_nicht_vorhanden, "Error");
                    return false;
                }

                // An empty table is rejected here; without this step the row loop would pass it
                // and only the amount comparison would remain.
                if (bookingDataTable.Rows.Count == 0)
                {
                    WriteLog(BookingConditions.Constants.Buchungstabelle_aus_Positionsdaten_keine_Zeilen, "Error");
                    return false;
                }

                // A table from any other recognition source is rejected even if its rows are
                // complete.
                if(bookingDataTable.RecognitionSource != RecognitionSource.LineItems)
                {
                    WriteLog(BookingConditions.Constants.Buchungstabelle_aus_Positionsdaten_falsche_Quelle, "Error");
                    return false;
                }

                var bookingColumn = bookingDataTable.Columns[quantityColumn.Name];
                if (bookingColumn == null)
                {
                    WriteLog(string.Format(BookingConditions.Constants.Spalte_p0_nicht_in_Tabelle_p1, quantityColumn.Name, bookingDataTable.TableName), "Error");
                    return false;
                }

                // Every booking row must have a quantity; the first row lacking a cell or an
                // InternalValue fails the check and is reported with its index plus one, so Index
                // 0 appears as row 1.
                foreach (var row in bookingDataTable.Rows)
                {
                    var quantityCell = row[quantityColumn.Name];

                    if (quantityCell == null || quantityCell.InternalValue == null)
                    {
                        WriteLog(string.Format(BookingConditions.Constants.Zeile_p0_Feld_p1_nicht_vorhanden, row.Index + 1, quantityColumn.Name), "Error");
                        return false;
                    }
                }

                var calculatedAmount = 0M;
                var tableAmount = 0M;
                // The helper returns the calculated and the table amount through out parameters so
                // that a mismatch can log both values, for example 100.00 against 119.00.
                if (!TableAmountAndGrossEqual(grossColumn, bookingDataTable, out calculatedAmount, out tableAmount))
                {
                    WriteLog(string.Format(BookingConditions.Constants.Betraege_aus_Tabellen_passen_nicht, calculatedAmount, tableAmount), "Error");
                    return false;
                }

                WriteLog(BookingConditions.Constants.Menge_fuer_jede_Positionszeile, "Success");
                // Set only after every check passed, so a failed condition leaves the booking
                // table choice as it was.
                this.DocumentContainer.BookingTableToUse = BookingTableToUse.LineItems;
                return true;
            }
            catch (Exception exc)
            {
                _log.Error(exc);
            }

            return false;
        }

        public override bool IsRelevantType(Type type)
        {
            if (type == GetType())
                return true;

            return false;
        }

        public override string GetText(string settings)
        {
            var customSettingTypes = this.GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            var customSettingType = (CustomSettingConditionAttribute)customSettingTypes.ElementAt(0);

            return customSettingType.Text;
        }

        public override string GetTextForDataTable(System.Collections.Generic.Dictionary<int, string> fieldDisplayNames, CustomSettingCondition condition)
        {
            var customSettingTypes = this.GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            var customSettingType = (CustomSettingConditionAttribute)customSettingTypes.ElementAt(0);

            return customSettingType.Text;
        }
    }
}
