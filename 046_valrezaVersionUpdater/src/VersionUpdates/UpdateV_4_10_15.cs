/*
 * Applies the 4.10.15 database changes and then lets the lookup-table priorizer reorder tables.
 * Five embedded SQL scripts run one after another through the shared runner. The priorizer is then
 * resolved from the global Ninject kernel and asked to sort by priority, so it runs against the
 * data the scripts just produced. The result reports success once every call has returned without
 * throwing.
 */
using System;
using System.Resources;

using Ninject;

using valreza.AF.Core.Services;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;

using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Core.IServices.Completion;

using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;


using valreza.Translation.Service;



namespace valreza.VersionUpdater.VersionUpdates
{
    /// <summary>
    /// Revision 4.10.15
    /// </summary>
    [Version(4, 10, 15, 0, 0, false, false)]
    [VersionDescription("Volltextsearch in Documentmonitor and Edit PostingAccount ValueList")]
    public class UpdateV_4_10_15 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_10_15));


        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            //udpateSQL
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_10_15);
            // The scripts run in the listed order, and a throw from any of them stops the
            // remaining scripts and the priorizer step.
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_10_15_BarcodeName);
            SqlScriptRunner.RunScriptFile(Properties.Resources.V_Addresses_Views);
            SqlScriptRunner.RunScriptFile(Properties.Resources.LookupRulesAddStatus);
            // UpdateV_4_10_16 runs this same index resource again.
            SqlScriptRunner.RunScriptFile(Properties.Resources.IX_DoctypeTables_DoctypeId_TableId);

            // This service is resolved through the passed-in factory, while the priorizer below
            // comes from Kernel.Instance.
            IProfileService profileService = serviceFactory.Get<IProfileService>();
            Profile currentProfile = profileService.GetDefaultProfile();

            // The priorizer is placed after all scripts so that it sees the updated lookup data,
            // and the true argument is forwarded as is to SortByPrioAndUpdateIfRequired.
            ILookupTablePriorizer lookuptablePriorizer = Kernel.Instance.Get<ILookupTablePriorizer>();
            lookuptablePriorizer.SortByPrioAndUpdateIfRequired(true);


            IVersionUpdateResult result = new StandardVersionUpdateResult()
            {
                Success = true
            };

            return result;
        }

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }
    }
}
