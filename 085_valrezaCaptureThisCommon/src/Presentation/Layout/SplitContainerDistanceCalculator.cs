/*
 * Rebalances a horizontal SplitContainer. It gathers the controls shown in each panel and sums the
 * heights of the visible ones; when both panels are taller than their controls need, it moves the
 * splitter to the middle. GetControlsFromContainer descends through single-child wrappers to find
 * the controls to measure. The measurements are written as a debug report before any change, and
 * any exception is logged instead of thrown, which leaves the splitter as it was.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation.Layout;
using valreza.CaptureThis.Common.Tools;

namespace valreza.CaptureThis.Common.Presentation.Layout
{
  public class SplitContainerDistanceCalculator
  {
    public static void ArrangeSplitterPosition(SplitContainer splitContainer)
    {
      if (splitContainer == null)
        throw new ArgumentNullException("splitContainer");

      // only for horizontal splitter
      if (splitContainer.Orientation != Orientation.Horizontal)
        return;

      try
      {
        var panelTop = splitContainer.Panel1;
        var panelBottom = splitContainer.Panel2;

        var allControls1 = GetControlsFromContainer(panelTop);
        var allControls2 = GetControlsFromContainer(panelBottom);

        // Only visible controls count, so hidden ones add nothing to the height sums.
        var topControls = allControls1.Where(x => x.Visible).ToArray();
        var topControlsHeight = topControls.Sum(x => x.Height);

        var bottomControls = allControls2.Where(x => x.Visible).ToArray();
        var bottomControlsHeight = bottomControls.Sum(x => x.Height);

        var controlsHeight = topControlsHeight + bottomControlsHeight;

        var containerHeight = panelTop.Size.Height + panelBottom.Size.Height;

        // True means the panel is taller than its visible controls, so it has spare room.
        // placeForAllControls only feeds the report.
        var topToSmall = topControlsHeight < panelTop.Size.Height;
        var bottomToSmall = bottomControlsHeight < panelBottom.Size.Height;
        var placeForAllControls = controlsHeight < containerHeight;


        var sb = new StringBuilder();
        sb.AppendLine("".PadRight(80, '>'));
        sb.AppendLine("SplitContainerDistanceCalculator:");

        sb.Append("Parent.Name: " + splitContainer.Parent.Name + " ");
        sb.Append(
          $"SplitContainerHeight: {splitContainer.Size.Height} ");
        sb.AppendLine();

        sb.AppendLine(
          $"Height of TopPanel: {panelTop.Size.Height} ");
        sb.AppendLine(
          $"Height of BottomPanel: {panelBottom.Size.Height} ");
        sb.AppendLine();

        sb.AppendLine($"Height Sum of {topControls.Length} TopPanel Controls: {topControlsHeight} ");
        sb.AppendLine($"Height Sum of {bottomControls.Length} BottomPanel Controls: {bottomControlsHeight} ");
        sb.AppendLine($"Height Sum of all Panel Controls: {controlsHeight} ");
        sb.AppendLine();

        sb.AppendLine(
          $"SplitterDistance: {splitContainer.SplitterDistance} ");
        sb.AppendLine(
          $"TopToSmall: {topToSmall} ");
        sb.AppendLine(
          $"BottomToSmall: {bottomToSmall} ");
        sb.AppendLine($"PlaceForAllControls: {placeForAllControls} ");
        sb.AppendLine();

        sb.AppendLine("".PadRight(80, '>'));

        var msg = sb.ToString();
        DebugCTTools.WriteLine4Debug(msg, true);

        var proposedSplitterDistance = splitContainer.SplitterDistance;
        // Example: panels 200 and 150 high, with controls summing to 120 and 100, both have room,
        // so a container 355 high gets distance 177 by integer division. Otherwise the distance
        // keeps its current value.
        if (topToSmall && bottomToSmall)
        {
          // target space = 50:50
          proposedSplitterDistance = splitContainer.Height/2;
        }
        if (splitContainer.SplitterDistance != proposedSplitterDistance)
        {
          splitContainer.SplitterDistance = proposedSplitterDistance;
        }
      }
      catch (Exception ex)
      {
        _log.Error(ex);
      }
    }

    private static Control[] GetControlsFromContainer(SplitterPanel panel)
    {
      return ReturnIfHasMoreThanOneChild(panel.Controls.Cast<Control>().ToArray());
    }

    /// <summary>
    /// Looks only at the first control. If it has more than one child, those children are returned;
    /// if it has none, the given array is returned; if it has exactly one, the method recurses into
    /// it. Example: a panel holding one wrapper whose only child is a table with three controls
    /// yields those three. An empty array gives null, which makes the Where call above throw into
    /// the catch.
    /// </summary>
    private static Control[] ReturnIfHasMoreThanOneChild(Control[] controls)
    {
      foreach (var control in controls)
      {
        var childcontrols = control.Controls.Cast<Control>().ToArray();
        if (control.Controls.Count > 1)
        {
          return childcontrols;
        }

        if (control.Controls.Count == 0) // cost-benefit: +1-condition enough
        {
          return controls;
        }

        // cost-benefit: no need to use parameter "controls" anymore 
        return ReturnIfHasMoreThanOneChild(childcontrols);
      }
      // nothing found
      return null;
    }

    private static readonly ILog _log = LogManager.GetLogger(typeof(SplitContainerDistanceCalculator));
  }
}
