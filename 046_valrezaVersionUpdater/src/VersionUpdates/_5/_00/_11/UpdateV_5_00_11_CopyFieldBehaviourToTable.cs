/*
 * Declares the version 5.0.11 update and reports success without calling any service or changing
 * data; the service factory passed in is ignored.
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

namespace valreza.VersionUpdater.VersionUpdates._5._00._11;

/// <summary>
/// Unlike the updates for 5.0.7 to 5.0.10, the sixth argument of the Version attribute is true
/// here, as it also is for UpdateV_5_00_13.
/// </summary>
[Version(5, 0, 11, 0, 0, true, false)]
[VersionDescription("Kopiere Erfassungsverhalten der Kopfdatenfelder auf die zugehörigen Tabellenfelder")]
public class UpdateV_5_00_11_CopyFieldBehaviourToTable : VersionUpdaterBase
{
	public override string Module => SystemModules.CaptureThis_Core;

	public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
	{
		// Methodeninhalt entfernt, da 5.89 Basis

		return new StandardVersionUpdateResult { Success = true };
	}
}
