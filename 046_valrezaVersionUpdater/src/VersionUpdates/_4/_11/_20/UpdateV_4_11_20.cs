/*
 * Runs three SQL scripts and creates value-list indexes, then rewrites parts of the default
 * profile and the ActivityNumber value list. ExecuteUpdate runs the scripts before it resolves the
 * profile, field and value list services. It then executes three steps in fixed order. First, the
 * document monitor custom-field settings move to new key names. Second, keywords for free-form
 * recognition are stored and the ActivityNumber reference column names are cleared, but only when
 * the profile flag allows it. Third, two address-recognition settings are renamed. Each step loads
 * the default profile afresh and saves it itself.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates._4._11._20
{
    /// <summary>
    /// Release 4.11.20 vom 17.10.2023
    ///
    /// BAF-4591 (Auswahllisten im Dokumentmonitor erfassen)
    /// bestimmte, veraltete Profileinstellungen löschen
    /// { DOCUMENTMONITOR_INTERNALNAME_FOR_CUSTOMINFOFIELD1 - DOCUMENTMONITOR_INTERNALNAME_FOR_CUSTOMINFOFIELD10 }
    /// --------------
    /// BAF-4544 (QuanetroX Modifikationen)
    /// Neue Profileinstellung für QuanetroX-Integration: Schlüsselwörter für die Freiform-Erkennung von 'ActivityNumber'
    /// Im Feld 'ActivityNumber' müssen die zugeordneten Referenzspaltennamen gelöscht(leerzustring) werden.
    /// 
    /// BAF-4607 (Umstellung Levenshteinaehnlichkeit auf Fuzzylogic)
    /// Umbenennung der Profileinstellung 'ReceiverRecognition_UseLevenshtein' in die Einstellung zum Aktivieren des Fuzzy-Matchings
    /// Umbenennung der Profileinstellung 'ReceiverRecognition_Levenshtein_MinPercentage' in die Einstellung für den Fuzzy-Matching-Prozentwert
    /// </summary>
    [Version(4, 11, 20, 0, 0, false, false)]
    [VersionDescription("Auswahllisten im Dokumentmonitor erfassen")]
    public class UpdateV_4_11_20 : VersionUpdaterBase
    {

        private IProfileService _profileService;
        private IServiceFactory _serviceFactory;
        private IFieldTypeService _fieldTypeService;
        private IFieldService _fieldService;
        private IValueListService _valueListService;
        private ITranslationService _translationService;

        public override string Module { get { return "CaptureThis.Core"; } }

        /// <summary>
        /// The SQL work runs before the services are resolved, so it does not depend on them.
        /// </summary>
        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_15_BarcodeName, false, false);

            SqlScriptRunner.RunScriptFile(Resources.PerformanceAndLogEntries, false, false);
           
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_11_20_AlterDocumentsTable, false, false);
            // The index creator uses the same script runner as the scripts above.
            new ValueListColumnIndexCreator().CreateIndexForValueLists(SqlScriptRunner);

            //Context Initialisierung
            _serviceFactory = serviceFactory;
            _profileService = _serviceFactory.Get<IProfileService>();
            _fieldService = serviceFactory.Get<IFieldService>();
            _valueListService = serviceFactory.Get<IValueListService>();

            ModifyProfileCustomSettingsForDocMonCustomFields(_profileService);

            UpdateSettingsForActivityNumberFFRecognition();

            UpdateSettingsForAdressRecognitionFuzzyMatching();


            return new StandardVersionUpdateResult() { Success = true };
        }

        /// <summary>
        /// Moves the internal-name settings of custom fields 1 to 10 to new keys and drops their
        /// display-name settings. For example, with i = 3, a value "X" under
        /// DOCUMENTMONITOR_INTERNALNAME_FOR_CUSTOMINFOFIELD3 ends up under
        /// DOCUMENTMONITOR_CUSTOMINFOFIELD3_INTERNALNAME.
        /// </summary>
        private void ModifyProfileCustomSettingsForDocMonCustomFields(IProfileService profileService)
        {
            var mainProfile = profileService.GetDefaultProfile();
            var numberOfPossibleCustomFields = 10;
            for (int i = 1; i <= numberOfPossibleCustomFields; i++)
            {
                string key = $"DOCUMENTMONITOR_INTERNALNAME_FOR_CUSTOMINFOFIELD{i}";
                // The value is read before the key is removed; a missing key yields the empty
                // default.
                var feldId = mainProfile.GetCustomSettingValue(key, string.Empty);
                //remove old setting
                mainProfile.CustomSettings.Remove(key);
                mainProfile.CustomSettings.Remove($"DOCUMENTMONITOR_DISPLAYNAME_FOR_CUSTOMINFOFIELD{i}");
                // For an empty or whitespace value, the old keys are still removed but no new key
                // is written.
                if (string.IsNullOrWhiteSpace(feldId))
                    continue;
                var newKey = $"DOCUMENTMONITOR_CUSTOMINFOFIELD{i}_INTERNALNAME";
                mainProfile.CustomSettings[newKey] = feldId;
            }

            // One save covers all ten slots.
            profileService.Update(mainProfile);
        }

        /// <summary>
        /// Does nothing unless the default profile enables the Quanetro setting; without it no
        /// keywords are set and the ActivityNumber value list is left as it is.
        /// </summary>
        private void UpdateSettingsForActivityNumberFFRecognition()
        {
            var mainProfile = _profileService.GetDefaultProfile();
            var canUseQuanetroSetting = mainProfile.GetCustomSettingValue(ProfileCustomSettingConstants.CAN_USE_QUANETRO, false);
            if (!canUseQuanetroSetting)
                return;

            // Twelve German keywords, four for each of three terms, stored as one list value.
            var optionsForFreeForm = new List<string>()
            {
                "Auftrag:", "Auftragsnummer", "Auftragsnr","Auftrag-Nr",
                "Vorgang:", "Vorgangsnummer", "Vorgangsnr", "Vorgang-Nr",
                "Aktivität:", "Aktivitätsnummer","Aktivitätsnr", "Aktivität-Nr",
            };

            // The key is the shared prefix constant followed by the field internal name.
            var key = $"{ProfileCustomSettingConstants.AdditionalFreeFormRecognition_Keywords_For_}ActivityNumber";
            mainProfile.SetCustomSettingValues(key, optionsForFreeForm);

            // The profile is saved before the field is looked up, so the keywords persist even
            // when ActivityNumber or its list is missing.
            _profileService.Update(mainProfile);

            var fieldActivityNumber = _fieldService.GetFieldByInternalName("ActivityNumber");
            var valuelist = fieldActivityNumber?.ValueLists?.FirstOrDefault();
            if (valuelist == null)
                return;
            // Every column of the first list has both reference field names set to empty strings,
            // and the list is saved once afterwards.
            foreach (ValueListColumnDescription columnDescription in valuelist.ValueListDescription.ValueListColumnDescriptions)
            {
                columnDescription.ReferenceSourceFieldName = string.Empty;
                columnDescription.ReferenceTargetFieldName = string.Empty;
            }
            _valueListService.Update(valuelist);
        }


        /// <summary>
        /// Each old Levenshtein setting key is paired with its fuzzy-matching constant in a
        /// RenameCustomSetting call, both with null as the last argument.
        /// </summary>
        private void UpdateSettingsForAdressRecognitionFuzzyMatching()
        {
            RenameCustomSetting(_profileService, "ReceiverRecognition_UseLevenshtein",
                ProfileCustomSettingConstants.Recognition_AddressRecognition_FuzzyMatchingEnabled, null);
            RenameCustomSetting(_profileService, "ReceiverRecognition_Levenshtein_MinPercentage",
                ProfileCustomSettingConstants.Recognition_AddressRecognition_FuzzyMatchingPercent, null);
        }
    }
}
