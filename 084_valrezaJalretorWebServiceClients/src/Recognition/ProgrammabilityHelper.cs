using System;
using System.Collections.Generic;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Lookup.Completion;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Workflow.Core;

namespace valreza.Jalretor.WebServiceClients.Recognition
{
    /// <summary>
    /// Basisklasse für Programmierhilfsklassen.
    /// 
    /// Die Methoden leiten an das jeweils aktive Programmability-Objekt weiter: entweder an die
    /// Completion (CompletionProgrammabilityBase) oder an die Recognition (ProgrammabilityBase).
    /// 
    /// Typischer Einsatz:
    /// - Zuerst Initialize( mit den Programmability-Objekten aufrufen.
    /// - Danach die Einzelmethoden zum Lesen und Setzen von Wertefeldern benutzen.
    /// </summary>
    public abstract class ProgrammabilityHelper : IGetFieldResult
    {
        /// <summary>
        /// Every instance writes to this one logger, which is kept per class, not per instance.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ProgrammabilityHelper));

        /// <summary>
        /// When both objects are set, the completion object takes precedence in every forwarding
        /// method except ClientId.
        /// </summary>
        private CompletionProgrammabilityBase _completionBase;
        private ProgrammabilityBase _recognitionBase;

        /// <summary>
        /// This is resolved from the IoC kernel when the object is built, so the kernel must be
        /// configured before any subclass is instantiated.
        /// </summary>
        private readonly ILogService _logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();

        /// <summary>
        /// Der Initialisierungszustand dieser Klasse, wird in Initialize( gesetzt.
        /// </summary>
        public InitializationState InitializationState { get; protected set; }

        /// <summary>
        /// This holds the value passed to Initialize. The ClientId getter overwrites it with the
        /// session or recognition value on every read.
        /// </summary>
        private int _clientId;

        private Profile _profile;

        /// <summary>
        /// Profil, welches die Instanz-Parameter liefert. 
        /// Wenn Initialize ohne bestimmtes Profilobjekt aufgerufen wurde, wird das
        /// Standardprofil benutzt.
        /// </summary>
        public Profile Profile
        {
            get { return _profile; }
        }

        /// <summary>
        /// Die ClientId des Session-Objektes der Completion bzw. der Recognition, ansonsten die in Initialize übergebene ClientId.
        /// </summary>
        public int ClientId
        {
            get
            {
                try
                {

                    // The checks run in the opposite order from the other methods. The recognition
                    // object is checked last, so its ClientId wins when both objects are set.
                    if (_completionBase != null && _completionBase.Session != null)
                    {
                        _clientId = _completionBase.Session.ClientId;
                    }
                    // Unlike the completion branch, this one does not check a session. Any
                    // exception thrown while reading falls to the catch below.
                    if (_recognitionBase != null)
                    {
                        _clientId = _recognitionBase.ClientId;
                    }
                    return _clientId;
                }
                catch (Exception e)
                {
                    _log.Error(e);
                    // Errors are logged and then mapped to Client.NonClientId. Callers never see
                    // the exception, so they need to check for that id.
                    return Client.NonClientId;
                }

            }
        }

        /// <summary>
        /// Initialisiert die Klasse mit den Programmability-Objekten.
        /// </summary>
        /// <param name="completionBase">Das Programmability-Objekt der Completion.</param>
        /// <param name="recognitionBase">Das Programmability-Objekt der Recognition.</param>
        /// <param name="clientId">Die ClientId</param>
        /// <param name="profile">Das aktuell verwendete Profil-Objekt. Kann null bleiben, dann wird das Standardprofil benutzt.</param>
        /// <returns>Sich selbst</returns>
        public ProgrammabilityHelper Initialize(CompletionProgrammabilityBase completionBase,
                                                ProgrammabilityBase recognitionBase,
                                                int clientId = 0,
                                                Profile profile = null)
        {
            // The state stays at NormalInitialization if the profile lookup below throws. This
            // lets callers tell a half-finished initialisation from a complete one.
            InitializationState = InitializationState.NormalInitialization;

            _completionBase = completionBase;
            _recognitionBase = recognitionBase;
            // The default of 0 applies only when no programmability object supplies a ClientId.
            // See the ClientId property.
            _clientId = clientId;

            if (profile == null)
            {
                // The default profile is fetched on every Initialize call that passes a null
                // profile. Nothing is cached.
                IProfileService profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                _profile = profileService.GetDefaultProfile();
            }
            else
            {
                _profile = profile;
            }

            // This is set only after every field, including the profile, has been assigned.
            InitializationState = InitializationState.InitializeOk;
            // Returning this lets callers chain a call straight after construction, for example
            // new X().Initialize(...).GetBarcode().
            return this;
        }

