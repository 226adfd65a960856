using System.Windows.Forms;

namespace valreza.CaptureThis.Common.Presentation.Layout
{
  public static class ToolTipFactory
  {
    /// <summary>
    /// creates a <see cref="ToolTip"/> with the reasonable opperators and features
    /// </summary>
    /// <returns><see cref="ToolTip"/> </returns>
    public static ToolTip CreateWithDefaultLayout()
    {
      var toolTip = new ToolTip();

      ToolTipLayoutUpdater.SetDefaultLayout(toolTip);

      return toolTip;

    }

    /// <summary>
    /// Always returns a usable tooltip: null gets a new one, an existing one is reconfigured in
    /// place.
    /// </summary>
    public static ToolTip UpdateOrCreateWithDefaultLayout(ToolTip toolTip)
    {
      if (toolTip == null)
      {
        toolTip = CreateWithDefaultLayout();
      }
      else
      {
        toolTip = ToolTipLayoutUpdater.SetDefaultLayout(toolTip);
      }

      return toolTip;
    }
  }
}
