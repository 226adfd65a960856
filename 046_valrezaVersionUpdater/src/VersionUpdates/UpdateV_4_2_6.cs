/*
 * Runs a SQL script, then renumbers the priority of every lookup rule of every lookup table in
 * steps of 1000. The rules keep the order in which the rule service returns them for that table.
 * Services come from Kernel.Instance, and the passed factory is not read.
 */
using System.Collections.Generic;
using System.Linq;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 2, 6, 0, 0)]
    [VersionDescription("Lookup Priorization")]
    public class UpdateV_4_2_6 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof (UpdateV_4_2_6));

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            // The script runs before any rule is read or saved.
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_2_6);

            IList<LookupTable> lookupTables = Kernel.Instance.Get<Learning.Core.IServices.Lookup.ILookupTableService>().GetLookupTables();
            // A null or empty table list skips the renumbering, and the update still reports
            // success.
            if (lookupTables != null && lookupTables.Any())
            {
                foreach (LookupTable lookupTable in lookupTables)
                {
                    List<LookupRule> rules = Kernel.Instance.Get<Learning.Core.IServices.Lookup.ILookupRuleService>().GetLookupRulesForLookupTable(lookupTable, true).ToList();
                    // Numbering restarts at 0 for each table, so a table with three rules gives
                    // them 0, 1000 and 2000.
                    int i = 0;
                    foreach (LookupRule lookupRule in rules)
                    {
                        lookupRule.Prio = i;
                        Kernel.Instance.Get<Learning.Core.IServices.Lookup.ILookupRuleService>().UpdateRule(lookupRule);
                        i = i + 1000;
                    }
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
