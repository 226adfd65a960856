/*
 * Runs one embedded SQL resource, UpdateV_4_4_8, and reports success.
 */
using System;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.Services.Training;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 4, 8, 0, 0)]
	[VersionDescription("Documents um StatusText erweitern")]
	public class UpdateV_4_4_8 : VersionUpdaterBase
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_4_8));

		/// <summary>
		/// No result check surrounds the script call; success is returned once RunScriptFile
		/// returns without throwing.
		/// </summary>
		public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
		{
			SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_8);

			return new StandardVersionUpdateResult() { Success = true };
		}

		/// <summary>
		/// Module name, identical to the Module value of UpdateV_4_4_2 through UpdateV_4_4_9.
		/// </summary>
		public override string Module => "CaptureThis.Core";
	}
}
