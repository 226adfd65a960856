/*
 * Runs the project post-processing step on a recognized document: it initializes the base with the
 * document, times a run of the total price calculator over the document and profile, and logs the
 * elapsed time. Any exception from the calculation is written to both the static logger and the
 * base class log and is not rethrown.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using System;
using System.Diagnostics;

namespace BelbeVio
{
    [Programmability("Projekt spezifisches PostProcessing für BelbeVio", 999999)]
    public class BelbeVioPostProcessing : ProgrammabilityBase, IPostProcessing, IRecognitionModule
    {
        #region LOGGING



        private static readonly ILog _log = LogManager.GetLogger(typeof(BelbeVioPostProcessing));
        #endregion

        #region INIT
        public void Process(
            RecognitionDocument recognitionDocument,
            Profile profile)
        {
            // Initialize is called with the document before any work, and the stopwatch starts
            // only after it, so its time is not part of the logged run time.
            Initialize(recognitionDocument);
            Stopwatch runtimeStopwatch = new Stopwatch();
            runtimeStopwatch.Start();
            try
            {
                TotalPriceCalculator calculator = new TotalPriceCalculator();
                calculator.Execute(recognitionDocument, profile);
            }
            catch (Exception ex)
            {
                // Because the exception is not rethrown, control always reaches the stopwatch stop
                // and the run time is logged even after a failure.
                _log.Error(ex);
                WriteLog(ex.ToString(), "Error");
            }
            runtimeStopwatch.Stop();
            _log.InfoFormat("Run BelbeVioPostProcessing in {0}", runtimeStopwatch.Elapsed.ConvertToHumanReadableTimeDuration());
        }
        #endregion
    }
}
