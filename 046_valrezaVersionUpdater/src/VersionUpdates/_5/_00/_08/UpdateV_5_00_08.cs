/*
 * Adds two settings to the default profile for exporting the human-readable representation of
 * ZUGFeRD PDFs, seeding them from the existing ZUGFeRD PDF export settings. ExecuteUpdate fetches
 * the profile service, and the single helper reads the old values, writes the new keys on the
 * in-memory profile and saves it with one Update call.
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

namespace valreza.VersionUpdater.VersionUpdates._5._00._08;

[Version(5, 0, 8, 0, 0, false, false)]
[VersionDescription("Hinzufügen von Einstellungen für Export-Konfigurationsmöglichkeit für ZUGFeRD Ersatzdarstellung.")]
public class UpdateV_5_00_08 : VersionUpdaterBase
{
	#region private class members

	private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_5_00_08));
	private valreza.Learning.Core.IServices.CaptureIntelligence.ICustomSettingService _customSettingService;
	private IProfileService _profileService;

	#endregion

	#region public override properties

	public override string Module => SystemModules.CaptureThis_Core;

	#endregion

	#region public override methods

	public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
	{
		_customSettingService = serviceFactory.Get<valreza.Learning.Core.IServices.CaptureIntelligence.ICustomSettingService>();
		_profileService = serviceFactory.Get<IProfileService>();

		AddDefaultProfileCustomSettingsForExportOfZUGFeRDHumanReadableRepresentation();

		return new StandardVersionUpdateResult { Success = true };
	}

	#endregion

	private void AddDefaultProfileCustomSettingsForExportOfZUGFeRDHumanReadableRepresentation()
	{
		var defaultProfile = _profileService.GetDefaultProfile();

		// A profile without the ZUGFeRD PDF export setting yields false, so the new flag is
		// written as off rather than left missing.
		var zugferd = defaultProfile.GetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_ExportZugferdPdf, false);
		defaultProfile.SetCustomSettingValue("Export_FileExport_ExportZugferdHumanReadableRepresentation", zugferd);

		var zugferdSuffix = defaultProfile.GetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_ExportZugferdPdf_FileNameSuffix, "");
		// A blank or whitespace-only old suffix falls back to the fixed default; for example, an
		// old suffix of "x.pdf" is copied as is, while "" or " " gives
		// "ZUGFeRD.Ersatzdarstellung.pdf".
		if (!string.IsNullOrWhiteSpace(zugferdSuffix))
		{
			defaultProfile.SetCustomSettingValue("Export_FileExport_ExportZugferdHumanReadableRepresentation_FileNameSuffix", zugferdSuffix);
		}
		else
		{
			defaultProfile.SetCustomSettingValue("Export_FileExport_ExportZugferdHumanReadableRepresentation_FileNameSuffix", "ZUGFeRD.Ersatzdarstellung.pdf");
		}

		// Nothing reaches storage before this call, so both new keys are persisted together;
		// UpdateV_5_00_13 later reads these keys and then removes them.
		_profileService.Update(defaultProfile);
	}
}
