/*
 * Binds a log service and a document container at construction, then forwards every message
 * written through the adapter interface to that service together with the container.
 */
using valreza.Workflow.Core;

namespace valreza.Learning.Core.IServices.Log
{
    /// <summary> Server Part </summary>
    public class WriteLogAdapter4DocumentContainer : IWriteLogAdapter
    {
        private readonly ILogService _logService;
        private readonly DocumentContainer _documentContainer;

        public WriteLogAdapter4DocumentContainer(ILogService logService, DocumentContainer documentContainer)
        {
            _logService = logService;
            _documentContainer = documentContainer;
        }

        public void WriteLog(string message, string logType = "Info")
        {
            // The log type defaults to "Info", and the three trailing arguments are always null.
            _logService.WriteLog(_documentContainer, message, logType, null, null, null);
        }
    }
}
