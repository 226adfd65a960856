/*
 * Contract for a custom-setting action. Run takes a DocumentContainer, the owning CustomSetting,
 * the CustomSettingAction and an InternalCustomSettingsResult, and returns a
 * CustomSettingReaction. The other members write the action into a CustomSetting, read it back or
 * clear it, and supply rules, drop-down values and display text for editing it.
 */
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using valreza.Workflow.Core;
using System;
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices.CaptureIntelligence
{
    public interface ICustomSettingAction
    {
        CustomSettingReaction Run(DocumentContainer container, CustomSetting customSetting, CustomSettingAction customSettingAction, InternalCustomSettingsResult internalResult);
        bool IsActive(CustomSetting customSetting);
        /// <summary>
        /// The config, checkValue and rule strings arrive as plain text together with the target
        /// action; their format is left to each implementation.
        /// </summary>
        void WriteActionToSetting(CustomSetting customSetting, string config, string checkValue, string rule, CustomSettingAction action);
        object GetConfigObjectForControl(CustomSetting customSetting, CustomSettingAction action);
        void ClearFromSetting(CustomSetting customSetting, CustomSettingAction action);
        void UpdatePossibleActions(List<CustomSettingsActionMapper> possibleMapper, CustomSettingAction currentAction, CustomSetting customSetting, Learning.Domain.Entities.Profiles.Profile profile);
        List<string> GetPossibleRules(CustomSettingAction currentAction, CustomSetting customSetting, Learning.Domain.Entities.Profiles.Profile profile);
        bool IsRelevantType(Type type);
        string GetText(string settings);
        string GetTextForDataTable(Dictionary<int, string> fieldDisplayNames, CustomSettingAction action);
        List<string> GetPossibleValuesForDropDown(CustomSettingAction currentAction, CustomSetting customSetting, Learning.Domain.Entities.Profiles.Profile profile);
    }
}
