/*
 * Forces a panel to show only a vertical scrollbar by enabling auto-scroll and setting a minimum
 * scroll height.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation.Layout;
using valreza.CaptureThis.Common.Tools;

namespace valreza.CaptureThis.Common.Presentation.Layout
{
  public class PanelScrollbarAlwaysVisible
  {
    /// <exception cref="ArgumentNullException"><paramref name="panel"/> is <see langword="null" />.</exception>
    public static void Update(Panel panel)
    {
      if (panel == null) throw new ArgumentNullException("panel");

      panel.AutoScroll = true;
      panel.HorizontalScroll.Visible = false;
      panel.VerticalScroll.Visible = true;

      // The height is the panel height minus half the vertical margin sum, using integer division:
      // height 300 with margins 3/3 gives 297. Width 0 adds no horizontal minimum.
      var height = panel.Size.Height - ((panel.Margin.Top + panel.Margin.Bottom)/2);
      panel.AutoScrollMinSize = new Size(0, height);
    }
  }
}
