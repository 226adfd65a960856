/*
 * Binds a log service and a field-text source at construction, then forwards every message written
 * through the adapter interface to that service together with that source.
 */
using valreza.Learning.Core.IServices.Programmability;

namespace valreza.Learning.Core.IServices.Log
{
    /// <summary> Client Part </summary>
    public class WriteLogAdapter4GetFieldText : IWriteLogAdapter
    {
        private readonly ILogService _logService;
        private readonly IGetFieldText _getFieldText;

        public WriteLogAdapter4GetFieldText(ILogService logService, IGetFieldText getFieldText)
        {
            _logService = logService;
            _getFieldText = getFieldText;
        }

        public void WriteLog(string message, string logType = "Info")
        {
            // The log type defaults to "Info", and the three trailing arguments are always null.
            _logService.WriteLog(_getFieldText, message, logType, null, null, null);
        }
    }
}
