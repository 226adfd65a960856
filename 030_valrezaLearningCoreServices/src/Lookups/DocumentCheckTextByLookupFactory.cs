/*
 * Builds the human-readable factual-check and formal-check text fields of a recognition document
 * from the lookup rules that were applied to it. CreateDocumentCheckText is the entry point: it
 * reads the document's profile settings and runs one factual-text pass per enabled check family,
 * then always runs the formal-text pass. Each pass first works out which check fields were used,
 * taking them from the processed rules and falling back to rule candidates held by the
 * LookupRecognitionProcessor. Those names go to a text builder, and the resulting text lands in
 * final results of the document. The formal pass also mirrors its results into the document
 * container's fields. Services are resolved from the static IoC kernel at call time, and one
 * static logger is shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Workflow.Core;
using Ninject;

namespace valreza.Learning.Core.Services.Lookups
{
    public class DocumentCheckTextByLookupFactory
    {
        /// <summary>
        /// Restricts the fallback list of formal check fields in CreateFormalCheckText; when it is
        /// null or empty no restriction applies.
        /// </summary>
        private readonly List<string> _usedFormalCheckFieldInternalNames;

        public DocumentCheckTextByLookupFactory(List<string> usedFormalCheckFieldInternalNames)
        {
            _usedFormalCheckFieldInternalNames = usedFormalCheckFieldInternalNames;
        }

        /// <summary>
        /// Runs the factual passes only when the profile's Task_FactualCheck setting is on, then
        /// the formal pass regardless of that setting. Each factual pass passes a different name
        /// predicate, which selects both the check fields considered and the text fields written.
        /// </summary>
        public void CreateDocumentCheckText(RecognitionDocument recognitionDocument,
            List<LookupCheckResult> processedRules, LookupRecognitionProcessor lookupRecognitionProcessor)
        {
            // The profile is looked up by the document's ProfileId on every call; nothing is
            // cached on the instance.
            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            var profile = profileService.GetById(recognitionDocument.ProfileId);

            if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.Task_FactualCheck, true))
            {
                if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckArticlesEnabled, true))
                {
                    CreateFactualCheckText(recognitionDocument, processedRules, lookupRecognitionProcessor,
                        InternalNameFieldMapper.IsArticleCheck);
                }

                // Either the order setting or the order-position setting is enough to run the
                // order pass; deliveries and jobs below follow the same either-or rule.
                if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckOrdersEnabled, true) ||
                    profile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckOrderpositionsEnabled, true))
                {
                    CreateFactualCheckText(recognitionDocument, processedRules, lookupRecognitionProcessor,
                        InternalNameFieldMapper.IsOrderCheck);
                }

                if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckDeliveriesEnabled, true) ||
                    profile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckDeliverypositionsEnabled,
                        true))
                {
                    CreateFactualCheckText(recognitionDocument, processedRules, lookupRecognitionProcessor,
                        InternalNameFieldMapper.IsDeliveryCheck);
                }

                if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckJobsEnabled, true) ||
                    profile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckJobpositionsEnabled, true))
                {
                    CreateFactualCheckText(recognitionDocument, processedRules, lookupRecognitionProcessor,
                        InternalNameFieldMapper.IsJobCheck);
                }

                // The general factual-check pass runs whenever factual checks are enabled,
                // independent of the per-family settings above.
                CreateFactualCheckText(recognitionDocument, processedRules, lookupRecognitionProcessor,
                    InternalNameFieldMapper.IsFactualCheckField);
            }

            // Formal check text is produced even when the profile disables factual checks.
            CreateFormalCheckText(recognitionDocument, processedRules, lookupRecognitionProcessor);
        }

        /// <summary>
        /// The predicate filters the used check field names and also gates each text block, because
        /// it is called with the target field names such as "OrderCheckText". With IsOrderCheck,
        /// only the order block can write. Each block tries progressively broader sources until one
        /// yields non-blank text, and writes only non-blank text.
        /// </summary>
        public void CreateFactualCheckText(RecognitionDocument recognitionDocument,
            List<LookupCheckResult> processedRules, LookupRecognitionProcessor lookupRecognitionProcessor,
            Func<string, bool> internalNameCheck)
        {
            var factualCheckTextBuilder = new valreza.Validation.Core.Input.FactualCheckTextBuilder();
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();

            var usedCheckFields = GetUsedCheckFields(recognitionDocument,
                processedRules,
                lookupRecognitionProcessor,
                fieldService,
                internalNameCheck);

            // With no used check fields nothing is written, so existing check texts on the
            // document stay as they are.
            if (usedCheckFields.Any())
            {
                // Names are reordered by FactualCheckInternalNameSort before any builder call, so
                // every block below sees them in that sorter's order.
                usedCheckFields = new valreza.CaptureThis.Common.Recognition.FactualCheckInternalNameSort().Sort(usedCheckFields);

                // Shared by all blocks; each builder call sets it through its out parameter, so
                // the validity written is the one from whichever call produced the text.
                ValidityState validity;
                string text;

                if (internalNameCheck("ArticleCheckText"))
                {
                    // First attempt uses only article row-check fields; when that gives blank
                    // text, GetText is tried over the same subset.
                    text = factualCheckTextBuilder.SetTextForRow(recognitionDocument,
                        usedCheckFields.Where(x => x.Contains("ArticleRowCheck")),
                        "ArticleCheckText", out validity);

                    if (string.IsNullOrWhiteSpace(text))
                    {
                        text = factualCheckTextBuilder.GetText(recognitionDocument,
                            usedCheckFields.Where(x => x.Contains("ArticleRowCheck")), out validity);
                    }

                    if (!string.IsNullOrWhiteSpace(text))
                    {
                        SetTextIfNotSet(recognitionDocument, fieldService, "ArticleCheckText", validity, text);
                    }
                }

                if (internalNameCheck("OrderCheckText"))
                {
                    text = factualCheckTextBuilder.SetTextForRow(recognitionDocument,
                        usedCheckFields.Where(x => x.Contains("OrderRowCheck")), "OrderCheckText", out validity);

                    // Fallback widens to whole-order checks. Both substrings are needed because
                    // "OrderRowCheck" does not contain "OrderCheck": for fields "OrderCheck" and
                    // "OrderRowCheck", the first try sees only the second and this try sees both.
                    if (string.IsNullOrWhiteSpace(text))
                    {
                        text = factualCheckTextBuilder.SetTextForRow(recognitionDocument,
                            usedCheckFields.Where(x => x.Contains("OrderCheck")
                                                       || x.Contains("OrderRowCheck")), "OrderCheckText", out validity);

                        if (string.IsNullOrWhiteSpace(text))
                        {
                            // Last resort for orders: GetText over the same widened set that
                            // SetTextForRow just produced blank text for.
                            text = factualCheckTextBuilder.GetText(recognitionDocument,
                                usedCheckFields.Where(
                                    x => x.Contains("OrderCheck") || x.Contains("OrderRowCheck")), out validity);
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(text))
                    {
                        SetTextIfNotSet(recognitionDocument, fieldService, "OrderCheckText", validity, text);
                    }
                }

                if (internalNameCheck("DeliveryCheckText"))
                {
                    text = factualCheckTextBuilder.SetTextForRow(recognitionDocument,
                        usedCheckFields.Where(x => x.Contains("DeliveryRowCheck")), "DeliveryCheckText",
                        out validity);

                    if (string.IsNullOrWhiteSpace(text))
                    {
                        // Same three-step widening as for orders, applied to delivery check
                        // fields.
                        text = factualCheckTextBuilder.SetTextForRow(recognitionDocument,
                            usedCheckFields.Where(x => x.Contains("DeliveryCheck")
                                                       || x.Contains("DeliveryRowCheck")),
                            "DeliveryCheckText", out validity);

                        if (string.IsNullOrWhiteSpace(text))
                        {
                            text = factualCheckTextBuilder.GetText(recognitionDocument,
                                usedCheckFields.Where(
                                    x => x.Contains("DeliveryCheck") || x.Contains("DeliveryRowCheck")), out validity);
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(text))
                    {
                        SetTextIfNotSet(recognitionDocument, fieldService, "DeliveryCheckText", validity, text);
                    }
                }

                if (internalNameCheck("JobNumberCheckText"))
                {
                    text = factualCheckTextBuilder.SetTextForRow(recognitionDocument,
                        usedCheckFields.Where(x => x.Contains("JobNumberRowCheck")), "JobNumberCheckText",
                        out validity);

                    if (string.IsNullOrWhiteSpace(text))
                    {
                        // The second step here filters on "JobNumber", and the final GetText step
                        // filters on "JobNumberCheck"; the substrings are matched exactly as
                        // written.
                        text = factualCheckTextBuilder.SetTextForRow(recognitionDocument,
                            usedCheckFields.Where(x => x.Contains("JobNumber")
                                                       || x.Contains("JobNumberRowCheck")),
                            "JobNumberCheckText", out validity);

                        if (string.IsNullOrWhiteSpace(text))
                        {
                            text = factualCheckTextBuilder.GetText(recognitionDocument,
                                usedCheckFields.Where(
                                    x => x.Contains("JobNumberCheck") || x.Contains("JobNumberRowCheck")), out validity);
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(text))
                    {
                        SetTextIfNotSet(recognitionDocument, fieldService, "JobNumberCheckText", validity, text);
                    }
                }

                // The general block passes every used check field unfiltered, so it can include
                // fields that the family blocks also used.
                if (internalNameCheck("FactualCheckText"))
                {
                    text = factualCheckTextBuilder.SetTextForRow(recognitionDocument,
                        usedCheckFields, "FactualCheckText", out validity);

                    if (string.IsNullOrWhiteSpace(text))
                    {
                        text = factualCheckTextBuilder.GetText(recognitionDocument,
                            usedCheckFields, out validity);
                    }

                    if (!string.IsNullOrWhiteSpace(text))
                    {
                        SetTextIfNotSet(recognitionDocument, fieldService, "FactualCheckText", validity, text);
                    }
                }
            }
        }

        /// <summary>
        /// Writes text only where the target field exists, and never replaces a non-empty value
        /// that came from the document classifier. An empty classifier value, or a value from any
        /// other source, is overwritten.
        /// </summary>
        private static void SetTextIfNotSet(RecognitionDocument recognitionDocument, IFieldService fieldService,
            string internalNameOfField, valreza.CaptureThis.Common.Recognition.ValidityState validity, string text)
        {
            Field factualCheckTextField = fieldService.GetFieldByInternalName(internalNameOfField);

            if (factualCheckTextField != null)
            {
                // GetOrCreateFinalResult means a missing final result is created here and then
                // filled in.
                var factualCheckText = recognitionDocument.GetOrCreateFinalResult(factualCheckTextField);

                if (factualCheckText.RecognitionSource !=
                    valreza.CaptureThis.Common.Recognition.RecognitionSource.DocumentClassifier ||
                    factualCheckText.IsEmpty)
                {
                    // Source and validity are both marked as factual check before the text is set,
                    // so the result records where its content came from.
                    factualCheckText.RecognitionSource =
                        valreza.CaptureThis.Common.Recognition.RecognitionSource.Factualcheck;

                    factualCheckText.Validity = new valreza.CaptureThis.Common.Recognition.ValidityContainer(
                        validity, valreza.CaptureThis.Common.Recognition.ValiditySource.Factualcheck);

                    factualCheckText.Set(text);
                }
                else
                {
                    // A non-empty classifier value is kept; only a debug entry records the skip.
                    _log.Debug($"{factualCheckText} wird nicht überschrieben");
                }
            }
        }

        /// <summary>
        /// Runs only when at least one rule was processed. Every step sits in one try block, so any
        /// exception is logged and the remaining writes are abandoned. For example, a missing
        /// "FormalCheckStatus" field makes the InternalName access below throw, and nothing further
        /// is written.
        /// </summary>
        public void CreateFormalCheckText(RecognitionDocument recognitionDocument,
            List<LookupCheckResult> processedRules, LookupRecognitionProcessor lookupRecognitionProcessor)
        {
            if (processedRules.Any())
            {
                try
                {
                    var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                    var formalCheckStatusField = fieldService.GetFieldByInternalName("FormalCheckStatus");
                    var formalCheckStatusResult = recognitionDocument.GetOrCreateFinalResult(formalCheckStatusField);
                    // Copies the field's internal name onto the result; SetResultsToDocumentField
                    // later passes it on to the document field.
                    formalCheckStatusResult.InternalNameOfField = formalCheckStatusField.InternalName;

                    var isFormalCheckAccepted = false;

                    // Acceptance requires the status value to be a value row whose key is exactly
                    // "FORMALCHECK_OK". Only then is validity raised to SafeByLookup; any other
                    // value leaves validity unchanged and isFormalCheckAccepted false.
                    if (formalCheckStatusResult.InternalValue is
                        valreza.CaptureThis.Common.Recognition.IValueRow valueRow)
                    {
                        if (!string.IsNullOrWhiteSpace(valueRow.Key) && valueRow.Key.Equals("FORMALCHECK_OK"))
                        {
                            isFormalCheckAccepted = true;
                            formalCheckStatusResult.Validity =
                                valreza.CaptureThis.Common.Recognition.ValidityContainer.SafeByLookup;
                        }
                    }

                    // The status field's own text is the default; it is replaced only if the
                    // builder below returns non-blank text.
                    var text = formalCheckStatusResult.Text;

                    var usedCheckFields = GetUsedCheckFields(recognitionDocument, processedRules,
                        lookupRecognitionProcessor, fieldService,
                        valreza.CaptureThis.Common.Recognition.InternalNameFieldMapper.IsAnyFormalCheckStatusField);

                    // When neither processed rules nor candidates name a formal status field,
                    // every known formal check field except detail status fields is used. A
                    // non-empty constructor list narrows this: with the list {"X"}, only "X" is
                    // added, and only if it is a non-detail formal field.
                    if (!usedCheckFields.Any())
                    {
                        var allFormalCheckStateInternalNames =
                            valreza.CaptureThis.Common.Recognition.InternalNameFieldMapper.GetFormalCheckFields();

                        foreach (var s in allFormalCheckStateInternalNames)
                        {
                            if (!valreza.CaptureThis.Common.Recognition.InternalNameFieldMapper
                                .IsFormalCheckDetailStatusField(s))
                            {
                                if (_usedFormalCheckFieldInternalNames != null && _usedFormalCheckFieldInternalNames.Any() &&
                                    !_usedFormalCheckFieldInternalNames.Contains(s))
                                {
                                    continue;
                                }

                                usedCheckFields.Add(s);
                            }
                        }
                    }

                    if (usedCheckFields.Any())
                    {
                        // The builder turns the chosen status fields into one combined text; blank
                        // output keeps the default from the status result.
                        var formalCheckTextBuilder = new valreza.Validation.Core.Input.FormalCheckTextBuilder();

                        var allFormalCheckStatusTexts =
                            formalCheckTextBuilder.GetFormalCheckTexts(recognitionDocument, usedCheckFields,
                                fieldService);

                        if (!string.IsNullOrWhiteSpace(allFormalCheckStatusTexts))
                        {
                            text = allFormalCheckStatusTexts;
                        }
                    }

                    // At most four results are added: status and text always, plus the two
                    // optional UStG14 fields when they are defined.
                    var results =
                        new List<valreza.CaptureThis.Common.Recognition.RecognitionResult>(5);

                    var formalCheckTextField = fieldService.GetFieldByInternalName("FormalCheckText");
                    var formalCheckTextResult = recognitionDocument.GetOrCreateFinalResult(formalCheckTextField);
                    // Unlike SetTextIfNotSet, FormalCheckText is always overwritten. It is marked
                    // with the classifier source and takes the status result's validity, including
                    // a SafeByLookup upgrade from above.
                    formalCheckTextResult.RecognitionSource =
                        valreza.CaptureThis.Common.Recognition.RecognitionSource.DocumentClassifier;
                    formalCheckTextResult.Validity = formalCheckStatusResult.Validity;
                    formalCheckTextResult.Set(text);

                    results.Add(formalCheckStatusResult);
                    results.Add(formalCheckTextResult);

                    // Optional field: it is written with the same text and validity only when the
                    // field service knows it.
                    var ustg14 = fieldService.GetFieldByInternalName("UStG14_Text");

                    if (ustg14 != null)
                    {
                        var ustg14Text = recognitionDocument.GetOrCreateFinalResult(ustg14);

                        ustg14Text.RecognitionSource =
                            valreza.CaptureThis.Common.Recognition.RecognitionSource.DocumentClassifier;
                        ustg14Text.Validity = formalCheckTextResult.Validity;
                        ustg14Text.Set(text);

                        results.Add(ustg14Text);
                    }


                    var mUstg14 = fieldService.GetFieldByInternalName("UStG14");

                    if (mUstg14 != null)
                    {
                        var mUstg14Result = recognitionDocument.GetOrCreateFinalResult(mUstg14);

                        // The UStG14 result gets the boolean acceptance flag, not text, along with
                        // the status result's source and validity.
                        mUstg14Result.RecognitionSource = formalCheckStatusResult.RecognitionSource;

                        mUstg14Result.Validity = formalCheckStatusResult.Validity;
                        mUstg14Result.Set(isFormalCheckAccepted);

                        results.Add(mUstg14Result);
                    }

                    // The same values are copied into the document container so they appear as
                    // document fields too.
                    SetResultsToDocumentField(recognitionDocument, results);
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }
        }

        /// <summary>
        /// Does nothing unless DocumentContainer is the concrete DocumentContainer type. For each
        /// result, it gets or creates the document field by the result's FieldName and copies
        /// validity, source, internal name, value, text and region.
        /// </summary>
        private void SetResultsToDocumentField(RecognitionDocument recognitionDocument,
            List<valreza.CaptureThis.Common.Recognition.RecognitionResult> recognitionResults)
        {
            var documentContainer = recognitionDocument.DocumentContainer as DocumentContainer;

            if (documentContainer != null)
            {
                foreach (var recognitionResult in recognitionResults)
                {
                    var field =
                        documentContainer.GetOrCreateDocumentField(recognitionResult.FieldName);

                    field.Validity = recognitionResult.Validity;
                    field.RecognitionSource = recognitionResult.RecognitionSource;
                    field.InternalNameOfField = recognitionResult.InternalNameOfField;
                    field.InternalValue = recognitionResult.InternalValue;

                    field.Text = recognitionResult.Text;
                    field.Region = recognitionResult.Region;
                }
            }
        }


        /// <summary>
        /// Processed rules take precedence. Candidates from the processor are consulted only when
        /// those rules yield no matching name and a processor was given. The result may be an empty
        /// list, but it is not null.
        /// </summary>
        private static IList<string> GetUsedCheckFields(RecognitionDocument recognitionDocument,
            List<LookupCheckResult> processedRules, LookupRecognitionProcessor lookupRecognitionProcessor,
            IFieldService fieldService, Func<string, bool> checkType)
        {
            // GetFromProcessedRules returns an empty list rather than null for no rules, so the
            // Any() check below is safe to call.
            IList<string> usedCheckFields = GetFromProcessedRules(processedRules, fieldService, checkType);

            if (!usedCheckFields.Any() && lookupRecognitionProcessor != null)
            {
                usedCheckFields = GetFromRuleCandidates(recognitionDocument, lookupRecognitionProcessor,
                    fieldService, checkType);
            }

            return usedCheckFields;
        }

        /// <summary>
        /// Collects the conditions of every input of every processed rule, maps their field ids to
        /// internal names, and keeps those accepted by the predicate.
        /// </summary>
        private static IList<string> GetFromProcessedRules(List<LookupCheckResult> processedRules,
            IFieldService fieldService, Func<string, bool> isCheckType)
        {
            IList<string> usedCheckFields = null;

            if (processedRules.Any())
            {
                // Welche factual checks wurden durchgeführt
                var ruleConditions = processedRules
                    .SelectMany(x => x.Inputs.Select(y => y.Condition))
                    .ToList();

                usedCheckFields = GetInternalNamesForFieldsByFieldId(ruleConditions, fieldService)
                    .Where(isCheckType)
                    .ToList();
            }
            else
            {
                usedCheckFields = new List<string>();
            }

            return usedCheckFields;
        }

        /// <summary>
        /// Takes the lookup rules from all check results of the processor and keeps those that
        /// FilterRulesByDocumentValues accepts for this document. It then maps the field ids of
        /// their rule conditions to names.
        /// </summary>
        private static IList<string> GetFromRuleCandidates(RecognitionDocument recognitionDocument,
            LookupRecognitionProcessor lookupCheckResultWrappers,
            IFieldService fieldService, Func<string, bool> isCheckType)
        {
            IList<string> usedCheckFields;

            var filterLookupRules = new FilterLookupRules();

            var allRules = lookupCheckResultWrappers.AllLookupCheckResults.Select(x => x.LookupRule).ToList();

            var filteredLookupRulesByDocumentValues =
                filterLookupRules.FilterRulesByDocumentValues(allRules, recognitionDocument);


            var filteredAllRuleConditions = filteredLookupRulesByDocumentValues
                .SelectMany(x => x.RuleConditions)
                .ToList();

            usedCheckFields = GetInternalNamesForFieldsByFieldId(filteredAllRuleConditions, fieldService)
                .Where(isCheckType)
                .ToList();

            // Second fallback: uses the processor's ConditionResults keys directly as internal
            // names, filtered by the same predicate.
            if (!usedCheckFields.Any())
            {
                usedCheckFields = lookupCheckResultWrappers.ConditionResults.Keys
                    .Where(isCheckType)
                    .ToList();
            }

            return usedCheckFields;
        }

        /// <summary>
        /// Turns rule conditions into distinct field internal names via the field service.
        /// </summary>
        private static List<string> GetInternalNamesForFieldsByFieldId(IList<RuleCondition> ruleConditions,
            IFieldService fieldService)
        {
            // Conditions without a field id are dropped and repeated ids collapse: ids [3, null,
            // 3, 5] become [3, 5].
            var usedCheckFieldIds = ruleConditions.Select(y => y.FieldId)
                .Distinct()
                .Where(x => x.HasValue)
                .Select(x => x.Value)
                .ToList();

            var usedCheckFields = fieldService.GetFieldsByIds(usedCheckFieldIds);

            var usedCheckFieldInternalNames = new List<string>();

            usedCheckFieldInternalNames.AddRange(usedCheckFields.Select(x => x.InternalName));

            // Deduplicates again by internal name, in case distinct ids resolve to fields with the
            // same internal name.
            usedCheckFieldInternalNames = usedCheckFieldInternalNames.Distinct().ToList();

            return usedCheckFieldInternalNames;
        }

        /// <summary>
        /// Static so the static SetTextIfNotSet can log too; one logger is shared by all instances.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(DocumentCheckTextByLookupFactory));
    }
}
