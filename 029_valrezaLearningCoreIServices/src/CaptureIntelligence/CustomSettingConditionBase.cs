using System;
using System.Collections.Generic;
using System.Linq;
using valreza.Learning.Core.IServices.Log;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Lookup;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Booking;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.Workflow.Core;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using Ninject;

namespace valreza.Learning.Core.IServices.CaptureIntelligence
{
    /// <summary>
    /// Base class for condition handling.
    /// </summary>
    public abstract class CustomSettingConditionBase : ICustomSettingCondition
    {
        /// <summary>
        /// Shared by every condition instance; used where no database log entry is written, such as
        /// the exception paths of the static lookups.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(CustomSettingConditionBase));

        private CustomSetting _customSetting;
        private bool _writeDocumentIssueClassLogs;
        private bool _lookupMode;
        /// <summary>
        /// Resolved from the kernel when the instance is constructed, so the kernel must already
        /// have an ILogService binding before any subclass is created.
        /// </summary>
        private readonly ILogService _logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
        /// <summary>
        /// Only a default; InitCondition overwrites it from the container mode, and WriteLog passes
        /// this value on as the station of each entry.
        /// </summary>
        private String _stationName = "Erkennung";

        #region Implementation of ICustomSettingCondition

        /// <summary>
        /// Gets and sets the CustomSetting
        /// </summary>
        public CustomSetting CustomSetting
        {
            get
            {
                return _customSetting;
            }
            set
            {
                _customSetting = value;
            }
        }

        /// <summary>
        /// Führt die Überprüfung der Bedingung durch
        /// Obsolete: Nutze die Überladene Funktion
        /// </summary>
        /// <param name="container">Der zu prüfende DocumentContainer</param>
        /// <returns></returns>
        public virtual bool CheckCondition(DocumentContainer container)
        {
            // Set before InitCondition as well, so the abstract overload always sees the container
            // even though it is passed explicitly too.
            DocumentContainer = container;

            // Fresh, unsaved condition and result objects are created here, so anything the check
            // writes back into them is discarded by this overload.
            CustomSettingCondition customSettingCondition = new CustomSettingCondition();
            InternalCustomSettingsResult internalResult = new InternalCustomSettingsResult();
            InitCondition(container);
            var ret = CheckCondition(container, customSettingCondition, internalResult);
            return ret;
        }

        /// <summary>
        /// Initialisierung der Condition
        /// </summary>
        /// <param name="container"></param>
        public void InitCondition(DocumentContainer container)
        {
            Barcode = container.Barcode;
            ArchiveId = container.Header.DocumentId.ToString();
            DocumentContainer = container;
            // The profile is looked up only once per instance; a reused condition keeps the first
            // profile even when a later container names another one.
            if (Profile == null)
            {
                IProfileService ProfileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                var profile = ProfileService.GetByName(container.Header.AssignedProfileName);
                Profile = profile;
            }
            // Must run after DocumentContainer is set; it replaces the default station name used
            // by WriteLog.
            StationName = LogServiceStationNames.GetStationNameByManagerMode(container.Mode);
        }

        /// <summary>
        /// The actual check
        /// </summary>
        /// <param name="container">the document container to check</param>
        /// <param name="settings">writeback for ruleId/value ... for ui</param>
        /// <param name="internalResult">writeback internal result ... e.g. for ProfileInStampCondition </param>
        /// <returns>true if passed check</returns>
        public abstract bool CheckCondition(DocumentContainer container, CustomSettingCondition settings, InternalCustomSettingsResult internalResult);

        public string MessagePrefix { get; set; }

        /// <summary>
        /// 
        /// </summary>
        public string DisplayName
        {
            get
            {
                try
                {
                    // searching for the first attribute 
                    var attributes = GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
                    CustomSettingConditionAttribute ret = (CustomSettingConditionAttribute)(attributes.ElementAt(0));
                    return ret.Text;
                }
                catch (Exception)
                {
                    return GetType().Name;
                }
            }
        }

