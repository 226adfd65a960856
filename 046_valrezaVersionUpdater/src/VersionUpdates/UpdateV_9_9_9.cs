using valreza.AF.Common.Logging;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using System;

namespace valreza.VersionUpdater.VersionUpdates
{
	/// <summary>
	/// Template for a later update (abstract, so the updater does not pick it up); 9.9.9 is
	/// higher than any real version.
	/// </summary>
	[Version(9, 9, 9, 0, 0, abortIfFails: true)]
	[VersionDescription("TODO Betreff des Updates")]
	public abstract class UpdateV_9_9_9 : VersionUpdaterBase
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_9_9_9));

		public override string Module => "CaptureThis.Core";
	}
}
