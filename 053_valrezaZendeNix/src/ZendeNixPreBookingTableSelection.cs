/*
 * A pre-booking table selection hook, registered through the Programmability attribute with the
 * number 999999. It writes a start entry and an end entry to the document's log and makes no
 * change to the document or the profile.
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
    /// Projekt spezifisches PreBookingTableSelection für Wünsche Group
    /// </summary>
    [Programmability("Projekt spezifisches PreBookingTableSelection für Wünsche Group", 999999)]
    public class ZendeNixPreBookingTableSelection : IPreBookingTableSelection
    {
        public void Process(RecognitionDocument document, Profile profile)
        {
            // Resolved outside the try block, so a failure here propagates to the caller.
            var logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
            logService.WriteLog(document, "Start ZendeNixPreBookingTableSelection");

            try
            {
            }
            catch (Exception ex)
            {
                // Exceptions are logged to the class logger and not rethrown.
                _log.Error(ex);
            }
            finally
            {
                // Placed in finally so the end entry always follows a start entry once the log
                // service exists.
                logService.WriteLog(document, "End ZendeNixPreBookingTableSelection");
            }
        }

        private static readonly AF.Common.Logging.ILog _log = AF.Common.Logging.LogManager.GetLogger(typeof(ZendeNixPreBookingTableSelection));
    }
}
