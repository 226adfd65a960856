/*
 * Runs the resource script UpdateV_4_3_10, reads all active profiles, runs the UpdateV_4_4_4
 * script, and then saves each profile read earlier back through the profile service.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 4, 4, 0, 0)]
    [VersionDescription("Positionsdatenerweiterung")]
	public class UpdateV_4_4_4 : VersionUpdaterBase
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_4_4));

		public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
		{
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_3_10);

		    var profileService = serviceFactory.Get<IProfileService>();
            // Profiles are read before the second script and written after it, so each Update call
            // passes the values loaded here, not values read after the script.
            var profiles = profileService.GetAllActiveProfiles();

            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_4);

		    foreach (var profile in profiles)
		    {
		        profileService.Update(profile);
		    }
            
			return new StandardVersionUpdateResult() { Success = true };
		}

		public override string Module => "CaptureThis.Core";
	}
}
