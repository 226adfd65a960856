/*
 * Runs the formal check on a recognized document. It finds the document type from the
 * "Dokumenttyp" result and builds rules from profile settings, keeping only rules whose target
 * field the doctype has. It runs those rules through RuleChecker, then writes each result's
 * pass/fail into a status field and its message into a matching text field, logging every result.
 * When no doctype is found, an error message goes into UStG14_Text and UStG14 instead.
 * RunFullFormalCheck gates this on a profile setting, then runs two lookup passes that receive the
 * internal names RunFormalCheck collected, so the formal check must come first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Converter;
using valreza.AF.Common.Logging;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Translation;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Validation;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using Ninject;

namespace valreza.Learning.Core.IServices
{
    /// <summary>
    /// Instances keep state in UsedFormalCheckFieldInternalNames. This class never clears that
    /// list, so reusing an instance carries names from earlier documents into later lookup checks.
    /// </summary>
    [Obsolete("ab ct! v4.11.x über validierungen oä")]
    public class RuleCheckHelper
    {
        /// <summary>
        /// One logger shared by all instances and by the static GetOrCreateDocumentField.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(RuleCheckHelper));
        /// <summary>
        /// Gets the internal name of every status field RunFormalCheck writes, added before the
        /// field is looked up. Names repeat if a rule fires twice or the method runs again.
        /// </summary>
        public List<string> UsedFormalCheckFieldInternalNames = new List<string>();

        public void RunFormalCheck(Profile profile, DocumentContainer container)
        {
            if (container == null)
                throw new ArgumentNullException(nameof(container));

            // Resolved once and handed to every helper that looks up or creates fields during this
            // run.
            var fieldService = Kernel.Instance.Get<IFieldService>();

            try
            {
                Doctype doctype = null;

                // The doctype comes from the result's DoctypeId when it is positive. Otherwise the
                // result's FieldId must point to a field marked IsDoctypeField, and that field's
                // DoctypeId is used. A missing result or two non-positive ids leave doctype null.
                DocumentField doctypeCheckResult = container.GetResult("Dokumenttyp");
                if (doctypeCheckResult != null)
                {
                    IDoctypeService doctypeService = Kernel.Instance.Get<IDoctypeService>();
                    if (doctypeCheckResult.DoctypeId > 0)
                    {
                        doctype = doctypeService.GetDoctype(doctypeCheckResult.DoctypeId);
                    }
                    else if (doctypeCheckResult.FieldId > 0)
                    {
                        var field = fieldService.GetField(doctypeCheckResult.FieldId);
                        if (field != null && field.IsDoctypeField)
                        {
                            doctype = doctypeService.GetDoctype(field.DoctypeId);
                            // Writes the resolved id back onto the Dokumenttyp result, so the
                            // result carries a direct doctype id from here on.
                            doctypeCheckResult.DoctypeId = doctype.Id;
                        }
                    }
                }

                // No doctype means an error log entry with a resolve action, then SaveTo. UStG14
                // is set to "False" unless the message is null or empty.
                if (doctype == null)
                {
                    var message = TranslationKeys.Kein_Dokumenttyp_gefunden;
                    WriteLog(message, container, "Error", null, "TU", ResolveAction.TU_kein_Wert_erkannt);
                    SaveTo(container, message, fieldService);
                }
                else
                {
                    // Finde alle Felder zum Dokumenttyp, die geprüft werden sollen
                    IDoctypeService doctypeService = Kernel.Instance.Get<IDoctypeService>();
                    // The field list comes from the container's doctype id. CreateRules uses it to
                    // drop rules for fields this doctype lacks.
                    List<Field> fieldsForDoctype = doctypeService.GetFieldsForDoctype(container.GetDoctypeId());

                    Dictionary<string, List<DocumentValidationRule>> ruleDict = CreateRules(profile, fieldsForDoctype);

                    // No rules at all returns without touching any field, not even UStG14_Text.
                    if (!ruleDict.Any())
                        return;

                    var ruleChecker = new RuleChecker();
                    IDictionary<string, RuleResultContainer> checkResultByCategory = ruleChecker.CheckRules(ruleDict, true, container, doctype, profile);
                    // A null or empty result from the checker is recorded as "not carried out"
                    // through SaveTo, and no per-rule fields are written.
                    if (checkResultByCategory == null || !checkResultByCategory.Any())
                    {
                        SaveTo(container, TranslationKeys.P14_Nicht_durchgefuehrt_Unbekannt, fieldService);
                        return;
                    }

                    // Each RuleResult yields two fields: a boolean status field named by
                    // InternalNameOfField and its mapped text field holding the message.
                    foreach (var kvResult in checkResultByCategory)
                    {
                        RuleResultContainer ruleResultContainer = kvResult.Value;
                        foreach (RuleResult ruleResult in ruleResultContainer.RuleResults)
                        {
                            WriteRuleResultLog(container, ruleResult);

                            // Only Okay counts as Safe. Both Failed and Unknown results are marked
                            // Unsafe.
                            ValidityState checkState = ruleResult.IsOk ? ValidityState.Safe : ValidityState.Unsafe;
                            ValidityContainer validity = new ValidityContainer(checkState, ValiditySource.RuleCheck);
                            RecognitionSource recognitionSource = RecognitionSource.DocumentIdCheck;

                            // Position comes from the first region only. A result with no regions
                            // gets page 0 and an empty rectangle.
                            RegionContainer firstRegionCont = ruleResult.RegionContainers.FirstOrDefault();
                            int page = firstRegionCont?.Page ?? 0;
                            System.Drawing.Rectangle rect = firstRegionCont?.Region ?? new System.Drawing.Rectangle();

                            string internalNameOfField = ruleResult.InternalNameOfField;
                            UsedFormalCheckFieldInternalNames.Add(internalNameOfField);
                            DocumentField docField = GetOrCreateDocumentField(container, internalNameOfField, fieldService);

                            // Warns before overwriting a differing non-empty value. For example,
                            // an old text "False" followed by a passing rule logs a warning and
                            // then stores true.
                            if (!docField.IsEmpty && docField.Text != (ruleResult.IsOk.ToString() ?? ""))
                            {
                                _log.Warn($"Old Value {docField.Text} of {internalNameOfField} is replaced by {ruleResult.IsOk}");
                            }

                            // Only the status field receives region and page. The text field
                            // further down keeps whatever position it already had.
                            docField.Region = rect;
                            docField.Page = page;
                            docField.RecognitionSource = recognitionSource;
                            docField.Validity = validity;
                            docField.Set(ruleResult.IsOk);


                            // Looks up the text field paired with the status field. If that field
                            // can't be found or created, the message is not stored and the loop
                            // moves on.
                            internalNameOfField = InternalNameFieldMapper.GetTextFieldForStatusField(ruleResult.InternalNameOfField);
                            DocumentField textDocField = GetOrCreateDocumentField(container, internalNameOfField, fieldService);
                            if (textDocField == null)
                                continue;
                            // Checked only in debug builds. It expects the text field's internal
                            // name to differ from its display name.
                            Debug.Assert(!textDocField.InternalNameOfField.Equals(textDocField.FieldName), "InternalNameOfField == FieldName " + $"(InternalName {textDocField.InternalNameOfField} " + $"vs FieldName: {textDocField.FieldName})");
                            // A null message is compared as an empty string. So an empty text
                            // field never triggers the warning, and neither does a null message
                            // over an empty field.
                            if (!textDocField.IsEmpty && textDocField.Text != (ruleResult.Message ?? ""))
                            {
                                _log.Warn("Old Value " + textDocField.Text + " of " + internalNameOfField + " is replaced by " + ruleResult.Message);
                            }

                            // The text field shares the status field's source and validity, so a
                            // failed rule marks both Unsafe.
                            textDocField.RecognitionSource = recognitionSource;
                            textDocField.Validity = validity;
                            textDocField.Set(ruleResult.Message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the full exception and rethrows it with its original stack trace.
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// The order of steps matters here. RunFormalCheck fills UsedFormalCheckFieldInternalNames
        /// before both lookup passes read it, and Initialize runs before either pass.
        /// </summary>
        public void RunFullFormalCheck(Profile profile, DocumentContainer container, ILookupCompletionService lookupCompletionService)
        {
            if (lookupCompletionService == null)
                throw new ArgumentNullException(nameof(lookupCompletionService));

            try
            {
                // The setting defaults to true, so a profile without it still runs the check.
                if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.Task_FormalCheck, true))
                {
                    RunFormalCheck(profile, container);
                    lookupCompletionService.Initialize();
                    // Both passes get the same list of used status-field names. The "FormalCheck"
                    // pass runs before the "FactualCheck" pass.
                    lookupCompletionService.CheckLookups(-1, "FormalCheck", -1, -1, profile, container, UsedFormalCheckFieldInternalNames);
                    lookupCompletionService.CheckLookups(-1, "FactualCheck", -1, -1, profile, container, UsedFormalCheckFieldInternalNames);
                }
            }
            catch (Exception ex)
            {
                // Logs only the message text and rethrows the same exception object. A failure
                // inside RunFormalCheck has already been logged there, so it appears in the log
                // twice.
                _log.Error(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Builds one log entry per rule result. The entry is of type "Success" or "Error", and
        /// only failures carry an issue class and resolve action.
        /// </summary>
        private void WriteRuleResultLog(DocumentContainer container, RuleResult ruleResult)
        {

            var logEntryTpe = ruleResult.IsOk ? "Success" : "Error";

            var documentIssueClass = !ruleResult.IsOk ? DocumentIssueMapper.GetDocumentIssueClass(ruleResult.InternalNameOfField) : "";
            var resolveAction = !ruleResult.IsOk ? ruleResult.IssueResolveAction : "";

            var message = ruleResult.Reason;
            string[] messageParameter = null;
            // A passing rule with a CheckValue gets a " {0}" placeholder in its message, with the
            // CheckValue passed as that parameter. A failing rule's CheckValue is not logged.
            if (ruleResult.IsOk && !string.IsNullOrWhiteSpace(ruleResult.CheckValue))
            {
                messageParameter = new[] { ruleResult.CheckValue };
                message += " {0}";
            }
            // The message layout is the prefix, a space, the rule name, a separator, then the
            // message. For Name "N", Reason "R" and a passing CheckValue "X", it becomes prefix +
            // " N" + separator + "R {0}", with "X" as parameter 0.
            var splitMessage = DocumentIssueControlConstants.Prefix_SplitMessage + " "
                               + ruleResult.Name
                               + DocumentIssueControlConstants.SeparatorChar
                               + message;
            // Any reason parameters follow, each preceded by the separator. With ReasonParameter
            // ["a","b"], the earlier example grows by separator + "a" + separator + "b".
            if (ruleResult.ReasonParameter != null && ruleResult.ReasonParameter.Any())
            {
                splitMessage += DocumentIssueControlConstants.SeparatorChar + string.Join(DocumentIssueControlConstants.SeparatorChar + "", ruleResult.ReasonParameter);
            }

            WriteLog(splitMessage, container, logEntryTpe, messageParameter, documentIssueClass, resolveAction);
        }

        /// <summary>
        /// Resolves the log service on every call and forwards all arguments unchanged.
        /// </summary>
        private void WriteLog(string message, DocumentContainer container, string logEntryTpe, string[] messageParameter, string documentIssueClass, string resolveAction)
        {
            ILogService logService = Kernel.Instance.Get<ILogService>();
            logService.WriteLog(container, message, logEntryTpe, messageParameter, documentIssueClass, resolveAction);
        }

        /// <summary>
        /// Reads FormalCheckStatus and treats text that doesn't parse as false. It falls back to
        /// UStG14 only when FormalCheckStatus can't be found or created. Because
        /// GetOrCreateDocumentField may create the field, this read can add an empty
        /// FormalCheckStatus field to the container.
        /// </summary>
        public bool IsSuccessful(DocumentContainer container)
        {
            if (container == null)
                throw new ArgumentNullException(nameof(container));

            IFieldService fieldService = Kernel.Instance.Get<IFieldService>();

            DocumentField docField = GetOrCreateDocumentField(container, "FormalCheckStatus", fieldService);

            if (docField != null)
            {
                return BooleanConverter.ToBoolean(docField.Text, false);
            }

            docField = GetOrCreateDocumentField(container, "UStG14", fieldService);
            if (docField != null)
            {
                return BooleanConverter.ToBoolean(docField.Text, false);
            }

            return false;
        }

        /// <summary>
        /// Writes the message into UStG14_Text, with InternalValue mirroring Text, and then derives
        /// UStG14 from it. An empty or null message gives "True", any other gives "False". UStG14
        /// is written only when the text field exists.
        /// </summary>
        public void SaveTo(DocumentContainer container, string message, IFieldService fieldService)
        {
            DocumentField docFieldText = GetOrCreateDocumentField(container, "UStG14_Text", fieldService);
            if (docFieldText != null)
            {
                docFieldText.Text = message;
                docFieldText.InternalValue = docFieldText.Text;
                docFieldText.RecognitionSource = RecognitionSource.DocumentIdCheck;
                // Both fields are explicitly put back into the container after being changed.
                container.AddOrReplaceDocumentField(docFieldText);

                DocumentField docFieldStatus = GetOrCreateDocumentField(container, "UStG14", fieldService);
                if (docFieldStatus != null)
                {
                    docFieldStatus.Text = string.IsNullOrEmpty(docFieldText.Text).ToString();
                    docFieldStatus.InternalValue = docFieldStatus.Text;
                    docFieldStatus.RecognitionSource = RecognitionSource.DocumentIdCheck;
                    container.AddOrReplaceDocumentField(docFieldStatus);
                }
            }
        }

        /// <summary>
        /// Writes boolean results first, then optional texts, all marked as safe by lookup whatever
        /// their value. A name present in both dictionaries ends with the text value. Exceptions
        /// are logged and swallowed, unlike in RunFormalCheck.
        /// </summary>
        [Obsolete("ab ct! v4.11")]
        public void SaveToFields(DocumentContainer container, Dictionary<string, bool> checkResultByInternalNameOfField, IFieldService fieldService, Dictionary<string, string> checkTextByInternalNameOfField = null)
        {
            try
            {
                foreach (var checkResult in checkResultByInternalNameOfField)
                {
                    string internalNameOfField = checkResult.Key;
                    DocumentField docField = GetOrCreateDocumentField(container, internalNameOfField, fieldService);

                    if (!docField.IsEmpty && docField.Text != (checkResult.Value.ToString() ?? ""))
                    {
                        _log.Warn($"Old Value {docField.Text} of {internalNameOfField} is replaced by {checkResult.Value}");
                    }

                    docField.RecognitionSource = RecognitionSource.FormalLookupCheck;
                    docField.Validity = ValidityContainer.SafeByLookup;
                    docField.Set(checkResult.Value);
                }

                if (checkTextByInternalNameOfField != null)
                {
                    foreach (var checkResult in checkTextByInternalNameOfField)
                    {
                        string internalNameOfField = checkResult.Key;
                        DocumentField docField = GetOrCreateDocumentField(container, internalNameOfField, fieldService);

                        if (!docField.IsEmpty && docField.Text != (checkResult.Value ?? ""))
                        {
                            _log.Warn("Old Value " + docField.Text + " of " + internalNameOfField + " is replaced by " + checkResult.Value);
                        }

                        docField.RecognitionSource = RecognitionSource.FormalLookupCheck;
                        docField.Validity = ValidityContainer.SafeByLookup;
                        docField.Set(checkResult.Value);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Returns the container's existing field with that internal name. Otherwise it creates one
        /// from the field service's definition. If no definition exists, it logs a warning and
        /// returns null, which callers must handle.
        /// </summary>
        public static DocumentField GetOrCreateDocumentField(DocumentContainer container, string internalNameOfField, IFieldService fieldService)
        {
            DocumentField docField = container.GetResultByInternalName(internalNameOfField);
            if (docField == null)
            {
                Field formalCheckField = fieldService.GetFieldByInternalName(internalNameOfField);
                if (formalCheckField != null)
                {
                    docField = container.GetOrCreateDocumentField(formalCheckField);
                }
                else
                {
                    _log.WarnFormat("Feld mit InternenNamen '{0}' nicht gefunden!", internalNameOfField);
                }
            }

            return docField;
        }

        /// <summary>
        /// Gathers factories by profile setting and runs them in descending Priority order. Each
        /// factory that returns any rules gets one dictionary entry under its Category. That entry
        /// is added even when filtering leaves the list empty, so an empty dictionary means no
        /// factory produced rules.
        /// </summary>
        public Dictionary<string, List<DocumentValidationRule>> CreateRules(Profile profile, List<Field> fieldsForDoctype)
        {
            var ruleDict = new Dictionary<string, List<DocumentValidationRule>>();
            List<DocumentValidationRuleFactory> rulesToCheck = new List<DocumentValidationRuleFactory>();
            // UStG14 rules are on unless the profile sets this flag to false.
            bool useUstg = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Completion_Use_Ustg14, true);
            if (useUstg)
            {
                rulesToCheck.Add(new UstG14RuleFactory());
            }

            // Bank-data rules are enabled when the setting differs from DISABLED. A missing
            // setting defaults to DISABLED and keeps them off. BankDataRuleFactory.Create repeats
            // the same test.
            bool checkSenderBankData = !profile.GetCustomSettingValue(ProfileCustomSettingConstants.SENDER_DATABASE_VALIDATION_TYPE, ProfileCustomSettingConstants.DISABLED).Equals(ProfileCustomSettingConstants.DISABLED);
            if (checkSenderBankData)
            {
                rulesToCheck.Add(new BankDataRuleFactory());
            }

            bool checkVatId = !profile.GetCustomSettingValue(ProfileCustomSettingConstants.RECEIVER_DATABASE_VALIDATION_TYPE_VATID, ProfileCustomSettingConstants.DISABLED).Equals(ProfileCustomSettingConstants.DISABLED);
            if (checkVatId)
            {
                rulesToCheck.Add(new UncategorizedRuleFactory());
            }

            foreach (var ruleFactory in rulesToCheck.OrderByDescending(x => x.Priority))
            {
                var validationRules = ruleFactory.Create(profile);
                if (validationRules.Any())
                {
                    List<DocumentValidationRule> rules = new List<DocumentValidationRule>();
                    foreach (var validationRule in validationRules)
                    {
                        // Exact, case-sensitive match of the rule's target field against the
                        // doctype's field internal names.
                        bool fieldIncludedInDoctype = fieldsForDoctype.Any(f => f.InternalName.Equals(validationRule.InternalNameOfField));
                        if (fieldIncludedInDoctype)
                        {
                            rules.Add(validationRule);
                        }
                    }

                    string category = ruleFactory.Category;
                    // Dictionary.Add throws if two enabled factories share a Category.
                    ruleDict.Add(category, rules);
                }
            }

            return ruleDict;
        }
    }
}
