/*
 * Checks that a recognized document meets the completion behaviour configured for each field of
 * its doctype. CheckCondition passes the work to RunValidations. RunValidations first validates
 * the doctype and the sender, then looks up the doctype's fields and each field's display
 * behaviour through the completion field behaviour service. Fields set to MustBeSafe must carry
 * recognized text from a source that IsSourceValid accepts. Each failure is logged and clears a
 * shared pass flag, so the remaining checks still run.
 */
using valreza.AF.Common.Logging;
using Ninject;
using System;
using System.Linq;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices.Completion;
using valreza.Workflow.Core;
using valreza.CaptureIntelligence.Services.CustomSettings.Conditions.BookingConditions;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Translation;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    public abstract class DarkProcessingByCompletionBehaviorBase : LineItemConditionBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DarkProcessingByCompletionBehavoirAndTraining));

        /// <summary>
        /// The result comes only from RunValidations; any exception thrown while validating is
        /// logged, and the condition then reports false instead of passing the exception on.
        /// </summary>
        public override bool CheckCondition(DocumentContainer container, Learning.Domain.Entities.CI.CustomSettingCondition settings, InternalCustomSettingsResult internalResult)
        {
            try
            {
                Doctype recognizedDoctype;
                ValidityContainer validity4doctype;
                return RunValidations(out recognizedDoctype, out validity4doctype);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            return false;
        }

        private bool RunValidations(out Doctype recognizedDoctype, out ValidityContainer validity4doctype)
        {
            // isOk starts true and is only ever cleared, so every check runs and logs its own
            // failure even after an earlier one failed; the final value is the AND of all checks.
            bool isOk = true;
            // A failed doctype check is logged at debug level, while a failed sender check below
            // is logged as an error.
            var result = ValidateDoctype(out recognizedDoctype, out validity4doctype, true);
            isOk = result && isOk;
            if (!result)
            {
                WriteLog(TranslationKeys.p0_nicht_validiert, new string[] { "Doctype" }, LogState.Debug);
            }

            result = ValidateSender();
            isOk = result && isOk;
            if (!result)
            {
                WriteLog(TranslationKeys.p0_nicht_validiert, new string[] { "SupplierRefId" }, LogState.Error);
            }

            // Both services are resolved from the Ninject kernel on each call.
            var completionFieldBehaviorService = IoC_Kernel.Kernel.Get<ICompletionFieldBehaviorService>();
            var doctypeService = IoC_Kernel.Kernel.Get<IDoctypeService>();

            // The field list and every behaviour lookup are keyed by the doctype that
            // ValidateDoctype returned, whether or not that check passed.
            var doctypeId = recognizedDoctype.Id;
            var fieldList = doctypeService.GetFieldsForDoctype(doctypeId);

            foreach (Field currentField in fieldList)
            {
                // Barcode fields are excluded from the completion check.
                if (currentField.InternalName!= "Barcode")
                { 
                var displaySetting = completionFieldBehaviorService.GetSettingContainer(currentField.Id, doctypeId);
            if (displaySetting != null)
            {
                // The container may hold settings for several doctypes, and only the entry for
                // this doctype applies; a field with no container or no matching entry is skipped
                // and cannot fail the check.
                var currentSetting = displaySetting.DoctypeSettings.FirstOrDefault(x => x.DoctypeId == doctypeId);
                    if (currentSetting != null)
                {
                    var behaviour = currentSetting.DisplayBehaviour.DisplayBehaviour;
                    // Only MustBeSafe can clear isOk; OptionalField and any other behaviour value
                    // leave the field unchecked.
                    switch (behaviour)
                    {
                        case CompletionFieldBehavior.MustBeSafe:
                                var field = GetResultByInternalName(currentField.InternalName);
                                // A missing result and one whose text is empty or whitespace count
                                // the same, so a text of "  " fails as not recognized.
                                if (field == null || string.IsNullOrWhiteSpace(field.Text))
                                {
                                    // With HideDocumentIssueClassInLog set, the entry is logged
                                    // without the "TU" issue class and resolve action; otherwise
                                    // both are attached to it.
                                    if (HideDocumentIssueClassInLog)
                                        WriteLog(Constants.Feld_p0_nicht_erkannt, new string[] { currentField.InternalName }, LogState.Error);
                                    else
                                    WriteLog(Constants.Feld_p0_nicht_erkannt, new string[] { currentField.InternalName }, LogState.Error, "TU", ResolveAction.TU_kein_Wert_erkannt);
                                    isOk = false;
                                }
                                else
                                {
                                    // Text alone is not enough: the recognition source must also
                                    // pass IsSourceValid. A field that passes is logged with its
                                    // value and source.
                                    if (IsSourceValid(field))
                                    {
                                        WriteLog(Constants.Wert_p0_Feld_p1_aus_p3, new string[] { field.Text, currentField.InternalName, field.RecognitionSource.ToString() });
                                    }
                                    else
                                    {
                                        if (HideDocumentIssueClassInLog)
                                            WriteLog(DocumentIssueConstants.Feld_p0_Erkennungsquelle_p1_nicht_ausreichend, new string[] { currentField.InternalName, field.RecognitionSource.ToString() }, LogState.Error);
                                        else
                                        WriteLog(DocumentIssueConstants.Feld_p0_Erkennungsquelle_p1_nicht_ausreichend, new string[] { currentField.InternalName, field.RecognitionSource.ToString() }, LogState.Error, "TU", ResolveAction.TU_Erkennungsquelle_NOK);
                                        isOk = false;
                                        }
                                }
                            break;

                        case CompletionFieldBehavior.OptionalField:
                            // do nothing
                            break;
                    }
                }
                else
                {
                    // Skip
                }

            }
            else
            {
                // Skip
            }
                }
            }

            // Example: valid doctype and sender, but one MustBeSafe field with empty text, gives
            // isOk false, so the error summary is logged and false is returned.
            if (isOk)
            {
                WriteLog("Dokument konnte vollständig validiert werden", LogState.Success);
                return true;
            }
            else
            {
                WriteLog("Dokument konnte nicht vollständig validiert werden, da nicht alle Bedingungen erfüllt sind.", LogState.Error);
                return false;
            }
        }

    }
}
