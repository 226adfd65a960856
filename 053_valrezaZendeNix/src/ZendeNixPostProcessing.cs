/*
 * A post-processing hook, registered through the Programmability attribute with the number 999999.
 * It writes a start entry and an end entry to the document's log and does nothing else with the
 * document or the profile.
 */
using System;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Ninject;

namespace valreza.ZendeNix
{
    /// <summary>
    /// Projekt spezifisches PostProcessing für Wünsche Group
    /// </summary>
    [Programmability("Projekt spezifisches PostProcessing für Wünsche Group (muss vor der Prüfung zum autom. Export ausgeführt werden)", 999999)]
    public class ZendeNixPostProcessing : IPostProcessing
    {
        public void Process(RecognitionDocument document, Profile profile)
        {
            // Resolved before the try block, so a failure to get the log service reaches the
            // caller instead of being caught below.
            var logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
            logService.WriteLog(document, "Start ZendeNixPostProcessing");

            try
            {
            }
            catch (Exception ex)
            {
                // Caught exceptions go to the class logger, not the document log, and are not
                // rethrown.
                _log.Error(ex);
            }
            finally
            {
                // In finally, so the end entry is written even after a caught exception.
                logService.WriteLog(document, "End ZendeNixPostProcessing");
            }
        }

        private static readonly AF.Common.Logging.ILog _log = AF.Common.Logging.LogManager.GetLogger(typeof(ZendeNixPostProcessing));
    }
}
