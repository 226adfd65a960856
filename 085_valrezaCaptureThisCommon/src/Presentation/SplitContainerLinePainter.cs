using System;
using System.Drawing;
using System.Windows.Forms;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Tools;

namespace valreza.CaptureThis.Common.Presentation
{
  public class SplitContainerLinePainter
  {
    #region Public Methods and Operators

    [Obsolete("use PaintSplitterRectangle(SplitContainer splitContainer, Graphics graphics)")]
    public static void PaintHorizontal(SplitContainer splitContainer, Graphics graphics)
    {
      PaintSplitterRectangle(splitContainer, graphics);
    }

    [Obsolete("use PaintSplitterRectangle(SplitContainer splitContainer, Graphics graphics)")]
    public static void PaintVertical(SplitContainer splitContainer, Graphics graphics)
    {
      PaintSplitterRectangle(splitContainer, graphics);
    }

    /// <summary>
    /// Zeichnet einen Valrezastrich über den Splitter
    /// </summary>
    /// <param name="splitContainer">dieser Container erhält einen Valrezastrich</param>
    /// <param name="graphics">dieser Container dient als Führung für das Bild des Valrezastrich</param>
    public static void PaintSplitterRectangle(SplitContainer splitContainer, Graphics graphics)
    {
      try
      {
        if (splitContainer != null)
        {
          // Painting must run on the control's UI thread, so calls from other threads are
          // marshalled and then return without drawing twice.
          if (splitContainer.InvokeRequired)
          {
            splitContainer.Invoke((Action)(delegate () { PaintSplitterRectangle(splitContainer, graphics); }));
            return;
          }

          // The rectangle is shrunk to a one-pixel line: for a horizontal splitter, 1 pixel high,
          // one pixel below the splitter's top; for a vertical one, 1 pixel wide, two pixels in
          // from the left edge.
          var rect = splitContainer.SplitterRectangle;

          //den Strich in horizontaler Richtung (grob) am gewünschten Ort festnageln
          if (splitContainer.Orientation == Orientation.Horizontal)
          {
            rect.Offset(0, 1);
            rect.Height = 1;
          }
          else
          {
            rect.Offset(2, 1);
            rect.Width = 1;
          }

          var brush = GetColorForSplitter();

          //Die Zielposition wird eine Farbe (in Bild-Form) eingetragen
          graphics.FillRectangle(brush, rect);
        }
      }
      catch (Exception e)
      {
        // Paint errors are only logged, so a faulty paint never breaks the surrounding paint
        // event.
        _log.Warn(e);
      }
    }

    #endregion

    #region Functions

    /// <summary>
    /// alles ok-> Farbe dunkel der Titelleiste (LayoutContainer::CurrentLayoutContainer.HeadlineBGColor)
    /// sonst, falls irgendwas schiefgeht, wird Farbe schwarz verwendet.
    /// </summary>
    /// <returns>die Farbe des Valrezastrich</returns>
    private static Brush GetColorForSplitter()
    {
      // Black is the fallback when there is no current layout or reading its headline color
      // throws.
      Brush brush = Brushes.Black;
      try
      {
        if (LayoutContainer.CurrentLayoutContainer != null)
        {
          // A new brush is created on every call and is not disposed here.
          brush = new SolidBrush(LayoutContainer.CurrentLayoutContainer.HeadlineBGColor);
        }
      }
      catch (Exception e)
      {
        _log.Warn(e);
      }
      return brush;
    }

    #endregion

    private static readonly ILog _log = LogManager.GetLogger(typeof(SplitContainerLinePainter));
  }
}
