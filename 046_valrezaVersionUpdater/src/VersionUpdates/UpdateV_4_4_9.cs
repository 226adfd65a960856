/*
 * Runs one embedded SQL resource, UpdateV_4_4_9, with no code steps around it.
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
    [Version(4, 4, 9, 0, 0)]
	[VersionDescription("Im Training keine Volldurchläufe mehr automatisch mit laden")]
	public class UpdateV_4_4_9 : VersionUpdaterBase
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_4_9));

		/// <summary>
		/// Success is reported once the script call returns; an exception from RunScriptFile
		/// propagates to the caller instead.
		/// </summary>
		public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
		{
			SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_9);

			return new StandardVersionUpdateResult() { Success = true };
		}

		/// <summary>
		/// Module name, the same as for UpdateV_4_4_2 through UpdateV_4_4_8.
		/// </summary>
		public override string Module => "CaptureThis.Core";
	}
}
