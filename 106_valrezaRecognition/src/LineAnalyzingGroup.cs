/*
 * Runs a configured line analyzer over the OCR lines of one page that fall inside a horizontal
 * band of the image. When more lines qualify than NumberofLines, it slides a window of that size
 * down the page and stops at the first window the analyzer accepts; otherwise it analyzes all
 * lines once. Validation follows, and the analyzer's PostSetRecognitionObjects runs in every case,
 * even on an exception.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.Recognition.Regions;
using valreza.Recognition.LineAnalyzer;
using valreza.CaptureThis.Common.Recognition;
using System.Collections.Generic;
using valreza.AF.Common.PageOcr;
using System;
using System.Diagnostics;
using System.Linq;
using valreza.Recognition.Attributes;
namespace valreza.Recognition
{
  /// <summary>
  /// This A&C class is used for defining the recognition of text regions (lines, words or codelettres).
  /// This class is derived from the WordgroupBase class with its additonal properties and methods
  /// (used for word connections, resultsorting etc. pp.). This class holds the properties for collecting 
  /// and selecting the corresponding recognition results (used also for field recognition).  
  /// </summary>
  [Serializable()]
  public class LineAnalyzingGroup : RecognitionBase
  {

    ILineAnalyzer lineAnalyzer = null;
    [ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.ObjectConfiguration), "Main", "", "Specify the line analyzer:", 0, typeof(ILineAnalyzer))]
    [SerializeToScript(null, true)]
    [Configurable(ConfigurationType.ConfigurationObject)]
    public ILineAnalyzer LineAnalyzer
    {
      get { return lineAnalyzer; }
      set { lineAnalyzer = value; }
    }

    /// <summary>
    /// Window size for the sliding search, 5 by default.
    /// </summary>
    int numberofLines = 5;
    [ShowConfigurationAttribute(typeof(valreza.Recognition.ConfigurationForms.IntegerConfiguration), "Main", "", "Set the number of lines to be cheched", 1)]
    [SerializeToScript(null, false)]
    public int NumberofLines
    {
      get { return numberofLines; }
      set { numberofLines = value; }
    }
    
    /// <summary>
    /// With 0 and 100 the band covers the whole image height.
    /// </summary>
    int percentageTop = 0;
    [SerializeToScript(null, false)]
    [ShowConfigurationAttribute(typeof(valreza.Recognition.ConfigurationForms.IntegerConfiguration), "Main", "Region", "The percentage from the top of the image", 0)]
    public int PercentageTop
    {
      get { return percentageTop; }
      set { percentageTop = value; }
    }

    int percentageBottom = 100;
    [SerializeToScript(null, false)]
    [ShowConfigurationAttribute(typeof(valreza.Recognition.ConfigurationForms.IntegerConfiguration), "Main", "Region", "The percentage from the bottom of the image", 1)]
    public int PercentageBottom
    {
      get { return percentageBottom; }
      set { percentageBottom = value; }
    }

    public System.Drawing.Rectangle CreateRegion()
    {
       // Both percentages count from the top edge. With ImageHeight 2000, top 10 and bottom 60:
       // top = 200 and height = 1200 - 200 = 1000, so the band spans y 200 to 1200 across the full
       // width.
       int top = Dimension.ImageHeight * percentageTop / 100;
       int height = Dimension.ImageHeight * percentageBottom / 100 - top;

       return new System.Drawing.Rectangle(0, top, Dimension.ImageWidth, height);
    }

    /// <summary>
    /// Passes straight through to RecognitionBase, which keeps only values that implement IImprove
    /// and stores null otherwise.
    /// </summary>
    public override object Improvement
    {
      get { return base.Improvement; }
      set { base.Improvement = value; }
    }

    public override int Process(ScriptTimeResult timeResults)
    {
      try
      {
        if (ocrResults != null)
        {
          if (lineAnalyzer != null)
          {
            if (CheckCondition())
            {
                // Page is 1-based, so at least Page pages must exist before index Page - 1 is
                // read.
                if (ocrResults.OcrPages != null && ocrResults.OcrPages.Count >= Page)
                {
                    lineAnalyzer.PreSetRecognitionObjects(this);
                    // The query is deferred, so each Count() and ElementAt call below runs the
                    // filter and sort again.
                    var ocrLines = ocrResults.OcrPages[Page - 1].OcrLines.Where(v => v.Region.IntersectsWith(CreateRegion())).OrderBy(v => v.LineIndex);
                    // Strictly more than the window size; an equal count takes the single-pass
                    // branch.
                    if (ocrLines.Count() > numberofLines)
                    {
                        Stopwatch stopper = new Stopwatch();
                        stopper.Start();
                        List<OcrLine> lines = new List<OcrLine>();
                        for (int i = 0; i < ocrLines.Count(); i++)
                        {
                            // With a window of 3 and lines L1 to L5, the windows are [L1,L2,L3],
                            // [L2,L3,L4] and [L3,L4,L5]; Analyze runs only on full windows.
                            if (lines.Count == numberofLines)
                                lines.RemoveAt(0);
                            lines.Add(ocrLines.ElementAt(i));
                            if (lines.Count == numberofLines && lineAnalyzer.Analyze(lines))
                            {
                                break;
                            }
                        }
                        stopper.Stop();
                    }
                    else
                    {
                        // An empty list is passed when no line intersects the band, and the result
                        // of Analyze is ignored here.
                        List<OcrLine> lines = new List<OcrLine>();
                        for (int i = 0; i < ocrLines.Count(); i++)
                            lines.Add(ocrLines.ElementAt(i));
                        lineAnalyzer.Analyze(lines);
                    }
                }
            }
          }
        }
        // Runs whenever no exception was thrown, even if analysis was skipped.
        Validate();
      }
      catch (Exception ex)
      {
        // With an empty policy, RecognitionBase rethrows as ProcessScriptException unless the
        // exception callback accepts it; an OutOfMemoryException is only collected.
        HandleException(ex, "", false);
      }
      finally
      {
        // Runs even when PreSetRecognitionObjects was skipped because a check above failed.
        if (lineAnalyzer != null)
          lineAnalyzer.PostSetRecognitionObjects(this);
      }
      return 0;
    }
  }
}
