/*
 * Runs the lookup SQL script for version 5.0.10, then renames one custom setting key of the
 * default profile to the name held in ProfileCustomSettingConstants and saves the profile.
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

[Version(5, 0, 10, 0, 0, false, false)]
[VersionDescription("Langtext für WENN-DANN-REGELN + Fehlerbehebungen OE-TopDownFilter")]
public class UpdateV_5_00_10 : VersionUpdaterBase
{
	public override string Module => SystemModules.CaptureThis_Core;

	public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
	{
		// The script runs before the profile is loaded, so the profile change comes after any
		// database change the script makes.
		SqlScriptRunner.RunScriptFile(VersionUpdater.Properties.Resources.UpdateV_5_00_10_Lookups);

		var profileService = serviceFactory.Get<IProfileService>();
		var profile = profileService.GetDefaultProfile();

		// The rename changes only the in-memory profile; the Update call that follows is what
		// stores it.
		profile.RenameCustomSetting("Recognition_Enable_TopDownFilter_On_OeResults", ProfileCustomSettingConstants.Recognition_EnableTopDownFilterOnOeResults);
		profileService.Update(profile);

		return new StandardVersionUpdateResult { Success = true };
	}
}
