/*
 * Gives scripts typed access to the recognition results of one document and writes their changes
 * back into it. Initialize must run first: it stores the document and caches the client number,
 * barcode, archive id and station name, which WriteLog needs. Reads and writes find a field
 * through the field service by name or internal name, then go to the document's results
 * dictionary, keyed by field name. Writes go through the protected SetFieldValue, which parses
 * text into an internal value, ranks recognition sources by the profile's priority list, and
 * stores the result with AddFinalResult. Value-list lookups hand off to the value-list service,
 * scoped to the current client id.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Core.Services;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Translation;
using valreza.Workflow.Core;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.Core.IServices.Programmability
{
    /// <summary>
    /// Base class that provides access to documents for next business logic execution.
    /// </summary>
    public abstract class ProgrammabilityBase : IProgrammabilityBase
    {
        /// <summary>
        /// One logger shared by all instances, used for diagnostic messages. These are separate
        /// from the database log entries that WriteLog writes.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ProgrammabilityBase));
        /// <summary>
        /// Resolved from the kernel when each instance is built, so it is available before
        /// Initialize runs. WriteLog still refuses to use it until the state is Initialized.
        /// </summary>
        protected readonly ILogService _logService = Kernel.Instance.Get<ILogService>();

        /// <summary>
        /// Set to Initializing while Initialize runs and to Initialized when it ends. Reset sets it
        /// back to NotInitialized, and WriteLog checks it before logging.
        /// </summary>
        private InitializationState _initializationState;
        /// <summary>
        /// Zero or below means "not resolved yet", which makes the ClientId getter read the id from
        /// the document again.
        /// </summary>
        private int _clientId;
        private string _externalClientNumber;

        /// <summary>
        /// Cached by Initialize and used only for logging. When the document has no barcode, the
        /// value comes from the field named "Barcode".
        /// </summary>
        private string _barcode;
        private string _archiveId;
        private string _stationName;

        /// <summary>
        /// Filled lazily on first use of ServiceFactory.
        /// </summary>
        private IServiceFactory _serviceFactory;

        /// <summary>
        /// Every read and write works on this document. Most members return early or give null when
        /// it is null.
        /// </summary>
        private RecognitionDocument _document;

        public InitializationState InitializationState
        {
            get { return _initializationState; }
            private set { _initializationState = value; }
        }

        /// <summary>
        /// Resolved lazily from the document. For example, when the field holds 0 and the
        /// document's ClientId is 7, the getter stores and returns 7. Without a document it stores
        /// -1, and because -1 is still at or below zero the next call tries again.
        /// </summary>
        public int ClientId
        {
            get
            {
                if (_clientId <= 0)
                    _clientId = _document?.ClientId ?? -1;

                return _clientId;
            }
            set { _clientId = value; }
        }

        /// <summary>
        /// The factory is fetched from the kernel on first access and reused after that.
        /// </summary>
        protected IServiceFactory ServiceFactory { get { return _serviceFactory ?? (_serviceFactory = Kernel.Instance.Get<IServiceFactory>()); } }


        /// <summary>
        /// Resolves the field only by internal name and reads through the document's own
        /// GetFinalResult, not through the private name-keyed lookup. Any matching result is
        /// returned as the live object.
        /// </summary>
        public RecognitionResult GetResult(string internalName)
        {
            IFieldService fieldService = Kernel.Instance.Get<IFieldService>();
            Field field = fieldService.GetFieldByInternalName(internalName);
            RecognitionResult recognitionResult = _document.GetFinalResult(field);
            return recognitionResult;
        }


        /// <summary>
        /// Throws when no field matches the name. Otherwise it returns the internal value for
        /// format-typed fields and the text for the others (see the private overload).
        /// </summary>
        public virtual object GetFieldValue(string fieldNameOrInternalFieldName)
        {
            Field field = TryGetFieldByNameOrInternalName(fieldNameOrInternalFieldName);
            return GetFieldValue(field, out _, out _);
        }

        /// <summary>
        /// Despite its name, this goes through the same name-or-internal-name lookup as
        /// GetFieldValue(string).
        /// </summary>
        protected object GetFieldValueByInternalName(string internalName)
        {
            return GetFieldValue(internalName);
        }

        /// <summary>
        /// Requests the text form first, so a non-empty recognised text wins even for format
        /// fields. A null value becomes an empty string.
        /// </summary>
        public virtual string GetFieldValueAsString(string fieldNameOrInternalFieldName)
        {
            Field field = TryGetFieldByNameOrInternalName(fieldNameOrInternalFieldName);
            var r = GetFieldValue(field, out _, out _, true);
            return r != null ? r.ToString() : string.Empty; 
        }

        /// <summary>
        /// Returns the text followed by the string alternatives, with duplicates removed.
        /// </summary>
        public List<string> GetFieldValuesAsString(string fieldNameOrInternalFieldName)
        {
            return GetFieldValues(TryGetFieldByNameOrInternalName(fieldNameOrInternalFieldName));
        }

        /// <summary>
        /// Returns the text followed by the texts of AlternativeResults, keeping duplicates and
        /// their order.
        /// </summary>
        public List<string> GetFieldValuesAsStringWithoutDistinct(string fieldNameOrInternalFieldName)
        {
            return GetFieldValuesWithoutDestinct(TryGetFieldByNameOrInternalName(fieldNameOrInternalFieldName));
        }

        /// <summary>
        /// Skips the field service and builds a bare Field that carries only the name. The lookup
        /// therefore depends on the Results key and on the Id of a newly created Field.
        /// </summary>
        protected virtual object GetFieldValueUnsafe(string fieldName)
        {
            Field f = new Field();
            f.Name = fieldName;


            f.Name = fieldName;
            return GetFieldValue(f, out _, out _);
        }

        /// <summary>
        /// Throws when the field service has no field with this id, then reads the value through
        /// the shared private overload.
        /// </summary>
        public virtual object GetFieldValue(int fieldId)
        {
            IFieldService fieldService = ServiceFactory.Get<IFieldService>();
            Field field = fieldService.GetField(fieldId);

            if (field == null)
                throw new Exception("Ein Feld mit der Id " + fieldId + " existiert nicht.");

            return GetFieldValue(field, out _, out _);
        }

        /// <summary>
        /// Throws when the name matches neither a field name nor an internal name. The core setter
        /// then parses the text.
        /// </summary>
        public virtual void SetFieldValue(string fieldNameOrInternalFieldName, string textValue)
        {
            Field field = TryGetFieldByNameOrInternalName(fieldNameOrInternalFieldName);
            SetFieldValue(field, textValue);
        }

        /// <summary>
        /// Looks the field up by id and throws when it is missing. This keeps the core setter from
        /// getting a null field, which it would reject with ArgumentNullException.
        /// </summary>
        public virtual void SetFieldValue(int fieldId, string textValue)
        {
            IFieldService fieldService = ServiceFactory.Get<IFieldService>();
            Field field = fieldService.GetField(fieldId);

            if (field == null)
                throw new Exception("Ein Feld mit der Id " + fieldId + " existiert nicht.");

            SetFieldValue(field, textValue);
        }


        /// <summary>
        /// Marks the field Safe from the script and makes it dark, but only when it already has a
        /// result (see the private overload).
        /// </summary>
        public virtual void SetFieldToSafe(string fieldNameOrInternalFieldName)
        {
            Field field = TryGetFieldByNameOrInternalName(fieldNameOrInternalFieldName);
            SetFieldToSafe(field);
        }


        /// <summary>
        /// Finds the result by field name. With asText, a non-empty Text is returned first.
        /// Otherwise format fields give InternalValue and other fields give Text, or empty when
        /// Text is null. Without a result, format fields give null and other fields give an empty
        /// string, so callers can tell "no value" apart for typed fields.
        /// </summary>
        private object GetFieldValue(Field field, out ValidityContainer validity, out RecognitionResult recognitionResult, bool asText = false)
        {
            validity = null;
            recognitionResult = null;
            if (_document == null)
                return null;

            // A field counts as format-matched when any of its field types is a FormatFieldType.
            bool formatMatching = field.FieldTypes.Any(x => x is FormatFieldType);

            // The lookup below stamps the result with this field's Id, so the id check that
            // follows passes for any result found under the name.
            recognitionResult = GetFinalResult(field);
            if (recognitionResult != null)
            {
                if (recognitionResult.FieldId == field.Id ||
                    field.Id == -1)
                {
                    validity = recognitionResult.Validity;

                    if (asText && !string.IsNullOrEmpty(recognitionResult.Text))
                    {
                        return recognitionResult.Text;
                    }
                    if (formatMatching)
                    {
                        return recognitionResult.InternalValue;
                    }
                    return recognitionResult.Text ?? string.Empty;
                }
            }

            return formatMatching ? null : string.Empty;
        }

        /// <summary>
        /// Looks the result up by field name in Results. It also overwrites the stored result's
        /// FieldId and FieldName with this field's values, so even a read changes the stored
        /// object.
        /// </summary>
        private RecognitionResult GetFinalResult(Field field)
        {
            if (_document == null)
                return null;

            if (_document.Results.ContainsKey(field.Name))
            {
                var recognitionResult = _document.Results[field.Name];
                recognitionResult.FieldId = field.Id;
                recognitionResult.FieldName = field.Name;

                return recognitionResult;
            }
            return null;
        }



        /// <summary>
        /// Returns null when there is no document and an empty list when nothing is stored. For
        /// example, Text "A" with Alternatives ["A","B"] gives ["A","B"], because Distinct keeps
        /// the first occurrence of each entry.
        /// </summary>
        private List<string> GetFieldValues(Field field)
        {
            if (_document == null)
                return null;

            if (_document.Results.ContainsKey(field.Name))
            {
                var recognitionResult = _document.Results[field.Name];
                if (recognitionResult == null)
                    return new List<string>();

                // This check is not preceded by GetFinalResult, so it can fail when the stored
                // FieldId differs. An Id of -1 on the field accepts any stored result.
                if (recognitionResult.FieldId == field.Id ||
                    field.Id == -1)
                {
                    List<string> rs = new List<string>();
                    rs.Add(recognitionResult.Text);
                    if (recognitionResult.Alternatives != null && recognitionResult.Alternatives.Count > 0)
                    {
                        rs.AddRange(recognitionResult.Alternatives);
                    }

                    return rs.Distinct().ToList();
                }
            }

            return new List<string>();
        }

        /// <summary>
        /// Same rules as GetFieldValues, except the alternatives come from AlternativeResults. With
        /// Text "A" and alternative texts "A","B", the result is ["A","A","B"].
        /// </summary>
        private List<string> GetFieldValuesWithoutDestinct(Field field)
        {
            if (_document == null)
                return null;

            if (_document.Results.ContainsKey(field.Name))
            {
                var recognitionResult = _document.Results[field.Name];
                if (recognitionResult == null)
                    return new List<string>();

                if (recognitionResult.FieldId == field.Id ||
                    field.Id == -1)
                {
                    List<string> rs = new List<string>();
                    rs.Add(recognitionResult.Text);
                    if (recognitionResult.AlternativeResults != null && recognitionResult.AlternativeResults.Count > 0)
                    {
                        rs.AddRange(recognitionResult.AlternativeResults.Select(c => c.Text));
                    }
                    return rs.ToList();
                }
            }

            return new List<string>();
        }


        /// <summary>
        /// Core write path. It reuses the document's existing result or creates one, chooses the
        /// recognition source, parses the text when no internal value is given, overwrites value
        /// and text unless they are equivalent, sets the validity, and stores the result back under
        /// the field.
        /// </summary>
        protected virtual void SetFieldValue(Field field, string textValue, object internalValue = null, ValidityContainer state = null,
            RecognitionSource recSource = RecognitionSource.NotSet)
        {
            if (field == null)
                throw new ArgumentNullException(nameof(field));

            if (_document == null)
                return;

            RecognitionResult recognitionResult = _document.GetFinalResult(field);

            // Without an explicit source, the mode decides: QuickIndex mode gives QuickIndex and
            // every other mode gives FreeForm.
            if (recSource == RecognitionSource.NotSet)
            {
                recSource = GetCurrentRecognitionSource();
            }

            if (recognitionResult == null)
            {
                // A new result starts with the chosen source, so none of the priority logic below
                // applies to it.
                recognitionResult = new RecognitionResult(recSource, field.Id, field.Name, field.InternalName);
            }
            else
            {
                var profileService = Kernel.Instance.Get<IProfileService>();


                // Prüfen ob der ORC der Prio davor ist
                var prioparam = profileService.GetById(_document.ProfileId).GetCustomSettingValues(ProfileCustomSettingConstants.OrderedRecognitionSourcesByPriority, RecognitionSourceExtension.GetDefaultOrderedRecognitionSource());

                // True when the new source has a smaller index than the existing one in the
                // profile's ordered source list. When the profile has no such setting, the default
                // order is used.
                bool FoundBySourceOrder = RecognitionSourceExtension.GetPrioIndex(recSource, prioparam) < RecognitionSourceExtension.GetPrioIndex(recognitionResult.RecognitionSource, prioparam);

                // Both operands are evaluated. The source is replaced when the text changes or the
                // new source ranks ahead; writing the same text from a lower-ranked source keeps
                // the old source.
                if (recognitionResult.Text != textValue | FoundBySourceOrder)
                {

                    recognitionResult.RecognitionSource = recSource;
                }
            }

            // Parsing runs only when the caller gave no internal value and the text is not blank.
            // A blank text therefore leaves internalValue null and does not touch MatchedFormats.
            if (internalValue == null)
            {
                if (!string.IsNullOrWhiteSpace(textValue))
                {
                    IFieldFormatParser parser = Kernel.Instance.Get<IFieldFormatParser>();
                    ParseResult parseResult = parser.Parse(field, textValue, _document.ClientId);

                    // On a match, the parser's normalised text replaces the caller's text, so the
                    // stored Text may differ from what was passed in.
                    if (parseResult.Matched)
                    {
                        internalValue = parseResult.ParsedValue;
                        textValue = parseResult.ParsedText;
                    }

                    if (internalValue == null)
                    {
                        string message = $"Das Format konnte nicht übersetzt werden. Fieldname: {field.Name} Wert: {textValue}";
                        _log.WarnFormat(message);
                    }


                    // Stored even when nothing matched, so the list reflects the latest parse and
                    // does not keep formats from earlier values.
                    recognitionResult.MatchedFormats = parseResult.MatchedFormatIds.ToList();
                }
            }

            recognitionResult.FieldName = field.Name;
            recognitionResult.FieldId = field.Id;
            recognitionResult.InternalNameOfField = field.InternalName;


            // Text and value are kept only when both the new and the stored internal values are
            // non-null and count as equal. For example, new 12.004m against stored 12.00m is
            // treated as equal, so the old text, page and region stay. A null on either side
            // always overwrites.
            if (!(internalValue != null && recognitionResult.InternalValue != null) || !InternalValueEquals(internalValue, recognitionResult))
            {
                // 00:00:00 is zero value for an in database non null
                if (textValue != null)
                {
                    // Strips the time portion everywhere in the text; "12 00:00:00" becomes "12".
                    if (textValue.Contains("00:00:00"))
                    {
                        textValue = textValue.Replace("00:00:00", "").Trim();
                    }
                }


                recognitionResult.InternalValue = internalValue;
                // Overwriting resets the position to page 1 with an empty region, so the result no
                // longer points at the image area it came from.
                recognitionResult.Page = 1;
                recognitionResult.Region = Rectangle.Empty; ;
                recognitionResult.Text = textValue;

            }

            // Always taken from the document, whatever client the existing result had.
            recognitionResult.ClientId = _document.ClientId;

            // An explicit state wins. Otherwise an existing validity is kept, and the default is
            // assigned only when none exists.
            if (state != null)
            {
                recognitionResult.Validity = state;
            }
            else if (recognitionResult.Validity == null)
            {
                recognitionResult.Validity = ValidityContainer.Default;
            }
            else
            {
                _log.Debug($"Validity is already {recognitionResult.Validity} for {recognitionResult.FieldName}");
            }

            if (string.IsNullOrEmpty(textValue))
            {
                // Sonst wird das Feld nie mehr angezeigt, und fängt niemals an zu blinken
                recognitionResult.Alternatives = new List<string>();
                recognitionResult.AlternativeResults = new List<RecognitionResult>();
            }


            // Writes the result back through the document, which is what adds newly created
            // results. Existing results have already been changed in place.
            _document.AddFinalResult(field, recognitionResult);

        }

        /// <summary>
        /// Called only when both values are non-null, so the null checks at the top do not fire on
        /// that path. Values also count as equal when their ToString forms match, so int 5 equals
        /// "5", or when the new value's string equals the stored Text.
        /// </summary>
        private static bool InternalValueEquals(object internalValue, RecognitionResult result)
        {
            if (result == null && internalValue == null)
                return true;
            if (result == null && internalValue != null)
                return false;

            var retValue = internalValue.Equals(result.InternalValue) || (internalValue?.ToString() ?? "") == (result.InternalValue?.ToString() ?? "") || (internalValue?.ToString() ?? "") == result.Text;

            // Decimals within a cent count as equal. For example, 10.005m against 10.00m differs
            // by 0.005, which is below 0.01, so the result is true.
            if (!retValue && internalValue is decimal)
            {
                decimal? newVal = internalValue as decimal?;
                decimal? oldVal = result.InternalValue as decimal?;

                if (newVal.HasValue && oldVal.HasValue)
                {
                    retValue = Math.Abs(newVal.Value - oldVal.Value) < 0.01m;
                }
            }

            return retValue;
        }

        /// <summary>
        /// Does nothing when the field has no result or the result belongs to another field id.
        /// Dark set to true pairs with the Safe state, and SetFieldPlausible clears it again.
        /// </summary>
        private void SetFieldToSafe(Field field)
        {

            if (_document == null)
                return;

            var recognitionResult = _document.GetFinalResult(field);

            if (recognitionResult != null && recognitionResult.FieldId == field.Id)
            {
                recognitionResult.Dark = true;
                recognitionResult.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Skript);
            }
        }

        /// <summary>
        /// Replaces only the validity. Text, value and Dark stay as they are, under the same
        /// id-match rule as SetFieldToSafe.
        /// </summary>
        private void SetFieldState(Field field, ValidityContainer validity)
        {
            if (_document == null)
                return;

            var recognitionResult = _document.GetFinalResult(field);

            if (recognitionResult != null && recognitionResult.FieldId == field.Id)
            {
                recognitionResult.Validity = validity;
            }
        }

        /// <summary>
        /// Sets a field plausible.
        /// </summary>
        /// <param name="fieldNameOrInternalFieldName">The field name or internal field name.</param>
        public virtual void SetFieldPlausible(string fieldNameOrInternalFieldName)
        {
            Field field = TryGetFieldByNameOrInternalName(fieldNameOrInternalFieldName);
            SetFieldPlausible(field);
        }

        /// <summary>
        /// Sets a field plausible.
        /// </summary>
        /// <param name="field">The field.</param>
        protected virtual void SetFieldPlausible(Field field)
        {
            // Reads Results directly, so a stored null entry is skipped. The result is changed
            // only when its FieldId matches the field.
            if (_document == null)
                return;

            if (_document.Results.ContainsKey(field.Name))
            {
                var recResult = _document.Results[field.Name];

                if (recResult != null && recResult.FieldId == field.Id)
                {
                    recResult.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.Skript);

                    recResult.Dark = false;
                }
            }
        }

        /// <summary>
        /// Überprüft einen Wert in der in die Wertetabelle. Hierfür können Spaltennamen und Wertetabellennamen angegeben werden.
        /// Als Ergebnis wird eine Liste mit Consolidated Keys zurück geliefert.
        /// </summary>
        /// <param name="checkValue">Der zu prüfende Wert.</param>
        /// <param name="columnName">Der Spaltenname.</param>
        /// <param name="valueListName">Der Wertetabellename.</param>    
        /// <param name="keys">Die Liste der Suchergebnisse (ConsolidatedKeys).</param>
        /// <returns>true wenn Ergebnisse gefunden werden.</returns>
  
        public virtual bool CheckValueList(string checkValue, string columnName, string valueListName, out List<string> keys)
        {
            // ClientId is resolved lazily here, so this works even before Initialize as long as a
            // client id was set.
            IValueListService valueListService = ServiceFactory.Get<IValueListService>();

            return valueListService.CheckValueList(checkValue, columnName, valueListName, out keys, ClientId);
        }

        /// <summary>
        /// Überprüft zwei Werte in der in die Wertetabelle. Hierfür können Spaltennamen und Wertetabellennamen angegeben werden.
        /// Als Ergebnis wird eine Liste mit Consolidated Keys zurück geliefert.
        /// </summary>
        /// <param name="checkValue1">Der erste zu prüfende Wert.</param>
        /// <param name="columnName1">Der erste Spaltenname.</param>
        /// <param name="checkValue2">Der zweite zu prüfende Wert.</param>
        /// <param name="columnName2">Der zweite Spaltenname.</param>
        /// <param name="valueListName">Der Wertetabellename.</param>    
        /// <param name="keys">Die Liste der Suchergebnisse (ConsolidatedKeys).</param>
        /// <returns>true wenn Ergebnisse gefunden werden.</returns>

        public virtual bool CheckValueList(string checkValue1, string columnName1, string checkValue2, string columnName2, string valueListName, out List<string> keys)
        {
            // Both value/column pairs are passed on together with the list name and client. How
            // they are combined is up to the value-list service.
            IValueListService valueListService = ServiceFactory.Get<IValueListService>();
            return valueListService.CheckValueList(checkValue1, columnName1, checkValue2, columnName2, valueListName, out keys, ClientId);
        }

        /// <summary>
        /// Gibt die Werte der angegebene Spalte aus der Wertetabelle für einen gesuchten Wert zurück.
        /// </summary>
        /// <param name="checkValue">Der zu prüfende Wert.</param>
        /// <param name="columnName">Der Spaltenname.</param>
        /// <param name="valueListName">Der Wertetabellename.</param>
        /// <param name="returnColumn">Die Spalte aus der Wert geholt werden soll.</param>
        /// <returns>Liste der gefunden Werte.</returns>
        public virtual List<object> GetColumnValuesFromValueList(string checkValue, string columnName, string valueListName, string returnColumn)
        {
            // Delegates to the value-list service, scoped to the current client id.
            IValueListService valueListService = ServiceFactory.Get<IValueListService>();
            return valueListService.GetColumnValuesFromValueList(checkValue, columnName, valueListName, returnColumn, ClientId);
        }

        /// <summary>
        /// Gibt die Werte der angegebene Spalte aus der Wertetabelle für zwei gesuchte Werte zurück.
        /// </summary>
        /// <param name="checkValue1">Der erste zu prüfende Wert.</param>
        /// <param name="columnName1">Der erste Spaltenname.</param>
        /// <param name="checkValue2">Der zweite zu prüfende Wert.</param>
        /// <param name="columnName2">Der zweite Spaltenname.</param>
        /// <param name="valueListName">Der Wertetabellename.</param>
        /// <param name="returnColumn">Die Spalte aus der Wert geholt werden soll.</param>
        /// <returns>Liste der gefunden Werte.</returns>
        public virtual List<object> GetColumnValuesFromValueList(string checkValue1, string columnName1, string checkValue2, string columnName2, string valueListName, string returnColumn)
        {
            // Two-key form of the lookup above, also scoped to the current client id.
            IValueListService valueListService = ServiceFactory.Get<IValueListService>();
            return valueListService.GetColumnValuesFromValueList(checkValue1, columnName1, checkValue2, columnName2, valueListName, returnColumn, ClientId);
        }

        /// <summary>
        /// Initialisiert die Assembly anhand von einer <see cref="RecognitionDocument"/>.
        /// </summary>
        /// <param name="document"></param>
        public void Initialize(RecognitionDocument document)
        {
            // A null document resets the instance instead of throwing. The container overload
            // throws instead.
            if (document != null)
            {
                _initializationState = InitializationState.Initializing;

                _document = document;
                _clientId = 0;

                IClientService clientService = Kernel.Instance.Get<IClientService>();
                // ClientId is read after _document is assigned and the id held from an earlier
                // document is cleared, so it is reloaded from this document.
                Client client = clientService.Get(ClientId);
                // When the client is unknown, the external number is empty rather than null.
                _externalClientNumber = client != null ? client.ExternalNumber : "";

                _barcode = document.GetBarcode();

                if (string.IsNullOrWhiteSpace(_barcode))
                {
                    // When the document carries no barcode, it falls back to the value of the
                    // field named "Barcode". That value may be an empty string or null, and both
                    // end up as "".
                    _barcode = GetFieldValueUnsafe("Barcode")?.ToString() ?? "";
                }

                _archiveId = document.ArchiveId;

                // The station name comes from the document's mode and is later used as the default
                // station for log entries.
                _stationName = LogServiceStationNames.GetStationNameByManagerMode(document.Mode);

                _initializationState = InitializationState.Initialized;
            }
            else
            {
                Reset();
            }
        }

        /// <summary>
        /// Rejects a null container with ArgumentNullException, then initializes from the document
        /// inside it.
        /// </summary>
        protected void Initialize(RecognitionContainer container)
        {
            if (container == null)
                throw new ArgumentNullException(nameof(container));

            Initialize(container.RecognitionDocument);
        }

        public string ExternalClientNumber { get { return _externalClientNumber; } }

        /// <summary>
        /// Zerstört alle eventuell vorher belegten Daten.
        /// </summary>
        public void Reset()
        {
            _document = null;
            _initializationState = InitializationState.NotInitialized;
            _document = null;
            _clientId = 0;
            _externalClientNumber = "";
            _barcode = "";
            _archiveId = "";
            _stationName = "";
        }

        /// <summary>
        /// Reads from the document each time instead of using the cached _archiveId, so it needs a
        /// document to be present.
        /// </summary>
        public string GetArchiveId()
        {
            return _document.ArchiveId;
        }

        public ManagerMode GetManagerMode()
        {
            return _document.Mode;
        }

        /// <summary>
        /// Returns the value cached by Initialize, which may have come from the "Barcode" field
        /// fallback.
        /// </summary>
        public string GetBarcode()
        {
            return _barcode;
        }

        /// <summary>
        /// Unlike SetFieldValue, this stores the text without parsing or changing validity. The
        /// source is refreshed from the mode on every call, and the result is looked up and stored
        /// by field name.
        /// </summary>
        public virtual void AddResult(string fieldNameOrInternalFieldName, string value, string useRegionFromFieldName = null, List<string> alternatives = null, int index = -1)
        {
            Field field = TryGetFieldByNameOrInternalName(fieldNameOrInternalFieldName);
            var recognitionResult = _document.GetFinalResult(field.Name);
            if (recognitionResult == null)
            {
                RecognitionSource recSource = GetCurrentRecognitionSource();
                recognitionResult = new RecognitionResult(recSource);
            }
            else
            {
                recognitionResult.RecognitionSource = GetCurrentRecognitionSource();
            }

            recognitionResult.Text = value;
            // The internal value is cleared so an old parsed value cannot go with the new text.
            // Only text-type fields get the text copied back as their value.
            recognitionResult.InternalValue = null;
            recognitionResult.FieldName = field.Name;
            if (alternatives != null)
                recognitionResult.Alternatives = alternatives;
            recognitionResult.FieldId = field.Id;

            string setNameForDocument = field.Name;

            if (field.IsTextType())
            {
                recognitionResult.InternalValue = recognitionResult.Text;
            }

            if (!string.IsNullOrWhiteSpace(useRegionFromFieldName))
            {
                var regSrc = _document.GetFinalResult(useRegionFromFieldName);
                if (regSrc != null)
                {
                    // An index inside AlternativeResults copies that alternative's position. For
                    // example, index 2 with three alternatives uses the third one, while index 3,
                    // or -1, falls back to the main result's page and region.
                    if (index > -1 && regSrc.AlternativeResults != null && regSrc.AlternativeResults.Count > index)
                    {
                        var copySrc = regSrc.AlternativeResults[index];
                        recognitionResult.Page = copySrc.Page;
                        recognitionResult.Region = copySrc.Region;
                        recognitionResult.ScaledRegion = copySrc.ScaledRegion;
                    }
                    else
                    {
                        recognitionResult.Page = regSrc.Page;
                        recognitionResult.Region = regSrc.Region;
                        recognitionResult.ScaledRegion = regSrc.ScaledRegion;
                    }
                }
            }

            _document.AddFinalResult(setNameForDocument, recognitionResult);
        }

        /// <summary>
        /// Gibt die Quelle für der Erkennung anhand vom Modus= der Stelle an der das Skript gerade ausgeführt wird an.
        /// </summary>
        /// <returns></returns>
        private RecognitionSource GetCurrentRecognitionSource()
        {
            RecognitionSource retValue;

            if (_document.Mode == ManagerMode.QuickIndex)

            {
                retValue = RecognitionSource.QuickIndex;
            }
            else
            {
                retValue = RecognitionSource.FreeForm;
            }

            return retValue;
        }

        /// <summary>
        /// Only the validity changes, marked as an exact database comparison. Unlike
        /// SetFieldToSafe, the Dark flag is left alone.
        /// </summary>
        public void SetFieldToSafeByDatabase(string fieldNameOrInternalFieldName)
        {
            Field field = TryGetFieldByNameOrInternalName(fieldNameOrInternalFieldName);
            SetFieldState(field, new ValidityContainer(ValidityState.Safe, ValiditySource.DataBaseComparisonExact));
        }

        /// <summary>
        /// An unknown field does not throw; it gives a null validity and a null value. A known
        /// field without a result also gives a null validity, with an empty string or null as the
        /// value depending on the field's format type.
        /// </summary>
        public ValidityContainer GetValidityAndValue(string internalName, out object internalValue)
        {
            Field field = TryGetFieldByNameOrInternalName(internalName, false);
            if (field != null)
            {
                ValidityContainer validityContainer = null;
                RecognitionResult recognitionResult = null;
                internalValue = GetFieldValue(field, out validityContainer, out recognitionResult);
                return validityContainer;
            }

            internalValue = null;
            return null;
        }

 

        public string GetSenderNumber()
        {
            IFieldService fieldService = ServiceFactory.Get<IFieldService>();
            // The sender number is whatever is stored in the field with internal name
            // "SupplierRefId".
            Field field = fieldService.GetFieldByInternalName("SupplierRefId");
            var value = this.GetFieldValue(field.Id);
            // A non-null value is always turned into text, so an empty stored text gives "".
            if (value != null)
            {
                return value?.ToString() ?? "";
            }

            return "";
        }

        /// <summary>
        /// Uses the "SupplierRefId" value as the customer number to find an address for the
        /// document's client and profile. It returns null when there is no value, no address, or no
        /// name.
        /// </summary>
        public string GetSenderName()
        {
            IFieldService fieldService = ServiceFactory.Get<IFieldService>();
            Field field = fieldService.GetFieldByInternalName("SupplierRefId");
            var value = this.GetFieldValue(field.Id);
            string senderNmbr = null;
            string senderName = null;
            if (value != null)
            {
                senderNmbr = value.ToString();
                if (!string.IsNullOrWhiteSpace(senderNmbr))
                {
                    IAddressService addressService = Kernel.Instance.Get<IAddressService>();

                    Address address = addressService.GetByClient(senderNmbr, _document.ClientId, _document.ProfileId, AddressType.Customer);
                    if (address != null)
                    {
                        senderName = address.Name;
                        if (string.IsNullOrWhiteSpace(senderName))
                        {
                            // Only a debugging aid that breaks once when a debugger is attached.
                            // The return value is not affected.
                            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Absendername nicht gesetzt!");
                        }
                    }
                    else
                    {
                        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Absenderadresse nicht gefunden!");
                    }
                }
            }

            return senderName;
        }

        /// <summary>
        /// Same behaviour as GetFinalResult(string): both return a converted copy, or a new empty
        /// DocumentField when nothing is stored.
        /// </summary>
        public DocumentField GetOrCreateFieldResult(string fieldNameOrInternalFieldName)
        {
            return GetFieldResult(fieldNameOrInternalFieldName);
        }

        public DocumentField GetFinalResult(string fieldNameOrInternalFieldName)
        {
            return GetFieldResult(fieldNameOrInternalFieldName);
        }

        /// <summary>
        /// Returns the stored result object itself, so changing it changes the document. When the
        /// name is not a known field, it tries the raw name as a key in Results and returns null
        /// otherwise.
        /// </summary>
        public ISimpleRecognitionResult GetSimpleRecognitionResult(string fieldNameOrInternalFieldName)
        {
            Field field = TryGetFieldByNameOrInternalName(fieldNameOrInternalFieldName, false);

            if (field != null)
            {
                return GetFinalResult(field);
            }
            else
            {
                _log.WarnFormat("Feld mit dem InteralName {0} nicht vorhanden!", fieldNameOrInternalFieldName);


                if (_document.Results.ContainsKey(fieldNameOrInternalFieldName))
                {
                    _log.InfoFormat("Ergebniss für Feldname {0} vorhanden!", fieldNameOrInternalFieldName);
                    return _document.Results[fieldNameOrInternalFieldName];
                }

                return null;
            }
        }



        /// <summary>
        /// Never returns a stored object directly. It converts the result into a new DocumentField,
        /// so assigning properties on the returned field does not change the stored result. When
        /// nothing is found, a field is created for the name with no value.
        /// </summary>
        public DocumentField GetFieldResult(string fieldNameOrInternalFieldName)
        {
            Field field = TryGetFieldByNameOrInternalName(fieldNameOrInternalFieldName, false);
            if (field != null)
            {
                RecognitionResult recognitionResult = GetFinalResult(field);
                if (recognitionResult != null)
                {
                    return ConvertToDocumentField(recognitionResult);
                }
            }
            else
            {
                _log.WarnFormat("Feld mit dem InteralName {0} nicht vorhanden!", fieldNameOrInternalFieldName);

                // The name may still be a results key even when the field service does not know
                // it, so the raw name is tried as a dictionary key.
                if (_document.Results.ContainsKey(fieldNameOrInternalFieldName))
                {
                    _log.InfoFormat("Ergebniss für Feldname {0} vorhanden!", fieldNameOrInternalFieldName);

                    var recognitionResult = _document.Results[fieldNameOrInternalFieldName];
                    if (recognitionResult != null)
                    {
                        return ConvertToDocumentField(recognitionResult);
                    }
                }

            }

            DocumentFieldCreator creator = new DocumentFieldCreator();

            DocumentField documentField = creator.Create(fieldNameOrInternalFieldName, null);

            return documentField;
        }

        /// <summary>
        /// Liefert das Feld anhand vom Namen zurück.
        /// </summary>
        /// <param name="fieldNameOrInternalFieldName">Der Name des internen Namen.</param>
        /// <returns>Das angeforderte Feld.</returns>
        /// <exception cref="System.Exception">Ein Feld mit dem Namen  + fieldNameOrInternalFieldName +  existiert nicht.</exception>
        private Field TryGetFieldByNameOrInternalName(string fieldNameOrInternalFieldName, bool throwExOnMissing = true)
        {
            if (string.IsNullOrWhiteSpace(fieldNameOrInternalFieldName))
                throw new ArgumentNullException(nameof(fieldNameOrInternalFieldName));

            IFieldService fieldService = ServiceFactory.Get<IFieldService>();

            Field field = fieldService.GetField(fieldNameOrInternalFieldName) ?? fieldService.GetFieldByInternalName(fieldNameOrInternalFieldName);

            if (throwExOnMissing && field == null)
            {
                throw new Exception("Ein Feld mit dem Namen " + fieldNameOrInternalFieldName + " existiert nicht.");
            }

            return field;
        }

        /// <summary>
        /// Copies the listed properties into a new DocumentField and converts each entry of
        /// MultipleValues recursively, so nested values become DocumentFields too.
        /// </summary>
        private static DocumentField ConvertToDocumentField(RecognitionResult recognitionResult)
        {
            DocumentField documentField = new DocumentField();

            documentField.FieldId = recognitionResult.FieldId;
            documentField.FieldName = recognitionResult.FieldName;
            documentField.InternalNameOfField = recognitionResult.InternalNameOfField;

            documentField.Text = recognitionResult.Text;
            documentField.InternalValue = recognitionResult.InternalValue;
            documentField.Region = recognitionResult.Region;
            documentField.Page = recognitionResult.Page;
            documentField.RecognitionSource = recognitionResult.RecognitionSource;
            documentField.LookupViewResult = recognitionResult.LookupViewResult;
            documentField.ClientId = recognitionResult.ClientId;
            documentField.Validity = recognitionResult.Validity;
            documentField.MultipleValues = new List<DocumentField>();
            documentField.SplitDistribution = recognitionResult.SplitDistribution;
            documentField.SplitDistributionIndex = recognitionResult.SplitDistributionIndex;

            foreach (var mv in recognitionResult.MultipleValues)
            {
                DocumentField mvDocField = ConvertToDocumentField(mv);
                documentField.MultipleValues.Add(mvDocField);
            }

            return documentField;
        }

        /// <summary>
        /// Returns false on the first field that has no validity, has a null value or is not safe.
        /// An empty list gives true.
        /// </summary>
        protected bool AllFieldsSafe(List<string> listOfInternalnamesToCheck)
        {
            bool allfieldSafe = true;

            foreach (var attributeFieldname in listOfInternalnamesToCheck)
            {
                object originalValue = null;
                ValidityContainer resultOriginalValue =
                    this.GetValidityAndValue(attributeFieldname, out originalValue);
                if (resultOriginalValue == null)
                {
                    return false;
                }

                if (originalValue == null)
                {
                    return false;
                }

                if (!resultOriginalValue.IsSafe())
                {
                    return false;
                }
            }

            return allfieldSafe;
        }

        public void SetFieldValue(int fieldId, object internalValue, ValidityContainer state, int rowId = -1, int tableId = -1, RecognitionSource recognitionSource = RecognitionSource.NotSet)
        {
            IFieldService fieldService = ServiceFactory.Get<IFieldService>();
            Field field = fieldService.GetField(fieldId);

            // The text is derived from the internal value's default format. Because an internal
            // value is passed on, the core setter skips parsing.
            string text = internalValue.ToStringByDefaultFormat();

            // The validity passed to the core is null, so an existing validity is kept or the
            // default is assigned.
            SetFieldValue(field, text, internalValue, null, recognitionSource);
        }

        /// <summary>
        /// Throws when no field has the id, then goes through the long overload into the core
        /// setter with no text and no internal value.
        /// </summary>
        public void SetFieldValidity(int fieldId, ValidityContainer validity, int rowId = -1, int tableId = -1)
        {
            IFieldService fieldService = ServiceFactory.Get<IFieldService>();
            Field field = fieldService.GetField(fieldId);

            if (field == null)
                throw new Exception("Ein Feld mit der Id " + fieldId + " existiert nicht.");

            SetFieldValue(field, true, null, null, false, validity, rowId, tableId);
        }

        /// <summary>
        /// Forwards the text, internal value, validity and source to the core setter.
        /// </summary>
        public void SetFieldValue(Field field, bool onlyValidity, string textValue, object internalValue, bool onlyIfNotCompleted, ValidityContainer validity, int rowId = -1, int tableId = -1, RecognitionSource recognitionSource = RecognitionSource.NotSet)
        {
            SetFieldValue(field, textValue, internalValue, validity, recognitionSource);
        }

        /// <summary>
        /// Calls the overload above with onlyValidity set to false.
        /// </summary>
        public void SetFieldValue(Field field, string text, object internalValue, bool onlyIfNotCompleted, ValidityContainer validity, int rowId = -1, int tableId = -1, RecognitionSource recognitionSource = RecognitionSource.NotSet)
        {
            SetFieldValue(field, false, text, internalValue, onlyIfNotCompleted, validity, rowId, tableId, recognitionSource);
        }

        /// <summary>
        /// Reads the document type id from the current document.
        /// </summary>
        public int GetDoctypeId()
        {
            return _document.GetDoctypeId();
        }

        /// <summary>
        /// Schreibt eine Logeintrag in die Datenbank (Log-Protokoll).
        /// </summary>
        /// <param name="message">Die Nachricht die eingetragen wird.</param>
        /// <param name="logtype">Die Art es Eintrages.</param>
        protected void WriteLog(string message, string logtype = "Info")
        {
            if (_initializationState != InitializationState.Initialized)
                throw new OperationCanceledException("Initialize first!");

            _logService.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName, _stationName);
        }

        /// <summary>
        /// Schreibt einen Log Eintrag mit dem Logeintragstyp "Info".
        /// </summary>
        /// <param name="logEntryType">Logeintragstyp</param>
        /// <param name="stationName">Stationsname.</param>
        /// <param name="message">message from TranslationKey.</param>
        protected void WriteLog(string logEntryType, string stationName, string message, string[] messageParameter = null, string documentIssueClass = null, string documentResolveAction = null)
        {
            if (_initializationState != InitializationState.Initialized)
                throw new OperationCanceledException("Initialize first!");

            if (string.IsNullOrWhiteSpace(message))
            {
                message = TranslationKeys.Leer;
            }

            if (string.IsNullOrWhiteSpace(stationName))
            {
                stationName = _stationName;
            }

            if (string.IsNullOrWhiteSpace(logEntryType))
            {
                logEntryType = "Info";
            }

            if (string.IsNullOrEmpty(documentResolveAction))
            {
                documentResolveAction = "";
            }

            if (messageParameter == null || messageParameter.Length == 0)
            {
                messageParameter = new string[] {""};
            }

            if (string.IsNullOrEmpty(documentIssueClass))
            {
                documentIssueClass = "";
            }



            // Only documents with a barcode get a database entry. Without one, the message goes
            // only to the diagnostic log, under the archive id or under "???" when that is blank
            // too.
            if (!string.IsNullOrWhiteSpace(_barcode))
            {
                _log.InfoFormat("{0}: {1}", _barcode, message);
                // Trimmed after the diagnostic log line, so only the database entry gets the
                // trimmed text.
                message = message.Trim();


                _logService.Insert(_archiveId, message, _barcode, logEntryType, EnvironmentTools.UserName, stationName, messageParameter, documentIssueClass, documentResolveAction);
            }
            else if (!string.IsNullOrWhiteSpace(_archiveId))
            {
                _log.InfoFormat("{0}: {1}", _archiveId, message);
            }
            else
            {
                _log.InfoFormat("???: {0}", message);
            }
        }

    }
}
