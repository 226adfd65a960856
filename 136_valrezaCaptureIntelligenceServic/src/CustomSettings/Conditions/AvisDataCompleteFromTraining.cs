/*
 * Decides whether an avis document's doctype, sender, document date, document number and amounts
 * are all valid and come from an acceptable source. The abstract base routes CheckCondition into a
 * doctype-specific RunValidations override. That override checks the recognized doctype and then
 * calls the shared RunValidations overload, which runs every single validation, logs each failure
 * and combines the results. Amount validation requires the header total to be safe. It then
 * compares that total with the summed position amounts of the Avis Line Items table. The two
 * concrete conditions differ only in their message prefix and the doctype name they accept.
 */
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.Workflow.Core;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using Constants = valreza.CaptureIntelligence.Services.CustomSettings.Conditions.BookingConditions.Constants;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    public abstract class AvisDataCompleteFromTrainingBase : BookingConditionBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(AvisDataCompleteFromTrainingBase));

        /// <summary>
        /// Implementations fill both out values through ValidateDoctype; CheckCondition discards
        /// them and uses only the returned bool.
        /// </summary>
        protected abstract bool RunValidations(out Doctype recognizedDoctype, out ValidityContainer validity4doctype);

        public override bool CheckCondition(DocumentContainer container, Learning.Domain.Entities.CI.CustomSettingCondition settings, InternalCustomSettingsResult internalResult)
        {
            try
            {
                Doctype recognizedDoctype = null;
                ValidityContainer validity4doctype = null;
                return RunValidations(out recognizedDoctype, out validity4doctype);
            }
            catch (Exception ex)
            {
                // Exceptions from any validation, including a failed decimal.Parse in
                // CheckAvisTableData, end up logged here and give a false result.
                _log.Error(ex);
            }
            return false;
        }

        /// <summary>
        /// Non-short-circuit &amp;= makes every validation run and log its own failure even after
        /// an earlier one failed. For example, an invalid doctype plus a blank document number
        /// gives two error entries and a false result, while the date, sender and amount checks
        /// still run.
        /// </summary>
        protected bool RunValidations(bool doctypeValid, string internalNameOfDoctype)
        {
            var valid = true;
            valid &= doctypeValid;

            if (!doctypeValid)
            {
                WriteLog(Translation.TranslationKeys.p0_nicht_validiert, new string[] { "Doctype" }, SeverityConstants.Error);
            }

            var senderValid = ValidateSender();
            valid &= senderValid;
            if (!senderValid)
            {
                WriteLog(Translation.TranslationKeys.p0_nicht_validiert, new string[] { "SupplierRefId" }, SeverityConstants.Error);
            }

            var dateValid = ValidateAvisDate();
            valid &= dateValid;
            if (!dateValid)
            {
                WriteLog(Translation.TranslationKeys.p0_nicht_validiert, new string[] { "DocumentDate" }, SeverityConstants.Error);
            }

            var numberValid = ValidateAvisNumber();
            valid &= numberValid;
            if (!numberValid)
            {
                WriteLog(Translation.TranslationKeys.p0_nicht_validiert, new string[] { "DocumentNumber" }, SeverityConstants.Error);
            }

            var sumValid = ValidateTableAmounts();
            valid &= sumValid;
            if (!sumValid)
            {
                WriteLog(Translation.TranslationKeys.Fehler_Betragsvalidierung, SeverityConstants.Error);
            }

            // The success message with the given doctype name is logged only when all five checks
            // pass.
            if (valid)
            {
                WriteLog(Translation.TranslationKeys.Daten_p0_komplett, new string[] { internalNameOfDoctype }, SeverityConstants.Success);
                return true;
            }
            else
            {
                WriteLog("Dokument konnte nicht vollständig validiert werden, da nicht alle Bedingungen erfüllt sind.", SeverityConstants.Error);
            }

            return false;
        }       

        /// <summary>
        /// Returns null when no table definition named Avis Line Items exists. Otherwise it returns
        /// the document's table, fetched by the same internal name; CheckAvisTable treats a null
        /// table as not recognized.
        /// </summary>
        protected LineItemDataTable GetAvisTable()
        {
            var lineItemService = Kernel.Instance.Get<ILineItemService>();

            var tables = lineItemService.GetTables();
            var lineItem = tables.FirstOrDefault(c => c.InternalName == "Avis Line Items");

            if (lineItem == null)
            {
                WriteLog(Constants.Avistabelle_nicht_definiert, null, SeverityConstants.Error,
                    "KU", Learning.Domain.Entities.Log.ResolveAction.KU_Avistabelle_null);
                return null;
            }

            var lineItemDataTable = DocumentContainer.GetTableByInternalName("Avis Line Items");

            return lineItemDataTable;
        }

        protected bool CheckAvisTableData(LineItemDataTable avisDataTable)
        {
            var isValide = false;

            // The header total must be present before any rows are read; a null value fails the
            // check at once.
            var fieldValue = GetFieldValue("TotalAvisGrossAfterCashDiscount");

            if (fieldValue == null)
            {
                WriteLog(Constants.Feld_p0_nicht_erkannt, new String[] { "TotalAvisGrossAfterCashDiscount" }, SeverityConstants.Error,
                    "TU", Learning.Domain.Entities.Log.ResolveAction.TU_kein_Wert_erkannt);

                return false;
            }

            // The tolerance comes from the profile setting and is 0.03 when the setting is unset.
            decimal productTolerance = Profile.GetCustomSettingValue<decimal>(ProfileCustomSettingConstants.Validation_ProductTolerance, (decimal)0.03);

            decimal? totalAvisGross = 0;

            var field = avisDataTable.GetColumnByInternalNameOrName("AvisPositionGrossAfterCashDiscount");
            // A row whose position amount cell is missing or null is skipped instead of failing,
            // and blank text counts as zero.
            foreach (var row in avisDataTable.Rows)
            {
                var cell = row.GetCellByColumn(field);
                if (cell == null || cell.InternalValue == null) {
                    continue;
                }

                // The euro sign is removed before parsing. decimal.Parse uses the current thread
                // culture, so the accepted decimal and group separators depend on it.
                var number = cell.InternalValue.ToString().Replace("€", "").Trim();
                decimal amount = 0.0m;
                if (!string.IsNullOrWhiteSpace(number))
                    amount = decimal.Parse(number);
                totalAvisGross += amount;                
            }

            // If the plain sum does not match, the comparison is retried with the sum's absolute
            // value. Positions summing to -75.00 are then compared as 75.00 against a header total
            // of 75.00.
            if (!fieldValue.IsSimilar(totalAvisGross, productTolerance))
            {
                if (totalAvisGross != null)
                {
                    totalAvisGross = Math.Abs(totalAvisGross.Value);
                }
                if (!fieldValue.IsSimilar(totalAvisGross, productTolerance)) {
                    // The difference is the header total minus the possibly absolute position sum;
                    // for example, 100.00 and 99.50 give 0.50, which is logged together with both
                    // values and the tolerance.
                    var difference = (fieldValue.Value - totalAvisGross.Value).ToString(Constants.FORMAT_DECIMAL);
                    var parameter3 = new String[]
                  {
                        "TotalAvisGrossAfterCashDiscount", fieldValue.Value.ToString(Constants.FORMAT_DECIMAL), "AvisPositionGrossAfterCashDiscount", totalAvisGross.Value.ToString(Constants.FORMAT_DECIMAL), difference, productTolerance.ToString(Constants.FORMAT_DECIMAL)
                  };
                    WriteLog(Constants.p0p1_Felder_p2p3_Tabellen_weichen_p4_ab_Toleranz_p5, parameter3, SeverityConstants.Error);
                    return false;
                }
            }
            return true;
        }

        protected virtual bool ValidateTableAmounts() {
            var fieldsToCheck = new List<string>();
            fieldsToCheck.Add("TotalAvisGrossAfterCashDiscount");
            // The header total must pass AllAmountFieldsSafe first, with the source check on
            // unless IgnoreRecognitionSource is set. Only then is the avis table compared.
            var valid = AllAmountFieldsSafe(fieldsToCheck, !IgnoreRecognitionSource);

            if (valid)
            {
                if (CheckAvisTable())
                {
                    WriteLog("Rechnungsbeträge sind sicher", SeverityConstants.Success);
                }
                else
                {
                    // A failed table comparison has already logged its own reason, so no further
                    // message is written here.
                    return false;
                }
            }
            else
            {
                WriteLog("{0} ist nicht sicher oder aus der falschen Quelle", new String[] { "TotalAvisGrossAfterCashDiscount" }, SeverityConstants.Error,
                      "TU", Learning.Domain.Entities.Log.ResolveAction.TU_Feld_nicht_validiert);
            }

            return valid;
        }

        protected bool CheckAvisTable()
        {
            // Separates three failure causes, each with its own issue class and resolve action: no
            // table, a table with zero rows, or a sum mismatch, which CheckAvisTableData logs
            // itself.
            var avisDataTable = GetAvisTable();
            if (avisDataTable != null)
            {
                if (avisDataTable.Rows.Count != 0)
                {
                    var check = CheckAvisTableData(avisDataTable);
                    if (check)
                    {
                        return true;
                    }
                }
                else
                {
                    WriteLog(valreza.CaptureIntelligence.Services.CustomSettings.Conditions.BookingConditions.Constants.Avistabelle_keine_Zeilen, null, SeverityConstants.Error,
                      "TU", Learning.Domain.Entities.Log.ResolveAction.TU_kein_Wert_erkannt);
                }
            }
            else
            {
                WriteLog(valreza.CaptureIntelligence.Services.CustomSettings.Conditions.BookingConditions.Constants.Avistabelle_nicht_vorhanden, null, SeverityConstants.Error,
                      "EU", Learning.Domain.Entities.Log.ResolveAction.EU_Avistabelle_nichterkannt);
            }

            return false;
        }

        protected bool ValidateAvisDate()
        {
            // Delegates entirely to the inherited CheckDocumentDate for the DocumentDate field.
            return CheckDocumentDate("DocumentDate");
        }

        protected bool ValidateAvisNumber()
        {
            var internalName = "DocumentNumber";
            var fieldResult = GetResultByInternalName(internalName);
            // A number counts only if its text is not blank and IsSourceValid accepts its
            // recognition source; a missing or blank value logs an error without an issue class.
            if (fieldResult != null && !string.IsNullOrWhiteSpace(fieldResult.Text))
            {
                if (IsSourceValid(fieldResult))
                {
                    WriteLog("{0} '{1}' ist sicher", new String[] { internalName, fieldResult.Text }, SeverityConstants.Success);
                    return true;
                }
                else
                {
                    WriteLog(Learning.Domain.Entities.Log.DocumentIssueConstants.Feld_p0_Erkennungsquelle_p1_nicht_ausreichend,
                        new string[] { internalName, fieldResult.RecognitionSource.ToString() }, SeverityConstants.Error,
                        "TU", Learning.Domain.Entities.Log.ResolveAction.TU_Erkennungsquelle_NOK);
                    return false;
                }

            }
            else
            {
                WriteLog("Wert für {0} nicht gefunden", new string[] { internalName }, SeverityConstants.Error);
            }

            return false;
        }
    }

    [Obsolete("Ersetzt durch Alle Pflichtfelder gefüllt (nur Training zulässig) - Wenn Dokumenttyp im VD gewählt werden kann")]
    [CaptureThis.Common.CaptureIntelligence.CustomSettingCondition("Lastschriftavis komplett trainiert", "", CaptureThis.Common.CaptureIntelligence.CustomSettingControlType.CheckBox,
    "Folgende Werte durch Training angelernt: \r\n" +
     " Absender, Dokumenttyp, Dokumentnummer, Dokumentdatum, Beträge: Positionen und Zahlbetrag (sicher)")]
    public class PaymentAvisDataCompleteFromTraining : AvisDataCompleteFromTrainingBase
    {
        public PaymentAvisDataCompleteFromTraining()
        {
            // With IgnoreRecognitionSource false, ValidateTableAmounts passes true to
            // AllAmountFieldsSafe, so the total's recognition source is checked.
            MessagePrefix = "Lastschriftavis komplett: ";
            IgnoreRecognitionSource = false;
            AmountsMustBeSafe = false;
        }

        protected override bool RunValidations(out Doctype recognizedDoctype, out ValidityContainer validity4doctype)
        {
            // The doctype validation result is only passed on. The gate below returns false
            // without running the other validations when the recognized doctype is neither a
            // standard avis type nor named Lastschriftavis.
            var doctypeValid = ValidateDoctype(out recognizedDoctype, out validity4doctype, true);

            var internalName_LSA = "Lastschriftavis";
            if (!recognizedDoctype.StandardDoctype.IsAvis() && recognizedDoctype.Name != internalName_LSA)
            {
                WriteLog(Translation.TranslationKeys.p0_ist_kein_p1, new string[] { "Doctype", internalName_LSA }, "Info");
                return false;
            }

            // doctypeValid may still be false here; the shared overload then logs the doctype
            // failure together with any others.
            return RunValidations(doctypeValid,internalName_LSA);
        }
    }

    [Obsolete("Ersetzt durch Alle Pflichtfelder gefüllt (nur Training zulässig) - Wenn Dokumenttyp im VD gewählt werden kann")]
    [CaptureThis.Common.CaptureIntelligence.CustomSettingCondition("Zahlungsavis komplett trainiert", "", CaptureThis.Common.CaptureIntelligence.CustomSettingControlType.CheckBox,
    "Folgende Werte durch Training angelernt: \r\n" +
     " Absender, Dokumenttyp, Dokumentnummer, Dokumentdatum, Beträge: Positionen und Zahlbetrag (sicher)")]
    public class AvisDataCompleteFromTraining : AvisDataCompleteFromTrainingBase
    {
        public AvisDataCompleteFromTraining()
        {
            // These are the same settings as the Lastschriftavis condition; only the prefix and
            // the accepted doctype name differ.
            MessagePrefix = "Zahlungsavisdaten komplett: ";
            IgnoreRecognitionSource = false;
            AmountsMustBeSafe = false;
        }

        protected override bool RunValidations(out Doctype recognizedDoctype, out ValidityContainer validity4doctype)
        {
            var doctypeValid = ValidateDoctype(out recognizedDoctype, out validity4doctype, true);

            // The variable name matches the other class but holds Zahlungsavis here; it is both
            // the accepted doctype name and the name used in the success message.
            var internalName_LSA = "Zahlungsavis";
            if (!recognizedDoctype.StandardDoctype.IsAvis() && recognizedDoctype.Name != internalName_LSA)
            {
                WriteLog(Translation.TranslationKeys.p0_ist_kein_p1, new string[] { "Doctype", internalName_LSA }, "Info");
                return false;
            }

            return RunValidations(doctypeValid, internalName_LSA);
        }
    }
}
