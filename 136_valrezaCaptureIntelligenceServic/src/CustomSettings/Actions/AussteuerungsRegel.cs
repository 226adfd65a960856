using System.Collections.Generic;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.CaptureThis.Common;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using Constants = valreza.Translation.TranslationKeys;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Actions
{
    /// <summary>
    /// Setzt die Prüfaktion am Dokument und steuert es aus
    /// </summary>
    [CustomSettingActionAttribute("Aussteuerungsregel", "", CustomSettingControlType.DropDown)]
    public class AussteuerungsRegel : CustomSettingActionBase
    { 

        /// <summary>
        /// Run the action
        /// </summary>
        /// <param name="container"></param>
        /// <param name="customSetting"></param>
        /// <param name="customSettingAction"></param>
        /// <param name="internalResult"></param>
        public override CustomSettingReaction Run(DocumentContainer container, CustomSetting customSetting, CustomSettingAction customSettingAction,
                                                  InternalCustomSettingsResult internalResult)
        {
            // The variable name says doctype, but it holds the Prüf_Aktion field, which carries
            // the chosen review action.
            var doctype = new DocumentField();
            doctype.FieldName = "Prüf_Aktion";
            // CheckValue is the entry picked from the dropdown values returned by
            // GetPossibleValuesForDropDown.
            doctype.Text = customSettingAction.CheckValue;
            // Adds the field if it is missing and replaces it otherwise, so running the action
            // twice never throws on a duplicate key and the last value set wins.
            if (!container.FieldCollection.ContainsKey(doctype.FieldName))
            {
                container.FieldCollection.Add(doctype.FieldName, doctype);
            }
            else
            {
                container.FieldCollection[doctype.FieldName] = doctype;
            }
            // NextStep -1 together with Aussteuern sends the document to manual review instead of
            // continuing with a following step.
            return new CustomSettingReaction { NextStep = -1, ReactionType = CustomSettingReactionType.Aussteuern };
        }

        /// <summary>
        /// Liefert die möglichen Regeln
        /// </summary>
        /// <param name="currentAction"></param>
        /// <param name="customSetting"></param>
        /// <param name="profile"></param>
        /// <returns></returns>
        public override List<string> GetPossibleRules(CustomSettingAction currentAction, CustomSetting customSetting, Profile profile)
        {
            // Builds a new list on every call, so callers may modify the result without affecting
            // later calls.
            var values = new List<string>();
            values.Add("Versenden");
            return values;
        }

        /// <summary>
        /// These strings are stored as-is in Prüf_Aktion by Run, so changing them changes the
        /// values that get written.
        /// </summary>
        public override List<string> GetPossibleValuesForDropDown(CustomSettingAction currentAction, CustomSetting customSetting, Profile profile)
        {
            var values = new List<string>();
            values.Add("Prüfer");
            values.Add("Betrugsprüf.");
            return values;
        }
        /// <summary>
        /// Liefert den Text der Aktion
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        public override string GetText(string settings)
        {
            return "AussteuerungsRegel";
        }

        /// <summary>
        /// Liefert den Text der Aktion für die Übersichtstabelle der Aktionsüberschreibung
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public override string GetTextForDataTable(Dictionary<int, string> fieldDisplayNames, CustomSettingAction action)
        {
            return "aussteuern";
        }
    }
}
