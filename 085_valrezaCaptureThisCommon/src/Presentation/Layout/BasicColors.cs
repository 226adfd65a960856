/*
 * Provides two fixed colors, GreenYellow and PeachPuff, as static readonly fields shared by all
 * readers.
 */
using System.Drawing;
using System.Windows.Forms;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation.Layout;
using valreza.CaptureThis.Common.Tools;

namespace valreza.CaptureThis.Common.Presentation.Layout
{
  public static class BasicColors
  {
    public static readonly Color Green = Color.GreenYellow;
    public static readonly Color Red = Color.PeachPuff;
  }
}