        /// <summary>
        /// The barcode ... from container saved here for easier/safer(?) access
        /// </summary>
        public string Barcode { get; set; }

        /// <summary>
        /// The archive id ... from container saved here for easier/safer(?) access
        /// </summary>
        public string ArchiveId { get; set; }

        /// <summary>
        /// If lookupmode is set the login has to happen against the lookup tables not the normal tables (addresses ...)
        /// </summary>
        public bool LookupMode
        {
            get => _lookupMode;
            set => _lookupMode = value;
        }

        /// <summary>
        /// The LookupTable
        /// </summary>
        public LookupTable LookupTable { get; set; }

        /// <summary>
        /// Set this field in sub classes if you do not want to show all logs from this class 
        /// </summary>
        public bool HideDocumentIssueClassInLog
        {
            // This property is backed by _writeDocumentIssueClassLogs, so setting it to true sets
            // that field to true; the field name and property name read as opposites.
            get => _writeDocumentIssueClassLogs;
            set => _writeDocumentIssueClassLogs = value;
        }

        public DocumentContainer DocumentContainer { get; set; }

        public Profile Profile { get; set; }

        /// <summary>
        /// Der Stationsname für das Setzen der Logeinträge
        /// </summary>
        public string StationName { get => _stationName; set => _stationName = value; }

        #endregion

        /// <summary>
        /// writes configuration including RuleId/Value for saving into table
        /// </summary>
        /// <param name="setting">setting to save/remove condition to/from</param>
        /// <param name="config">condition configuration</param>
        /// <param name="checkValue">expected value</param>
        /// <param name="rule">condition operator</param>
        /// <param name="condition">condition that should / will be saved</param>
        public virtual void WriteConditionToSetting(CustomSetting setting, string config, string checkValue, string rule, CustomSettingCondition condition)
        {
            // Adding only when the condition is missing lets the same method both create and
            // update a condition without producing duplicates.
            if (!setting.Conditions.Contains(condition))
            {
                setting.Conditions.Add(condition);
            }
            condition.CheckValue = checkValue;
            condition.RuleName = rule;
            // The assembly-qualified name is stored so the condition type can be resolved again
            // from the saved setting.
            condition.TypeName = this.GetType().AssemblyQualifiedName;
            condition.Settings = config;
        }

        /// <summary>
        /// us this to reduce number of conditions
        /// </summary>
        /// <param name="setting">rule to evaluate condition activity</param>
        /// <returns>if true use condition otherwise ignore condition</returns>
        public virtual bool IsConditionActive(CustomSetting setting)
        {
            // Defaults to false, so a subclass is treated as inactive unless it overrides this.
            return false;
        }

        /// <summary>
        /// return alternate value for config ... if we want to save more than one value for rule
        /// and if need back this data separate in settings should implement this
        /// </summary>
        /// <param name="customSetting"></param>
        /// <returns></returns>
        public virtual object GetConfigObjectForControl(CustomSetting customSetting, CustomSettingCondition condition)
        {
            return condition.Settings;
        }

        /// <summary>
        /// removes this condition from setting
        /// </summary>
        /// <param name="customSetting">condition to remove from</param>
        public virtual void ClearFromSetting(CustomSetting customSetting, CustomSettingCondition condition)
        {
            // TypeName and Settings are cleared before removal, so a caller still holding the
            // condition object does not carry stale configuration.
            condition.TypeName = null;
            condition.Settings = null;
            customSetting.Conditions.Remove(condition);
        }

        /// <summary>
        /// reduce possible conditions or other settings value for easier handling from ui
        /// </summary>
        /// <param name="possibleMapper">the current possible mapper objects</param>
        /// <param name="currentCondition">the current condition</param>
        /// <param name="customSetting">the current customsettings</param>
        /// <param name="profile">the current profile</param>
        public virtual void UpdatePossibleConditions(List<CustomSettingsConditionMapper> possibleMapper, CustomSettingCondition currentCondition, CustomSetting customSetting, Profile profile)
        {
        }


