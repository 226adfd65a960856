/*
 * Settings bag for a workflow health monitor: check switches, space limits, tolerances, resend
 * intervals and mail options, each with a field default. Only the two station tolerance setters
 * validate; every other property stores its value as given.
 */
using System;

namespace valreza.Learning.Domain.ValueObjects.Workflow
{
    public class HealthMonitorSettings
    {
        #region Attributes
        /// <summary>
        /// Checks default to on, except new-document checking, HTML mails, per-client mails and the
        /// disabled switch, which start off.
        /// </summary>
        private bool _check4NewDocuments = false;
        private bool _check4ToOldDocuments = true;
        private bool _checkErrorDocuments = true;
        private bool _checkStationsActive = true;
        private bool _checkStationsNotStartedProcessingStepsActive = true;
        private bool _checkSuspendedDocuments = true;
        private bool _isHealthCheckDisabled = false;
        private bool _sendHTMLMails = false;
        private bool _sendSingleMailForEachClient = false;
        /// <summary>
        /// Database and disk thresholds both default to 2000; no relation between them or to
        /// MaxDatabaseSpace is enforced, so a maximum below a check value is accepted.
        /// </summary>
        private int _checkDatabaseSpace = 2000;
        private int _checkDiskSpace = 2000;//in Mb

        private int _maxDatabaseSpace = 8192; //in Mb
        /// <summary>
        /// Shared lower bound for both StationInactiveTolerance and StationNotStartedTolerance;
        /// nothing in this class changes it.
        /// </summary>
        private int _minStationInactiveToleranceInMinutes = 5;


        private int _maxDocumentRetryCountOnErrors = 2; //bei einem nicht näher definierten Fehler, soll das Dokument 2 mal versucht werden wieder in den Workflow einzuschleusen

        /// <summary>
        /// Defaults: 5 days in workflow, 20 minutes per document, document errors resent after 1
        /// day and system errors after 1 hour.
        /// </summary>
        private TimeSpan _documentInWorkflowTolerance = new TimeSpan(5, 0, 0, 0);
        private TimeSpan _maxProcessingTimePerDocument = new TimeSpan(0, 20, 0);
        private TimeSpan _resendDocumentErrorsAfter = new TimeSpan(1, 0, 0, 0);
        private TimeSpan _resendSystemErrorsAfter = new TimeSpan(0, 1, 0, 0);
        /// <summary>
        /// Station inactive 20 minutes, not started 1 hour, restart wait 21 minutes.
        /// </summary>
        private TimeSpan _stationInactiveTolerance = new TimeSpan(0, 20, 0);
        private TimeSpan _stationNotStartedTolerance = new TimeSpan(1, 0, 0);
        private TimeSpan _waitTillNextRestart = new TimeSpan(0, 21, 0);

        /// <summary>
        /// Stored as given; this class neither loads the type nor checks the name.
        /// </summary>
        private string _customErrorHandlerTypeName;
        /// <summary>
        /// Default lists two times separated by a semicolon; the string is kept as is and not
        /// parsed here.
        /// </summary>
        private string _sendDocumentErrorsAtTime = "10:00;15:00";
        private string _supportPath;
        #endregion

        #region Properties
        public bool CheckStationsActive
        {
            get { return _checkStationsActive; }
            set { _checkStationsActive = value; }
        }

        public bool CheckErrorDocuments
        {
            get { return _checkErrorDocuments; }
            set { _checkErrorDocuments = value; }
        }

        public bool CheckSuspendedDocuments
        {
            get { return _checkSuspendedDocuments; }
            set { _checkSuspendedDocuments = value; }
        }

        public TimeSpan DocumentInWorkflowTolerance
        {
            get { return _documentInWorkflowTolerance; }
            set { _documentInWorkflowTolerance = value; }
        }

        public TimeSpan StationInactiveTolerance
        {
            get { return _stationInactiveTolerance; }
            set
            {
                // Values under 5 minutes throw ArgumentOutOfRangeException and keep the old value;
                // exactly 5 minutes is accepted. Field defaults skip this check, so the initial 20
                // minutes needs no setter call.
                if (value < TimeSpan.FromMinutes(_minStationInactiveToleranceInMinutes))
                    throw new ArgumentOutOfRangeException("StationInactiveTolerance", value,
                        "StationInactiveTolerance muss mindestens " + _minStationInactiveToleranceInMinutes +
                        " Minuten betragen");

                _stationInactiveTolerance = value;
            }
        }

