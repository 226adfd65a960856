/*
 * Static control-search entry point whose body returns null for every combination of arguments.
 */
using System.Windows.Forms;

namespace valreza.CompletionV2.WinForm.Base
{
  public class SelectNextNonSafeControlHelper
  {
    public static Control Execute(Control control, Control currentSelectedControl, bool onlyNonSafe, bool searchUp = false)
    {
      return null;
    }
  }
}