        /// <summary>
        /// has to be implemented so actual control can deal with multiple checktype abilities
        /// </summary>
        /// <param name="currentCondition">the current condition</param>
        /// <param name="customSetting">The profile that should be configured.</param>
        /// <param name="profile">the current profile</param>
        /// <returns>all type of checkstypes can be handled by this condition as string for selector control </returns>
        [Obsolete("Use GetPossibleOperators()")]
        public virtual List<string> GetPossibleRules(CustomSettingCondition currentCondition, CustomSetting customSetting, Profile profile)
        {
            List<string> result = new List<string>();
            foreach (CheckType ruleOption in Enum.GetValues(typeof(CheckType)))
            {
                var trans = ruleOption.GetTranslatedName();
                result.Add(trans);
            }

            return result;
        }
        
        /// <summary>
        /// has to be implemented so actual control can deal with multiple checktype abilities
        /// If you have to reduce Things based on Configuration Please use GetPossibleValuesForDropDown(...)
        /// </summary>
        /// <returns>all type of checkstypes can be handled by this condition as string for selector control </returns>
        public List<string> GetPossibleOperators()
        {
            List<string> result = new List<string>();

            foreach (CheckType ruleOption in Enum.GetValues(typeof(CheckType)))
            {
                var trans = ruleOption.GetTranslatedName();
                
                // The comparison uses translated names, so it excludes Unused even when the enum
                // has several entries with the same translation.
                if(trans.Equals(CheckType.Unused.GetTranslatedName()))
                {
                }
                else
                {

                    result.Add(trans);
                }
            }

            return result;
        }
        
        /// <summary>
        /// check if type matches
        /// </summary>
        /// <param name="type">type to check</param>
        /// <returns>true if we should deal with this type</returns>
        public virtual bool IsRelevantType(Type type)
        {
            // Requires an exact type match; subclasses of this type are not treated as relevant.
            if (GetType() == type)
                return true;
            else return false;
        }

        /// <summary>
        /// returns descriptive text for saved settings ... for config ui
        /// </summary>
        /// <param name="settings">the settings as xml</param>
        /// <returns></returns>
        public virtual string GetText(string settings)
        {
            return GetType().Name + " " + settings;
        }

        /// <summary>
        /// has to be implemented so actual control can deal with multiple checktype abilities
        /// </summary>
        /// <returns>all type of checkstypes can be handled by this condition as string for selector control </returns>
        public virtual List<string> GetPossibleValuesForDropDown(CustomSettingCondition currentCondition, CustomSetting customSetting, Profile profile)
        {
            return new List<string>();
        }

        /// <summary>
        /// has to be implemented so actual control can deal with multiple checktype abilities
        /// </summary>
        /// <param name="fieldDisplayNames">internalname container</param>
        /// <param name="condition">the condition for GetText</param>
        /// <returns>all type of checkstypes can be handled by this condition as string for selector control</returns>
        public virtual string GetTextForDataTable(Dictionary<int, string> fieldDisplayNames, CustomSettingCondition condition)
        {
            // No fallback here, unlike DisplayName: a subclass without
            // CustomSettingConditionAttribute throws on ElementAt(0).
            var attributes = GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            CustomSettingConditionAttribute ret = (CustomSettingConditionAttribute)(attributes.ElementAt(0));
            var transService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
            string text = transService.Translate(ret.Text);
            return text;
        }

