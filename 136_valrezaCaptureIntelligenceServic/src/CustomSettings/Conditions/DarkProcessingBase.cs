/*
 * Collects the source, range and presence checks that derived custom-setting conditions run
 * against a recognized document. Each check finds a field through the inherited
 * GetResultByInternalName and accepts or rejects it through IsSourceValid. IsSourceValid combines
 * the IgnoreRecognitionSource, OnlyDocumentValues and OnlyElectronicValues flags with the
 * inherited IsSourceTrustable. Each check then writes a German log entry with a severity and, on
 * failure, a resolve action. Services are fetched from the Ninject kernel inside each call that
 * needs them. ValidateDoctype and CheckDocumentDate set the field's Validity to ValidatedByUser on
 * success, so code that reads Validity afterwards sees the changed value, and the source flags
 * must be set before any check runs.
 */
using System;
using System.Linq;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Tools;
using Parser = valreza.AF.Common.Parser;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities;
using valreza.Workflow.Core;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    /// <summary>
    /// Holds no document state of its own beyond the source flags; the document is reached through
    /// inherited members such as DocumentContainer, GetResultByInternalName, GetResultByFieldName
    /// and Profile.
    /// </summary>
    public abstract class DarkProcessingBase : CustomSettingConditionBase
    {
        /// <summary>
        /// When true, IsSourceValid accepts every field, GetFieldValue returns values from any
        /// source, and the doctype and sender validators log that the source was not considered
        /// instead of a success line.
        /// </summary>
        private bool _ignoreRecognitionSource = false;
        private bool _amountsMustBeSafe = true;

        protected DarkProcessingBase()
        {
        }

        protected bool IgnoreRecognitionSource
        {
            get { return _ignoreRecognitionSource; }
            set { _ignoreRecognitionSource = value; }
        }

        /// <summary>
        /// Together with OnlyElectronicValues this narrows the sources IsSourceValid accepts; a
        /// restriction applies only when exactly one of the two is true, so setting both behaves
        /// like setting neither.
        /// </summary>
        public bool OnlyDocumentValues { get; set; }

        public bool OnlyElectronicValues { get; set; }


        protected bool AmountsMustBeSafe
        {
            get { return _amountsMustBeSafe; }
            set { _amountsMustBeSafe = value; }
        }

        /// <summary>
        /// The ignore flag wins outright, then the exclusive document or electronic filter may
        /// reject, and anything not rejected goes to the inherited IsSourceTrustable for the final
        /// answer. Example: with OnlyDocumentValues true and OnlyElectronicValues false, an
        /// Electronic_Manual field returns false without reaching IsSourceTrustable.
        /// </summary>
        protected bool IsSourceValid(DocumentField documentField)
        {
            if (IgnoreRecognitionSource)
                return true;

            // Document-only mode rejects manual corrections of electronic values as well as plain
            // electronic ones.
            if (OnlyDocumentValues && !OnlyElectronicValues)
            {
                if (documentField.RecognitionSource == RecognitionSource.Electronic ||
                    documentField.RecognitionSource == RecognitionSource.Electronic_Manual)
                    return false;
            }

            // NotAutomaticRecognized, Document and the manual document variants are rejected here.
            if (OnlyElectronicValues && !OnlyDocumentValues)
            {
                if (documentField.RecognitionSource == RecognitionSource.NotAutomaticRecognized ||
                    documentField.RecognitionSource == RecognitionSource.NotAutomaticRecognized_Document)
                    return false;
                if (documentField.RecognitionSource == RecognitionSource.Document ||
                    documentField.RecognitionSource == RecognitionSource.NotAutomaticRecognized_Document_Manual)
                    return false;
            }

            // Passing the filters does not by itself accept a field; IsSourceTrustable still
            // decides.
            return IsSourceTrustable(documentField);
        }

        /// <summary>
        /// Returns the Text of the first CustomSettingConditionAttribute on the runtime type,
        /// inherited ones included, so each concrete condition shows its own attribute text;
        /// ElementAt(0) throws when the type carries no such attribute.
        /// </summary>
        public override string GetText(string settings)
        {
            var customAttributes = GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            CustomSettingConditionAttribute cs = (CustomSettingConditionAttribute)customAttributes.ElementAt(0);
            return cs.Text;
        }
        
        /// <summary>
        /// retrieve the absolute numeric value of a field
        /// </summary>
        /// <param name="internalName">internal name of the field to retrieve</param>
        public decimal? GetFieldValue(string internalName)
        {
          
            // Null comes back when there is no container, no field of that name, a source outside
            // the accepted set, or no internal value.
            if (DocumentContainer != null)
            {
                var resultByInternalName = DocumentContainer.GetResultByInternalName(internalName);
                if (resultByInternalName != null)
                {
                    // Unless IgnoreRecognitionSource is set, only NotAutomaticRecognized, its two
                    // Document variants and ManualCorrection are accepted; this list is separate
                    // from IsSourceValid and ignores the OnlyDocumentValues and
                    // OnlyElectronicValues flags, so electronic and Document sources yield null.
                    if (IgnoreRecognitionSource ||
                        resultByInternalName.RecognitionSource == RecognitionSource.NotAutomaticRecognized ||
                        resultByInternalName.RecognitionSource ==
                        RecognitionSource.NotAutomaticRecognized_Document_Manual ||
                        resultByInternalName.RecognitionSource ==
                        RecognitionSource.NotAutomaticRecognized_Document ||
                        resultByInternalName.RecognitionSource == RecognitionSource.ManualCorrection)
                    {
                        if (resultByInternalName.InternalValue != null)
                        {
                            // The sign is dropped, so a stored -120.50 is returned as 120.50.
                            return Math.Abs((decimal)resultByInternalName.InternalValue);
                        }
                    }
                }
            }

            return null;
        }
        
        /// <summary>
        /// Prüft, ob mindestens ein Feld aus einer Liste von Felder einen Wert beinhaltet.
        /// </summary>
        /// <param name="mustBeSafe">Wenn false werden auch unsichere Werte akzeptiert</param>
        /// <param name="checkSource">Überprüft die Erkennungsquelle lt. der DocClass Einstellung</param>
        /// <param name="internalNames">Liste der auf einen Wert zu prüfenden Felder</param>
        protected bool IsAnyTextFilled(bool mustBeSafe, bool checkSource, params string[] internalNames)
        {
            // The first field that has text and passes the requested safety and source checks
            // decides the result; later names are not examined.
            foreach (var name in internalNames)
            {
                DocumentField field = GetResultByInternalName(name);
                // Missing or blank fields are skipped rather than failing the whole check.
                if (field == null || String.IsNullOrWhiteSpace(field.Text))
                    continue;

                if (mustBeSafe && !field.Validity.IsSafe())
                    continue;

                if (checkSource && !IsSourceValid(field))
                    continue;

                // The internal value, not the text, is parsed as a nullable decimal with null as
                // the fallback argument.
                decimal? val = Parser.GenericParser.InternalValueParser<decimal?>(field.InternalValue, (decimal?)null);

                // A parsed value of exactly zero counts as not filled and returns at once, so with
                // names A and B, where A is safe and holds 0 and B holds 50, the result is false.
                if (val.HasValue && val.Value == 0)
                    return false;

                // A null parse result also counts as filled.
                return true;
            }

            // Also the result for an empty name list or when every field was skipped.
            return false;
        }

        /// <summary>
        /// Asks the statistic service whether ignoring the SupplierRefId field is enabled for the
        /// given supplier and doctype scope, and logs an info line when it is.
        /// </summary>
        protected bool IsSupplierIgnoredByStatistic(int? supplierId, Doctype doctype)
        {
            IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            IStatisticService statisticService = IoC_Kernel.Kernel.Instance.Get<IStatisticService>();

            Learning.Domain.Entities.Recognition.Field supplierField =
                fieldService.GetFieldByInternalName("SupplierRefId");

            bool ignoringFieldEnabled = false;

            // The four branches are mutually exclusive and map each missing argument to -1, so
            // exactly one lookup runs; supplierId 42 with a null doctype queries (field id, 42,
            // -1), and both missing queries (field id, -1, -1).
            if (doctype == null && !supplierId.HasValue)
                ignoringFieldEnabled = statisticService.IgnoringFieldEnabled(supplierField.Id, -1, -1);

            if (doctype == null && supplierId.HasValue)
                ignoringFieldEnabled = statisticService.IgnoringFieldEnabled(supplierField.Id, supplierId.Value, -1);

            if (doctype != null && !supplierId.HasValue)
                ignoringFieldEnabled = statisticService.IgnoringFieldEnabled(supplierField.Id, -1, doctype.Id);

            if (doctype != null && supplierId.HasValue)
                ignoringFieldEnabled = statisticService.IgnoringFieldEnabled(supplierField.Id, supplierId.Value,
                    doctype.Id);

            if (ignoringFieldEnabled)
            {
                WriteLog("Das Feld Absender wird für die Statistik ignoriert.", "Info");
            }

            return ignoringFieldEnabled;
        }
        
        /// <summary>
        /// Resolves the document type from the doctype field without checking its source, logging
        /// or changing the field; both out values stay null when no such field exists.
        /// </summary>
        protected void RecognizeDoctype(out Doctype recognizedDocType, out ValidityContainer recognizedValidity)
        {
            recognizedDocType = null;
            recognizedValidity = null;

            // Lookup by internal name first, then by the display name Dokumenttyp; ValidateDoctype
            // and IsDoctypeIgnoredByStatitic use the same two-step lookup.
            DocumentField field = GetResultByInternalName("Doctype");

            if (field == null)
                field = base.GetResultByFieldName("Dokumenttyp");

            if (field != null)
            {
                IDoctypeService dtSvc = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
                // A DoctypeId on the field wins; otherwise the doctype comes from the field
                // definition, and only when that definition is flagged as a doctype field.
                if (field.DoctypeId > 0)
                {
                    recognizedDocType = dtSvc.GetDoctype(field.DoctypeId);
                }
                else if (field.FieldId > 0)
                {
                    IFieldService fSvc = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                    var fieldDefinition = fSvc.GetField(field.FieldId);
                    if (fieldDefinition != null && fieldDefinition.IsDoctypeField)
                    {
                        recognizedDocType = dtSvc.GetDoctype(fieldDefinition.DoctypeId);
                    }
                }

                // Validity is returned even when no doctype was resolved, so a non-null validity
                // can come with a null doctype.
                recognizedValidity = field.Validity;
            }
        }

        /// <summary>
        /// Tries the supplier-specific setting first, then the global one, and never a
        /// doctype-specific scope; either hit logs the same info line, and without a doctype field
        /// the result is false.
        /// </summary>
        protected bool IsDoctypeIgnoredByStatitic(int? supplierId = default)
        {
            DocumentField field = GetResultByInternalName("Doctype");

            if (field == null)
                field = GetResultByFieldName("Dokumenttyp");

            if (field != null)
            {
                var service = IoC_Kernel.Kernel.Instance.Get<IStatisticService>();

                if (supplierId != null)
                {
                    if (service.IgnoringFieldEnabled(field.FieldId, (int)supplierId, -1))
                    {
                        WriteLog("Der Dokumenttyp wird für die Statistik ignoriert.", "Info");
                        return true;
                    }
                }

                // Also reached when a supplier was given but had no setting, so a global setting
                // covers every supplier.
                if (service.IgnoringFieldEnabled(field.FieldId, -1, -1))
                {
                    WriteLog("Der Dokumenttyp wird für die Statistik ignoriert.", "Info");
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Resolves the doctype as RecognizeDoctype does, then requires an acceptable source;
        /// success marks the field ValidatedByUser, failure logs an error with a resolve action. A
        /// false writeLog suppresses every log entry but not the Validity change.
        /// </summary>
        protected bool ValidateDoctype(out Doctype doctype, out ValidityContainer validity4Doctype, bool writeLog = true)
        {
            doctype = null;
            validity4Doctype = null;

            DocumentField field = GetResultByInternalName("Doctype");

            if (field == null)
                field = GetResultByFieldName("Dokumenttyp");

            if (field != null)
            {
                IDoctypeService dtSvc = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
                if (field.DoctypeId > 0)
                {
                    doctype = dtSvc.GetDoctype(field.DoctypeId);
                }
                else if (field.FieldId > 0)
                {
                    IFieldService fSvc = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                    var fieldDefinition = fSvc.GetField(field.FieldId);
                    if (fieldDefinition != null && fieldDefinition.IsDoctypeField)
                    {
                        doctype = dtSvc.GetDoctype(fieldDefinition.DoctypeId);
                    }
                }

                // Captured before the success path overwrites field.Validity, so callers receive
                // the value the field had before this call.
                validity4Doctype = field.Validity;
            }

            // A field whose doctype cannot be resolved is handled like a missing field and logged
            // as not found.
            if (field != null && doctype != null)
            {
                // The log reference combines the FIELD_ID prefix with the numeric field id.
                string fieldPlusId = DocumentIssueControlConstants.FIELD_ID + field.FieldId.ToString();
                if (IsSourceValid(field))
                {
                    if (writeLog)
                    {
                        if (IgnoreRecognitionSource)
                        {
                            WriteLog(
                                BookingConditions.Constants.Feld_p0_Erkennungsquelle_p1_nicht_beruecksichtigt,
                                new string[] { fieldPlusId, field.RecognitionSource.ToString() },
                                "Info", string.Empty, string.Empty);
                        }
                        else
                        {
                            WriteLog("{0} '{1}' ist sicher", new string[] { "Doctype", fieldPlusId }, "Success", string.Empty, string.Empty);
                        }
                    }
                    // This changes the document field itself, so later checks reading its Validity
                    // see the new value.
                    field.Validity = ValidityContainer.ValidatedByUser;
                    return true;
                }
                if (writeLog)
                {
                    WriteLog("Dokumenttyp '{0}' nur aus unsicherer Quelle '{1}' als Erkennungsvorschlag erkannt.",
                        new string[] { fieldPlusId, field.RecognitionSource.ToString() }, 
                        "Error", "TU", Learning.Domain.Entities.Log.ResolveAction.TU_Doctype_Classification);
                }
            }
            else
            {
                if (writeLog)
                {
                    WriteLog("Kein Dokumenttyp gefunden", null, "Error",
                        "TU", Learning.Domain.Entities.Log.ResolveAction.TU_kein_Wert_erkannt);
                }
            }
            return false;
        }

        /// <summary>
        /// Accepts the named field when it has text and an acceptable source; unlike the doctype
        /// and date checks it leaves Validity untouched and has no switch to suppress logging.
        /// </summary>
        protected bool ValidateDocumentNumber(string internalFieldNameForDocument)
        {
            DocumentField documentField = GetResultByInternalName(internalFieldNameForDocument);

            if (documentField != null && !String.IsNullOrWhiteSpace(documentField.Text))
            {
                if (IsSourceValid(documentField))
                {
                    string[] values = new[]
                        {internalFieldNameForDocument, documentField.Text};
                    WriteLog("{0} '{1}' ist sicher", values, "Success", string.Empty, string.Empty);

                    return true;
                }
                else
                {
                    string[] logContent = new string[]
                    {
                        documentField.Text, 
                        internalFieldNameForDocument,
                        documentField.RecognitionSource.ToString()
                    };
                    WriteLog(
                        DocumentIssueConstants
                            .Feld_p0_Validierungsstatus_p1_nicht_ausreichend,
                        logContent, "Error", "TU",
                        Learning.Domain.Entities.Log.ResolveAction.TU_Erkennungsquelle_NOK);
                }
            }
            else
            {
                WriteLog(BookingConditions.Constants.Feld_p0_nicht_erkannt,
                    new string[] { internalFieldNameForDocument }, "Error", "TU", Learning.Domain.Entities.Log.ResolveAction.TU_kein_Wert_erkannt);
            }
            return false;
        }

        /// <summary>
        /// Accepts a date within GetMaxDocumentDays of the current local time in either direction
        /// from an acceptable source; on success the field is marked ValidatedByUser.
        /// </summary>
        protected bool CheckDocumentDate(string dateFieldInternalName)
        {
            DocumentField documentField = GetResultByInternalName(dateFieldInternalName);

            if (documentField != null && documentField.InternalValue != null)
            {
                // A manually corrected date returns before IsSourceValid and the range check, with
                // no log entry and no Validity change.
                if (documentField.RecognitionSource == RecognitionSource.ManualCorrection)
                {
                    return true;
                }

                if (IsSourceValid(documentField))
                {
                    int maxDocumentDays = GetMaxDocumentDays();

                    DateTime documentDate = (DateTime)documentField.InternalValue;

                    // Both limits carry the current time of day, and the comparisons are strict;
                    // with 90 days, a date 91 days back is too old, while one 89 days ahead is in
                    // range.
                    DateTime futureMaximum = DateTime.Now.AddDays(maxDocumentDays);
                    DateTime pastMaximum = DateTime.Now.AddDays(maxDocumentDays * -1);

                    bool isTooOld = documentDate < pastMaximum;
                    bool isTooNew = documentDate > futureMaximum;

                    // The too-old branch only logs and falls through to the final return false,
                    // the same result as the explicit return in the too-new branch.
                    if (isTooOld)
                    {
                        string[] logContent = new string[]
                        {
                            dateFieldInternalName,
                            maxDocumentDays.ToString(),
                            documentDate.ToString()
                        };
                        WriteLog("{0} liegt mehr als {1} Tage in der Vergangenheit: {2}",
                                 logContent,
                                 "Error", "BD",
                                 Learning.Domain.Entities.Log.ResolveAction.BD_zu_alt);
                    }
                    else if (isTooNew)
                    {
                        string[] logContent = new string[]
                        {
                            dateFieldInternalName,
                            maxDocumentDays.ToString(),
                            documentDate.ToString()
                        };

                        WriteLog("{0} liegt mehr als {1} Tage in der Zukunft: {2}",
                                 logContent,
                                 "Error", "BD",
                                 Learning.Domain.Entities.Log.ResolveAction.BD_zu_neu);
                        return false;
                    }
                    else
                    {
                        documentField.Validity = ValidityContainer.ValidatedByUser;
                        string[] values = new[] { dateFieldInternalName, documentDate.ToString() };
                        WriteLog("{0} '{1}' ist sicher", values, "Success", string.Empty, string.Empty);

                        return true;
                    }
                }
                else
                {
                    // An unacceptable source is logged with its name and returns false without any
                    // range check.
                    string[] logContent = new[]
                    {
                        dateFieldInternalName,
                        documentField.RecognitionSource.ToString()
                    };
                    WriteLog(
                        DocumentIssueConstants
                            .Feld_p0_Erkennungsquelle_p1_nicht_ausreichend,
                        logContent, "Error", "TU",
                        Learning.Domain.Entities.Log.ResolveAction.TU_Erkennungsquelle_NOK);
                }
            }
            else
            {
                WriteLog(BookingConditions.Constants.Feld_p0_nicht_erkannt,
                    new string[] { dateFieldInternalName }, "Error", "TU", Learning.Domain.Entities.Log.ResolveAction.TU_kein_Wert_erkannt);
            }
            return false;
        }


        /// <summary>
        /// The default of 90 days, or 3650 when DebugTools.IsDeveloperPC reports true, is passed as
        /// the fallback to the profile setting MAX_DOCUMENTDATE_AGE_IN_DAYS.
        /// </summary>
        private int GetMaxDocumentDays()
        {
            int defaultDays = 90;
            if (DebugTools.IsDeveloperPC(null))
            {
                defaultDays = 3650; // 10 years
            }

            var days = Profile.GetCustomSettingValue(CaptureThis.Common.Profiles.ProfileCustomSettingConstants
                .MAX_DOCUMENTDATE_AGE_IN_DAYS, defaultDays);
            return days;
        }

        /// <summary>
        /// For callers that do not need the supplier field.
        /// </summary>
        protected bool ValidateSender()
        {
            return ValidateSender(out _);
        }

        /// <summary>
        /// Returns true only when SupplierRefId has text and an acceptable source; the field is
        /// handed out even on failure, or null when absent. Blank text leads to a several-senders
        /// error if alternatives exist, otherwise to a sender-not-found error.
        /// </summary>
        protected bool ValidateSender(out DocumentField supplierResult)
        {
            supplierResult = GetResultByInternalName(ExtractionFieldConstants.SupplierRefId);

            string senderString = supplierResult?.Text;

            bool result;

            // Whitespace-only text counts as no sender and moves on to the alternative branches.
            if (!string.IsNullOrWhiteSpace(senderString))
            {
                WriteLog("Feld {0} gefunden: Wert {1}",
                    new string[] { ExtractionFieldConstants.SupplierRefId, senderString },
                    "Info", string.Empty, string.Empty);

                string recognitionSource = supplierResult.RecognitionSource.ToString();

                string[] logContents = new string[]
                {
                    ExtractionFieldConstants.SupplierRefId,
                    recognitionSource
                };

                if (IsSourceValid(supplierResult))
                {
                    result = true;

                    if (IgnoreRecognitionSource)
                    {
                        WriteLog(BookingConditions.Constants.Feld_p0_Erkennungsquelle_p1_nicht_beruecksichtigt,
                            logContents, "Info", string.Empty, string.Empty);
                    }
                    else
                    {
                        WriteLog("Absender '{0}' wurde über die sichere Quelle '{1}' erkannt.",
                            new string[]
                            {
                                supplierResult.Text, recognitionSource
                            }, "Success", string.Empty, string.Empty);
                    }
                }
                else
                {
                    WriteLog(DocumentIssueConstants.Feld_p0_Erkennungsquelle_p1_nicht_ausreichend, logContents,
                        "Error", "TU", Learning.Domain.Entities.Log.ResolveAction.TU_Erkennungsquelle_NOK);
                    result = false;
                }

                // This bank-data success line does not depend on the source result and does not
                // change the return value, so it can appear next to a source error.
                if (supplierResult.SecurityStageType == SecurityStageType.NotSet ||
                    supplierResult.SecurityStageType == SecurityStageType.NotExisting ||
                    supplierResult.RecognitionSource == RecognitionSource.Overridden)
                {
                    WriteLog("Absender Bankdaten sind korrekt {0}", new string[] { supplierResult.Text },
                        "Success", string.Empty, string.Empty);
                }
            }
            else if (supplierResult != null &&
                     supplierResult.Alternatives.Any())
            {
                string resultText = string.Empty;

                // Alternative texts are joined with semicolons, so candidates A and B give "A;B";
                // a leading alternative with empty text adds no separator.
                foreach (DocumentField field in supplierResult.Alternatives)
                {
                    if (!String.IsNullOrEmpty(resultText))
                        resultText += ";";

                    resultText += field.Text;
                }

                WriteLog("Es wurde mehr als ein Absender ermittelt: {0}", new[] {resultText},
                    "Error", "KON", Learning.Domain.Entities.Log.ResolveAction.KON_MehrereAbsender);

                result = false;
            }
            else
            {
                // Reached when the field is missing or has neither text nor alternatives.
                WriteLog("Absender wurde nicht gefunden.", null, "Error",
                    "ABS", Learning.Domain.Entities.Log.ResolveAction.ABS_keinAbsender);
                result = false;
            }

            return result;
        }
    }
}
