/*
 * Holds the shared logic for formal-check conditions, which decide whether a set of document
 * fields passes and record the verdict in the document. AllFieldsValid resolves each named field
 * in the DocumentContainer and judges it through CheckFieldCondition. Check instead builds one
 * DocumentValidationRule and runs it through RuleChecker with the profile and the doctype that
 * GetDoctypeAndValidity finds. Failed checks hand per-field tuples to WriteFieldCheckLog.
 * WriteResultToContainer then writes the outcome into three target fields through SetFieldValue,
 * which updates or creates each DocumentField and adds it to the container.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Ninject;

using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.Entities.Profiles;

using valreza.Workflow.Core;
using valreza.Translation;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    /// <summary>Obsolete ab 4.10.18</summary>
    [Obsolete("Ab 4.10.18 obsolete")]
    public abstract class FormalCheckConditionBase : Learning.Core.IServices.CaptureIntelligence.CustomSettingConditionBase
    {
        /// <summary>
        /// One logger shared by every subclass; WriteResultToContainer uses it to report missing
        /// target fields and caught exceptions.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(FormalCheckConditionBase));
        /// <summary>
        /// A static threshold shared by all instances. In CheckFieldCondition, a field passes on
        /// recognition-source priority alone only when its priority index is below this value,
        /// which starts at -1.
        /// </summary>
        internal static int MinimalRecognitionSourceIndex = -1;
        internal bool _allSafe = true;

        /// <summary>
        /// Internal names of the three fields that WriteResultToContainer fills: the boolean
        /// verdict, the status code and the translated text. Check also passes the first one to the
        /// rule it builds.
        /// </summary>
        public string TargetFieldInternalName;
        public string TargetStatusFieldInternalName;
        public string TargetTextFieldInternalName;

        #region Methods
        /// <summary>
        /// With allSafe true the fields are AND-combined, and a field that cannot be resolved ends
        /// the call at once with a log entry and false. With allSafe false they are OR-combined,
        /// and unresolved fields are skipped. For example, with allSafe false and fields A passing
        /// and B failing, result goes false || true || false = true. With allSafe true and an empty
        /// name list, the result stays true.
        /// </summary>
        public bool AllFieldsValid(DocumentContainer container, List<string> fieldInternalNamesToCheck,
            bool allSafe = true)
        {
            // The starting value matches the combining operator: true for AND and false for OR. So
            // in OR mode, if no field resolves, the result stays false.
            bool result = allSafe;

            List<DocumentField> documentFields = new List<DocumentField>();
            foreach (var settingsFieldInternalName in fieldInternalNamesToCheck)
            {
                var docField = container.GetResultByInternalName(settingsFieldInternalName);
                // GetFieldData repeats the same internal-name lookup first. It adds only the
                // FieldCollection fallbacks, and it throws if a name is null or blank.
                docField = docField ?? GetFieldData(container, settingsFieldInternalName);
                if (docField != null)
                {
                    // Stamps the requested name on the field so that log tuples report the name
                    // the caller asked for, even when the field was found under its Name or
                    // DisplayName key.
                    docField.InternalNameOfField = settingsFieldInternalName;
                    documentFields.Add(docField);
                }
                else
                {
                    if (allSafe)
                    {
                        WriteLog(TranslationKeys.Erkennungsergebnis_fuer_p0_ungueltig, new[] {settingsFieldInternalName}, "Error", "",
                            ResolveAction.KU_Feld_Dokumenttyp);
                        return false;
                    }
                }
            }

            var resultList = new List<Tuple<string, bool, string, string>>();
            foreach (var docField in documentFields)
            {
                var checkFieldConditionResult = CheckFieldCondition(docField);
                var resultFieldOk = checkFieldConditionResult.Item1;
                // Every resolved field is evaluated, with no short-circuit, so resultList holds
                // one tuple for each field for the failure log.
                result = allSafe ? result && resultFieldOk : result || resultFieldOk;
                var message = checkFieldConditionResult.Item2;

                resultList.Add(new Tuple<string, bool, string, string>(docField.InternalNameOfField, resultFieldOk,
                    message, docField.Validity.ToString()));
            }

            if (!result)
            {
                WriteFieldCheckLog(resultList);
            }

            return result;
        }
        
        /// <summary>
        /// Returns pass or fail plus a translation key. Fields with blank text always fail with the
        /// no-result key. Fields with text pass if their validity is SafeByDatabase or IsSafe. They
        /// also pass if their recognition source ranks below MinimalRecognitionSourceIndex in the
        /// profile's priority order. Any other field fails with the insufficient-status key.
        /// </summary>
        private Tuple<bool, string> CheckFieldCondition(DocumentField field)
        {
            var result = false;
            string message = TranslationKeys.Kein_Erkennungsergebnis_fuer_p0;
            if (!string.IsNullOrWhiteSpace(field.Text))
            {
                // Reads the profile's ordered recognition sources and falls back to the built-in
                // default order when the setting is absent. GetPrioIndex measures the field's
                // source against this list.
                var sources = Profile.GetCustomSettingValues(
                    ProfileCustomSettingConstants.OrderedRecognitionSourcesByPriority,
                    RecognitionSourceExtension.GetDefaultOrderedRecognitionSource());

                if (field.Validity == ValidityContainer.SafeByDatabase || field.Validity.IsSafe() ||
                    RecognitionSourceExtension.GetPrioIndex(field.RecognitionSource, sources) < MinimalRecognitionSourceIndex)
                {
                    result = true;
                    message = TranslationKeys.Validierungsstatus_p0_fuer_p1_ausreichend;
                }
                else
                {
                    message = TranslationKeys.Validierungsstatus_p0_fuer_p1_nicht_ausreichend;
                }
            }
            else
            {
                message = TranslationKeys.Kein_Erkennungsergebnis_fuer_p0;
            }

            return new Tuple<bool, string>(result, message);
        }

        /// <summary>
        /// Runs a single rule through RuleChecker over the given fields. The rule is joined by
        /// logicalOperator, and mustBeSafe sets whether the fields must have safe validity. The
        /// call returns true only when the overall result is OK.
        /// </summary>
        public bool Check(DocumentContainer container, List<string> internalFieldNamesToCheck, string validationRuleName,
            LogicalOperator logicalOperator = LogicalOperator.And, bool mustBeSafe = true)
        {
            bool result = false;
            var profile = Profile;
            // The setting defaults to true. When a profile sets it to false, the method returns
            // false without evaluating anything.
            var useOldRuleChecker =
                profile.GetCustomSettingValue(ProfileCustomSettingConstants.FORMALCHECK_USEOLDRULECHECKER, true);

            if (!useOldRuleChecker)
                return false;

            var rule = new DocumentValidationRule(validationRuleName, TargetFieldInternalName, mustBeSafe);
            rule.Fields.AddRange(internalFieldNamesToCheck);
            rule.LogicalFieldOperator(logicalOperator);

            var rules = new List<DocumentValidationRule> {rule};

            // RuleChecker receives the document's doctype, which may be null when the container
            // has no doctype field.
            var doctypeResult = GetDoctypeAndValidity(container);

            var checker = new Learning.Core.IServices.RuleChecker();
            var resultContainer = checker.CheckRules(rules, true, container, doctypeResult, profile);
            result = (resultContainer.OverallRuleCheckResult == RuleCheckResult.OK);

            if (!result)
            {
                var documentFieldResults = new List<Tuple<string, bool, string, string>>();

                foreach (var item in resultContainer.RuleResults)
                {
                    // Turns each rule result into a RuleParser-sourced validity, Safe for OK and
                    // Wrong otherwise. This way the log tuples have the same shape as those from
                    // AllFieldsValid.
                    var state = item.RuleCheckResult == RuleCheckResult.OK
                        ? ValidityState.Safe
                        : ValidityState.Wrong;
                    var source = ValiditySource.RuleParser;
                    var validity =
                        new ValidityContainer(state, source, MatchingValidity.None, (string) null);

                    documentFieldResults.Add(new Tuple<string, bool, string, string>(item.InternalNameOfField, item.IsOk,
                        item.Message, validity.ToString()));
                }

                WriteFieldCheckLog(documentFieldResults);
            }

            return result;
        }

        /// <summary>
        /// Writes the verdict three times: "true"/"false" with the bool as internal value, a
        /// FORMALCHECK_OK/NOK status code, and the matching translation key. Each is marked Safe on
        /// success and Unsafe on failure. The internal values are non-null, so SetFieldValue skips
        /// parsing for all three.
        /// </summary>
        public void WriteResultToContainer(DocumentContainer container, bool result)
        {
            try
            {
                var fieldService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                var field = fieldService.GetFieldByInternalName(TargetFieldInternalName);
                // A missing field is only logged here. SetFieldValue then throws for the null
                // field, the catch below logs that exception, and any target fields still to be
                // written are left untouched.
                if (field == null)
                {
                    _log.Error("Field " + TargetFieldInternalName + " is missing");
                }

                var text = result ? "true" : "false";
                var validity = result ? ValidityState.Safe : ValidityState.Unsafe;
                var validityContainer = new ValidityContainer(validity, ValiditySource.RuleParser, "",
                    MatchingValidity.None);
                SetFieldValue(container, field, text, result, validityContainer);

                field = fieldService.GetFieldByInternalName(TargetStatusFieldInternalName);
                if (field == null)
                {
                    _log.Error("Field " + TargetStatusFieldInternalName + " is missing");
                }

                text = result ? "FORMALCHECK_OK" : "FORMALCHECK_NOK";
                validity = result ? ValidityState.Safe : ValidityState.Unsafe;
                validityContainer = new ValidityContainer(validity, ValiditySource.RuleParser, "",
                    MatchingValidity.None);
                SetFieldValue(container, field, text, text, validityContainer);

                field = fieldService.GetFieldByInternalName(TargetTextFieldInternalName);
                if (field == null)
                {
                    _log.Error("Field " + TargetTextFieldInternalName + " is missing");
                }

                text = result ? TranslationKeys.FormalCheckText_FORMALCHECK_OK : TranslationKeys.FormalCheckText_FORMALCHECK_NOK;
                validity = result ? ValidityState.Safe : ValidityState.Unsafe;
                validityContainer = new ValidityContainer(validity, ValiditySource.RuleParser, "",
                    MatchingValidity.None);
                SetFieldValue(container, field, text, text, validityContainer);
            }
            catch (Exception x)
            {
                _log.Error(x);
            }
        }

        /// <param name="documentFieldResults">Namen der Felder, Bedingung i.O., Fehlermeldung, Validität aus Recognition</param>
        private void WriteFieldCheckLog(List<Tuple<string, bool, string, string>> documentFieldResults)
        {
            int var_counter = 0;
            string resultLogMessage = TranslationKeys.Formale_Pruefung_fehlgeschlagen + " {" + var_counter + "}"; 
            var logParts = new List<string>();

            if (documentFieldResults.Any())
            {
                foreach (var item in documentFieldResults)
                {
                    logParts.Add(DocumentIssueControlConstants.NEWLINE);
                    var_counter++;

                    var fieldName = item.Item1;
                    var message = item.Item3;
                    var validity = item.Item4;

                    if (message.Equals(TranslationKeys.Kein_Erkennungsergebnis_fuer_p0))
                    {
                        logParts.Add(fieldName);
                        message = message.Replace("{0}", "{" + var_counter + "}");
                        var_counter++;

                    }
                    else if (message.Equals(TranslationKeys.Validierungsstatus_p0_fuer_p1_nicht_ausreichend) || 
                        message.Equals(TranslationKeys.Validierungsstatus_p0_fuer_p1_ausreichend))
                    {
                        var nextVar_counter = var_counter + 1;
                        message = message.Replace("{1}", "{" + nextVar_counter + "}");
                        message = message.Replace("{0}", "{" + var_counter + "}");
                        var_counter += 2;
                        logParts.Add(validity);
                        logParts.Add(fieldName);
                    }
                    else if (message.Contains("Wert wurde nicht erkannt."))
                    {
                        message = "Wert wurde nicht erkannt. '{" + var_counter + "}'";
                        var_counter++;
                        logParts.Add(fieldName);
                    }

                    resultLogMessage += message;
                }
            }
            else
            {
                logParts.Add(DocumentIssueControlConstants.NEWLINE);
                var_counter++;
            }

            var logPartsArray = logParts.ToArray();
        }

        /// <summary>
        /// Despite the name, only the Doctype is returned, or null. An explicit DoctypeId on the
        /// doctype field takes precedence. Otherwise the field definition behind FieldId is used,
        /// but only if it is flagged as a doctype field.
        /// </summary>
        public Doctype GetDoctypeAndValidity(DocumentContainer container)
        {
            Doctype doctype = null;
            var doctypeField = container.GetDoctypeField();
            if (doctypeField != null)
            {
                var doctypeService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
                if (doctypeField.DoctypeId > 0)
                {
                    doctype = doctypeService.GetDoctype(doctypeField.DoctypeId);
                }
                else if (doctypeField.FieldId > 0)
                {
                    var fieldService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                    var field = fieldService.GetField(doctypeField.FieldId);

                    if (field != null && field.IsDoctypeField)
                    {
                        doctype = doctypeService.GetDoctype(field.DoctypeId);
                    }
                }
            }

            return doctype;
        }
        #endregion Methods

        /// <summary>
        /// Resolution order: first the result by internal name. Then, only if FieldCollection has
        /// that key but holds null under it, the field definition is looked up by that name, and
        /// its Name, InternalName and DisplayName are tried in turn as collection keys. The first
        /// non-null entry wins.
        /// </summary>
        private static DocumentField GetFieldData(DocumentContainer container, string internalNameOfField)
        {
            if (container == null)
                throw new ArgumentNullException("container null");

            if (string.IsNullOrWhiteSpace(internalNameOfField))
                throw new ArgumentNullException("internalNameOfField null oder leer");

            var result = container.GetResultByInternalName(internalNameOfField);
            if (result == null && container.FieldCollection.ContainsKey(internalNameOfField))
            {
                result = container.FieldCollection[internalNameOfField];
                if (result == null)
                {
                    var name = internalNameOfField;
                    var fieldService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                    var field = fieldService.GetField(name);
                    if (field != null)
                    {
                        // The Name check runs after ContainsKey, so a null Name reaches
                        // ContainsKey before the blank test. The other two branches test for blank
                        // first.
                        if (container.FieldCollection.ContainsKey(field.Name) && !string.IsNullOrWhiteSpace(field.Name))
                        {
                            result = container.FieldCollection[field.Name];
                        }

                        if (result == null && !string.IsNullOrWhiteSpace(field.InternalName) &&
                            container.FieldCollection.ContainsKey(field.InternalName))
                        {
                            result = container.FieldCollection[field.InternalName];
                        }

                        if (result == null && !string.IsNullOrWhiteSpace(field.DisplayName) &&
                            container.FieldCollection.ContainsKey(field.DisplayName))
                        {
                            result = container.FieldCollection[field.DisplayName];
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Updates the container's existing result for field.Id, or creates one, and adds it back
        /// with AddResult. A null field throws. A null container returns without doing anything.
        /// </summary>
        public virtual void SetFieldValue(DocumentContainer container, Field field, string textValue,
            object internalValue = null,
            ValidityContainer state = null)
        {
            if (field == null)
                throw new ArgumentNullException("field");

            if (container == null)
                return;

            var result = container.GetResult(field.Id) ?? new DocumentField(field.Id, field.Name, field.InternalName);
            // Parsing happens only when no internal value is supplied. A matched parse replaces
            // both the internal value and the text with the parser's normalized forms. The client
            // id comes from the base class's DocumentContainer header, not from the container
            // parameter.
            if (internalValue == null)
            {
                var parser = AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldFormatParser>();
                var parseResult = parser.Parse(field, textValue, base.DocumentContainer.Header.ClientId);
                if (parseResult.Matched)
                {
                    internalValue = parseResult.ParsedValue;
                    textValue = parseResult.ParsedText;
                }
            }
            result.FieldName = field.Name;
            result.FieldId = field.Id;
            // When the new internal value equals the stored one, the existing text, page and
            // region are kept. Only ClientId, validity and the re-add are applied.
            if (!(internalValue != null && result.InternalValue != null && internalValue.Equals(result.InternalValue)))
            {
                // Removes a midnight time component from the text, so "X 00:00:00" becomes "X"
                // after the trailing space is trimmed.
                if (textValue != null && textValue.Contains("00:00:00"))
                {
                    textValue = textValue.Replace("00:00:00", "").TrimEnd();
                }

                result.InternalValue = internalValue;
                // Values written here have no recognized position, so the page is fixed to 1 and
                // the region is emptied.
                result.Page = 1;
                result.Region = System.Drawing.Rectangle.Empty;
                result.Text = textValue;
            }

            result.ClientId = container.Header.ClientId;

            // A null state leaves the previous validity in place instead of clearing it.
            if (state != null)
            {
                result.Validity = state;
            }

            container.AddResult(result);
        }
    }
}