        /// <summary>
        /// writes the log to database
        /// </summary>
        /// <param name="message">logmessage</param>
        /// <param name="logtype">log type Info, Warning, Error</param>
        public void WriteLog(string message, string[] messageParameter, string logtype = "Info", string documentIssue = "", string documentIssueResolveAction = "")
        {
            // An empty message is replaced with a fixed text so that the log insert always
            // receives a value.
            if (string.IsNullOrEmpty(message))
                message = "leer";
            if (messageParameter == null)
                messageParameter = new string[0];

            var _archiveId = ArchiveId;
            var _barcode = Barcode;
            // A warning goes only to the file log; the database entry is still written with the
            // empty-guid archive id.
            if (!string.IsNullOrEmpty(_barcode) && _archiveId == Guid.Empty.ToString())
                _log.WarnFormat("ArchiveId for Barcode {0} is empty", _barcode);
            string messageWithRuleAndPluginId = null;
            // Only saved rules (Id > 0) get their id appended. With 2 parameters the id becomes
            // parameter index 2, and the prefix built from the constants plus "2" points at that
            // slot.
            if (CustomSetting != null && CustomSetting.Id > 0)
            {
                // Always one slot larger than the incoming array; with an empty array the length
                // is 1, so the id sits at index 0.
                var paramsNew = new string[messageParameter.Any() ? messageParameter.Length + 1 : 1];
                for (int i = 0; i < messageParameter.Length; i++)
                {
                    paramsNew[i] = messageParameter[i];
                }

                string paramNoString = (DocumentIssueControlConstants.RuleIdPrefix_1 + messageParameter.Length.ToString() + DocumentIssueControlConstants.RuleIdPrefix_2);
                paramsNew[messageParameter.Length] = CustomSetting.Id.ToString();
                messageParameter = paramsNew;
                // Trimmed, so an empty message leaves only the rule-id prefix.
                messageWithRuleAndPluginId = String.Format("{0} {1}", paramNoString, message).Trim();
            }

            else {messageWithRuleAndPluginId = message; }

            var user = _logService.GetUserForLog();
            // The archive id and barcode were captured at the start of the call, so both the
            // warning check and the insert use the same values.
            _logService.Insert(_archiveId, messageWithRuleAndPluginId, _barcode, logtype, user, _stationName, messageParameter, MessagePrefix, documentIssue, documentIssueResolveAction);
        }

        /// <summary>
        /// writes the log to database
        /// </summary>
        /// <param name="message">logmessage</param>
        /// <param name="logtype">log type Info, Warning, Error</param>
        [Obsolete("Für übersetzbare Logs bitte WriteLog(message, messageParameter, logtype=LogEntryType.Info, documentIssue=\"\", documentIssueResolveAction=\"\") benutzen")]
        public void WriteLog(string message, string logtype = "Info")
        {
            WriteLog(message, null, logtype, "", "");
        }

