/*
 * Serves as an abstract base that wraps an IProgrammabilityBase and gives derived booking managers
 * one place to read and write field values, query value lists and write document log entries.
 * Almost every wrapper forwards to the wrapped base when one is set. Without a base it breaks into
 * an attached debugger once and returns a neutral default such as an empty string, 0, null or
 * ManagerMode.Base. The profile is fixed at construction, while the client id is re-read from the
 * base on each access. Log entries are keyed by barcode or archive id, and AllFieldsSafe combines
 * the validity lookups to decide whether a set of fields allows dark processing.
 */
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.AF.Common.Logging;
using valreza.Workflow.Core;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.Tools;
using Ninject;

namespace valreza.Learning.Core.Services.Booking
{
    public abstract class ProgrammabilityHelper: IGetFieldResult
    {
        #region Properties

        /// <summary>
        /// The wrapped base may be null; each method below checks for null itself instead of
        /// failing at construction.
        /// </summary>
        private IProgrammabilityBase _programmabilityBase;
        /// <summary>
        /// Holds the constructor value and is overwritten by each ClientId read while a base is
        /// present, so it acts as a last-known cache.
        /// </summary>
        private int _clientId;

        private Profile _profile;

        public Profile Profile
        {
            get { return _profile; }
        }

        public int ClientId
        {
            // Each read refreshes the cached id from the base; the constructor value is returned
            // only when no base was supplied.
            get
            {
                try
                {
                    if (_programmabilityBase != null)
                    {
                        _clientId = _programmabilityBase.ClientId;
                    }

                    return _clientId;
                }
                catch (Exception e)
                {
                    // If reading the id from the base throws, the cached value is not used; the
                    // read returns Client.NonClientId instead.
                    _log.Error(e);
                    //in Einzelfällen kann die ClientId -1 sein
                    return Client.NonClientId;
                }
            }
        }

        #endregion

        #region Konstruktoren

        /// <summary>
        /// Instance field initializers run before the constructor body, so the log service is
        /// resolved from the kernel before the profile is chosen.
        /// </summary>
        private readonly ILogService _logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();

        public ProgrammabilityHelper(IProgrammabilityBase programmabilityBase, int clientId = 0, Profile profile = null)
        {
            _programmabilityBase = programmabilityBase;
            _clientId = clientId;
            // A missing profile is replaced by the service's default profile, so Profile is
            // non-null unless that service returns null.
            if (profile == null)
            {
                var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                _profile = profileService.GetDefaultProfile();
            }
            else
                _profile = profile;
        }

        #endregion

        #region LogService Wrapper Methoden

        public void WriteLog(string message, string logtype)
        {
            // Without a base, the manager mode falls back to ManagerMode.Base, so the station name
            // is derived from Base.
            var stationName = GetStationName();
            WriteLog(message, logtype, stationName);
        }

        protected string GetStationName()
        {
            var managerMode = GetManagerMode();
            var stationName = LogServiceStationNames.GetStationNameByManagerMode(managerMode);
            return stationName;
        }


        /// <summary>
        /// Entries are stored only when a barcode or an archive id is available; with neither, the
        /// message reaches only the local log with "???" as prefix.
        /// </summary>
        public void WriteLog(string message, string logtype, string stationName, string[] messageParameter = null, string documentIssueClass = null, string resolveAction = null)
        {
            if (string.IsNullOrWhiteSpace(message))
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("No Message set");
                message = "leer";
            }
            else
            {
                // A blank station name is replaced by "Global" so the stored entry always carries
                // one.
                if (string.IsNullOrWhiteSpace(stationName))
                {
                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("No Stationname set");
                    stationName = "Global";
                }

                var archiveId = GetArchiveId();
                var barcode = GetBarcode();

                // The barcode is preferred as the local log prefix; both branches pass barcode and
                // archive id to Insert, so the stored entry is the same either way.
                if (!string.IsNullOrWhiteSpace(barcode))
                {
                    _log.InfoFormat("{0}: {1}", barcode, message);
                    _logService.Insert(archiveId, message, barcode, logtype, EnvironmentTools.UserName, stationName, messageParameter, documentIssueClass, resolveAction);
                }
                else if (!string.IsNullOrWhiteSpace(archiveId))
                {
                    _log.InfoFormat("{0}: {1}", archiveId, message);
                    _logService.Insert(archiveId, message, barcode, logtype, EnvironmentTools.UserName, stationName, messageParameter, documentIssueClass, resolveAction);
                }
                else
                {
                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Barcode und ArchiveId sind nicht gesetzt!");
                    _log.InfoFormat("{0}: {1}", "???", message);
                }
            }
        }
        
