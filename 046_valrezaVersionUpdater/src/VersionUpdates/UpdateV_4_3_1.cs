/*
 * Runs two SQL scripts, then recomputes the search name and display names of every lookup rule and
 * saves each rule. All names are computed against the first active profile, which is read before
 * the scripts run. Services are resolved from Kernel.Instance, and the passed factory is not used.
 */
using System.Collections.Generic;
using System.Linq;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 3, 1, 0, 0)]
    [VersionDescription("Anpassung für LookupRules")]
    public class UpdateV_4_3_1 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof (UpdateV_4_3_1));

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            var lookupRuleService = Kernel.Instance.Get<ILookupRuleService>();
            var lookupTableService = Kernel.Instance.Get<ILookupTableService>();
            var profileService = Kernel.Instance.Get<IProfileService>();

            List<Profile> profiles = profileService.GetAllActiveProfiles();
            
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_3_1);
            // This is the same resource that UpdateV_4_4_10 runs.
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_10);

            IList<LookupTable> lookupTables = lookupTableService.GetLookupTables();
            foreach (LookupTable lookupTable in lookupTables)
            {
                List<LookupRule> rules = lookupRuleService.GetLookupRulesForLookupTable(lookupTable, true);
                foreach (LookupRule lookupRule in rules)
                {
                    // ElementAt(0) throws when there is no active profile, so at least one must
                    // exist if any lookup rule does. The same profile id is used for every rule.
                    lookupRule.FullNameForSearch = lookupRuleService.GetLookupRuleSearchName(lookupRule, profiles.ElementAt(0).Id);
                    lookupRuleService.UpdateLookupRuleDisplayNames(lookupRule, profiles.ElementAt(0).Id);
                    // The rule is saved only after both name steps have run on it.
                    lookupRuleService.UpdateRule(lookupRule);
                }
            }

            return new StandardVersionUpdateResult { Success = true };
        }

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }
    }
}