        /// <summary>
        /// prüft, ob alle übergebenen Felder safe sind
        /// </summary>
        /// <param name="listOfInternalnamesToCheck">List of InternalNames of Fields to Check</param>
        /// <returns>True if all fields are safe</returns>
        protected bool AllAmountFieldsSafe(List<string> listOfInternalnamesToCheck, bool checkRecognitionSourceIsTrustable)
        {
            // An empty list only breaks in an attached debugger; at runtime the loop is skipped
            // and the method returns true.
            if (!listOfInternalnamesToCheck.Any())
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Keine Felder zur Prüfung übergeben?");

            foreach (var internalName in listOfInternalnamesToCheck)
            {
                // Checks run in order and stop at the first failing field, so only that field gets
                // a log entry and the rest are never checked.
                DocumentField field = GetResultByInternalName(internalName);
                if (field == null)
                {

                    var docId = DocumentContainer.GetDoctypeId();
                    // A missing field is classified by cause: the doctype defines it but nothing
                    // was recognised (EU), the doctype does not define it (KU, configuration), or
                    // no doctype was found (TU).
                    if (docId > 0)
                    {
                        //checking if field is defined by DocType
                        IDoctypeService docService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
                        var fields = docService.GetFieldsForDoctype(docId);
                        if (fields.Any(x => x.InternalName == internalName))
                        {
                            //Error_DataRecognitionIsEmpty  
                            WriteLog(DocumentIssueConstants.Feld_p0_nicht_erkannt, new string[] { internalName }, "Error", "EU", ResolveAction.TU_kein_Wert_erkannt);
                        }
                        else
                        {
                            //falsche Konfiguration der Kontrolle
                            string docId_str = valreza.Learning.Domain.Entities.Log.DocumentIssueControlConstants.DOCUMENT_ID + docId.ToString();
                            WriteLog(DocumentIssueConstants.KU_Feld_p0_in_Doktyp_p1_nichtdefiniert, new string[] { internalName, docId_str }, "Error", "KU", ResolveAction.KU_Feld_Doktyp);
                        }

                    }
                    else
                    {
                        //kein Doktyp erkannt
                        //Kein_Dokumenttyp_gefunden
                        WriteLog(TranslationKeys.Kein_Dokumenttyp_gefunden, null, "Error", "TU", ResolveAction.TU_kein_Wert_erkannt);
                    }
                    return false;
                }
                if (field.InternalValue == null)
                {
                    //DataRecognitionIsEmpty
                    //Feld nicht erkannt {0}
                    WriteLog(DocumentIssueConstants.Feld_p0_nicht_erkannt, new string[] { internalName }, "Error", "TU", ResolveAction.TU_kein_Wert_erkannt);
                    return false;
                }

                if (field.Validity == null)
                {
                    //DataRecognitionIsInvalid
                    //Feld {0} hat keinen Validierungsstatus
                    WriteLog(DocumentIssueConstants.Feld_p0_keinValidierungsstatus, new string[] { internalName }, "Error", "TU", ResolveAction.TU_Feld_nicht_validiert);
                    return false;
                }

                // Two gates apply: the validity must count as safe, and then it must be exactly
                // SafeByCalculation, so other safe states still fail at the next step.
                if (!field.Validity.IsSafe())
                {
                    //DataRecognitionIsInvalid
                    //Feld {0} hat zu niedrigen Validierungsstatus {1}
                    WriteLog(DocumentIssueConstants.Feld_p0_Validierungsstatus_p1_nicht_ausreichend, new string[] { internalName, field.Validity.ToString() }, "Error", "TU", ResolveAction.TU_Feld_nicht_validiert);
                    return false;
                }

                if (field.Validity != ValidityContainer.SafeByCalculation)
                {
                    //ItemAmountsAreNotValid
                    //Feld {0} hat zu niedrigen Validierungsstatus {1} Erwartet ist SafeByCalculation
                    WriteLog(DocumentIssueConstants.Feld_p0_Validierungsstatus_p1_ungleich_p2, new string[] { internalName, field.Validity.ToString(), ValidityContainer.SafeByCalculation.ToString() }, "Error", "TU", ResolveAction.TU_Feld_nicht_validiert);
                    return false;
                }

                // Runs last, so the source is only checked for fields that have already passed
                // every validity check.
                if (checkRecognitionSourceIsTrustable)
                {
                    if (!IsSourceTrustable(field))
                    {
                        //Feld hat *nicht ausreichend gute* Erkennungsquelle ***NullCheck.Safe_Condition_NOK_Feld_p0_Erkennungsquelle_p1***
                        WriteLog(DocumentIssueConstants.Feld_p0_Erkennungsquelle_p1_nicht_ausreichend, new string[] { internalName, field.RecognitionSource.ToString() }, "Error", "TU", ResolveAction.TU_Erkennungsquelle_NOK);
                        // und das ist auch ok so,
                        // gerade im Rechnungsbereich, wollen wir haben,
                        // dass aktuellere OCR_Versionen bessere Erkennungsergebnisse liefern wie alte.
                        return false;
                    }
                }
            }

            return true;
        }
        public bool IsSourceTrustable(DocumentField documentField)
        {
            if (documentField == null)
                return false;
            // A field is untrustable when its source is one of the listed ones. Every other source
            // passes, and CrmBLF is always accepted through the final OR.
            bool isSafe = !(
                documentField.RecognitionSource != RecognitionSource.None
                && documentField.RecognitionSource != RecognitionSource.Manual
                && documentField.RecognitionSource != RecognitionSource.ManualCorrection
                && documentField.RecognitionSource != RecognitionSource.CancellationWord
                && documentField.RecognitionSource != RecognitionSource.ValidationChain
                && documentField.RecognitionSource != RecognitionSource.Dependency
                && documentField.RecognitionSource != RecognitionSource.TextInfo
                && documentField.RecognitionSource != RecognitionSource.AddressFieldOcr
                && documentField.RecognitionSource != RecognitionSource.ValidationChainLast
                )
                || documentField.RecognitionSource == RecognitionSource.CrmBLF;

            return isSafe;
        }

