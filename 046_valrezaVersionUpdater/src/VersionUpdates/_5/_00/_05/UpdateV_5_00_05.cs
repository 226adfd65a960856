/*
 * Checks the line-item tables assigned to each document type, then moves trained line-item rules
 * to the new line-item tables, reporting problems to the UI instead of failing. Non-allowed tables
 * are first removed from doctypes. Each doctype is then checked for how many non-virtual active
 * tables it has, and rule migration runs afterward whatever that check found.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Translation.Service;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;
using Ninject;
using System;
using System.Linq;
using valreza.Learning.Domain.Entities.Doctypes;

namespace valreza.VersionUpdater.VersionUpdates._5._00._05;

[Version(major: 5, minor: 00, build: 05, revision: 00, defaultProfileOnly: false, needsToBeInstalled: false)]
[VersionDescription("Positionsregeln auf Dokumenttyp relevante Tabellen verschieben")]
public class UpdateV_5_00_05 : VersionUpdaterBase
{
    private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_5_00_05));

    private IProfileService _profileService;
    private ITranslationService _translationService;

    public override string Module
    {
        get { return "CaptureThis.Core"; }
    }

    public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
    {
        _profileService = serviceFactory.Get<IProfileService>();
        _translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
        var fileService = serviceFactory.Get<IFileService>();
        var lineItemService = serviceFactory.Get<ILineItemService>();
        var doctypeService = serviceFactory.Get<IDoctypeService>();
        var resultService = serviceFactory.Get<IResultService>();
        var fieldService = serviceFactory.Get<IFieldService>();
        var tableStandardizer = serviceFactory.Get<ITableStandardizer>();

        // The table list is read before the removal call and the doctypes after it, so each
        // doctype's ActiveTableIds is matched against the full table set.
        var allLineItemTables = lineItemService.GetTables();
        tableStandardizer.RemoveNonAllowedTablesFromDoctypes();

        var hasDoctypeProblem = false;

        var doctypes = doctypeService.GetDoctypes();
        foreach (var doctype in doctypes)
        {
            // Virtual tables are ignored; e.g. a doctype with one real and one virtual active
            // table counts as having exactly one.
            var doctypeLineItemTables = allLineItemTables
                .Where(x => doctype.ActiveTableIds.Contains(x.Id) && !x.IsVirtual).ToList();

            LineItemTable lineItemTableToUse;

            if (doctypeLineItemTables.Count == 1)
            {
                lineItemTableToUse = doctypeLineItemTables.Single();
            }
            else if (doctypeLineItemTables.Count == 0)
            {
                // With no real table, the standard table definitions are added or updated. This
                // runs once for every such doctype, not once in total.
                tableStandardizer.AddOrUpdateTablesToStandardTableDefinitions();
            }
            else if (doctypeLineItemTables.Count > 1)
            {
                // More than one real table is only reported, with the doctype and the tables'
                // internal names, and flagged; nothing is changed for that doctype.
                var info = $"Mehr als eine Tabelle für den Dokumenttyp {doctype}: {string.Join(",", doctypeLineItemTables.Select(x => x.InternalName))}";
                WriteInfoToUI(info);

                hasDoctypeProblem = true;
            }
        }

        if (hasDoctypeProblem)
        {
            WriteInfoToUI("Achtung: Das Updated der Tabellen war nicht erfolgreich.");
        }

        // migrate rules
        var profile = _profileService.GetDefaultProfile();
        // Rule migration always runs, even after table problems, and uses the default profile of
        // the service factory's profile service.
        // Problems come back through hasProblem and the callback, not as exceptions.
        StandardBookingSettings.MoveTrainedLineItemToNewLineItemTable(
            lineItemService,
            fileService,
            profile,
            resultService,
            doctypeService,
            fieldService,
            out bool hasProblem,
            (string s) => WriteInfoToUI(s));

        if (hasProblem)
        {
            WriteInfoToUI("Achtung: Es konnten nicht alle Tabellenregeln migriert werden bitte prüfen Sie die Details");
        }

        // Success is set even when table or rule problems were reported; those reach the user only
        // through the UI messages.
        IVersionUpdateResult result = new StandardVersionUpdateResult();
        result.Success = true;

        return result;
    }
}
