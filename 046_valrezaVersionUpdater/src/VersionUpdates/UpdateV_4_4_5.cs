/*
 * Runs the UpdateV_4_4_5 script and, only when the default profile's name equals
 * ProfileNameConstants.BUCHHALTUNG, changes the grouping settings of the TotalPriceGross field.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;
using valreza.CaptureThis.Common.Profiles;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 4, 5, 0, 0)]
    [VersionDescription("Positionsdatenerweiterung")]
	public class UpdateV_4_4_5 : VersionUpdaterBase
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_4_5));

		public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
		{
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_5);

		    var profileService = serviceFactory.Get<IProfileService>();

		    var defaultProfile = profileService.GetDefaultProfile();
		    // For that profile the TotalPriceGross rows get IsGroupingField = 0 and GroupingAction
		    // 'Add'; with any other default profile the field is left as is.
		    if(defaultProfile.Name == ProfileNameConstants.BUCHHALTUNG)
		        SqlScriptRunner.RunScriptFile("UPDATE [dbo].[Fields] SET [IsGroupingField] = 0, [GroupingAction] = 'Add' WHERE InternalName = 'TotalPriceGross'");
            
			return new StandardVersionUpdateResult() { Success = true };
		}

		public override string Module => "CaptureThis.Core";
	}
}
