using System.Reflection;

using valreza.AF.Common.Logging;
using valreza.AF.Core.DataAccess;
using valreza.AF.Core.Services;
using valreza.AF.Service.Core.Services;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Preferences;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Core.DataAccess;
using valreza.CaptureThis.Core.Helpers;
using valreza.DataAccess;
using valreza.Learning.Core.Helpers;
using valreza.Learning.Core.Integration.Repositories.CI;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Documents;
using valreza.Learning.Core.Services;
using valreza.Learning.Core.Services.Documents;
using valreza.Learning.Core.Services.IntelligentIndexing;
using valreza.Learning.Core.Services.IntelligentIndexing.Trainer;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.CIAdministration;
using valreza.Learning.Domain.Entities.Documents;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Preferences;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Users;
using valreza.Learning.Domain.Entities.Zones;
using valreza.Learning.Domain.Helpers.LoadBalancing;
using valreza.Learning.Domain.Interfaces;
using valreza.Learning.Domain.Models.IntelligentIndexing;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.VersionUpdates._5._00._07;

using Iesi.Collections.Generic;

namespace valreza.VersionUpdater.VersionUpdates._5._00._11;

/// <summary>
/// This update performs no work and always reports success. It is kept so that version 5.0.11 still
/// appears in the sequence of updates.
/// </summary>
[Version(5, 0, 11, 0, 0, true, false)]
[VersionDescription("Kopiere Erfassungsverhalten der Kopfdatenfelder auf die zugehörigen Tabellenfelder")]
public class UpdateV_5_00_11_CopyFieldBehaviourToTable : VersionUpdaterBase
{
	public override string Module => SystemModules.CaptureThis_Core;

	/// <summary>
	/// The method body is empty apart from the success result. Running it again changes nothing.
	/// </summary>
	public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
	{
		// Methodeninhalt entfernt, da 5.89 Basis

		return new StandardVersionUpdateResult { Success = true };
	}
}