        #endregion

        #region ProgrammabilityBase Wrapper Methoden

        /// <summary>
        /// Returns an empty string rather than null when no base is set.
        /// </summary>
        public string GetBarcode()
        {
            string barcode = string.Empty;
            if (_programmabilityBase != null)
            {
                barcode = _programmabilityBase.GetBarcode();
            }
            else
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
            }

            return barcode;
        }

        public string GetArchiveId()
        {
            if (_programmabilityBase != null)
            {
                return _programmabilityBase.GetArchiveId();
            }

            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
            return string.Empty;
        }

        public ManagerMode ManagerMode
        {
            get { return GetManagerMode(); }
        }

        public ManagerMode GetManagerMode()
        {
            if (_programmabilityBase != null)
            {
                return _programmabilityBase.GetManagerMode();
            }
            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
            return ManagerMode.Base;
        }

        /// <summary>
        /// Without a base this returns string.Empty instead of null, so callers testing for null
        /// see a value.
        /// </summary>
        public object GetFieldValue(int fieldId)
        {
            if (_programmabilityBase != null)
            {
                return _programmabilityBase.GetFieldValue(fieldId);
            }
            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
            return string.Empty;
        }

        public List<object> GetColumnValuesFromValueList(string checkValue, string columnName, string valueListName, string returnColumn)
        {
            // Without a base an empty list is returned, so callers can check Count without a null
            // check.
            List<object> returnValue = new List<object>();

            if (_programmabilityBase != null)
            {
                return _programmabilityBase.GetColumnValuesFromValueList(checkValue, columnName, valueListName, returnColumn);
            }
            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
            return returnValue;
        }

        /// <summary>
        /// Stops at the first field that fails, checking in this order: validity present, value
        /// present, validity safe, and a safe state of SafeByCalculation or SafeByImport. An empty
        /// list returns true.
        /// </summary>
        protected bool AllFieldsSafe(List<string> listOfInternalnamesToCheck)
        {
            bool safe = true;
            foreach (string internalName in listOfInternalnamesToCheck)
            { 
                object result;
                var validity = GetValidityAndValue(internalName, out result);
                if (validity == null)
                {
                    _log.InfoFormat("Validity für {0} ist leer -> Nicht ausreichend!", internalName);
                    return false;
                }
                if (result == null)
                {
                    _log.InfoFormat("InternalValue für {0} ist leer -> Nicht ausreichend!", internalName);
                    return false;
                }

                if (!validity.IsSafe())
                {
                    _log.InfoFormat("Validierungsstatus für {0} ist {1} -> Nicht ausreichend!", internalName, validity);
                    return false;
                }

                // A validity can pass IsSafe and still fail here, because only calculated or
                // imported safe states allow dark processing.
                if (!IsSaveStateOkForDarkProcessing(validity))
                {
                    _log.WarnFormat("Validierungsquelle für {0} ist {1} -> Nicht ausreichend!", internalName, validity);
                    return false;
                }
            }
            return safe;
        }

        /// <summary>
        /// True only for SafeByCalculation or SafeByImport; any other state, including other safe
        /// ones, returns false.
        /// </summary>
        protected static bool IsSaveStateOkForDarkProcessing(ValidityContainer validity)
        {
            bool safe = false;
            safe = (validity == ValidityContainer.SafeByCalculation || validity == ValidityContainer.SafeByImport);

            return safe;
        }

        public ValidityContainer GetValidityAndValue(string internalName, out object internalValue)
        {
            // The out value is cleared first so that it is null whenever no base is set.
            internalValue = null;
            if (_programmabilityBase != null)
            {
                return _programmabilityBase.GetValidityAndValue(internalName, out internalValue);
            }
            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
            return null;
        }

        public string GetSenderName()
        {
            if (_programmabilityBase != null)
            {
                return _programmabilityBase.GetSenderName();
            }

            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
            return string.Empty;
        }

        /// <summary>
        /// Same result as GetFieldResult.
        /// </summary>
        public DocumentField GetFinalResult(string fieldNameOrInternalFieldName)
        {
            return GetFieldResult(fieldNameOrInternalFieldName);
        }

        /// <summary>
        /// Blank names give null; for any other name the result is never null, because a fresh
        /// DocumentField is created when the base is missing or finds nothing.
        /// </summary>
        public DocumentField GetFieldResult(string fieldNameOrInternalFieldName)
        {
            if (string.IsNullOrWhiteSpace(fieldNameOrInternalFieldName)) return null;

            DocumentField result = null;

            if (_programmabilityBase != null)
            {
                // The base is cast to IGetFieldResult; a base that does not implement it throws
                // InvalidCastException here.
                result = ((IGetFieldResult)_programmabilityBase).GetFieldResult(fieldNameOrInternalFieldName);
            }
            else
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
            }

            if (result == null)
            {
                result = new DocumentFieldCreator().Create(fieldNameOrInternalFieldName, null);
            }

            return result;
        }

        /// <summary>
        /// Unlike GetFieldResult, this can return null; the debugger break only signals that case.
        /// </summary>
        public DocumentField GetOrCreateFieldResult(string internalName)
        {
            DocumentField df = null;
            if (_programmabilityBase != null)
            {
                df = _programmabilityBase.GetOrCreateFieldResult(internalName);
            }
            else
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
            }

            if (df == null)
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Es sollte immer ein Wert zurückgegeben werden!");
            }

            return df;
        }

        /// <summary>
        /// Sets by field id with an optional table row and table (-1 means none) and records where
        /// the value came from; without a base nothing is stored.
        /// </summary>
        public void SetFieldValue(int fieldId, object internalValue, ValidityContainer state = null, int rowId = -1, int tableId = -1, RecognitionSource recognitionSource = RecognitionSource.NotSet)
        {
            if (_programmabilityBase != null)
            {
                _programmabilityBase.SetFieldValue(fieldId, internalValue, state, rowId, tableId, recognitionSource);
            }
            else
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
            }
        }

        public void SetFieldValidity(int fieldId, ValidityContainer validityContainer)
        {
            if (_programmabilityBase != null)
            {
                _programmabilityBase.SetFieldValidity(fieldId, validityContainer);
            }
            else
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
            }
        }

        /// <summary>
        /// Sets by Field with display text; onlyIfNotCompleted is passed through for the base to
        /// honour.
        /// </summary>
        public void SetFieldValue(Field field, string text, object internalValue = null, bool onlyIfNotCompleted = false, ValidityContainer validity = null, int rowId = -1, int tableId = -1)
        {
            if (_programmabilityBase != null)
            {
                _programmabilityBase.SetFieldValue(field, text, internalValue, onlyIfNotCompleted, validity, rowId, tableId);
            }
            else
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
            }
        }

        /// <summary>
        /// Without a base this returns 0; passed to ColumnFormatterService's int overload, 0 means
        /// no doctype is loaded.
        /// </summary>
        public int GetDoctypeId()
        {
            int doctypeId = 0;
            if (_programmabilityBase != null)
            {
                doctypeId = _programmabilityBase.GetDoctypeId();
            }
            else
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
            }

            return doctypeId;
        }
        /// <summary>
        /// Returns null when no base is set.
        /// </summary>
        public ISimpleRecognitionResult GetSimpleRecognitionResult(string internalName)
        {
            ISimpleRecognitionResult result = null;

            if (_programmabilityBase != null)
            {
                result = _programmabilityBase.GetSimpleRecognitionResult(internalName);
            }
            else
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
            }

            return result;
        }

        #endregion
        private static readonly ILog _log = LogManager.GetLogger(typeof(ProgrammabilityHelper));
    }
}
