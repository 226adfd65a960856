/*
 * Marks a document for unattended processing and records who caused it. Run sets the
 * dark-processing flag and the export source, and fills ExportedByUser if it is empty. It then
 * writes a success log entry unless the document type is an invoice or debit note. The remaining
 * methods return translated display texts.
 */
using System;
using System.Collections.Generic;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.Workflow.Core;
using valreza.Learning.Domain.Entities.CI;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.AF.Common;
using valreza.AF.Common.Tools;
using valreza.Learning.Domain.Entities.Log;
using Ninject;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Actions
{
    [CustomSettingAction("Dokument kann ungesehen durchlaufen", "", CustomSettingControlType.None)]
    public class SetDocumentDark : CustomSettingActionBase
    {
        public static CustomSettingAction Create()
        {
            CustomSettingAction action = new CustomSettingAction();
            action.TypeName = typeof(SetDocumentDark).AssemblyQualifiedName;
            return action;
        }

        public override CustomSettingReaction Run(DocumentContainer container, CustomSetting customSetting, CustomSettingAction customSettingAction, InternalCustomSettingsResult internalResult)
        {
            container.CanProcessDark = true;
            container.DocumentExportSource = "Volldurchlauf";
            string logText = TranslationKeys.Automatischer_Export_durch_Regel;
            string[] logParam = new string[] {customSetting.Id.ToString()};
            DocumentField userField = container.GetOrCreateDocumentField("ExportedByUser");
            // An existing ExportedByUser value is kept, so a user recorded earlier is not
            // overwritten.
            if (userField.IsEmpty)
            {
                // The user falls back from ChangedBy to CreatedBy to the current environment user,
                // skipping blank values.
                string logUser = customSetting.ChangedBy;
                if (String.IsNullOrWhiteSpace(logUser))
                {
                    logUser = customSetting.CreatedBy;
                }
                if (String.IsNullOrWhiteSpace(logUser))
                {
                    logUser = EnvironmentTools.FullUserName;
                }
                userField.Set(logUser);
            }

            bool bLog = true;
            // Without a positive doctype id the check is skipped and the log entry is written.
            int doctypeid = container.GetDoctypeId();
            if(doctypeid > 0)
            {
                var doctype = IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IDoctypeService>().GetDoctype(doctypeid);
                // Invoices and debit notes get no log entry from this action, though the flags
                // above are still set.
                if(valreza.CaptureThis.Common.Recognition.InternalNameDoctypeMapper.IsInvoiceOrDebitNote(doctype.InternalName))
                {
                    bLog = false;
                }
            }

            if(bLog)
WriteLog(logText, container, logParam, "Success", "AE_OK", ResolveAction.Keine_Aktion_erforderlich);

            CustomSettingReaction reaction = new CustomSettingReaction() { NextStep = -1, ReactionType = CustomSettingReactionType.Default };
            return (reaction);
        }

        public override string ToString()
        {
            ITranslationService ts = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
            string key = TranslationKeys.Dokument_kann_ungesehen_durchlaufen;
            return ts.Translate(key, key);
        }

        /// <summary>
        /// The settings string is ignored; the text is always the translated action name.
        /// </summary>
        public override string GetText(string settings)
        {
            return ToString();
        }

        public override string GetTextForDataTable(Dictionary<int, string> fieldDisplayNames, CustomSettingAction action)
        {
            ITranslationService ts = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
            string key = TranslationKeys.DocumentState_AutomatischerExport;
            return ts.Translate(key, key);
        }
    }
}