        /// <summary>
        /// Gets the value and validity of the field with the <paramref name="internalName"/>
        /// </summary>
        /// <param name="internalName"></param>
        /// <param name="internalValue">Check single condition GetValueAndValidity(string internalName)</param>
        /// <returns>null if no field with <paramref name="internalName"/> was found </returns>
        public ValidityContainer GetValidityAndValue(string internalName, out object internalValue)
        {
            // The field definition is resolved globally by internal name, and the value is then
            // read from the current container.
            IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            Field field = fieldService.GetFieldByInternalName(internalName);
            if (field != null)
            {
                ValidityContainer validity;
                DocumentField result;
                // Returns null when the field is unknown; otherwise validity can still be null
                // when the document has no matching field.
                internalValue = GetFieldValue(field, out validity, out result);
                return validity;
            }
            internalValue = null;
            return null;
        }

        /// <summary>
        /// Gets the field value. If field does not exist on document result is an empty string
        /// </summary>
        /// <param name="field"></param>
        /// <param name="validity"></param>
        /// <returns></returns>
        private object GetFieldValue(Field field, out ValidityContainer validity, out DocumentField result)
        {
            validity = null;
            result = null;

            if (DocumentContainer == null)
                return null;

            var isFormatField = field.IsFormatField();
            // The collection is keyed by Field.Name. A value is returned only when the stored
            // field id matches or the definition id is -1, which acts as a wildcard.
            if (DocumentContainer.FieldCollection.ContainsKey(field.Name))
            {
                DocumentField documentField = DocumentContainer.FieldCollection[field.Name]; 
                // A null entry under an existing key returns an empty string even for format
                // fields, and validity stays null.
                if (documentField == null)
                    return string.Empty;
                result = documentField;
                if (documentField.FieldId == field.Id || field.Id == -1)
                {
                    validity = documentField.Validity;
                    // can it happen that we have great result and empty text?
                    if (isFormatField)
                        return documentField.InternalValue;
                    return documentField.Text ?? string.Empty;
                }
            }
            if (isFormatField)
                return null;
            return string.Empty;
        }

        /// <summary>
        /// Gets the result of the given field name from the result collection.
        /// </summary>
        /// <param name="internalName">Recognition field internal name.</param>
        /// <returns>The DocumentField if the externalName exists in the fieldcollection </returns>
        public DocumentField GetResultByInternalName(string internalName)
        {
            var container = DocumentContainer;
            if (container != null)
            {
                return container.GetResultByInternalName(internalName);
            }
            else
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("DocumentContainer nicht gesetzt! -> Initialisierung fehlt?");
                return null;
            }
        }

