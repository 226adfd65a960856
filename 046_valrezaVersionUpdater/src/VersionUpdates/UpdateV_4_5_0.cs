/*
 * Version 4.5.0 update: it runs two SQL resource scripts, then rewrites custom setting condition
 * rule names from old names to check type names. It also gives each doctype display setting a
 * translation container built from the available language IDs. Services come from the global
 * Ninject kernel rather than from the serviceFactory argument, and each setting or container is
 * saved one at a time.
 */
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Lookup;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Translation.Domain;
using valreza.Translation.Service;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;
using Ninject;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 5, 0, 0, 0, false, false)]
    [VersionDescription("Übersetzungsmöglichkeit")]
    public class UpdateV_4_5_0 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof (UpdateV_4_5_0));

        public override IVersionUpdateResult ExecuteUpdate(AF.Core.Services.IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_0);
            // The 4.5.8 resource script runs right after the 4.5.0 script, before any of the C#
            // migrations below.
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_8);

            //Custom Settings nach #4997 - rule + customsetting
            var _customSettingService = AF.Common.IoC_Kernel.Kernel.Instance.Get<ICIService>();
            var cs = _customSettingService.GetAllCustomSettings();

            foreach (var customSetting in cs)
            {
                foreach (var customSettingCondition in customSetting.Conditions)
                {
                    // A failure while converting one condition is logged and skipped, leaving that
                    // condition's rule name as it was while the loop goes on with the rest.
                    try
                    {
                        // Blank or whitespace-only rule names are left untouched and are never
                        // passed to the converter.
                        if (!string.IsNullOrWhiteSpace(customSettingCondition.RuleName))
                        {
                            var checkType = CheckTypeExtensions.GetCheckTypeFromOldName(customSettingCondition.RuleName);
                            customSettingCondition.RuleName = checkType.ToString();
                        }
                    }
                    catch (System.Exception ex)
                    {
                        _log.Error(ex);
                    }
                }
                // Each custom setting is saved after all its conditions are processed, whether or
                // not any name changed.
                _customSettingService.UpdateCustomSetting(customSetting);
            }
            //Custom Settings nach #4997 - rule + customsetting - ende ---

            // ProfileExternalTranslation (#4753) -- mit parameter steuern, lädt pro Container nur alle verfügbaren DoctypeSettings
            //  zur Vermeidung von TranslationKeys, die nicht übergeben werden --- 
            var displaySettingService = AF.Common.IoC_Kernel.Kernel.Instance.Get<ICompletionFieldBehaviorService>();
            var displaySettings = displaySettingService.GetAllSettingContainers();
            var availableLCID = TranslationSession.Instance.Available_LCIDs;

            foreach (var dispSet in displaySettings)
            {
                foreach (var dispContainer in dispSet.DoctypeSettings)
                {
                    var displayNameTranslationContainer = new DisplayNameTranslationContainer();
                    // The out value from InitLanguages is discarded; the returned container,
                    // seeded with the old display name for the available LCIDs, replaces the one
                    // on the doctype setting.
                    displayNameTranslationContainer = displayNameTranslationContainer.InitLanguages(availableLCID, out _, dispContainer.OldDisplayName, false);
                    dispContainer.DisplayNameTranslationContainer = displayNameTranslationContainer;
                }
                // Each display setting is saved once, after every one of its doctype settings has
                // received a new container.
                displaySettingService.Update(dispSet);
            }
            // --- ProfileExternalTranslation (#4753) ende --- 

            return new StandardVersionUpdateResult {Success = true};
        }

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }
    }
}