        public TimeSpan StationNotStartedTolerance
        {
            get { return _stationNotStartedTolerance; }
            set
            {
                // Uses the same 5-minute minimum as the inactive tolerance; e.g. 4 minutes throws,
                // while the 1-hour default passes.
                if (value < TimeSpan.FromMinutes(_minStationInactiveToleranceInMinutes))
                    throw new ArgumentOutOfRangeException("StationNotStartedTolerance", value,
                        "StationNotStartedTolerance muss mindestens " + _minStationInactiveToleranceInMinutes +
                        " Minuten betragen");

                _stationNotStartedTolerance = value;
            }
        }

        public TimeSpan WaitTillNextRestart
        {
            get { return _waitTillNextRestart; }
            set { _waitTillNextRestart = value; }
        }

        public TimeSpan MaxProcessingTimePerDocument
        {
            get { return _maxProcessingTimePerDocument; }
            set { _maxProcessingTimePerDocument = value; }
        }

        /// <summary>
        /// Default 2; no lower or upper bound is enforced, so negative counts are stored too.
        /// </summary>
        public int MaxDocumentRetryCountOnErrors
        {
            get { return _maxDocumentRetryCountOnErrors; }
            set { _maxDocumentRetryCountOnErrors = value; }
        }

        public string CustomErrorHandlerTypeName
        {
            get { return _customErrorHandlerTypeName; }
            set { _customErrorHandlerTypeName = value; }
        }

        public string SupportPath
        {
            get { return _supportPath; }
            set { _supportPath = value; }
        }

        public int CheckDiskSpace
        {
            get { return _checkDiskSpace; }
            set { _checkDiskSpace = value; }
        }

        public int CheckDatabaseSpace
        {
            get { return _checkDatabaseSpace; }
            set { _checkDatabaseSpace = value; }
        }

        public int MaxDatabaseSpace
        {
            get { return _maxDatabaseSpace; }
            set { _maxDatabaseSpace = value; }
        }

        public TimeSpan ResendSystemErrorsAfter
        {
            get { return _resendSystemErrorsAfter; }
            set { _resendSystemErrorsAfter = value; }
        }

        public TimeSpan ResendDocumentErrorsAfter
        {
            get { return _resendDocumentErrorsAfter; }
            set { _resendDocumentErrorsAfter = value; }
        }

        public bool CheckStationsNotStartedProcessingStepsActive
        {
            get { return _checkStationsNotStartedProcessingStepsActive; }
            set { _checkStationsNotStartedProcessingStepsActive = value; }
        }

        public bool Check4ToOldDocuments
        {
            get { return _check4ToOldDocuments; }
            set { _check4ToOldDocuments = value; }
        }

        public bool Check4NewDocuments
        {
            get { return _check4NewDocuments; }
            set { _check4NewDocuments = value; }
        }

        /// <summary>
        /// Stored alongside the individual check switches; this class does not clear or override
        /// them when it is set.
        /// </summary>
        public bool IsHealthCheckDisabled
        {
            get { return _isHealthCheckDisabled; }
            set { _isHealthCheckDisabled = value; }
        }

        public bool SendSingleMailForEachClient
        {
            get { return _sendSingleMailForEachClient; }
            set { _sendSingleMailForEachClient = value; }
        }

        public bool SendHTMLMails
        {
            get { return _sendHTMLMails; }
            set { _sendHTMLMails = value; }
        }

        public string SendDocumentErrorsAtTime
        {
            get { return _sendDocumentErrorsAtTime; }
            set { _sendDocumentErrorsAtTime = value; }
        }

        /// <summary>
        /// The only auto-property; unlike the fields above it has no explicit default and starts
        /// false.
        /// </summary>
        public bool AutomaticallyRemoveFromCheck { get; set; }
        #endregion
    }
}
