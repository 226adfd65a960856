/*
 * Creates and migrates the organizational-unit columns of value lists during a version update. The
 * instance methods use the injected services. CreateFieldsAndListsForJobNumber hands these
 * services to a JobNumberCreator and runs it. CreateOrganizationaLevelTextColumns loads the level
 * 3 to 7 lists, adds columns to each, saves them and then refreshes display-name references. The
 * static methods work only on the value list passed in: they add one level column, rename legacy
 * organizational columns into the CompanyOrganizationalUnitN scheme and fold the Mandant column
 * into level 3.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.CaptureThis.Common.Workflow;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.Workflow;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Translation;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.VersionUpdates;
using Ninject;

namespace valreza.VersionUpdater.Helper
{
    /// <summary>
    /// Holds the services and profile for one update run; only the instance methods read them, and
    /// the static methods need none of them.
    /// </summary>
    public class DefaultFieldAndValuelistCreationHelper
    {
        private IFieldService FieldService { get; }
        private IServiceFactory ServiceFactory { get; }
        public IFieldTypeService FieldTypeService { get; }
        private IValueListService ValueListService { get; }
        public Profile Profile { get; }

        /// <summary>
        /// Set once in the constructor from the updater session: true when the database is empty or
        /// is a development database. The bool is copied there, so later changes to the session are
        /// not seen.
        /// </summary>
        private bool DatabaseIsEmptyOrIsDeveloperDb { get; }

        /// <summary>
        /// Delegate that receives the status message logged after each list is saved.
        /// </summary>
        private WriteLog WriteInfoToUi { get; }

        public DefaultFieldAndValuelistCreationHelper(IFieldService fieldService, IServiceFactory serviceFactory, IFieldTypeService fieldTypeService, WriteLog writeInfoToUi, IValueListService valueListService, Profile profile)
        {
            FieldService = fieldService;
            ServiceFactory = serviceFactory;
            FieldTypeService = fieldTypeService;
            ValueListService = valueListService;
            Profile = profile;
            WriteInfoToUi = writeInfoToUi;
            DatabaseIsEmptyOrIsDeveloperDb = UpdaterSession.Instance.IsDatabaseEmpty || UpdaterSession.Instance.IsDevelopmentDatabase;
        }

        public void CreateFieldsAndListsForJobNumber()
        {
            // The creator receives this helper's own dependencies unchanged. The field type
            // service is passed so the creator's base class can resolve its field types when it is
            // constructed.
            IFieldAndValuelistCreatorBase creator = new JobNumberCreator(FieldService, ServiceFactory, FieldTypeService, WriteInfoToUi, ValueListService, Profile);
            creator.Create();
        }

        /// <summary>
        /// Maps a level number to its column name, translation key and column type, then adds or
        /// updates that column on the given list. Only levels 2 to 7 are handled. Any other number,
        /// such as 1 or 8, adds nothing and returns null, so callers must check the result. The
        /// boolean and zero arguments are the same for every level.
        /// </summary>
        public static ValueListColumnDescription AddCompanyOrganizationvalreZa(IValueList valueList, int levelNr)
        {
            switch (levelNr)
            {
                case 2:
                    return ValueListHelper.AddOrUpdateValueListColumn(valueList, "CompanyOrganizationalUnit2",
                        TranslationKeys.CompanyOrganizationvalreZa2, false, true, true, ValueListColumnType.Organization2, 0, false, false);
                case 3:
                    return ValueListHelper.AddOrUpdateValueListColumn(valueList, "CompanyOrganizationalUnit3",
                        TranslationKeys.CompanyOrganizationvalreZa3, false, true, true, ValueListColumnType.Organization3, 0, false, false);
                case 4:
                    return ValueListHelper.AddOrUpdateValueListColumn(valueList, "CompanyOrganizationalUnit4",
                        TranslationKeys.CompanyOrganizationvalreZa4, false, true, true, ValueListColumnType.Organization4, 0, false, false);
                case 5:
                    return ValueListHelper.AddOrUpdateValueListColumn(valueList, "CompanyOrganizationalUnit5",
                        TranslationKeys.CompanyOrganizationvalreZa5, false, true, true, ValueListColumnType.Organization5, 0, false, false);
                case 6:
                    return ValueListHelper.AddOrUpdateValueListColumn(valueList, "CompanyOrganizationalUnit6",
                        TranslationKeys.CompanyOrganizationvalreZa6, false, true, true, ValueListColumnType.Organization6, 0, false, false);
                case 7:
                    return ValueListHelper.AddOrUpdateValueListColumn(valueList, "CompanyOrganizationalUnit7",
                        TranslationKeys.CompanyOrganizationvalreZa7, false, true, true, ValueListColumnType.Organization7, 0, false, false);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Renames legacy organizational columns to the CompanyOrganizationalUnitN names and then
        /// resolves the old Mandant column. The list must be a ValueList instance, because each
        /// rename casts to it and the cast throws otherwise.
        /// </summary>
        public static void UpdateOldOrganizationalFields(IValueList valueList)
        {
            string[] possibleOldOrgNames = { "OrganizationalUnit", "OrganisationalUnit", "Organisationsebene" };

            // GetUpperBound(0) is the last index, 2 here, so all three legacy prefixes are tried.
            // For each prefix, the suffixes 2 to 7 are renamed; for example, "OrganisationalUnit4"
            // becomes "CompanyOrganizationalUnit4". A level 1 name is not renamed by this loop.
            for (var i = 0; i <= possibleOldOrgNames.GetUpperBound(0); i++)
            {
                ValueListHelper.RenameValueListColumn((ValueList)valueList, possibleOldOrgNames[i] + "2", "CompanyOrganizationalUnit2");
                ValueListHelper.RenameValueListColumn((ValueList)valueList, possibleOldOrgNames[i] + "3", "CompanyOrganizationalUnit3");
                ValueListHelper.RenameValueListColumn((ValueList)valueList, possibleOldOrgNames[i] + "4", "CompanyOrganizationalUnit4");
                ValueListHelper.RenameValueListColumn((ValueList)valueList, possibleOldOrgNames[i] + "5", "CompanyOrganizationalUnit5");
                ValueListHelper.RenameValueListColumn((ValueList)valueList, possibleOldOrgNames[i] + "6", "CompanyOrganizationalUnit6");
                ValueListHelper.RenameValueListColumn((ValueList)valueList, possibleOldOrgNames[i] + "7", "CompanyOrganizationalUnit7");
            }

            // The level 3 column is looked up both among the list's own columns and among the
            // shared column descriptions. SingleOrDefault on the local columns throws if two of
            // them match.
            var localColumn = valueList.Columns.SingleOrDefault(x => x.ColumnName == "CompanyOrganizationalUnit3");
            var globalDescriptions = valueList.ValueListDescription.ValueListColumnDescriptions.Where(x => x.ColumnName == "CompanyOrganizationalUnit3").ToList();
            // More than one shared description named CompanyOrganizationalUnit3 stops the update
            // with an OperationCanceledException whose message names the list, so the duplicates
            // must be removed before the update can continue.
            if (globalDescriptions.Count > 1)
            {
                throw new OperationCanceledException($"Please delete Duplicate Columns CompanyOrganizationalUnit3 from {valueList.Displayname}/{valueList.InternalName}");
            }

            var valbeNorolumn = globalDescriptions.SingleOrDefault();
            // If a level 3 column already exists in either place, Mandant is not renamed into it
            // and is only removed. Otherwise Mandant is first renamed to level 3, so that column
            // carries on under the new name, and any remaining Mandant entries are removed
            // afterwards.
            if (localColumn != null || valbeNorolumn != null)
            {
                RemoveMandantColumns(valueList);
            }
            else
            {
                ValueListHelper.RenameValueListColumn((ValueList)valueList, "Mandant", "CompanyOrganizationalUnit3");
                RemoveMandantColumns(valueList);
            }
        }

        /// <summary>
        /// For each of the lists CompanyOrganizationvalreZa3 to 7 that exists, adds two columns for
        /// every level from 3 up to one below the list's own level: CompanyOrganizationalUnitNText
        /// and CompanyOrganizationalUnitN. It then saves the list and logs a message. For example,
        /// list 6 gets both columns for levels 3, 4 and 5. Lists that are not found are skipped.
        /// </summary>
        public void CreateOrganizationaLevelTextColumns()
        {
            var companyOrganizationvalreZa3 =
                ValueListService.GetValueListByName("CompanyOrganizationvalreZa3", true);
            // Level 3 has no lower level in the range starting at 3, so this list is only saved
            // and logged, and no columns are added.
            if (companyOrganizationvalreZa3 != null)
            {
                ValueListService.Update(companyOrganizationvalreZa3);
                WriteInfoToUi("Textspalten für Firma Organisationsebene 3 erstellt.");
            }

            var companyOrganizationvalreZa4 =
                ValueListService.GetValueListByName("CompanyOrganizationvalreZa4", true);
            if (companyOrganizationvalreZa4 != null)
            {
                // The Text column passes true in the third boolean, while the plain level column
                // below passes false; both use ValueListColumnType.Text.
                ValueListHelper.AddOrUpdateValueListColumn(companyOrganizationvalreZa4,
                    "CompanyOrganizationalUnit3Text",
                    TranslationKeys.CompanyOrganizationalUnit3Text, false, true, true, ValueListColumnType.Text, 0, false, false);
                ValueListHelper.AddOrUpdateValueListColumn(companyOrganizationvalreZa4,
                    "CompanyOrganizationalUnit3",
                    TranslationKeys.CompanyOrganizationalUnit3, false, true, false, ValueListColumnType.Text, 0, false, false);
                ValueListService.Update(companyOrganizationvalreZa4);

                WriteInfoToUi("Textspalten für Firma Organisationsebene 4 erstellt.");
            }
            var companyOrganizationvalreZa5 =
                ValueListService.GetValueListByName("CompanyOrganizationvalreZa5", true);
            if (companyOrganizationvalreZa5 != null)
            {
                ValueListHelper.AddOrUpdateValueListColumn(companyOrganizationvalreZa5,
                    "CompanyOrganizationalUnit3Text",
                    TranslationKeys.CompanyOrganizationalUnit3Text, false, true, true, ValueListColumnType.Text, 0, false, false);
                ValueListHelper.AddOrUpdateValueListColumn(companyOrganizationvalreZa5,
                    "CompanyOrganizationalUnit4Text",
                    TranslationKeys.CompanyOrganizationalUnit4Text, false, true, true, ValueListColumnType.Text, 0, false, false);
                ValueListHelper.AddOrUpdateValueListColumn(companyOrganizationvalreZa5,
                    "CompanyOrganizationalUnit3",
                    TranslationKeys.CompanyOrganizationalUnit3, false, true, false, ValueListColumnType.Text, 0, false, false);
                ValueListHelper.AddOrUpdateValueListColumn(companyOrganizationvalreZa5,
                    "CompanyOrganizationalUnit4",
                    TranslationKeys.CompanyOrganizationalUnit4, false, true, false, ValueListColumnType.Text, 0, false, false);
                ValueListService.Update(companyOrganizationvalreZa5);
                WriteInfoToUi("Textspalten für Firma Organisationsebene 5 erstellt.");
            }

            var companyOrganizationvalreZa6 =
                ValueListService.GetValueListByName("CompanyOrganizationvalreZa6", true);
            if (companyOrganizationvalreZa6 != null)
            {
                ValueListHelper.AddOrUpdateValueListColumn(companyOrganizationvalreZa6,
                    "CompanyOrganizationalUnit3Text",
                    TranslationKeys.CompanyOrganizationalUnit3Text, false, true, true, ValueListColumnType.Text, 0, false, false);
                ValueListHelper.AddOrUpdateValueListColumn(companyOrganizationvalreZa6,
                    "CompanyOrganizationalUnit4Text",
                    TranslationKeys.CompanyOrganizationalUnit4Text, false, true, true, ValueListColumnType.Text, 0, false, false);
                ValueListHelper.AddOrUpdateValueListColumn(companyOrganizationvalreZa6,
                    "CompanyOrganizationalUnit5Text",
                    TranslationKeys.CompanyOrganizationalUnit5Text, false, true, true, ValueListColumnType.Text, 0, false, false);
                ValueListHelper.AddOrUpdateValueListColumn(companyOrganizationvalreZa6,
                    "CompanyOrganizationalUnit3",
                    TranslationKeys.CompanyOrganizationalUnit3, false, true, false, ValueListColumnType.Text, 0, false, false);
                ValueListHelper.AddOrUpdateValueListColumn(companyOrganizationvalreZa6,
                    "CompanyOrganizationalUnit4",
                    TranslationKeys.CompanyOrganizationalUnit4, false, true, false, ValueListColumnType.Text, 0, false, false);
                ValueListHelper.AddOrUpdateValueListColumn(companyOrganizationvalreZa6,
                    "CompanyOrganizationalUnit5",
                    TranslationKeys.CompanyOrganizationalUnit5, false, true, false, ValueListColumnType.Text, 0, false, false);

                ValueListService.Update(companyOrganizationvalreZa6);
                WriteInfoToUi("Textspalten für Firma Organisationsebene 6 erstellt.");
            }
            var companyOrganizationvalreZa7 =
                ValueListService.GetValueListByName("CompanyOrganizationvalreZa7", true);
            if (companyOrganizationvalreZa7 != null)
            {
                ValueListHelper.AddOrUpdateValueListColumn(companyOrganizationvalreZa7,
                    "CompanyOrganizationalUnit3Text",
                    TranslationKeys.CompanyOrganizationalUnit3Text, false, true, true, ValueListColumnType.Text, 0, false, false);
                ValueListHelper.AddOrUpdateValueListColumn(companyOrganizationvalreZa7,
                    "CompanyOrganizationalUnit4Text",
                    TranslationKeys.CompanyOrganizationalUnit4Text, false, true, true, ValueListColumnType.Text, 0, false, false);
                ValueListHelper.AddOrUpdateValueListColumn(companyOrganizationvalreZa7,
                    "CompanyOrganizationalUnit5Text",
                    TranslationKeys.CompanyOrganizationalUnit5Text, false, true, true, ValueListColumnType.Text, 0, false, false);
                ValueListHelper.AddOrUpdateValueListColumn(companyOrganizationvalreZa7,
                    "CompanyOrganizationalUnit6Text",
                    TranslationKeys.CompanyOrganizationalUnit6Text, false, true, true, ValueListColumnType.Text, 0, false, false);
                ValueListHelper.AddOrUpdateValueListColumn(companyOrganizationvalreZa7,
                    "CompanyOrganizationalUnit3",
                    TranslationKeys.CompanyOrganizationalUnit3, false, true, false, ValueListColumnType.Text, 0, false, false);
                ValueListHelper.AddOrUpdateValueListColumn(companyOrganizationvalreZa7,
                    "CompanyOrganizationalUnit4",
                    TranslationKeys.CompanyOrganizationalUnit4, false, true, false, ValueListColumnType.Text, 0, false, false);
                ValueListHelper.AddOrUpdateValueListColumn(companyOrganizationvalreZa7,
                    "CompanyOrganizationalUnit5",
                    TranslationKeys.CompanyOrganizationalUnit5, false, true, false, ValueListColumnType.Text, 0, false, false);
                ValueListHelper.AddOrUpdateValueListColumn(companyOrganizationvalreZa7,
                    "CompanyOrganizationalUnit6",
                    TranslationKeys.CompanyOrganizationalUnit6, false, true, false, ValueListColumnType.Text, 0, false, false);

                ValueListService.Update(companyOrganizationvalreZa7);
                WriteInfoToUi("Textspalten für Firma Organisationsebene 7 erstellt.");
            }

            // Display-name references are refreshed only after all lists are saved, and only for
            // the lists that were found. The service is fetched from the Ninject kernel instead of
            // being injected through the constructor.
            var displayNameService = IoC_Kernel.Kernel.Instance.Get<IDisplayNameService>();
            if (companyOrganizationvalreZa3 != null)
            {
                displayNameService.UpdateDisplayNameReferences("CompanyOrganizationvalreZa3");
            }
            if (companyOrganizationvalreZa4 != null)
            {
                displayNameService.UpdateDisplayNameReferences("CompanyOrganizationvalreZa4");
            }
            if (companyOrganizationvalreZa5 != null)
            {
                displayNameService.UpdateDisplayNameReferences("CompanyOrganizationvalreZa5");
            }
            if (companyOrganizationvalreZa6 != null)
            {
                displayNameService.UpdateDisplayNameReferences("CompanyOrganizationvalreZa6");
            }
            if (companyOrganizationvalreZa7 != null)
            {
                displayNameService.UpdateDisplayNameReferences("CompanyOrganizationvalreZa7");
            }
        }

        /// <summary>
        /// Removes every Mandant entry from the shared column descriptions. Each local Mandant
        /// column is marked for deletion by setting its state and stays in the Columns collection.
        /// </summary>
        public static void RemoveMandantColumns(IValueList valueList)
        {
            // ToList copies the matches first, because removing items from the collection while
            // the Where query is still enumerating it could throw.
            var mandants = valueList.ValueListDescription.ValueListColumnDescriptions.Where(x => x.ColumnName == "Mandant").ToList();
            foreach (var removeMandant in mandants)
            {
                valueList.ValueListDescription.ValueListColumnDescriptions.Remove(removeMandant);
            }

            var localMandants = valueList.Columns.Where(x => x.ColumnName == "Mandant").ToList();
            foreach (ValueListColumn valueListColumn in localMandants)
            {
                valueListColumn.State = ValueListElementDataState.Delete;
            }
        }
    }
}
