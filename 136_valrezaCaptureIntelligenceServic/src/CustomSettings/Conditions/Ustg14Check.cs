/*
 * Runs the UStG §14 rule check against a document and turns the outcome into a boolean. A rule set
 * is built from the profile, and the doctype is resolved from the document's "Dokumenttyp" result.
 * RuleChecker evaluates the rules, and its verdict is combined with RuleCheckHelper.IsSuccessful.
 * When the helper reports failure, the failing messages and per-field results are saved on the
 * document. The overall outcome and individual rule results are then written to the document log.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureIntelligence.Services.CustomSettings.Conditions.BookingConditions;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Validation;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Translation;
using valreza.Workflow.Core;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    [CustomSettingConditionAttribute("UstG §14 Prüfung", "", CustomSettingControlType.None, "Die Paragraph 14 Prüfung liefert keinen Fehler.")]
    [Obsolete("Use Lookup 'Prüfung'")]
    public class Ustg14Check : BookingConditionBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Ustg14Check));

        public override bool CheckCondition(DocumentContainer container, Learning.Domain.Entities.CI.CustomSettingCondition settings, InternalCustomSettingsResult internalResult)
        {
            bool result = CheckUstg14(container);
            return result;
        }

        [Obsolete("Use Lookup 'Prüfung'")]
        public bool CheckUstg14(DocumentContainer container)
        {
            if (container == null)
                throw new ArgumentNullException(nameof(container));

            try
            {
                DocumentContainer = container;
                MessagePrefix = TranslationKeys.P14_Message_prefix;

                UstG14RuleFactory ruleFactory = new UstG14RuleFactory();
                var rules = ruleFactory.Create(this.Profile);
                GetDoctypeAndValidity(out Doctype doctype);
                RuleCheckHelper ruleCheckHelper = new RuleCheckHelper();
                var fieldService = Kernel.Instance.Get<IFieldService>();
                // Without a doctype no rules are run. The "no doctype found" reason is stored on
                // the document and false is returned.
                if (doctype == null)
                {
                    var reasonError = TranslationKeys.Kein_Dokumenttyp_gefunden;
                    ruleCheckHelper.SaveTo(container, reasonError, fieldService);
                    return false;
                }

                RuleChecker ruleChecker = new RuleChecker();
                var ruleResultContainer = ruleChecker.CheckRules(rules, true, container, doctype, this.Profile);

                // return false if ruleResultContainer is null
                if (ruleResultContainer == null)
                {
                    // Store result on document
                    ruleCheckHelper.SaveTo(container, TranslationKeys.P14_Nicht_durchgefuehrt_Unbekannt, fieldService);
                    return false;
                }

                // A failed rule check is overridden to success when RuleCheckHelper reports the
                // document as successful. The reverse never happens.
                bool overallRuleCheckResult = ruleResultContainer.OverallRuleCheckResult == RuleCheckResult.Ok;
                var result = ruleCheckHelper.IsSuccessful(container);
                // Failed mit Defaultverhalten prüfen
                if (!overallRuleCheckResult)
                {
                    if (result)
                    {
                        overallRuleCheckResult = true;
                    }
                }

                // Handle errors
                if (!result)
                {
                    string fields = null;
                    if (!overallRuleCheckResult)
                        fields = GetSeparatedMissingFields(ruleResultContainer.RuleResults);

                    ruleCheckHelper.SaveTo(container, fields, fieldService);

                    Dictionary<string, bool> resultDictionary = new Dictionary<string, bool>();
                    foreach (RuleResult ruleResult in ruleResultContainer.RuleResults)
                    {
                        WriteRuleResultLog(ruleResult);
                        // Keyed by field internal name, so a later rule for the same field
                        // overwrites an earlier one.
                        resultDictionary[ruleResult.InternalNameOfField] = ruleResult.IsOk;
                    }

                    ruleCheckHelper.SaveToFields(container, resultDictionary, fieldService, null);
                }

                if (overallRuleCheckResult)
                {
                    WriteLog(TranslationKeys.P14_Pruefung_erfolgreich, DocumentLogResults.Success);
                }
                else
                {
                    // Statistic mode writes one failure entry tagged "§14" with the statistic
                    // resolve action and no per-rule entries.
                    if (DocumentContainer.IsStatisticMode)
                    {
                        WriteLog(TranslationKeys.P14_Pruefung_fehlgeschlagen, null, DocumentLogResults.Error, "§14", ResolveAction.P14_Statistik);
                    }
                    else
                    {
                        WriteLog(TranslationKeys.P14_Pruefung_fehlgeschlagen, DocumentLogResults.Error);
                        foreach (RuleResult ruleResult in ruleResultContainer.RuleResults)
                        {
                            WriteRuleResultLog(ruleResult);
                        }
                    }
                }

                return overallRuleCheckResult;
            }
            catch (Exception ex)
            {
                // Any exception is logged only to the class logger, not to the document log, and
                // yields false.
                _log.Error(ex);
            }
            return false;
        }

        /// <summary>
        /// Success entries get empty issue class and resolve action. Failures get the issue class
        /// mapped from the field's internal name and the rule's own resolve action. The message is
        /// the split prefix, the rule name, the separator and the reason.
        /// </summary>
        private void WriteRuleResultLog(RuleResult ruleResult)
        {
            string type = ruleResult.IsOk ? DocumentLogResults.Success : DocumentLogResults.Error;

            string circumstanceClass = !ruleResult.IsOk ? Learning.Domain.Entities.Log.DocumentIssueMapper.GetDocumentIssueClass(ruleResult.InternalNameOfField) : "";
            string resolveAction = !ruleResult.IsOk ? ruleResult.IssueResolveAction : "";
            string message =
            DocumentIssueControlConstants.Prefix_SplitMessage + ruleResult.Name + DocumentIssueControlConstants.SeparatorChar + ruleResult.Reason;
            WriteLog(message, ruleResult.ReasonParameter, type, circumstanceClass, resolveAction);
        }

        /// <summary>
        /// Joins the messages of non-Ok rules with '|'. Messages "A" and "B" give "A|B", and no
        /// failures give an empty string. Trim also strips pipes at the outer ends of the first and
        /// last messages.
        /// </summary>
        private string GetSeparatedMissingFields(List<RuleResult> ruleResults)
        {
            StringBuilder result = new StringBuilder();

            foreach (var rule in ruleResults)
            {
                if (rule.RuleCheckResult != RuleCheckResult.Ok)
                    result.AppendFormat("{0}|", rule.Message);
            }
            return result.ToString().Trim(new[] { '|' });
        }

        /// <summary>
        /// Takes the doctype from the field's DoctypeId when positive. Otherwise it uses a positive
        /// FieldId whose field is a doctype field. In all other cases doctype stays null.
        /// </summary>
        private void GetDoctypeAndValidity(out Doctype doctype)
        {
            doctype = null;
            DocumentField docField = DocumentContainer.GetResult("Dokumenttyp");
            if (docField != null)
            {
                var doctypeService = Kernel.Instance.Get<IDoctypeService>();
                if (docField.DoctypeId > 0)
                {
                    doctype = doctypeService.GetDoctype(docField.DoctypeId);
                }
                else if (docField.FieldId > 0)
                {
                    var fieldService = Kernel.Instance.Get<IFieldService>();
                    Field field = fieldService.GetField(docField.FieldId);

                    if (field != null && field.IsDoctypeField)
                    {
                        doctype = doctypeService.GetDoctype(field.DoctypeId);
                    }
                }
            }
        }

        public override bool IsRelevantType(Type type)
        {
            if (type == this.GetType())
                return true;

            return false;
        }

        public override string GetText(string settings)
        {
            // Returns the Text of the first CustomSettingConditionAttribute found, inherited ones
            // included. ElementAt(0) throws if the type has none.
            object[] attribs = this.GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            CustomSettingConditionAttribute attribute = (CustomSettingConditionAttribute)attribs.ElementAt(0);

            return attribute.Text;
        }
        public override string GetTextForDataTable(Dictionary<int, string> fieldDisplayNames, Learning.Domain.Entities.CI.CustomSettingCondition condition)
        {
            object[] attribs = this.GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            CustomSettingConditionAttribute attribute = (CustomSettingConditionAttribute)attribs.ElementAt(0);

            return attribute.Text;
        }
    }
}
