/*
 * Completion-stage event handler for booking documents. Its one shown helper writes entries to the
 * injected log service, tagged with the archive id, the current barcode, the user name from
 * EnvironmentTools and a station name.
 */
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CompletionV2.WinForm;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Ninject;
using valreza.Learning.Core.IServices.Log;
using valreza.Translation.Service;

namespace valreza.Buchhaltung
{
    [Programmability("Buchhaltungs Erfassungs Schnittstelle", 999999)]
    public class BookingCompletionEvents : CompletionEventBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(BookingCompletionEvents));

        /// <summary>
        /// Static, so every instance in the process shares one barcode value. WriteLog reads it to
        /// decide whether to log at all.
        /// </summary>
        private static string _barcode;
        private string _archiveId;
        private readonly ILogService _logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();

        /// <summary>
        /// Resolved from the kernel on every access rather than stored in a field.
        /// </summary>
        public ITranslationService TranslationService => IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

        private void WriteLog(string message, string logtype = "Info", string stationName = "Erfassung")
        {
            // A null or empty message is replaced by a placeholder text, so the service never
            // receives a blank entry.
            if (string.IsNullOrEmpty(message))
                message = "leer";

            // Without a barcode the entry is dropped silently: nothing is written and no exception
            // is raised.
            if (!string.IsNullOrEmpty(_barcode))
            {
                _logService.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName, stationName);
            }
        }
    }
}
