/*
 * Applies the 4.10.16 changes. An index script and the version script run first, then the needed
 * services are resolved. For a booking-product default profile, the factual-check status, text and
 * check fields are set up through InitFactualCheckStatesHelper. Finally, every active profile has
 * each of its doctype IDs passed back to AddDoctypeToProfile. UpdateV_4_10_17 runs this whole
 * method again before its own work, so every step here can execute more than once against the same
 * database.
 */
using System.Linq;
using System.Collections.Generic;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Translation.Service;

using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;



namespace valreza.VersionUpdater.VersionUpdates
{
    /// <summary>
    /// Revision 4.10.16
    /// </summary>
    [Version(4, 10, 16, 0, 0, false, false)]
    [VersionDescription("Validierung Lieferdatum bei Auftragsbestätigungen / Überarbeitung Sachliche Prüfung")]
    public class UpdateV_4_10_16 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_10_16));



        public override IVersionUpdateResult ExecuteUpdate(valreza.AF.Core.Services.IServiceFactory serviceFactory)
        {
            // PRE SQL
            SqlScriptRunner.RunScriptFile(Properties.Resources.IX_DoctypeTables_DoctypeId_TableId);
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_10_16);


            ITranslationService translationService = Kernel.Instance.Get<ITranslationService>();
            IFieldService fieldService = Kernel.Instance.Get<IFieldService>();
            ILookupRuleService lookupRuleService = Kernel.Instance.Get<ILookupRuleService>();
            ILookupTableService lookupTableService = serviceFactory.Get<ILookupTableService>();
            IList<LookupTable> lookupTables = lookupTableService.GetLookupTables();
            // SingleOrDefault yields null when no table is named ERP and throws when several are;
            // a table whose InternalName is null makes Equals throw.
            LookupTable erpTable = lookupTables.SingleOrDefault(t => t.InternalName.Equals("ERP"));
            IProfileService profileService = Kernel.Instance.Get<IProfileService>();
            Profile currentProfile = profileService.GetDefaultProfile();



            Field factualCheckStatusField = null;
            Field factualCheckTextField = null;
            List<Field> factualCheckFields = null;

            // The default profile is dereferenced without a null check, so GetDefaultProfile must
            // return one here; other products skip the helper entirely.
            if (currentProfile.IsBookingProduct())
            {
                var helper = new InitFactualCheckStatesHelper();
                factualCheckStatusField = helper.InitStatusField(serviceFactory);
                factualCheckTextField = helper.InitTextField(serviceFactory);
                factualCheckFields = helper.InitFactualCheckFields(serviceFactory, translationService);
            }


             
            List<Profile> profiles = profileService.GetAllActiveProfiles();
            // Each doctype ID already listed on a profile is handed to AddDoctypeToProfile for
            // that same profile ID.
            foreach ( Profile profile in profiles)
            {
                foreach (var doctypeId in profile.DoctypeIds)
                {
                    profileService.AddDoctypeToProfile(doctypeId, profile.Id);
                }

            }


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
