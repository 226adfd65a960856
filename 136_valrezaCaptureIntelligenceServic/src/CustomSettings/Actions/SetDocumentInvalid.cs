/*
 * Forces a document back to manual capture by clearing both its validity and its dark-processing
 * flag. Because it clears CanProcessDark, the final state depends on whether this action runs
 * before or after SetDocumentDark. Create builds an action record whose TypeName points at this
 * class. The display texts are fixed strings.
 */
using System.Collections.Generic;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.Workflow.Core;
using valreza.Learning.Domain.Entities.CI;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Actions
{
    [CustomSettingAction("Dokument muss nacherfasst werden", "", CustomSettingControlType.None)]
    public class SetDocumentInvalid : CustomSettingActionBase
    {
        /// <summary>
        /// The new action only carries the assembly-qualified type name, which is how this class is
        /// identified as the action's type.
        /// </summary>
        public static CustomSettingAction Create()
        {
            CustomSettingAction action = new CustomSettingAction();
            action.TypeName = typeof(SetDocumentInvalid).AssemblyQualifiedName;
            return action;
        }

        public override CustomSettingReaction Run(DocumentContainer container, CustomSetting customSetting, CustomSettingAction customSettingAction, InternalCustomSettingsResult internalResult)
        {
            container.AllValid = false;
            container.CanProcessDark = false;
            CustomSettingReaction reaction = new CustomSettingReaction() { NextStep = -1, ReactionType = CustomSettingReactionType.Default };
            return (reaction);
        }

        public override string ToString()
        {
            return "Dokument muss nacherfasst werden";
        }

        public override string GetText(string settings)
        {
            return "Dokument muss nacherfasst werden";
        }

        public override string GetTextForDataTable(Dictionary<int, string> fieldDisplayNames, CustomSettingAction action)
        {
            return "Kein Volldurchlauf";
        }
    }
}
