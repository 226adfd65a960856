/*
 * Replaces the default profile's format-specific export settings for the human-readable
 * representation with general ones. ChangeProfileCustomSettingsForExport fills a blank file-name
 * suffix with a default and sets the ZUGFeRD-specific flag from the old key written by
 * UpdateV_5_00_08. It sets the general flag from the old ZUGFeRD and XRechnung flags combined,
 * then deletes the four old keys before one Update saves the profile. The two public static
 * helpers only read the profile, and they must run before the removal, which takes away the keys
 * they read.
 */
using System.Reflection;

using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common;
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
using valreza.VersionUpdater.VersionUpdates._5._00._07;

using Iesi.Collections.Generic;

namespace valreza.VersionUpdater.VersionUpdates._5._00._13;

[Version(5, 0, 13, 0, 0, true, false)]
[VersionDescription("Änderung von Einstellungen für Export-Konfigurationsmöglichkeit.")]
public class UpdateV_5_00_13 : VersionUpdaterBase
{
	#region private class members

	private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_5_00_13));
	private IProfileService _profileService;

	#endregion

	#region public override properties

	public override string Module => SystemModules.CaptureThis_Core;

	#endregion

	#region public override methods

	public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
	{
		// The service is stored in the field here because the helper reads it from there, so this
		// assignment has to come first.
		_profileService = serviceFactory.Get<IProfileService>();

		ChangeProfileCustomSettingsForExport();

		return new StandardVersionUpdateResult { Success = true };
	}

	#endregion

	private void ChangeProfileCustomSettingsForExport()
	{
		var defaultProfile = _profileService.GetDefaultProfile();
		// A suffix that is already set is kept; only a missing, empty or whitespace-only one
		// becomes "Ersatzdarstellung.pdf".
		if (string.IsNullOrWhiteSpace(defaultProfile.GetCustomSettingText(ProfileCustomSettingConstants.Export_FileExport_HumanReadableRepresentation_FileNameSuffix)))
		{
			defaultProfile.SetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_HumanReadableRepresentation_FileNameSuffix, "Ersatzdarstellung.pdf");
		}

		// The old key is read first: if it holds non-blank text its value wins, otherwise the new
		// flag's current value or false is used; for example, an old value of true gives true even
		// when the new flag was false.
		defaultProfile.SetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_ExportHumanReadableRepresentationForZugferd, GetBoolForHumanReadableRepresentationForZugferdFromOldSettings(defaultProfile, false));

		// This reads only the old keys and the general flag, so the ZUGFeRD-specific value set on
		// the line above does not affect it.
		defaultProfile.SetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_HumanReadableRepresentation, GetCombinedBoolForCheckBoxHumanReadableRepresentationFromOldSettings(defaultProfile, false));

		// Removal must come after both helpers, which would otherwise find no old keys and fall
		// back to the new settings.
		RemoveObsoleteExportSettings(defaultProfile);

		_profileService.Update(defaultProfile);
	}

	// This comparison is necessary because the obsolete setting may be null in the database if something was wrong.
#pragma warning disable CA1508, CS8073
	public static bool GetBoolForHumanReadableRepresentationForZugferdFromOldSettings(Profile profile, bool defaultValue)
		=> !string.IsNullOrWhiteSpace(profile.GetCustomSettingText("Export_FileExport_ExportZugferdHumanReadableRepresentation"))
			? profile.GetCustomSettingValue("Export_FileExport_ExportZugferdHumanReadableRepresentation", false)
			: profile.GetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_ExportHumanReadableRepresentationForZugferd, defaultValue);
#pragma warning restore CA1508, CS8073

	// This comparison is necessary because the obsolete setting may be null in the database if something was wrong.
#pragma warning disable CA1508, CS8073
	public static bool GetCombinedBoolForCheckBoxHumanReadableRepresentationFromOldSettings(Profile profile, bool defaultValue)
	{
		// Null means the old key is absent or blank, which keeps an old value of false distinct
		// from no value at all.
		bool? oldSettingForZUGFeRD = default;
		if (!string.IsNullOrWhiteSpace(profile.GetCustomSettingText("Export_FileExport_ExportZugferdHumanReadableRepresentation")))
		{
			oldSettingForZUGFeRD = profile.GetCustomSettingValue("Export_FileExport_ExportZugferdHumanReadableRepresentation", false);
		}

		bool? oldSettingForXRechnung = default;
		if (!string.IsNullOrWhiteSpace(profile.GetCustomSettingText("Export_FileExport_ExportXrechnungPdf")))
		{
			oldSettingForXRechnung = profile.GetCustomSettingValue("Export_FileExport_ExportXrechnungPdf", false);
		}

		// vereinige die Settings in die neue temporäre Einstellung
		if (oldSettingForZUGFeRD.HasValue && oldSettingForXRechnung.HasValue)
		{
			// When both old flags are present they are combined with OR; for example, ZUGFeRD
			// false and XRechnung true gives true, so the new option is on when either old one
			// was.
			return oldSettingForZUGFeRD.Value || oldSettingForXRechnung.Value;
		}

		// With only one old flag present, its value is taken unchanged.
		if (oldSettingForZUGFeRD.HasValue)
		{
			return oldSettingForZUGFeRD.Value;
		}

		if (oldSettingForXRechnung.HasValue)
		{
			return oldSettingForXRechnung.Value;
		}

		// Wenn keine der alten Settings vorhanden ist, dann wird die neue Standardeinstellung verwendet (neue Firmen)
		return profile.GetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_HumanReadableRepresentation, defaultValue);
	}
#pragma warning restore CA1508, CS8073

	/// <summary>
	/// Deletes both old flags and their file-name suffix keys; only the flags' values were carried
	/// over by the helpers above.
	/// </summary>
	private static void RemoveObsoleteExportSettings(valreza.Learning.Domain.Entities.Profiles.Profile profile)
	{
		profile.RemoveCustomSetting("Export_FileExport_ExportZugferdHumanReadableRepresentation");
		profile.RemoveCustomSetting("Export_FileExport_ExportZugferdHumanReadableRepresentation_FileNameSuffix");

		profile.RemoveCustomSetting("Export_FileExport_ExportXrechnungPdf");
		profile.RemoveCustomSetting("Export_FileExport_ExportXrechnungPdf_FileNameSuffix");
	}
}
