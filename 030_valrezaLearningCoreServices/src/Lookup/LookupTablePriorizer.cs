/*
 * Gives every lookup table a distinct, increasing priority and saves each changed priority through
 * the lookup table service. Tables with no positive priority are matched against an ordered list
 * of name fragments, and each match takes the next number. All remaining tables then follow in
 * their current priority order. Without a reset, a set whose priorities are already positive and
 * unique is only sorted. The parameterless entry resolves the service from the Ninject kernel and
 * discards the sorted list.
 */
using valreza.AF.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.Lookup;
using Ninject;

namespace valreza.Learning.Core.Services.Lookup
{
    public class LookupTablePriorizer : ILookupTablePriorizer
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof (LookupTablePriorizer));

        /// <summary>
        /// Defaults to a reset, so a call through this entry renumbers all tables from 1.
        /// </summary>
        public void SortByPrioAndUpdateIfRequired(bool resetCurrentPrio = true)
        {
            var service = IoC_Kernel.Kernel.Instance.Get<ILookupTableService>();
            var existingTables = service.GetLookupTables();
            SortByPrioAndUpdateIfRequired(service, existingTables, resetCurrentPrio);
        }
        public List<LookupTable> SortByPrioAndUpdateIfRequired(ILookupTableService lookupTableService, IList<LookupTable> tables, bool resetCurrentPrio = false)
        {
            // Without a reset, tables keep their priorities, and only those at zero or below
            // compete for name matches.
            if (!resetCurrentPrio)
            {
                if (tables.All(x => x.Prio > 0.0M) && tables.Select(x => x.Prio).Distinct().Count() == tables.Count)
                    return tables.OrderBy(x => x.Prio).ToList();
            }
            else
            {
                // Zeroing happens only in memory; afterwards every table differs from its new
                // number, so each one is written back below.
                foreach (var lookupTable in tables)
                    lookupTable.Prio = 0.0M;
            }

            var priorizedLookupTables = new List<LookupTable>();
            var priorizedNames = GetSortedLookupNamesForPriority();
            // Numbering starts at the largest existing priority, or at 1 if that is lower or the
            // list is empty; e.g. priorities 0, 0, 3 start at 3.
            var decMaxPrio = Math.Max(1.0M, tables.Select(x => x.Prio).DefaultIfEmpty().Max());
            var restTables = tables.Where(x => x.Prio <= 0.0M).ToList();
            foreach (var prioname in priorizedNames)
            {
                var prionameToLoad = prioname.ToLower();
                // A case-insensitive substring match on Name or InternalName picks the first
                // candidate in list order. The candidate list is not narrowed after a match, so a
                // repeated fragment finds the same table again and is skipped below.
                var lookupTable = restTables.FirstOrDefault(
                                                            x =>
                    (x.Name ?? "").ToLower().Contains(prionameToLoad)
                    || (x.InternalName ?? "").ToLower().Contains(prionameToLoad));
                if (lookupTable != null)
                {
                    if (!priorizedLookupTables.Contains(lookupTable))
                    {
                        if (lookupTable.Prio != decMaxPrio)
                        {
                            _log.InfoFormatOrConsole($"Update Prio for {lookupTable.DisplayName}/{lookupTable.InternalName} from {lookupTable.Prio} to {decMaxPrio} by Name");
                            lookupTable.Prio = decMaxPrio;
                            lookupTableService.UpdateLookupTable(lookupTable);
                        }
                        // Advances even when no update was written, so each placed table keeps its
                        // own number.
                        decMaxPrio += 1.0M;
                        priorizedLookupTables.Add(lookupTable);
                    }
                }
            }
            // Unmatched tables, including ones that already had a positive priority, come after
            // the matched ones; e.g. after a reset, 'Sender X', 'Export' and 'Misc' get 1, 2 and
            // 3.
            var rest = tables.Where(x => !priorizedLookupTables.Contains(x)).OrderBy(x => x.Prio).ToArray();
            if (rest.Any())
            {
               
                foreach (var lookupTable in rest)
                {
                    if (lookupTable.Prio != decMaxPrio)
                    {
                        _log.InfoFormatOrConsole($"Update Prio for {lookupTable.DisplayName}/{lookupTable.InternalName} from {lookupTable.Prio} to {decMaxPrio}");
                        lookupTable.Prio = decMaxPrio;
                        lookupTableService.UpdateLookupTable(lookupTable);
                    }
                    decMaxPrio += 1.0M;
                }
                priorizedLookupTables.AddRange(rest);
            }
            return priorizedLookupTables.OrderBy(x => x.Prio).ToList();
        }

        private static string[] GetSortedLookupNamesForPriority()
        {
            // Array order is the priority order; a duplicate fragment has no further effect.
            string[] priorizedNames = {
                                          //Routing
                                          "Sender", "Sender", "Absender",
                                          "Receiver", "Empfänger",
                                          "Doctype", "Dokumenttyp","Unterdokumenttyp","Dokumentenkategorisierung",

                                          "TableAndLineCategories", "Zeilenkategorisierung", "AmountSplitting","ControlledPrice", "Preise", "FormalCheck", "Formale Prüfung",
                                          "FactualCheck", "Warenwirtschaft", "ERP", "Prüfen", "Prüfung", "Sachliche Prüfung",
                                          //Accounting
                                          "Accounting", "Accounting", "Kontieren", "Kontierung", "Sachkonto", "Kostenstelle", "Zahlungskonditionen",

                                          //Workflow
                                          "ApprovalWorkflow", "Ansprechpartner", "Genehmigung", "Workflow", "Verteilen", "Verteilung",

                                          //Export
                                          "Export", "Export", "Buchungstabelle", "Datenauswahl",

                                          //Users
                                          "UserAssignment", "Benutzer", "Anwender", "Belegzuweisung", //userassignment before projectspecific because contains Project..

                                          //other
                                          "ProjectSpecific", "ProjectSpecific2", "ProjectSpecific3", "ProjectSpecific", "Projektspezifisch",
                                          "DarkProcessing", "Volldurchläufe", "Automatischer Export"
                                      };
            return priorizedNames;
        }
    }
}
