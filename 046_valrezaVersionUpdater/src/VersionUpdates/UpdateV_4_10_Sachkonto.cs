/*
 * Creates an index on log entries, reads CAN_USE_QUANETRO from the default profile, runs two
 * Sachkonto scripts and then sets up the Sachkonto value list columns. If the setting is missing
 * it defaults to false. The column setup catches and logs any exception. The update therefore
 * still reports success, and with the setting on, the row delete still runs afterwards. Both
 * helpers fetch the Sachkonto list by name through services taken from the IoC kernel, not from
 * the serviceFactory argument.
 */
using System;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;
using Ninject;

namespace valreza.VersionUpdater.VersionUpdates
{
    /// <summary>
    /// Five-part version number. Sets up the Sachkonto value list columns according to the
    /// CAN_USE_QUANETRO profile setting, and when that setting is on, also clears the list's rows.
    /// </summary>
    [Version(4, 10, 14, 0, 1)]
    [VersionDescription("Gruppierte Wertelisten")]
    public class UpdateV_4_10_Sachkonto : VersionUpdaterBase
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(UpdateV_4_10_Sachkonto));

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.idxLogEntriesLogTypeAndTimeStamp);
            var profileService = serviceFactory.Get<IProfileService>();
            var profile = profileService.GetDefaultProfile();
            // A missing setting counts as false, which gives the non-Quanetro column captions and
            // keeps the rows.
            var canUseQuanetro = profile.GetCustomSettingValue(ProfileCustomSettingConstants.CAN_USE_QUANETRO, false);
            // Both scripts run before the in-code column setup, so the helper works on the schema
            // they leave behind.
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_Sachkonto);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_Sachkonto_ValueLists_AddNewColumns);
            UpdateWerteListeSachkonto(canUseQuanetro);

            if (!canUseQuanetro)
                return new StandardVersionUpdateResult { Success = true };

            // Runs only when canUseQuanetro is true, and only after the column update, so only the
            // row data is deleted while the list definition stays.
            DeleteValueListSachkontoRows();
            return new StandardVersionUpdateResult { Success = true };
        }

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }

        /// <summary>
        /// Looks the list up by name again and deletes all rows from the table named after its id.
        /// For example, id 12 gives "DELETE Value_12;". If no Sachkonto list is found, nothing is
        /// deleted.
        /// </summary>
        private void DeleteValueListSachkontoRows()
        {
            var serviceFactory = IoC_Kernel.Kernel.Instance.Get<IServiceFactory>();
            var valueListService = serviceFactory.Get<IValueListService>();

            var valueList = valueListService.GetValueListByName("Sachkonto", true);

            if(valueList != null)
                SqlScriptRunner.RunScriptFile($"DELETE Value_{valueList.Id};");
        }

        /// <summary>
        /// With canUseQuanetro on, the Organisationsebene 3 to 5 columns get Quanetro display names
        /// (Mandant, Kreis, Objekt) and a different ninth flag; with it off, they keep their
        /// internal names as captions.
        /// </summary>
        private void UpdateWerteListeSachkonto(bool canUseQuanetro)
        {
            // Any exception in the lookup, the column changes or the save is only logged, so the
            // caller still goes on and reports success.
            try
            {
                var serviceFactory = IoC_Kernel.Kernel.Instance.Get<IServiceFactory>();
                var valueListService = serviceFactory.Get<IValueListService>();

                var valueList = valueListService.GetValueListByName("Sachkonto", true);

                if (canUseQuanetro)
                {
                    // Only this branch touches the Schlüssel column, as a Number, and the Value
                    // column, shown as Konto.
                    ValueListHelper.AddOrUpdateValueListColumn(valueList, "Schlüssel", "Schlüssel", false, true, false, ValueListColumnType.Number, 0, false, false);
                    ValueListHelper.AddOrUpdateValueListColumn(valueList, "Value", "Konto", true, true, true, ValueListColumnType.String, 0, false, false);
                    ValueListHelper.AddOrUpdateValueListColumn(valueList, "Organisationsebene3", "Mandant", false, true, true, ValueListColumnType.String, 0, true, false);
                    ValueListHelper.AddOrUpdateValueListColumn(valueList, "Organisationsebene4", "Kreis", false, true, true, ValueListColumnType.String, 0, true, false);
                    ValueListHelper.AddOrUpdateValueListColumn(valueList, "Organisationsebene5", "Objekt", false, true, true, ValueListColumnType.String, 0, true, false);
                }

                // The two branches exclude each other. This one changes only the three
                // Organisationsebene columns and leaves Schlüssel and Value as they are.
                if (!canUseQuanetro)
                {
                    ValueListHelper.AddOrUpdateValueListColumn(valueList, "Organisationsebene3", "Organisationsebene3", false, true, true, ValueListColumnType.String, 0, false, false);
                    ValueListHelper.AddOrUpdateValueListColumn(valueList, "Organisationsebene4", "Organisationsebene4", false, true, true, ValueListColumnType.String, 0, false, false);
                    ValueListHelper.AddOrUpdateValueListColumn(valueList, "Organisationsebene5", "Organisationsebene5", false, true, true, ValueListColumnType.String, 0, false, false);
                }

                // A single Update call saves all the column changes made in either branch.
                valueListService.Update(valueList);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }
    }
}