        /// <summary>
        /// Schreibt einen Logeintrag mit dem aus dem ManagerMode bestimmten Stationsnamen.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="logtype"></param>
        public void WriteLog(String message, String logtype)
        {
            // The station name follows the active stage's ManagerMode. If neither object is set,
            // the mode is ManagerMode.Unknown.
            String stationName = GetStationName();
            WriteLog(message, logtype, stationName);
        }

        /// <summary>
        /// Diese Methode bestimmt mittels GetManagerMode() den StationName für Loggings. 
        /// </summary>
        /// <returns>Stationsname</returns>
        protected string GetStationName()
        {
            ManagerMode mode = GetManagerMode();
            string stationName = LogServiceStationNames.GetStationNameByManagerMode(mode);
            return stationName;
        }

        /// <summary>
        /// Schreibt einen Logeintrag zum aktuellen Barcode bzw. zur aktuellen ArchiveId.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="logtype"></param>
        /// <param name="stationName">Stationsname im Grid</param>
        public void WriteLog(String message, String logtype, string stationName, string[] messageParameter = null, string documentIssueClass = null, string resolveAction = null)
        {
            // An empty message is replaced with "leer" rather than rejected, so logging never
            // throws on missing input.
            if (string.IsNullOrWhiteSpace(message))
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("No Message set");
                message = "leer";
            }

            // A missing station name falls back to "Global", so every inserted entry carries a
            // station.
            if (string.IsNullOrWhiteSpace(stationName))
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("No Stationname set");
                stationName = "Global";
            }

            string archiveId = GetArchiveId();
            string barcode = GetBarcode();

