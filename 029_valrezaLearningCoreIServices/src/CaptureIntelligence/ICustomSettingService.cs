/*
 * Declares the custom setting contract, reached through the IService framework. It turns form
 * search containers into search text and new settings, loads all settings or a filtered subset,
 * handles priorities, and renders settings as a DataTable or as row contents. Most members take a
 * profileId, so field names and column order come from one profile.
 */
using System.Collections.Generic;
using System.Data;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.Core.IServices.CaptureIntelligence
{
    public interface ICustomSettingService : IService
    {
        string GetSearchText(List<CustomSettingFormSearchContainer> searchContainers, int profileId);
        void UpdatePriority(CustomSetting rule);
        List<CustomSetting> GetCustomSettings();
        /// <summary>
        /// clientExternalNumbers defaults to null, so callers that filter only by text, profile,
        /// clients and users can leave it out.
        /// </summary>
        List<CustomSetting> GetCustomSettingsByFilter(string searchText, Profile profile, List<int> clientsToLoad, List<string> userToLoad, List<string> clientExternalNumbers = null);
        List<ICustomSettingCondition> GetAllCustomSettingConditions();
        DataTable GetAsDataTable(List<CustomSetting> customSettings, int profileId);
        void InitializePriorization(CustomSetting ruleView);
        CustomSetting Create(int profileId, List<CustomSettingFormSearchContainer> list);
        List<object> GetRowContentsForCustomSetting(int profileId, CustomSetting rule);

        string GetCustomSettingName(int profileId, CustomSetting customSetting);
        Dictionary<int, string> CreateFieldNameDict(int profileId);
        int GetOrderedFieldIndex(CustomSettingCondition ruleCondition, int profileId);
    }
}
