/*
 * Runs the 4.9.5 script, refreshes the AdditionalSearchText of sender group statistic monitor
 * results, and then turns on cached value list data for "SenderGroup". The search text pass loads
 * up to 2,000,000 results for all clients under the default profile and recomputes each text
 * through ISupplierService. It writes back only the results whose text changed. Services in that
 * pass come from the global kernel, while the last step uses the passed serviceFactory.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;
using Ninject;
using System.Collections.Generic;
using System.Linq;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 9, 5, 0, 0)]
    [VersionDescription("Trainingsliste u.a. für Absendergruppen verbessert")]
    public class UpdateV_4_9_5 : VersionUpdaterBase
    {
        #region Private Felder

        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_9_5));

        #endregion

        #region Öffentliche Eigenschaften

        public override string Module => "CaptureThis.Core";

        #endregion


        #region Öffentliche Methoden und Operatoren

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_9_5);

            WriteInfoToUI("creating search texts for statistic monitor results");
            CreateSearchTextsForStatResults();

            IFieldService fieldService = serviceFactory.Get<IFieldService>();
            IValueListService valueListService = serviceFactory.Get<IValueListService>();
            // Both true flags and the "SenderGroup" name match the call in UpdateV_4_9_6.
            ValueListHelper.ActivateCacheData(fieldService, valueListService, true, true, "SenderGroup");

            return new StandardVersionUpdateResult { Success = true };
        }

        #endregion


        #region Nicht öffentliche Methoden

        private void CreateSearchTextsForStatResults()
        {
            ISupplierStatisticService service = Kernel.Instance.Get<ISupplierStatisticService>();

            IProfileService profileService = Kernel.Instance.Get<IProfileService>();
            Profile profile = profileService.GetDefaultProfile();

            IClientService clientService = Kernel.Instance.Get<IClientService>();
            // Every client Id is passed, so results are not limited to one client.
            List<int> clients = clientService.GetClients().Select(c => c.Id).ToList();

            int parameterMaxSuppliers = 2000000;

            List<StatisticMonitorResult> suppliers = service.GetSuppliersWithoutQs(profile, clients, AddressType.SenderGroup, parameterMaxSuppliers);

            // A count equal to the cap means the list may have been cut off, though exactly
            // 2,000,000 real results also trigger it. The step then notifies the UI, breaks into
            // an attached debugger once, and still processes the loaded results.
            if (suppliers.Count == parameterMaxSuppliers)
            {
                const string maxReachedMessage = "Max Sendergroup Count reached!";
                WriteInfoToUI(maxReachedMessage);
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(maxReachedMessage);
            }

            ISupplierService supplierService = Kernel.Instance.Get<ISupplierService>();

            // Only results whose text actually changed are saved, one UpdateMonitorResult call
            // each.
            foreach (StatisticMonitorResult statisticMonitorResult in suppliers)
            {
                if (FillSearchtext(supplierService, statisticMonitorResult))
                {
                    service.UpdateMonitorResult(statisticMonitorResult);
                }
            }
        }

        /// <summary>
        /// Returns true and stores the new text only when it differs from the current one, so the
        /// caller saves nothing for unchanged rows. For example, a stored null against a computed
        /// "" counts as a change, while "X" against "X" does not. The default profile and its
        /// AddressesShowExternalNumber2 flag, false when unset, are fetched again on every call.
        /// </summary>
        private static bool FillSearchtext(ISupplierService supplierService, StatisticMonitorResult statisticMonitorResult)
        {
            IProfileService profileService = Kernel.Instance.Get<IProfileService>();
            Profile profile = profileService.GetDefaultProfile();

            bool showExternalNumber2 = profile.GetCustomSettingValue(CaptureThis.Common.Profiles.ProfileCustomSettingConstants.AddressesShowExternalNumber2, false);

            string searchText = supplierService.GetAdditionalSearchText(statisticMonitorResult, showExternalNumber2);

            if (statisticMonitorResult.AdditionalSearchText != searchText)
            {
                statisticMonitorResult.AdditionalSearchText = searchText;
                return true;
            }

            return false;
        }

        #endregion
    }
}
