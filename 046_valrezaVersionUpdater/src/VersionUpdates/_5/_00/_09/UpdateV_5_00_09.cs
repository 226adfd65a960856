/*
 * Creates and fills the table of document-type synonyms by running a SQL script held in the
 * project resources; no services are taken from the factory.
 */
using System.Reflection;

using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;

using Iesi.Collections.Generic;

namespace valreza.VersionUpdater.VersionUpdates._5._00._09;

[Version(5, 0, 9, 0, 0, false, false)]
[VersionDescription("Erstellung und Befüllung der Tabelle für Dokumenttyp-Synonyme")]
public class UpdateV_5_00_09 : VersionUpdaterBase
{
	public override string Module => SystemModules.CaptureThis_Core;

	public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
	{
		// Success is returned once the script runner returns; the result does not depend on
		// anything the script produced.
		SqlScriptRunner.RunScriptFile(VersionUpdater.Properties.Resources.UpdateV_5_00_09_AddDoctypeSynonyms);

		return new StandardVersionUpdateResult { Success = true };
	}
}
