/*
 * Depth-first search of a control's descendants that returns true at the first one implementing
 * ICanValidateInput with NeedsValidation set. The starting control itself is not checked, and a
 * null or childless control gives false.
 */
using System.Windows.Forms;
using valreza.CompletionV2.WinForm.Base.BaseControls;

namespace valreza.CompletionV2.WinForm.Base
{
  public class NeedsAChildValidation
  {
    public static bool Execute(Control currentControl)
    {
      if (currentControl == null)
        return false;

      foreach (Control item in currentControl.Controls)
      {
        ICanValidateInput canValidateInput = item as ICanValidateInput;
        if (canValidateInput != null && canValidateInput.NeedsValidation)
          return true;
        // Recurses into every child, including ones that already answered false, so nested
        // containers are searched too.
        if (Execute(item as Control))
          return true;
      }
      return false;
    }
  }
}
