/*
 * Holds three custom-setting conditions that check a recognized DocumentContainer and return true
 * or false, logging each outcome through the inherited WriteLog.
 * DeliveryPositionsMatchesOrderPositions reads the order-position table from the IoC-resolved line
 * item and field services and requires every row to carry an order-check status of AMOUNT_OK or
 * OK. It also requires each row to pass the inherited CheckRowForOrderPositionNo check.
 * PositionsCompleteByWeightAndFromTraining sets the column and header-sum fields that its base
 * check reads, trying the net-weight pair first and the gross-weight pair second.
 * InvoiceDataCompleteAnySource sets its base's flags in its constructor and tightens the amount
 * validation.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    using valreza.AF.Common;
    using valreza.AF.Common.Extensions;
    using valreza.AF.Common.Logging;
    using valreza.CaptureThis.Common.CaptureIntelligence;
    using valreza.CaptureThis.Common.Extensions;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.CaptureThis.Common.Recognition.LineItems;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Domain.Entities;
    using valreza.Learning.Domain.Entities.CI;
    using valreza.Learning.Domain.Entities.Doctypes;
    using valreza.Learning.Domain.Entities.Recognition;
    using valreza.Workflow.Core;

    using Ninject;

    [CustomSettingCondition("Lieferung/Rechnung stimmt mit Bestellung überein", "",
        CustomSettingControlType.Simple,
        description:"Lieferung/Rechnung stimmt mit Bestellung komplett überein")]
    public class DeliveryPositionsMatchesOrderPositions : OrderPositionsLineItemConditionBase
    {
        /// <summary>
        /// Used only to record exceptions caught in CheckCondition, while condition outcomes go
        /// through WriteLog.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(DeliveryPositionsMatchesOrderPositions));

        public override bool CheckCondition(
            DocumentContainer container,
            CustomSettingCondition settings,
            InternalCustomSettingsResult internalResult)
        {
            try
            {
                // Set before any WriteLog call, so every message written on the paths below
                // carries this prefix.
                MessagePrefix = "Lieferung stimmt mit Bestellung überein: ";
                var internalTableName = this.GetPositionTableForDoctype();

                var liService = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
                var tables = liService.GetTables();
                // Matches the table whose InternalName equals the doctype's position table, and
                // takes the first match if several share the name.
                var orderPositionTable = tables.FirstOrDefault(c => c.InternalName == internalTableName);

                if (orderPositionTable == null)
                {
                    this.WriteLog(
                        BookingConditions.Constants
                            .Positionsdatentabelle_nicht_definiert,
                        "Error");
                    return false;
                }
                var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                var orderPositionNumberField = fieldService.GetFieldByInternalName("OrderPositionNumber");
                if (orderPositionNumberField == null)
                {
                    this.WriteLog(
                        BookingConditions.Constants
                            .Feld_fuer_Bestellpositionsnummer_nicht_definiert,
                        "Error");
                    return false;
                }
                var orderCheckStatusField = fieldService.GetFieldByInternalName("OrderCheckStatus");
                if (orderCheckStatusField == null)
                {
                    this.WriteLog(
                        BookingConditions.Constants
                            .Feld_fuer_Bestellabgleichstatus_nicht_definiert,
                        "Error");
                    return false;
                }

                // Finds the document's own instance of that table by Id, because the definition
                // above only describes the table and holds no row values.
                var orderPositionTableContainer =
                    container.LineItemData.Values.FirstOrDefault(
                        x => x.TableId == orderPositionTable.Id);
                if (orderPositionTableContainer == null)
                {
                    this.WriteLog(
                        BookingConditions.Constants
                            .Positionstabelle_nicht_vorhanden,
                        "Error");
                    return false;
                }
                // Columns and cells are looked up by the field's Name, not its InternalName, so
                // both lookups below depend on that display name.
                var numberColumn = orderPositionTableContainer.Columns[orderPositionNumberField.Name];
                if (numberColumn == null)
                {
                    this.WriteLog(
                        string.Format(
                            BookingConditions.Constants
                                .Spalte_p0_nicht_in_Tabelle_p1,
                            orderPositionNumberField.Name,
                            orderPositionTableContainer.TableName),
                        "Error");
                    return false;
                }

                var checkColumn = orderPositionTableContainer.Columns[orderCheckStatusField.Name];
                if (checkColumn == null)
                {
                    this.WriteLog(
                        string.Format(
                            BookingConditions.Constants
                                .Spalte_p0_nicht_in_Tabelle_p1,
                            orderCheckStatusField.Name,
                            orderPositionTableContainer.TableName),
                        "Error");
                    return false;
                }
                // If the table has no rows, the loop is skipped and the condition reports success
                // and returns true.
                foreach (var orderPositionTableContainerRow in orderPositionTableContainer.Rows)
                {
                    // The first failing row ends the check, so later rows are never inspected or
                    // logged.
                    var numberCell = orderPositionTableContainerRow[orderPositionNumberField.Name];
                    if (numberCell == null || numberCell.InternalValue == null)
                    {
                        this.WriteLog(
                            string.Format(
                                BookingConditions.Constants
                                    .Zeile_p0_Positionsnummer_p1_nicht_vorhanden,
                                orderPositionTableContainerRow.Index + 1,
                                orderPositionNumberField.Name),
                            "Error");
                        return false;
                    }

                    var checkCell = orderPositionTableContainerRow[orderCheckStatusField.Name];
                    if (checkCell == null || checkCell.InternalValue == null)
                    {
                        this.WriteLog(
                            string.Format(
                                BookingConditions.Constants
                                    .Zeile_p0_kein_Bestellabgleichsstatus_p1_nicht_vorhande,
                                orderPositionTableContainerRow.Index + 1,
                                orderCheckStatusField.Name),
                            "Error");
                        return false;
                    }
                    // A status that is not an IValueRow becomes null here and is rejected by the
                    // next check, just like a wrong key.
                    var valueRow = checkCell.InternalValue as IValueRow;

                    // The key comparison is exact and case-sensitive: "OK" and "AMOUNT_OK" pass,
                    // while "ok" or "AMOUNT_DIFF" fail and log the raw status value.
                    if (valueRow == null || (valueRow.Key != "AMOUNT_OK" && valueRow.Key != "OK"))
                    {
                        this.WriteLog(
                            string.Format(
                                BookingConditions.Constants
                                    .Zeile_p0_Bestellabgleichsstatus_p1_nicht_ok,
                                orderPositionTableContainerRow.Index + 1,
                                checkCell.InternalValue),
                            "Error");
                        return false;
                    }
                    // A row must pass both the status check and the inherited position-number
                    // check, and the inherited method writes its own message when it fails.
                    if (!this.CheckRowForOrderPositionNo(orderPositionTableContainerRow, orderPositionNumberField))
                    {
                        return false;
                    }
                }
                this.WriteLog(
                    BookingConditions.Constants
                        .Lieferung_vollstaendig, "Success");
                return true;
            }
            catch (Exception e)
            {
                // Any exception from the services or lookups is logged here and falls through to
                // return false, so the caller never sees it.
                _log.Error(e);
            }
            return false;
        }

        public override bool IsRelevantType(Type type)
        {
            // Exact type equality, so a subclass of this condition is not treated as relevant.
            if (type == this.GetType()) return true;
            return false;
        }

        public override string GetText(string settings)
        {
            // The settings string is ignored, and the text comes from the first
            // CustomSettingConditionAttribute on the runtime type, searched with inheritance.
            var attr = (CustomSettingConditionAttribute)
                       this.GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true).
                           ElementAt(0);
            var text = attr.Text;
            return text;
        }

        public override string GetTextForDataTable(Dictionary<int, string> fieldDisplayNames, CustomSettingCondition condition)
        {
            // The field names and condition arguments are unused, so the data-table text is
            // identical to GetText.
            var attr = (CustomSettingConditionAttribute)
                       this.GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true).
                           ElementAt(0);
            var text = attr.Text;
            return text;
        }
    }

    [CustomSettingCondition(
        "Einzelpositionen Brutto-/Nettogewicht vollständig",
        "",
        CustomSettingControlType.Simple,
        description: "Alle Positionen sind vollständig durch Training erkannt")]
    public class PositionsCompleteByWeightAndFromTraining : LineItemsCompleteByReferenceAndFromTraining
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(PositionsCompleteByWeightAndFromTraining));

        public override bool CheckCondition(DocumentContainer container,
                                            CustomSettingCondition settings,
                                            InternalCustomSettingsResult internalResult)
        {
            MessagePrefix = "Einzelpositionen Brutto-/Nettogewicht vollständig:";
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            // TableColumnField and HeaderSumField are instance state read by the base
            // CheckCondition, so they must be assigned before each base call.
            TableColumnField = fieldService.GetFieldByInternalName("NetWeight");
            HeaderSumField = fieldService.GetFieldByInternalName("NetTotalWeight");
            var result = base.CheckCondition(container, settings, internalResult);
            // Gross weights are tried only when the net pair fails, so a document with complete
            // net weights never has its gross weights examined.
            if (!result)
            {
                // After this fallback the fields stay set to the gross pair, and the second base
                // result becomes the result of the whole condition.
                TableColumnField = fieldService.GetFieldByInternalName("GrossWeight");
                HeaderSumField = fieldService.GetFieldByInternalName("GrossTotalWeight");
                // The same internalResult is passed to both base calls, so the second attempt runs
                // on whatever the first call left there.
                result = base.CheckCondition(container, settings, internalResult);
            }

            return result;
        }
    }

    [CustomSettingCondition(
        "Rechnungsdaten komplett",
        "",
        CustomSettingControlType.Simple,
        description: "Folgende Werte wurden erkannt: \r\n Absender, Dokumenttyp, Dokumentnummer, Dokumentdatum, Beträge: Brutto Netto Steuern (sicher)")]
    public class InvoiceDataCompleteAnySource : InvoiceDataCompleteFromTrainingBase
    {
        /// <summary>
        /// These flags configure the inherited completeness check: any recognition source is
        /// accepted, net and tax are still checked, and amounts must be safe.
        /// </summary>
        public InvoiceDataCompleteAnySource()
        {
            MessagePrefix = "Rechnungsdaten komplett: ";
            IgnoreRecognitionSource = true;
            IgnoreNetAndTaxCheck = false;
            AmountsMustBeSafe = true;
        }
        protected override bool ValidateAmounts(Doctype recognizedDoctype)
        {
            // The second argument is the inverse of IgnoreRecognitionSource, which is false with
            // this constructor, so the source is not required to be training.
            if (!IsAnyTextFilled(AmountsMustBeSafe, !IgnoreRecognitionSource, "Gross"))
                return false;
            // The four net field names are passed together, and this step fails only when
            // IsAnyTextFilled returns false for the whole set.
            if (!IsAnyTextFilled(AmountsMustBeSafe, !IgnoreRecognitionSource, "NetTotal", "Net", "Net2", "Net3"))
                return false;

            // This is true with this constructor, so the base amount validation is consulted after
            // both fill checks succeed.
            if (AmountsMustBeSafe)
            {
                var safe = base.ValidateAmounts(recognizedDoctype);
                if (!safe)
                {
                    // A failed base validation is logged as a warning, unlike the fill checks
                    // above, which return false without writing a message here.
                    WriteLog("Beträge ggf. nicht komplett sicher!", "Warning");
                    return false;
                }
            }
            return true;
        }
    }
}