            // The barcode is preferred as the log key. The service insert gets both ids either
            // way; only the text log line changes its prefix.
            if (!String.IsNullOrWhiteSpace(barcode))
            {
                _log.InfoFormat("{0}: {1}", barcode, message);                   
                _logService.Insert(archiveId, message, barcode, logtype,
                                   EnvironmentTools.UserName, stationName,
                                   messageParameter, documentIssueClass, resolveAction);
            }
            else if (!string.IsNullOrWhiteSpace(archiveId))
            {
                // When there is no barcode, the archive id is used as the key. In that case
                // barcode is passed to Insert empty or whitespace.
                _log.InfoFormat("{0}: {1}", archiveId, message);
                _logService.Insert(archiveId, message, barcode, logtype,
                                   EnvironmentTools.UserName, stationName,
                                   messageParameter, documentIssueClass, resolveAction);
            }
            else
            {
                // Without a barcode or an archive id, nothing is written to the log service. The
                // message goes only to the local logger, prefixed with "???".
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Barcode und ArchiveId sind nicht gesetzt!");
                _log.InfoFormat("{0}: {1}", "???", message);
            }
        }

        /// <summary>
        /// Bestimmung Barcode aus der Completion bzw. der Recognition.
        /// </summary>
        /// <returns>Barcode im erfolgreichen Aufrufsfall, sonst ein Leerstring.</returns>
        public string GetBarcode()
        {
            string barcode = string.Empty;
            // The completion object is checked first. This order must match the other forwarding
            // methods so that all reads target the same stage.
            if (_completionBase != null)
                barcode = _completionBase.GetBarcode();
            else if (_recognitionBase != null)
                barcode = _recognitionBase.GetBarcode();
            else
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
            return barcode;
        }

        /// <summary>
        /// Bestimmung ArchiveId aus der Completion bzw. der Recognition.
        /// </summary>
        /// <returns>ArchiveId im erfolgreichen Aufrufsfall, sonst ein Leerstring.</returns>
        public string GetArchiveId()
        {
            // The completion stage has priority. The empty string is returned only when neither
            // object is set.
            if (_completionBase != null)
                return _completionBase.GetArchiveId();
            if (_recognitionBase != null)
                return _recognitionBase.GetArchiveId();

            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
            return string.Empty;
        }

        /// <summary>
        /// Liefert den ManagerMode des aktiven Programmability-Objektes.
        /// </summary>
        public ManagerMode ManagerMode { get { return GetManagerMode(); } }

        /// <summary>
        /// Liefert den ManagerMode des aktiven Programmability-Objektes.
        /// </summary>
        /// <returns>ManagerMode des aktiven Programmability-Objektes, sonst ManagerMode.Unknown</returns>
        public ManagerMode GetManagerMode()
        {
            if (_completionBase != null)
                return _completionBase.GetManagerMode();
            if (_recognitionBase != null)
                return _recognitionBase.GetManagerMode();
            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
            return ManagerMode.Unknown;
        }

        /// <summary>
        /// Diese Methode liefert den Wert eines bestimmten Wertefeldes aus dem Stapelblatt.
        /// </summary>
        /// <param name="fieldName">Wertefeldname</param>
        /// <returns>Der Wert des Wertefeldes, sonst ein Leerstring.</returns>
        public object GetFieldValue(string fieldName)
        {
            // This returns String.Empty, not null, when no object is set. Callers cannot tell that
            // case from a field that is really empty.
            if (_completionBase != null)
                return _completionBase.GetFieldValue(fieldName);
            if (_recognitionBase != null)
                return _recognitionBase.GetFieldValue(fieldName);
            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
            return String.Empty;
        }

        /// <summary>
        /// Diese Methode liefert den Wert eines bestimmten Wertefeldes aus dem Stapelblatt.
        /// </summary>
        /// <param name="fieldId">Id des Wertefeldes</param>
        /// <returns>Der Wert des Wertefeldes, sonst ein Leerstring.</returns>
        public object GetFieldValue(int fieldId)
        {
            if (_completionBase != null)
                return _completionBase.GetFieldValue(fieldId);
            if (_recognitionBase != null)
                return _recognitionBase.GetFieldValue(fieldId);
            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
            return string.Empty;
        }

        /// <summary>
        /// Setzt den Wert eines bestimmten Wertefeldes im Stapelblatt.
        /// </summary>
        /// <param name="fieldName">Wertefeldname</param>
        /// <param name="value">Der Wert des Wertefeldes</param>
        public void SetFieldValue(string fieldName, string value)
        {
            // The completion overload takes an extra third argument, which is passed as null here.
            // The recognition overload has no such parameter.
            if (_completionBase != null)
                _completionBase.SetFieldValue(fieldName, value, null);
            else if (_recognitionBase != null)
                _recognitionBase.SetFieldValue(fieldName, value);
            else
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
        }

        /// <summary>
        /// Setzt den Wert eines bestimmten Wertefeldes im Stapelblatt.
        /// </summary>
        /// <param name="fieldId">Id des Wertefeldes</param>
        /// <param name="value">Der Wert des Wertefeldes</param>
        public void SetFieldValue(int fieldId, string value)
        {
            if (_completionBase != null)
                _completionBase.SetFieldValue(fieldId, value, null);
            else if (_recognitionBase != null)
                _recognitionBase.SetFieldValue(fieldId, value);
            else
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
        }

        ///<summary>
        /// Diese Methode prüft, ob der Checkvalue-Parameter in der angegebenen Spalte der Valueliste
        /// vorhanden ist, und liefert die Schlüssel der gefundenen Einträge.
        ///</summary>
        ///<param name="checkValue">Wert, der in der Spalte gefunden werden soll</param>
        ///<param name="columnName">Spaltenname</param>
        ///<param name="valueListName">Name der Valueliste</param>
        ///<param name="keys">Die Schlüssel der gefundenen Einträge</param>
        /// <returns>Ergebnis der Prüfung, false falls kein Programmability-Objekt gesetzt ist.</returns>
        public bool CheckValueList(string checkValue, string columnName, string valueListName, out List<string> keys)
        {
            // keys is pre-set because an out parameter must be assigned on every path. This gives
            // an empty list when no object is set.
            keys = new List<string>();
            if (_completionBase != null)
                return _completionBase.CheckValueList(checkValue, columnName, valueListName, out keys);
            if (_recognitionBase != null)
                return _recognitionBase.CheckValueList(checkValue, columnName, valueListName, out keys);
            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
            return false;
        }

        /// <summary>
        /// Diese Methode prüft, ob die beiden Checkvalue-Parameter in den angegebenen Spalten der Valueliste
        /// vorhanden sind, und liefert die Schlüssel der gefundenen Einträge.
        ///</summary>
        ///<param name="checkValue1">Wert, der in Spaltenname_1 gefunden werden soll</param>
        ///<param name="columnName1">Spaltenname_1</param>
        ///<param name="checkValue2">Wert, der in Spaltenname_2 gefunden werden soll</param>
        ///<param name="columnName2">Spaltenname_2</param>
        ///<param name="valueListName">Name der Valueliste</param>
        ///<param name="keys">Die Schlüssel der gefundenen Einträge</param>
        /// <returns>Ergebnis der Prüfung, false falls kein Programmability-Objekt gesetzt ist.</returns>
        public bool CheckValueList(string checkValue1, string columnName1, string checkValue2, string columnName2, string valueListName, out List<string> keys)
        {
            keys = new List<string>();
            if (_completionBase != null)
                return _completionBase.CheckValueList(checkValue1, columnName1, checkValue2, columnName2, valueListName, out keys);
            if (_recognitionBase != null)
                return _recognitionBase.CheckValueList(checkValue1, columnName1, checkValue2, columnName2, valueListName, out keys);
            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
            return false;
        }

        /// <summary>
        /// Diese Methode sucht den Checkvalue-Parameter in der angegebenen Spalte der Valueliste
        /// und liefert die Werte der Returncolumn-Spalte der Treffer.
        ///</summary>
        ///<param name="checkValue">Wert, der in der Spalte gefunden werden soll</param>
        ///<param name="columnName">Spaltenname</param>
        ///<param name="valueListName">Name der Valueliste</param>
        ///<param name="returnColumn">Spalte, deren Werte zurückgegeben werden sollen</param>
        ///<returns>die Werte der angegebenen Spalte, leere Liste falls kein Programmability-Objekt gesetzt ist</returns>
        public List<object> GetColumnValuesFromValueList(string checkValue, string columnName, string valueListName, string returnColumn)
        {
            // This empty list is returned only on the fallback path. When a delegate is active,
            // its list is returned directly.
            var resultList = new List<object>();
            if (_completionBase != null)
                return _completionBase.GetColumnValuesFromValueList(checkValue, columnName, valueListName, returnColumn);
            if (_recognitionBase != null)
                return _recognitionBase.GetColumnValuesFromValueList(checkValue, columnName, valueListName, returnColumn);
            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
            return resultList;
        }

        /// <summary>
        /// Diese Methode sucht die beiden Checkvalue-Parameter in den angegebenen Spalten der Valueliste
        /// und liefert die Werte der Returncolumn-Spalte der Treffer.
        ///</summary>
        ///<param name="checkValue1">Wert, der in Spaltenname_1 gefunden werden soll</param>
        ///<param name="columnName1">Spaltenname_1</param>
        ///<param name="checkValue2">Wert, der in Spaltenname_2 gefunden werden soll</param>
        ///<param name="columnName2">Spaltenname_2</param>
        ///<param name="valueListName">Name der Valueliste</param>
        ///<param name="returnColumn">Spalte, deren Werte zurückgegeben werden sollen</param>
        ///<returns>die Werte der angegebenen Spalte, leere Liste falls kein Programmability-Objekt gesetzt ist</returns>
        public List<object> GetColumnValuesFromValueList(
            string checkValue1, string columnName1, string checkValue2, string columnName2, string valueListName,
            string returnColumn)
        {
            var resultList = new List<object>();
            if (_completionBase != null)
                return _completionBase.GetColumnValuesFromValueList(checkValue1, columnName1, checkValue2, columnName2, valueListName, returnColumn);
            if (_recognitionBase != null)
                return _recognitionBase.GetColumnValuesFromValueList(checkValue1, columnName1, checkValue2, columnName2, valueListName, returnColumn);
            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
            return resultList;
        }

        /// <summary>
        /// Diese Methode prüft, ob alle Wertefelder dieser Liste einen Wert haben und sicher sind.
        /// </summary>
        /// <param name="listOfInternalnamesToCheck">Interne Wertefeldnamen</param>
        /// <returns>True, falls alle Wertefelder einen Wert haben, sicher sind und die Validierungsquelle für die Dunkelverarbeitung reicht.</returns>
        protected bool AllFieldsSafe(List<string> listOfInternalnamesToCheck)
        {
            // allSafe is never set to false. Every failing check returns immediately, so reaching
            // the end of the loop means success. An empty list returns true.
            bool allSafe = true;
            foreach (var internalName in listOfInternalnamesToCheck)
            {
                object internalValue;
                ValidityContainer validity = GetValidityAndValue(internalName, out internalValue);

                // The checks run in this order: validity present, value present, IsSafe, then
                // source. The first failure ends the whole check for all remaining fields.
                if (validity == null)
                {
                    _log.InfoFormat("Validity für {0} ist leer -> Nicht ausreichend!", internalName);
                    return false;
                }

                if (internalValue == null)
                {
                    _log.InfoFormat("InternalValue für {0} ist leer -> Nicht ausreichend!", internalName);
                    return false; // das würde ich für kritisch halten
                }

                if (!validity.IsSafe())
                {
                    _log.InfoFormat("Validierungsstatus für {0} ist {1} -> Nicht ausreichend!", internalName,
                                    validity);
                    return false;
                }

                // A field can pass IsSafe and still fail here, because only calculation or import
                // counts as a sufficient source.
                if (!IsSaveStateOkForDarkProcessing(validity))
                {
                    // Only this failure is logged at Warn level. The other rejections are logged
                    // at Info.
                    _log.WarnFormat("Validierungsquelle für {0} ist {1} -> Nicht ausreichend!", internalName,
                                    validity);
                    return false;
                }
            }
            return allSafe;
        }

        /// <summary>
        /// Nur für die Dunkelverarbeitung wichtig: sicher durch Berechnung oder Import.
        /// </summary>
        /// <param name="validity"></param>
        /// <returns></returns>
        protected static bool IsSaveStateOkForDarkProcessing(ValidityContainer validity)
        {
            // This compares against two specific container values, so any other safe source is
            // rejected. Example: SafeByImport gives true, and every other value gives false.
            var ok = validity == ValidityContainer.SafeByCalculation || validity == ValidityContainer.SafeByImport;
            return ok;
        }

        /// <summary>
        /// Liefert den internen Wert und die Validity eines Wertefeldes.
        /// </summary>
        /// <param name="internalName">interner Wertefeldname</param>
        /// <param name="internalValue">interner Wert des Wertefeldes</param>
        /// <returns>der Validitystatus, falls erfolgreich, ansonsten null</returns>
        public ValidityContainer GetValidityAndValue(string internalName, out object internalValue)
        {
            // The value is set to null first so the out parameter is assigned on the fallback
            // path, which returns null validity.
            internalValue = null;
            if (_completionBase != null)
            {
                return _completionBase.GetValidityAndValue(internalName, out internalValue);
            }

            if (_recognitionBase != null)
            {
                return _recognitionBase.GetValidityAndValue(internalName, out internalValue);
            }

            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
            return null;
        }

        /// <summary>
        /// Liefert den Sendernamen aus dem aktiven Programmability-Objekt.
        /// </summary>
        /// <returns>Sendername, sonst ein Leerstring</returns>
        internal string GetSenderName()
        {
            if (_completionBase != null)
                return _completionBase.GetSenderName();
            if (_recognitionBase != null)
                return _recognitionBase.GetSenderName();

            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
            return string.Empty;
        }

        /// <summary>
        /// Liefert sofern vorhanden die finale Erkennung
        /// </summary>
        /// <param name="fieldNameOrInternalFieldName">Der Name des Wertefeldes auf dem Stapelblatt oder auch interner Wertefeldname</param>
        /// <returns>Das finale DocumentField</returns>
        public DocumentField GetFinalResult(string fieldNameOrInternalFieldName)
        {
            return GetFieldResult(fieldNameOrInternalFieldName);
        }

        /// <summary>
        /// Liefert das DocumentField eines Wertefeldes. Existiert es nicht, wird ein neues erzeugt.
        /// </summary>
        /// <param name="fieldNameOrInternalFieldName">Wertefeldname bzw. interner Wertefeldname</param>
        /// <returns>Das DocumentField, null falls kein Name übergeben wurde</returns>
        public DocumentField GetFieldResult(string fieldNameOrInternalFieldName)
        {
            // A null, empty or whitespace name returns null before any delegate is called. A
            // missing field, by contrast, still yields a new object.
            if (string.IsNullOrWhiteSpace(fieldNameOrInternalFieldName)) return null;

            DocumentField resultField = null;
            if (_completionBase != null)
            {
                resultField = _completionBase.GetFieldResult(fieldNameOrInternalFieldName);
            }
            else if (_recognitionBase != null)
            {
                resultField = _recognitionBase.GetFieldResult(fieldNameOrInternalFieldName);
            }
            else DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();

            // When the stage has no result, or neither object is set, a fresh DocumentField is
            // created. It is not registered with either stage.
            if (resultField == null)
            {
                var creator = new DocumentFieldCreator();
                resultField = creator.Create(fieldNameOrInternalFieldName, null);
            }

            return resultField;
        }

        /// <summary>
        /// Liefert das DocumentField eines Wertefeldes oder legt es an.
        /// </summary>
        /// <param name="internalName">interner Feldname des gewünschten DocumentField</param>
        /// <returns>Das DocumentField</returns>
        public DocumentField GetOrCreateFieldResult(string internalName)
        {
            // Unlike GetFieldResult, this method does not create a field itself. If the delegate
            // returns null, or no delegate is set, null reaches the caller.
            DocumentField documentField = null;
            if (_completionBase != null)
            {
                documentField = _completionBase.GetOrCreateFieldResult(internalName);
            }
            else if (_recognitionBase != null)
            {
                documentField = _recognitionBase.GetOrCreateFieldResult(internalName);
            }
            else
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
            }

            if (documentField == null)
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Es sollte immer ein Wert zurückgegeben werden!");
            }

            return documentField;
        }


        /// <summary>
        /// Setzt einen Wertefeldwert mit den Validityinformationen.
        /// </summary>
        /// <param name="fieldId">Id des zu setzenden Wertefeldes</param>
        /// <param name="internalValue">Der interne Wert des Wertefeldes, der zu setzen ist.</param>
        /// <param name="state">Validity information container</param>
        /// <param name="rowId">ID einer Zeile in der entsprechenden Tabelle, -1 falls nicht ausgewertet werden soll.</param>
        /// <param name="tableId">ID der zugehörigen Tabelle im Layout, -1 falls nicht ausgewertet werden soll.</param>
        /// <param name="recognitionSource">Quelle der Erkennung, wird nur in der Recognition ausgewertet</param>
        public void SetFieldValue(int fieldId, object internalValue, ValidityContainer state = null, int rowId = -1,
                                  int tableId = -1,
                                  RecognitionSource recognitionSource =
                                      RecognitionSource.Unknown)
        {
            if (_completionBase != null)
            {
                // The completion overload has no recognitionSource parameter, so that argument
                // only takes effect in the recognition stage.
                _completionBase.SetFieldValue(fieldId, internalValue, state, rowId, tableId);

            }
            else if (_recognitionBase != null)
            {
                _recognitionBase.SetFieldValue(fieldId, internalValue, state, rowId, tableId, recognitionSource);
            }
            else
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
            }
        }

        /// <summary>
        /// Setzt einen Wertefeldwert mit den Validityinformationen.
        /// </summary>
        /// <param name="fieldName">Wertefeldname auf dem Stapelblatt</param>
        /// <param name="internalValue">Der interne Wert des Wertefeldes, der zu setzen ist.</param>
        /// <param name="state">Validity information container</param>
        /// <param name="rowId">ID einer Zeile in der entsprechenden Tabelle, -1 falls nicht ausgewertet werden soll.</param>
        /// <param name="tableId">ID der zugehörigen Tabelle im Layout, -1 falls nicht ausgewertet werden soll.</param>
        public void SetFieldValue(string fieldName, object internalValue, ValidityContainer state = null, int rowId = -1, int tableId = -1)
        {
            // This resolves the field service on every call. Field.Id is read without a null
            // check, so the lookup must find the name.
            IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            Field field = fieldService.GetField(fieldName);
            // recognitionSource is not forwarded, so the recognition stage receives
            // RecognitionSource.Unknown.
            SetFieldValue(field.Id, internalValue, state, rowId, tableId);               
        }

        /// <summary>
        /// Setzt nur die Validity des jeweiligen DocumentFields
        /// </summary>
        /// <param name="fieldId">Id des Wertefeldes</param>
        /// <param name="validityContainer">Die zu setzende Validity</param>
        public void SetFieldValidity(int fieldId, ValidityContainer validityContainer)
        {
            if (_completionBase != null)
            {
                // Here -1, -1 are passed as rowId and tableId, matching the defaults documented in
                // SetFieldValue.
                _completionBase.SetFieldValidity(fieldId, validityContainer, -1, -1);
            }
            else if (_recognitionBase != null)
            {
                _recognitionBase.SetFieldValidity(fieldId, validityContainer, -1, -1);
            }
            else
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
            }
        }


        /// <summary>
        /// Setzt einen Wertefeldwert mit Text, internem Wert und Validity.
        /// </summary>
        /// <param name="field">Das Field</param>
        /// <param name="text">normal formatierter String</param>
        /// <param name="internalValue">eventuell konvertierter String oder anderer Datentyp</param>
        /// <param name="onlyIfNotCompleted">Setzen ohne zu überschreiben</param>
        /// <param name="validity">Die eventuelle Validity</param>
        /// <param name="rowId">Die eventuelle RowId</param>
        /// <param name="tableId">Die eventuelle tableId</param>
        public void SetFieldValue(Field field, string text, object internalValue = null, bool onlyIfNotCompleted = false, ValidityContainer validity = null, int rowId = -1, int tableId = -1)
        {
            if (_completionBase != null)
            {
                _completionBase.SetFieldValue(field, text, internalValue, onlyIfNotCompleted, validity, rowId, tableId);
            }
            else if (_recognitionBase != null)
            {
                _recognitionBase.SetFieldValue(field, text, internalValue, onlyIfNotCompleted, validity, rowId, tableId);
            }
            else
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
            }
        }

        /// <summary>
        /// DoctypeId des aktiven Programmability-Objektes
        /// </summary>
        /// <returns></returns>
        public int GetDoctypeId()
        {
            // When no object is set, this returns 0, which callers cannot tell apart from a real
            // doctype id of 0.
            int doctypeId = 0;
            if (_completionBase != null)
            {
                doctypeId = _completionBase.GetDoctypeId();
            }
            else if (_recognitionBase != null)
            {
                doctypeId = _recognitionBase.GetDoctypeId();
            }
            else
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
            }

            return doctypeId;
        }

        /// <summary>
        /// Liefert das einfache Erkennungsresultat eines Wertefeldes
        /// </summary>
        /// <param name="internalName">interner Wertefeldname</param>
        /// <returns>das SimpleResultObject</returns>
        public ISimpleRecognitionResult GetSimpleRecognitionResult(string internalName)
        {
            // This returns null when no object is set or when the stage has no result.
            ISimpleRecognitionResult simpleResultObject = null;
            if (_completionBase != null)
            {
                simpleResultObject = _completionBase.GetSimpleRecognitionResult(internalName);
            }
            else if (_recognitionBase != null)
            {
                simpleResultObject = _recognitionBase.GetSimpleRecognitionResult(internalName);
            }
            else
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
            }

            return simpleResultObject;
        }
    }
}
