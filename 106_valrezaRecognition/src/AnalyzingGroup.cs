/*
 * Two recognition groups that hand the work to a configured analyzer. AnalyzingGroup runs an
 * IAnalyzer once when its condition holds and stores the outcome in Succeed. CodeGroup first
 * builds a region, either from its region creator or from the whole page image. It then collects
 * the not yet recognized long OCR groups that lie strictly inside that region and offers them one
 * by one to an ICodeAnalyzer. After that it runs Improve, Validate and the callback. Each analyzer
 * call is bracketed by PreSetRecognitionObjects and a PostSetRecognitionObjects in finally.
 */
using System;
using System.Data;

using System.Drawing;
using System.Diagnostics;

using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.Exceptionhandling;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.Recognition.Attributes;
using valreza.Recognition.Regions;
using valreza.Recognition.CodeAnalyzer;
using System.Linq;
using System.ComponentModel;

namespace valreza.Recognition
{
    [Serializable]
    public class AnalyzingGroup : RecognitionBase
    {
        IAnalyzer analyzer = null;

        [SerializeToScript(null, true), Configurable(ConfigurationType.ConfigurationObject)]
        public object Analyzer
        {
            set
            {
                // The "as" cast turns any object that is not an IAnalyzer into null, and Process
                // then skips the analysis without an error.
                analyzer = value as IAnalyzer;
            }
            get
            {
                return analyzer;
            }
        }

        public override int Process(ScriptTimeResult timeResults)
        {
            try
            {
                if (CheckCondition())
                {
                    if (analyzer != null)
                    {
                        // Succeed is cleared first, so a result from an earlier run cannot survive
                        // an analysis that returns false.
                        Succeed = false;
                        analyzer.PreSetRecognitionObjects(this);
                        System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
                        sw.Start();

                        if (analyzer.Analyze() == true)
                        {
                            Succeed = true;
                        }
                        sw.Stop();

                        StartCallback(false, RecognitionState.Unknown);
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the analyzer cleans up before the exception handler runs, and finally
                // still calls PostSetRecognitionObjects.
                if (analyzer != null)
                {
                    analyzer.CleanUp();
                }
                HandleException(ex, "", true);
            }
            finally
            {
                if (analyzer != null)
                    analyzer.PostSetRecognitionObjects(this);
            }
            // AnalyzingGroup returns the result of base.Process, while CodeGroup's Process returns
            // 0.
            return base.Process(timeResults);
        }
    }

    [Serializable]
    public class CodeGroup : RecognitionBase
    {
        [ShowTestResults("Candidates", false)]
        OcrItem[] candidates;
        /// <summary>
        /// When set, the candidates are ordered by width, widest first, so the analyzer tries the
        /// widest group first.
        /// </summary>
        bool startMaxWidth = false;
        Rectangle region;
        Regions.IRegionCreator regionCreator;

        ICodeAnalyzer analyzer = null;

        [ShowConfiguration(typeof(ConfigurationForms.BooleanConfiguration), "", "", "", 1), SerializeToScript()]
        public bool StartMaxWidth
        {
            set
            {
                startMaxWidth = value;
            }
            get
            {
                return startMaxWidth;
            }
        }

        public Rectangle Region
        {
            set
            {
                region = value;
            }
            get
            {
                return region;
            }
        }

        [SerializeToScript(null, true), Configurable(ConfigurationType.ConfigurationObject)]
        public object RegionCreator
        {
            set
            {
                regionCreator = value as Regions.IRegionCreator;
            }
            get
            {
                return regionCreator;
            }
        }

        [SerializeToScript(null, true), Configurable(ConfigurationType.ConfigurationObject)]
        public object Analyzer
        {
            set
            {
                analyzer = value as ICodeAnalyzer;
            }
            get
            {
                return analyzer;
            }
        }

        [Browsable(false)]
        public override int Process(ScriptTimeResult timeResults)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            try
            {
                if (CheckCondition())
                {
                    // The field is passed in, so the null check on the property and the
                    // CreateRegion call on the parameter refer to the same creator.
                    SetDefaultRegion(regionCreator);
                    GetFieldCandidates();

                    if (analyzer != null)
                    {
                        analyzer.PreSetRecognitionObjects(this);
                        foreach (OcrItem cand in candidates)
                        {
                            // This is an assignment, not a comparison. Succeed keeps the last
                            // analyzer result, and the first successful candidate ends the loop.
                            // The timing, Improve, Validate and the callback still follow.
                            if (Succeed = analyzer.GetResults(cand))
                                break;
                        }
                    }
                }

                sw.Stop();
                // The timing is recorded even when CheckCondition fails and no candidates were
                // examined.
                timeResults.ProcessingTime = sw.ElapsedMilliseconds;
                timeResults.identifier = Identifier.ToString();

                Improve();
                Validate();

                //Durchlauf beendet:
                StartCallback(false, RecognitionState.Unknown);
            }
            catch (Exception ex)
            {
                HandleException(ex, "", true);
            }
            finally
            {
                // In test mode the candidates stay set, so the ShowTestResults attribute on the
                // field can display them.
                if (!Testmode)        //Ergebnisse zuruecksetzen
                {
                    candidates = null;
                }
                if (analyzer != null)
                    analyzer.PostSetRecognitionObjects(this);
            }
            return 0;
        }

        public void SetDefaultRegion(Regions.IRegionCreator RegionCreator)
        {
            if (this.RegionCreator != null)
            {
                regionCreator.PreSetRecognitionObjects(this);
                region = RegionCreator.CreateRegion();
                regionCreator.PostSetRecognitionObjects(this);
            }
            else
            {
                // Page is 1-based. For a 2480×3508 image the region is Rectangle(1, 1, 2480,
                // 3508), with Right 2481 and Bottom 3509.
                SinglePageResultReaderBase page = (SinglePageResultReaderBase)OcrResults.OcrPages[Page - 1];
                region = new Rectangle(1, 1, page.ImageWidth, page.ImageHeight);
            }
        }

        public void GetFieldCandidates()
        {
            if (!startMaxWidth)
            {
                // The comparisons are strict, so a group must lie fully inside the region without
                // touching its edges. It must also not be marked Recognized. With the whole-page
                // region from the example, X must be above 1 and Right below 2481.
                OcrItem[] help = OcrResults.OcrPages[Page - 1].LongGroups.Where(v => v.Region.X > region.X && v.Region.Y > region.Y && v.Region.Right < region.Right && v.Region.Bottom < region.Bottom && v.Recognized == false).ToArray();
                this.candidates = help;
            }
            else
            {
                OcrItem[] help = OcrResults.OcrPages[Page - 1].LongGroups.Where(v => v.Region.X > region.X && v.Region.Y > region.Y && v.Region.Right < region.Right && v.Region.Bottom < region.Bottom && v.Recognized == false).OrderByDescending(v => v.Region.Width).ToArray();
                this.candidates = help;
            }
        }

        public CodeGroup Clone()
        {
            // Only the analyzer and the region creator are carried over, as the same instances.
            // StartMaxWidth and Region keep their defaults in the new group.
            CodeGroup group = new CodeGroup();
            group.Analyzer = analyzer;
            group.regionCreator = this.regionCreator;
            return group;
        }
    }
}
