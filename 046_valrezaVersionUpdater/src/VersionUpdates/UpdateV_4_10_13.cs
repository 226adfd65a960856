/*
 * Brings stored data to 4.10.13 by mixing SQL scripts with three passes run through services from
 * the IServiceFactory. ExecuteUpdate fixes the order: the main and index scripts, the field name
 * cleanup, a rerun of a 4.10.12 script resource, the profile change, the currency synonym rewrite,
 * then the document monitor script. Each pass loads its data, edits it in memory and writes it
 * back through the same service. Any exception stops the remaining steps; otherwise success is
 * reported.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.VersionUpdater.VersionUpdates
{
    /// <summary>
    /// Update step for version 4.10.13. It runs scripts and indexes, strips blanks from internal
    /// field names, adjusts the TALNETEC profile and normalises currency synonyms.
    /// </summary>
    [Version(4, 10, 13, 0, 0, false, false)]
    [VersionDescription("Empfängererkennung optimiert, InternalFieldNames um Leerzeichen bereinigen, Bugfixes")]
    public class UpdateV_4_10_13 : VersionUpdaterBase
    {
        private static readonly AF.Common.Logging.ILog _log = AF.Common.Logging.LogManager.GetLogger(typeof(UpdateV_4_10_13));


        public override string Module => "CaptureThis.Core";


        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_13);

            SqlScriptRunner.RunScriptFile(Resources.idxLogEntriesLogTypeAndTimeStamp);
            SqlScriptRunner.RunScriptFile(Resources.IX_AddressMappings_ExternalNumber_ClientId);

            InternalFieldNamesUmLeerzeichenBereinigen(serviceFactory);

            // Runs the same script resource as UpdateV_4_10_12, here after the internal field
            // names have been cleaned.
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_12_SP_CreateSenderGroupForExternalNumber);

            UpdateProfileForTALNETEC(serviceFactory);

            UpdateSynonymColumn(serviceFactory);

            SqlScriptRunner.RunScriptFile(Resources.Update_V_DocumentMonitor);
            
            return new StandardVersionUpdateResult { Success = true };
        }

        /// <summary>
        /// Rewrites the synonym cells of every value list whose InternalName equals
        /// "Währung_ValueList" exactly, case included. Rows are loaded through
        /// IValueListServiceTemp but the list is saved through IValueListService, so both services
        /// are needed.
        /// </summary>
        private static void UpdateSynonymColumn(IServiceFactory serviceFactory)
        {
            var currencyValueListService = serviceFactory.Get<IValueListServiceTemp>();
            var valueListService = serviceFactory.Get<IValueListService>();
            var allValueLists = valueListService.GetValueLists();

            var currencyValueLists = allValueLists.Where(x => x.InternalName.Equals("Währung_ValueList"));

            foreach (var currencyValueList in currencyValueLists)
            {
                var modifiedRows = new List<ValueListRow>();
                var synonymCols = currencyValueList.ValueListDescription.ValueListColumnDescriptions.Where(x => x.ValueListColumnType == Learning.Domain.ValueObjects.ValueLists.ValueListColumnType.Synonyms).ToList();

                var valueListRows = currencyValueListService.LoadRowsForClient(currencyValueList, -1);


                foreach (var row in valueListRows)
                {
                    foreach (var valueListColumnDescription in synonymCols)
                    {
                        // SingleOrDefault throws if two columns share the description's name; a
                        // description without a matching column is skipped for this row.
                        var column = currencyValueList.Columns.SingleOrDefault(c => c.ColumnName == valueListColumnDescription.ColumnName);

                        if (column == null)
                        {
                            continue;
                        }

                        var idx = column.ColumnIndex;
                        // A null cell becomes the empty string, so the round trip below never sees
                        // null.
                        var value = row.Values[idx]?.ToString() ?? "";
                        var synonyms = value.GetSynonyms();
                        var synonymText = synonyms.GetTextFromSynonyms();

                        // Each cell is parsed into synonyms and turned back into text; only when
                        // that text differs from the stored value is the cell overwritten and the
                        // row marked Modified, so values already in that form stay as they are.
                        if (synonymText != value)
                        {
                            row.Values[idx] = synonymText;
                            row.State = ValueListElementDataState.Modified;
                        }
                    }

                    // Every loaded row is added, changed or not; only the State set above tells
                    // changed rows apart when RowsForDb is saved.
                    modifiedRows.Add(row);
                }

                currencyValueList.RowsForDb = modifiedRows;
                valueListService.Update(currencyValueList);
            }
        }


        /// <summary>
        /// Changes settings only when the default profile's display name equals "TALNETEC",
        /// compared without regard to case. Other profiles are left alone.
        /// </summary>
        private static void UpdateProfileForTALNETEC(IServiceFactory serviceFactory)
        {
            var profileService = serviceFactory.Get<IProfileService>();
            var profile = profileService.GetDefaultProfile();

            if (profile.DisplayName.ToUpper() == "TALNETEC")
            {
                profile.SetCustomSettingValue("AddressType4Debitors", AddressType.Sender);
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.Recognition_UseReceiverInsteadOfClientOnIncomingDocuments4Values, true);
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.DenyEqualSenderAndReceiver, false);
                // All three settings are written by this single Update call.
                profileService.Update(profile);
            }
        }


        /// <summary>
        /// Removes blanks only where the blank-free name is known: it must be in
        /// InternalNameFieldMapper's names or equal "SenderIbanFromDbFoundOnDocument". So a field
        /// whose name becomes "SenderIbanFromDbFoundOnDocument" after RemoveBlanks is renamed even
        /// if the mapper lacks it, while one whose cleaned name matches neither keeps its blank.
        /// Each rename is saved separately.
        /// </summary>
        private static void InternalFieldNamesUmLeerzeichenBereinigen(IServiceFactory serviceFactory)
        {
            var fieldService = serviceFactory.Get<IFieldService>();
            var allFields = fieldService.GetFields();

            // Null names are filtered out first, so Contains is never called on null; fields
            // without a space are never touched.
            var fieldsWithBlankInInternalName = allFields.Where(f => f.InternalName != null && f.InternalName.Contains(" "));
            var allInternalMappingNames = InternalNameFieldMapper.GetAllInternalNames();

            foreach (var field in fieldsWithBlankInInternalName)
            {
                var adjustedInternalName = field.InternalName.RemoveBlanks();

                if (allInternalMappingNames.Contains(adjustedInternalName) || adjustedInternalName.Equals("SenderIbanFromDbFoundOnDocument"))
                {
                    if (field.InternalName != adjustedInternalName)
                    {
                        field.InternalName = adjustedInternalName;
                        fieldService.Update(field);
                    }
                }
            }
        }
    }
}
