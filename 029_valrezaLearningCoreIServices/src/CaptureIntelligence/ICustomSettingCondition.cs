/*
 * Contract for a custom-setting condition. CheckCondition tests a DocumentContainer, either alone
 * or with a CustomSettingCondition and an InternalCustomSettingsResult, and returns true or false.
 * The other members write the condition into a CustomSetting, read it back or clear it, and offer
 * operators, drop-down values and display text for editing it. It follows the same pattern as the
 * action contract, and adds a read-only DisplayName plus settable flags and a LookupTable.
 */
using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;

namespace valreza.Learning.Core.IServices.CaptureIntelligence
{
    public interface ICustomSettingCondition
    {
        bool IsConditionActive(CustomSetting setting);
        bool CheckCondition(DocumentContainer container);
        bool CheckCondition(DocumentContainer container, CustomSettingCondition settings, InternalCustomSettingsResult internalResult);
        void WriteConditionToSetting(CustomSetting setting, string config, string checkValue, string rule, CustomSettingCondition condition);
        object GetConfigObjectForControl(CustomSetting customSetting, CustomSettingCondition condition);
        void ClearFromSetting(CustomSetting customSetting, CustomSettingCondition condition);
        void UpdatePossibleConditions(List<CustomSettingsConditionMapper> possibleMapper, CustomSettingCondition currentCondition, CustomSetting customSetting, Profile profile);

        /// <summary>
        /// Marked obsolete, so callers get a compiler warning. GetPossibleOperators replaces it and
        /// takes no arguments.
        /// </summary>
        [Obsolete("Use GetPossibleOperators()")]
        List<string> GetPossibleRules(CustomSettingCondition currentCondition, CustomSetting customSetting, Profile profile);
        List<string> GetPossibleOperators();
        bool IsRelevantType(Type type);
        string DisplayName { get; }
        bool HideDocumentIssueClassInLog { get; set; }
        
        bool LookupMode { get; set; }
        LookupTable LookupTable { get; set; }

        string GetText(string settings);
        string GetTextForDataTable(Dictionary<int, string> fieldDisplayNames, CustomSettingCondition condition);
        List<string> GetPossibleValuesForDropDown(CustomSettingCondition currentCondition, CustomSetting customSetting, Profile profile);
    }
}
