/*
 * Prepares the database for a profile that is a post-distributor product. Run checks its inputs,
 * then creates a primary key column for log entries, resolves the field, field type and value list
 * services, and builds a creation helper from them. It stores a flag from the profile on the
 * shared UpdaterSession, checks the assembly file version, and creates the normalized-values
 * tables if needed. Fields and lists are then created, and the group columns of all value lists
 * are checked last.
 */
using System;

using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.VersionUpdater.Helper;
using valreza.VersionUpdater.Interfaces;

namespace valreza.VersionUpdater.Standard
{
    public class StandardPostDistributorSettings : StandardSettingsBase
    {
        private WriteLog _writeInfoToUi;

        private static readonly ILog _log = LogManager.GetLogger(typeof(StandardPostDistributorSettings));

        public void Run(IServiceFactory serviceFactory, WriteLog writeInfoToUi, Profile profile)
        {
            if (serviceFactory == null)
            {
                throw new ArgumentNullException(nameof(serviceFactory));
            }

            if (writeInfoToUi == null)
            {
                throw new ArgumentNullException(nameof(writeInfoToUi));
            }

            // A profile that is not a post-distributor product aborts the run with
            // OperationCanceledException before any database work starts.
            if (!profile.IsPostDistributorProduct())
            {
                throw new OperationCanceledException("IsPostDistributorProduct is false!");
            }

            // Kept in a field so that later steps in this run, such as the version check, can
            // write to the same UI callback.
            _writeInfoToUi = writeInfoToUi;

            _log.Info("Starte StandardPostDistributorSettings");

            CreatePrimaryKeyColumnForLogEntries(writeInfoToUi);

            var fieldService = serviceFactory.Get<IFieldService>();
            var fieldTypeService = serviceFactory.Get<IFieldTypeService>();
            var valueListService = serviceFactory.Get<IValueListService>();

            var creationHelper = new DefaultFieldAndValuelistCreationHelper(fieldService, serviceFactory,
                fieldTypeService, writeInfoToUi, valueListService, profile);

            // Defaults to false when the profile lacks this custom setting. It is stored on the
            // UpdaterSession singleton, so code running later in the same session sees it too.
            UpdaterSession.Instance.IsPreDefinedDatabase = profile.GetCustomSettingValue(ProfileCustomSettingConstants.IsPreDefinedDatabase, false);

            CheckCurrentAssemblyFileVersion(_writeInfoToUi);
            ValueListNormalizedValuesHelper.CreateValueListNormalizedValuesTablesIfNotExist();

            // Fields and lists are created only after the version check and the normalized-values
            // table setup. The value list group columns are checked only after that creation.
            creationHelper.CreateFieldsAndListsForJobNumber();
            creationHelper.CreateOrganizationaLevelTextColumns();

            CheckAndCorrectGroupColumnsOfAllValueLists(serviceFactory, writeInfoToUi);
        }
    }
}
