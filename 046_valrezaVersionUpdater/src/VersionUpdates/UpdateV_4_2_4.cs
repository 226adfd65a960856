/*
 * Sets grouping flags on a fixed set of Fields rows, but only when the default profile's name
 * equals the BUCHHALTUNG profile constant. For any other profile it changes nothing and still
 * reports success. PostingAccount, CostCentre, TaxRate and TaxRateKey become grouping fields with
 * action None. TotalPrice and TotalPriceGross become non-grouping with Add, UnitPrice non-grouping
 * with None, and ServiceDate non-grouping with UseFirst.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;

namespace valreza.VersionUpdater.VersionUpdates
{
  [VersionDescription("Set IsGroupingField")]
  [Version(4, 2, 4, 0)]
  public class UpdateV_4_2_4 : VersionUpdaterBase
  {
    private readonly static ILog _log = LogManager.GetLogger(typeof (UpdateV_4_2_4));

    public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
    {
      // The profile comes from the passed service factory, not the global kernel.
      var currentProfile = serviceFactory.Get<IProfileService>().GetDefaultProfile();
      if (currentProfile.Name == CaptureThis.Common.Profiles.ProfileNameConstants.BUCHHALTUNG)
      {
        // Each statement formats a constant name into the WHERE clause and sets fixed values, so a
        // rerun gives the same result. A name that matches no row updates nothing.
        SqlScriptRunner.RunScriptFile(string.Format("UPDATE [dbo].[Fields] SET [IsGroupingField] = 1, [GroupingAction] = 'None' WHERE InternalName = '{0}'", "PostingAccount"));
        SqlScriptRunner.RunScriptFile(string.Format("UPDATE [dbo].[Fields] SET [IsGroupingField] = 1, [GroupingAction] = 'None' WHERE InternalName = '{0}'", "CostCentre"));
        SqlScriptRunner.RunScriptFile(string.Format("UPDATE [dbo].[Fields] SET [IsGroupingField] = 1, [GroupingAction] = 'None' WHERE InternalName = '{0}'", "TaxRate"));
        SqlScriptRunner.RunScriptFile(string.Format("UPDATE [dbo].[Fields] SET [IsGroupingField] = 1, [GroupingAction] = 'None' WHERE InternalName = '{0}'", "TaxRateKey"));

        SqlScriptRunner.RunScriptFile(string.Format("UPDATE [dbo].[Fields] SET [IsGroupingField] = 0, [GroupingAction] = 'Add' WHERE InternalName = '{0}'", "TotalPrice"));
        SqlScriptRunner.RunScriptFile(string.Format("UPDATE [dbo].[Fields] SET [IsGroupingField] = 0, [GroupingAction] = 'Add' WHERE InternalName = '{0}'", "TotalPriceGross"));
        SqlScriptRunner.RunScriptFile(string.Format("UPDATE [dbo].[Fields] SET [IsGroupingField] = 0, [GroupingAction] = 'None' WHERE InternalName = '{0}'", "UnitPrice"));

        SqlScriptRunner.RunScriptFile(string.Format("UPDATE [dbo].[Fields] SET [IsGroupingField] = 0, [GroupingAction] = 'UseFirst' WHERE InternalName = '{0}'", "ServiceDate"));
      }
      
      return new StandardVersionUpdateResult
      {
        Success = true
      };
    }

    #region IVersionUpdater Members

    public override string Module
    {
      get { return "CaptureThis.Core"; }
    }

    #endregion
  }
}
