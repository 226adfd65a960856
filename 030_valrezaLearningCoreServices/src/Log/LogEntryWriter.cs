/*
 * Binds a fixed archive id, barcode, station name and user name to an ILogService, so callers
 * write entries by giving only a message and an optional type. The constructor resolves the
 * defaults once, and each WriteLog call forwards the stored values to ILogService.Insert.
 */
using valreza.AF.Common.Tools;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Log;


namespace valreza.Learning.Core.Services.Log
{
    public class LogEntryWriter : ILogEntryWriter
    {
        private readonly ILogService _logService;

        private readonly string _archiveId;
        private readonly string _barcode;
        private readonly string _stationname;
        private readonly string _userName;

        /// <summary>
        /// Passes a null user name, which the main constructor replaces with the environment user.
        /// </summary>
        public LogEntryWriter(ILogService logService, string archiveId, string barcode, string stationname)
            : this(logService, archiveId, barcode, stationname, null)
        {
        }

        public LogEntryWriter(ILogService logService, string archiveId, string barcode, string stationname, string userName)
        {
            if (logService == null) throw new System.ArgumentNullException("logService");

            _logService = logService;
            _archiveId = archiveId;
            _barcode = barcode;

            // Whitespace counts as blank, so "  " also becomes "Global". Archive id and barcode
            // are kept as given, even when null.
            if (string.IsNullOrWhiteSpace(stationname))
            {
                stationname = "Global";
            }
            _stationname = stationname;

            if (string.IsNullOrWhiteSpace(userName))
            {
                userName = EnvironmentTools.UserName;
            }
            _userName = userName;
        }



        public string ArchiveId
        {
            get { return _archiveId; }
        }

        public string Barcode
        {
            get { return _barcode; }
        }

        public string Stationname
        {
            get { return _stationname; }
        }

        public string UserName
        {
            get { return _userName; }
        }

        /// <summary>
        /// Nothing is validated here; the message and type go to Insert together with the values
        /// fixed at construction.
        /// </summary>
        public void WriteLog(string message, string logtype = LogEntryType.Info)
        {
            _logService.Insert(
                _archiveId,
                message,
                _barcode,
                logtype,
                _userName,
                _stationname);
        }
    }
}
