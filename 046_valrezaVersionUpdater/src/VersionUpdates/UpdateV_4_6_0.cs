/*
 * Brings the database to version 4.6.0 in three steps. It runs the versioned script, syncs the
 * available custom condition types through a service from the static Ninject kernel, and then
 * calls the check-state initialisation with the factory. The script runs first, so both later
 * calls see its schema.
 */
using System;
using System.Linq;

using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;
using Ninject;

namespace valreza.VersionUpdater.VersionUpdates
{
	[Version(4, 6, 0)]
	[VersionDescription("4.6 - Lookups, Normalisierung, Bestellabgleich")]
	public class UpdateV_4_6_0 : VersionUpdaterBase
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_6_0));

		public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
		{
			// Datenbank Umbau
			SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_6_0);

			// This service comes from Kernel.Instance, while the helper below uses serviceFactory.
			// Both must be available when this runs.
			var customConditionTypeService = Kernel.Instance.Get<Learning.Core.IServices.Lookup.ICustomConditionTypeService>();
			customConditionTypeService.SyncAvailableTypes();

			// This runs only after the condition types have been synced.
			InitCheckStatesHelper.Init(serviceFactory);

			return new StandardVersionUpdateResult { Success = true };
		}
		public override string Module
		{
			get { return "CaptureThis.Core"; }
		}
	}
}
