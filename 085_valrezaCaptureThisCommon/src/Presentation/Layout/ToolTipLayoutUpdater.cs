/*
 * Applies fixed timing defaults to an existing ToolTip and returns the same instance, passing null
 * through and logging any exception.
 */
using System;
using System.Windows.Forms;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation.Layout;
using valreza.CaptureThis.Common.Tools;

namespace valreza.CaptureThis.Common.Presentation.Layout
{
  /// <summary>
  /// Can update the Layout of an already existing, but maybe uninitialized <see cref="ToolTip"/>
  /// </summary>
  public static class ToolTipLayoutUpdater
  {
    public static ToolTip SetDefaultLayout(ToolTip toolTip)
    {
      if (toolTip != null)
      {
        try
        {
          toolTip.Active = true;
          // In WinForms, setting AutomaticDelay also resets the other three delays, so the
          // explicit values must be assigned after it to take effect.
          toolTip.AutomaticDelay = 30;
          toolTip.AutoPopDelay = 10000;
          toolTip.InitialDelay = 30;
          toolTip.ReshowDelay = 200;
          toolTip.ShowAlways = true;
        }
        catch (Exception e)
        {
          DebugCTTools.WriteLine4Debug(e, true);
          _log.Error(e);
        }
      }
      return toolTip;
    }

    private static readonly ILog _log = LogManager.GetLogger(typeof(ToolTipLayoutUpdater));
  }
}
