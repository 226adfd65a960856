/*
 * Renames the InternalName of five Fields rows, each selected by its Fieldname, then runs the
 * embedded SQL resource for 4.2.2 and reports success. Each UPDATE sets a fixed value, so a rerun
 * leaves the same result. A Fieldname that matches no row updates zero rows.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;

namespace valreza.VersionUpdater.VersionUpdates
{
  [VersionDescription("Fix InternalNames & Add ValuesList Constraint")]
  [Version(4, 2, 2, 0)]
  public class UpdateV_4_2_2: VersionUpdaterBase
  {
    readonly static ILog _log = LogManager.GetLogger(typeof (UpdateV_4_2_2));
    public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
    {
      // Each rename is sent as its own script call, and all five run before the resource script.
      SqlScriptRunner.RunScriptFile("UPDATE Fields SET InternalName = 'SupplierPostingAccount' WHERE Fieldname = 'KreditorenSachkonten'");
      SqlScriptRunner.RunScriptFile("UPDATE Fields SET InternalName = 'SenderGLN' WHERE Fieldname = 'KreditorGlnNummer'");
      SqlScriptRunner.RunScriptFile("UPDATE Fields SET InternalName = 'SupplierTaxCode' WHERE Fieldname = 'KreditorTaxCodes'");
      SqlScriptRunner.RunScriptFile("UPDATE Fields SET InternalName = 'CostObject' WHERE Fieldname = 'SupplierCostObject'");
      SqlScriptRunner.RunScriptFile("UPDATE Fields SET InternalName = 'SupplierPaymentCondition' WHERE Fieldname = 'KreditorPaymentCondition'");

      // Runs only after the renames above, so it sees the new InternalName values.
      SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_2_2);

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