        /// <summary>
        /// Gets the result of the given field name from the result collection.
        /// </summary>
        /// <param name="fieldName">Recognition field Field name.</param>
        /// <returns>The DocumentField if the externalName exists in the fieldcollection </returns>
        public DocumentField GetResultByFieldName(string fieldName)
        {
            var container = DocumentContainer;
            if (container != null)
            {
                return container.GetResult(fieldName);
            }
            else
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("DocumentContainer nicht gesetzt! -> Initialisierung fehlt?");
                return null;
            }
        }

        /// <summary>
        /// Berechnet die einzelnen VAT_Summen im Dokument
        /// </summary>
        /// <returns>Eine Dictionary mit "MWST"/"Vat/TaxRate" als Key und der addierten Summe als Value</returns>
        public Dictionary<decimal?, decimal> CalculateSumForVats(LineItemDataTable table, Profile profile)
        {
            //default
            int defaultVatRate = -1;
            var column = table.GetColumnByInternalNameOrName("PostingNet");
            DocumentInputType inputType = DocumentInputType.LineItem;
            var creditDebitSignService = IoC_Kernel.Kernel.Instance.Get<ICreditDebitSignService>();
            var creditNoteSign = creditDebitSignService.GetCreditDebitSignForCreditNote(inputType, profile);
            var sumList = new Dictionary<decimal?, decimal>();
            foreach (LineItemDataRow row in table.Rows)
            {
                // A credit-note sign makes the row negative: net values 100 and 50 at rate 19,
                // with the second row a credit note, give {19: 50}.
                var multiplicator = GetRowMultiplicator(row, creditNoteSign);
                var vatRate = GetTaxRateValue(row);
                if (!vatRate.HasValue)
                    vatRate = defaultVatRate;

                // Rows whose PostingNet cell is missing or null add no key, so a rate can be
                // absent from the result entirely.
                var cell = row.GetCellByColumn(column);

                if (cell != null && cell.InternalValue != null)
                {
                    // Only the euro sign is removed before parsing. decimal.Parse uses the current
                    // culture and throws on any text it cannot read, such as other currency
                    // symbols.
                    var valueAsString = cell.InternalValue.ToString().Replace("€", "").Trim();
                    decimal value = 0.0m;
                    // A blank value still creates the key with 0, so the rate appears in the
                    // result.
                    if (!string.IsNullOrWhiteSpace(valueAsString))
                        value = decimal.Parse(valueAsString) * multiplicator;

                    if (!sumList.ContainsKey(vatRate))
                    {
                        sumList.Add(vatRate, value);
                    }
                    else
                    {
                        sumList[vatRate] += value;
                    }
                }
            }
            return sumList;
        }

        /// <summary>
        /// Gibt den ausgelesenen Steuersatz der Postition zurück.
        /// </summary>
        /// <param name="row">Die Position die systuiert werden soll</param>
        /// <returns>Tax value or null</returns>
        private decimal? GetTaxRateValue(LineItemDataRow row)
        {
            if (row == null)
                throw new ArgumentNullException("row");

            var vatKeyColumn = row.DataTable.GetColumnByInternalNameOrName("TaxRateKey");
            var vatKeyCell = row.GetCellByColumn(vatKeyColumn);
            // The TaxRateKey lookup value takes precedence over the TaxRate column; the TaxRate
            // column is used only when no lookup row is set.
            if (vatKeyCell != null && vatKeyCell.InternalValue is IValueRow)
            {
                return (vatKeyCell.InternalValue as IValueRow).DecimalValue;
            }
            var vatSpecificationRateColumn = row.DataTable.GetColumnByInternalNameOrName("TaxRate");
            var vatSpecificationRateCell = row.GetCellByColumn(vatSpecificationRateColumn);
            // Matches only a boxed decimal; a TaxRate stored as text or any other numeric type
            // gives null.
            if (vatSpecificationRateCell != null && vatSpecificationRateCell.InternalValue is decimal?)
            {
                return vatSpecificationRateCell.InternalValue as decimal?;
            }
            return null;
        }

        /// <summary>
        /// Gibt den Multiplikator einer Position anhand des zur Position vorhandenen Debit/Credit Wertes und
        /// des angegebenen Vorzeichens für Gutschriften/Credit-Notes zurück (1.ist normal / -1. wenn diese negiert aufgenommen werden muss)
        /// </summary>
        /// <param name="row">Die Position die systuiert werden soll</param>
        /// <param name="signForCreditNote">Das Vorzeichen einer Gutschrift/einer Credit-Note</param>
        /// <returns>1 oder -1</returns>
        public static int GetRowMultiplicator(LineItemDataRow row, String signForCreditNote)
        {

            if (row == null)
                throw new ArgumentNullException("row");

            var col = row.DataTable.GetColumnByInternalNameOrName("DebitAndCreditSign");
            //Auswertung der Spalte DebitCreditSign
            var cell = row.LinkedDataCells.FirstOrDefault(x => x.FieldName == col.FieldName);
            if (cell != null && cell.InternalValue != null)
            {
                if (cell.InternalValue is IValueRow)
                {
                    //casting to IValueRow gets also Check if it is the right Lookup Type
                    if (signForCreditNote == (cell.InternalValue as IValueRow).Key)
                    {
                        return -1;
                    }
                }
            }
            return 1;
        }

        /// <summary>
        /// Die SupplierId auf dem Dokument. Falls leer wird diese auf Basis der SupplierRefId im Dokument gebildet.
        /// </summary>
        /// <returns>Die SupplierId</returns>
        public int? GetSupplierId()
        {
            return GetSupplierId(DocumentContainer);
        }
    

        /// <summary>
        /// Die SupplierId auf dem Dokument. Falls leer wird diese auf Basis der SupplierRefId im Dokument gebildet.
        /// </summary>
        /// <param name="container">Das Document.</param>
        /// <returns>Die SupplierId</returns>
        public static int? GetSupplierId(DocumentContainer container)
        {
            if (container == null) throw new ArgumentNullException("container");
            try
            {
                var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
                Supplier supplier;
                if (container.SupplierId > 0)
                {
                    // A supplier id already on the container takes precedence; the SupplierRefId
                    // lookup runs only when it is 0 or less.
                    supplier = supplierService.GetSupplier((int)container.SupplierId, true);
                }
                else
                {
                    var srcField = container.GetResultByInternalName("SupplierRefId");
                    if (srcField == null)
                        return null;

                    var cId = container.Header.ClientId;
                    // A client id of 0 or less can be replaced through the external client number;
                    // if that also fails, the lookup runs with the original id.
                    if (cId <= 0)
                    {
                        // possibility to use external client number to get a cId
                        var clientExtField = container.GetResultByInternalName("ExternalClientNumber");
                        if (clientExtField != null && !string.IsNullOrWhiteSpace(clientExtField.Text))
                        {
                            var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                            var client = clientService.GetByExternalNumber(clientExtField.Text);
                            if (client != null) cId = client.Id;
                        }
                    }

                    supplier = supplierService.TryGetSupplier(srcField.Text, container.Header.AssignedProfileId, cId, Learning.Domain.Entities.Addresses.AddressConnections.AddressType.CtClient);
                }

                int? supplierId = null;

                //supplier and all its sendergroups get the Id of the main sendergroup
                //so the business logic implementation dosn't to concern about sendergroups
                if (supplier != null)
                {
                    if (supplier.IsInSenderGroup)
                    {
                        // Members of a sender group report the parent group id, so callers only
                        // see the group.
                        supplierId = supplier.ParentSendergroupId;
                    }
                    else
                    {
                        supplierId = supplier.Id;
                    }
                }
                if (supplierId != null)
                {
                    // Writes the resolved id back to the container; later calls then take the
                    // direct branch with it.
                    container.SupplierId = supplierId.Value;
                }
                
                return supplierId;
            }
            catch (Exception e)
            {
                _log.Error(e);
                return null;
            }
        }

        public int? GetDoctypeId(DocumentContainer container)
        {
            if (container == null) throw new ArgumentNullException("container");
            try
            {
                // Exceptions are logged and turned into null; only a null container is rethrown.
                return container.GetDoctypeId();
            }
            catch (Exception e)
            {
                _log.Error(e);
                return null;
            }
        }
    }
}
