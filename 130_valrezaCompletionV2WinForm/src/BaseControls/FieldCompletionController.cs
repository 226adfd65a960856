/*
 * Holds the per-field state behind a completion control: the value recognized from the document,
 * the value set by completion, and the last entered value, each as display text plus an internal
 * object. SetRecognitionResult and SetCompletionResult derive display text from a value row, the
 * display format or default formatting. Both seed the last-entered pair only while it is still
 * empty. Validity and recognition source are lazily taken from the linked DocumentField and
 * written back to it when set. The display-setting checks read the doctype display setting of the
 * linked field through the session's completion service.
 */
using valreza.AF.Common;
using valreza.AF.Common.Tools;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.FormatProvider;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Learning.Core.IServices.Completion;
using System;
using System.Drawing;
using System.Linq;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.CompletionV2.Services;
using Ninject;
using valreza.Workflow.Core;

namespace valreza.CompletionV2.WinForm.BaseControls
{
    public class FieldCompletionController
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FieldCompletionController));

        /// <summary>
        /// Public delegate field invoked by the InternalCompletionValue setter on every assignment,
        /// including the null assignments made by Reset and ResetData.
        /// </summary>
        public AfterInternalCompletionValueChanged AfterInternalCompletionValueChanged;

        #region private fields

        private string _fieldName;
        private ValidityContainer _validity;
        private bool _documentLoaded = false;
        private DocumentField _documentField = null;
        private string _textFromCompletion = null;
        private string _textFromRecognition = null;
        private object _internalCompletionValue = null;
        private object _recognitionInternalValue = null;
        private object _lastEnteredObject = null;
        private string _lastEnteredText = null;
        private valreza.CaptureThis.Common.Recognition.RecognitionSource _recognitionSource;
        private Field _linkedField = null;
        private Format _displayFormat = null;
        /// <summary>
        /// Raised by SetLastEntered whenever the last entered text or object changes; Reset and
        /// ResetData set it back to zero.
        /// </summary>
        private int _lastEnteredTextRevision;
        private int _valuePage;

        #endregion

        public bool DocumentLoaded
        {
            get => _documentLoaded;
            set => _documentLoaded = value;
        }

        public string DisplayName
        {
            // Prefers the display name from the linked field's doctype display setting. Without a
            // linked field or setting, or when the lookup throws, it falls back to FieldName;
            // exceptions are logged, not rethrown.
            get
            {
                try
                {
                    if (LinkedField != null)
                    {
                        var doctypeDisplaySettingForField = CompletionService.GetDoctypeDisplaySettingForField(LinkedField.Id);
                        if (doctypeDisplaySettingForField != null)
                            return doctypeDisplaySettingForField.DisplayName;
                        else
                            _log.WarnFormat("Für das Feld {0} kann der Displayname nicht geladen werden!", LinkedField);
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }

                return FieldName;
            }
        }

        private static ICompletionService CompletionService => CompletionSession.Instance.CompletionService;

        public ValidityContainer Validity
        {
            get
            {
                // Resolved lazily: taken from the document field when one is set, otherwise
                // defaulting to safe with a manual source. The result is cached until Reset clears
                // it.
                if (_validity == null)
                {
                    if (_documentField != null)
                    {
                        _validity = _documentField.Validity;
                    }

                    if (_validity == null)
                    {
                        _validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Manual);
                    }
                }

                return _validity;
            }
            set
            {
                // Writes through to the document field so both hold the same container; assigning
                // the same reference again does nothing.
                if (_validity != value)
                {
                    _validity = value;

                    if (_documentField != null)
                        _documentField.Validity = _validity;
                }
            }
        }

        public DocumentField DocumentField
        {
            get
            {
                return _documentField;
            }
            set => _documentField = value;
        }

        public string FieldName
        {
            get
            {
                // Each read overwrites the stored name from the linked field: doctype fields
                // always report "Dokumenttyp", other fields their Name. Without a linked field,
                // the last assigned name is returned.
                if (LinkedField != null)
                {
                    if (LinkedField.IsDoctypeField)
                        FieldName = "Dokumenttyp";
                    else
                        FieldName = LinkedField.Name;
                }

                return _fieldName;
            }
            set
            {
                if (_fieldName != value)
                {
                    _fieldName = value;
                }
            }
        }

        /// <summary>
        /// Anzeigetext der Completion
        /// </summary>
        public string TextFromCompletion => _textFromCompletion ?? string.Empty;

        /// <summary>
        /// Internal value of the completion
        /// </summary>
        public object InternalCompletionValue
        {
            get => _internalCompletionValue;
            private set
            {
                _internalCompletionValue = value;

                // The delegate is copied to a local before the null check, so the invoked handler
                // list is the one that was checked.
                var handler = AfterInternalCompletionValueChanged;

                if (handler != null)
                {
                    handler.Invoke(this, new AfterInternalCompletionValueChangedEventArgs(_internalCompletionValue));
                }
            }
        }

        /// <summary>
        /// Sollen alle werte dargestellt werden.
        /// </summary>
        public bool ShowAllTexts { get; set; }

        /// <summary>
        /// Stores a completion value and returns its display text. Returns null, leaving all state
        /// unchanged, when a value-list field rejects a key that is not in its list.
        /// </summary>
        public string SetCompletionResult(object internalValue)
        {
            string text;

            var valueRow = internalValue as IValueRow;
            if (valueRow != null)
            {
                text = valueRow.DisplayValue;
            }
            else
            {
                // Values that are not rows are formatted with DisplayFormat's provider when one is
                // set, otherwise with the default format.
                text = DisplayFormat == null ?
                    internalValue.ToStringByDefaultFormat() :
                    DisplayFormat.FormatProvider.ToString(internalValue);
            }

            // A value whose text is blank is treated as no value at all.
            if (string.IsNullOrWhiteSpace(text) && internalValue != null)
                internalValue = null;

            // When the field expects a value-list row but got a plain value, its formatted text is
            // used as the key into the field's first value list. For example, a value 100 is
            // looked up as key "100", and the matching row and its display text replace the plain
            // value.
            if (internalValue != null && valueRow == null && LinkedField.GetValueType().Equals(typeof(IValueRow)))
            {
                //we need to load the valueRow from the cache/database

                var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                var valueListId = LinkedField.ValueListIds.FirstOrDefault();
                var valueList = valueListService.GetValueList(valueListId);
                var databaseSearchCache = valueListService.CreateDatabaseSearchCache(valueListId);
                valueRow = databaseSearchCache.GetEntryByKey(text, CompletionSession.Instance.ClientId);

                if (valueRow != null)
                {
                    text = valueRow.DisplayValue;
                    internalValue = valueRow;
                }
                else
                {
                    // When the key is not found, lists that allow non-list values get a new row
                    // created for the text, and other lists reject the value.
                    if (valueList.AllowNonListValues)
                    {
                        //should create non existing IValueRow!
                        internalValue = databaseSearchCache.CreateNonExistingValueRow(text, CompletionSession.Instance.ClientId);
                    }
                    else
                    {
                        _log.WarnFormat("Der Wert {0} wurde nicht in der Werteliste {1} des Feldes {2} gefunden und wird nicht verwendet", internalValue, databaseSearchCache.InternalNameOfValueList, FieldName);
                        return null;
                    }
                }
            }

            // Assigning through the property raises AfterInternalCompletionValueChanged.
            InternalCompletionValue = internalValue;

            _textFromCompletion = text;

            // The last-entered pair is only seeded while it is still empty, so an existing
            // last-entered value is kept.
            if (string.IsNullOrWhiteSpace(_lastEnteredText) || _lastEnteredObject == null)
            {
                _lastEnteredText = text;
                _lastEnteredObject = internalValue;
            }

            return text;
        }

        public object LastEnteredObject => _lastEnteredObject;

        public string LastEnteredText => _lastEnteredText ?? string.Empty;

        public int LastEnteredTextRevision => _lastEnteredTextRevision;

        /// <summary>
        /// Blank text forces the value to null. The revision rises only when text or object
        /// differs, with objects compared by reference; setting the same text and the same instance
        /// twice bumps it once.
        /// </summary>
        public void SetLastEntered(string text, object value)
        {
            if (string.IsNullOrWhiteSpace(text))
                value = null;

            if (_lastEnteredObject != value || _lastEnteredText != text)
            {
                _lastEnteredTextRevision++;
            }

            _lastEnteredObject = value;
            _lastEnteredText = text;
        }

        public RecognitionSource RecognitionSource
        {
            get
            {
                // If RecognitionSource is not a valid value, we try to take it from the DocumentField
                if ((int)_recognitionSource == -1 || _recognitionSource == RecognitionSource.None)
                {
                    if (DocumentField != null)
                    {
                        _recognitionSource = DocumentField.RecognitionSource;
                    }
                }

                return _recognitionSource;
            }
            set
            {
                // Writes a diagnostic trace, but only on one specific debugging machine and only
                // when a source was already set.
                if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.Michael) && !_recognitionSource.IsNoSource()) // only display for system debugging.
                    DebugCTTools.WriteLine4Debug($"FieldCompletionController: Change RecognitionSource for {FieldName}/{_linkedField?.InternalName} from {_recognitionSource} to {value}");

                // The new source is also written through to the document field when one is
                // attached.
                _recognitionSource = value;
                if (DocumentField != null)
                {
                    DocumentField.RecognitionSource = value;
                }
            }
        }

        public Rectangle Region { get; private set; }

        public string TextFromRecognition => _textFromRecognition ?? string.Empty;

        public object RecognitionInternalValue => _recognitionInternalValue;

        public void SetRecognitionResult(string text, object value)
        {
            // Display text comes from the value row, then from the display format, then from plain
            // string conversion. For doctype fields without a display format, the text passed in
            // is kept unchanged.
            if (value is IValueRow valueRow)
            {
                text = valueRow.DisplayValue;
            }
            else
            {
                if (DisplayFormat != null)
                    text = DisplayFormat.FormatProvider.ToString(value);
                else if (!_linkedField.IsDoctypeField)
                    text = $"{value}";
            }

            _textFromRecognition = text;
            _recognitionInternalValue = value;

            // Uses the same seeding rule as SetCompletionResult: the recognition result becomes
            // the last entered value only while none is set.
            if (string.IsNullOrWhiteSpace(_lastEnteredText) || _lastEnteredObject == null)
            {
                _lastEnteredText = text;
                _lastEnteredObject = value;
            }
        }

        public Field LinkedField
        {
            get => _linkedField;
            set => _linkedField = value;
        }

        public int ValuePage
        {
            get => _valuePage;
            private set => _valuePage = value;
        }

        public CompletionFieldBehavior Behavior { get; set; }

        public DoctypeDisplaySetting DoctypeDisplaySettingForField
        {
            // Queried anew on each read, so the checks below may fetch the setting several times.
            get
            {
                if (LinkedField == null)
                    return null;

                int linkedFieldId = LinkedField.Id;

                var ctrl = CompletionSession.Instance.CompletionService.GetDoctypeDisplaySettingForField(linkedFieldId);

                return ctrl;
            }
        }

        public bool IsMandatory => Behavior == CompletionFieldBehavior.MandatoryField;

        public Format DisplayFormat
        {
            get => _displayFormat;
            set => _displayFormat = value;
        }

        /// <summary>
        /// -1 signals that no field is linked.
        /// </summary>
        public int FieldId => LinkedField != null ? LinkedField.Id : -1;

        public void SetPageAndRegion(int page, Rectangle region)
        {
            ValuePage = page;
            Region = region;
        }

        /// <summary>
        /// Sets the properties to there default values.
        /// </summary>
        public void Reset()
        {
            // Prepares for a new document by clearing document field, validity, recognition,
            // completion and last-entered values. Page and region are kept, and handlers are
            // notified of the null completion value.
            _documentLoaded = false;
            _validity = null;
            _documentField = null;
            _lastEnteredObject = null;
            _lastEnteredText = string.Empty;
            _textFromRecognition = string.Empty;
            _recognitionInternalValue = null;
            InternalCompletionValue = null;
            _textFromCompletion = string.Empty;
            _lastEnteredTextRevision = 0;
        }

        /// <summary>
        ///     Check whether the Text should be modified acc. to the settings at the doctype detail screen.
        /// </summary>
        /// <returns>Ob man Darken soll.</returns>
        /// <remarks>This method should be called by any GUI control or user control which is part / is used by a GUI control. </remarks>
        [Obsolete]
        public DarkStatus MustSetText()
        {
            //wenn alles Angezeigt werden soll, nicht darken
            if (ShowAllTexts)
            {
                return DarkStatus.Black;
            }

            if (DoctypeDisplaySettingForField == null)
                return DarkStatus.Black;

            var sourceDisplaySettingsContainer = DoctypeDisplaySettingForField.SourceDisplaySettings;
            var displaySourceSetting = sourceDisplaySettingsContainer[RecognitionSource];
            if (displaySourceSetting != null && displaySourceSetting.SettingValue.SourceSettingValue == ValueDisplaySourceSettingValue.Value.AlwaysShowValue)
                return DarkStatus.Black;

            var stateDisplaySettings = DoctypeDisplaySettingForField.StateDisplaySettings;
            var displayStateSetting = stateDisplaySettings[Validity.State];
            if (displayStateSetting == null)
                return DarkStatus.Black;

            switch (displayStateSetting.SettingValue.StateSetting)
            {
                case ValueDisplayStateSettingValue.Value.DoNotShow:
                    return DarkStatus.Dark;

                case ValueDisplayStateSettingValue.Value.AlwaysShowValue:
                    return DarkStatus.SoftDark;

                case ValueDisplayStateSettingValue.Value.HideValue:
                    return DarkStatus.Black;

                case ValueDisplayStateSettingValue.Value.CorrectCompletion:
                    return DarkStatus.Black;

                default:
                    return DarkStatus.Black;
            }
        }

        /// <summary>
        ///     Check whether the Completion should be corrected acc. to the settings at the doctype detail screen.
        /// </summary>
        /// <returns></returns>
        /// <remarks>This method should be called by any GUI control or user control which is part / is used by a GUI control. </remarks>
        public bool MustCorrectCompletion()
        {
            // True only when the display setting for the current validity state is
            // CorrectCompletion; a missing setting gives false.
            if (DoctypeDisplaySettingForField == null)
                return false;

            var stateDisplaySettings = DoctypeDisplaySettingForField.StateDisplaySettings;
            var displayStateSetting = stateDisplaySettings[Validity.State];
            if (displayStateSetting == null)
                return false;

            return displayStateSetting.SettingValue.StateSetting == ValueDisplayStateSettingValue.Value.CorrectCompletion;
        }

        public bool MustHighlight()
        {
            // Fields without a doctype display setting are always highlighted; with a setting but
            // no entry for the current state, they never are. HighlightOnly, HideValue and
            // AlwaysShowValue highlight.
            if (DoctypeDisplaySettingForField == null)
                return true;

            var stateDisplaySettings = DoctypeDisplaySettingForField.StateDisplaySettings;
            var validityState = Validity.State;
            var validityState1 = validityState == ValidityState.Safe ? ValidityState.Safe : validityState;
            var displayStateSetting = stateDisplaySettings[validityState1];

            if (displayStateSetting == null)
                return false;

            switch (displayStateSetting.SettingValue.StateSetting)
            {
                case ValueDisplayStateSettingValue.Value.HighlightOnly:
                case ValueDisplayStateSettingValue.Value.HideValue:
                case ValueDisplayStateSettingValue.Value.AlwaysShowValue:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Checks if the recognized text is equal to the completed text.
        /// </summary>
        /// <returns></returns>
        public bool AreCompletionAndRecValueEqual()
        {
            bool completionEqualsRecognitionValue;

            // Internal values are compared with object.Equals when both are present. If either is
            // missing, the display texts are compared instead, with null texts counting as empty.
            if (RecognitionInternalValue != null && InternalCompletionValue != null)
            {
                completionEqualsRecognitionValue = object.Equals(InternalCompletionValue, RecognitionInternalValue);
            }
            else
            {
                completionEqualsRecognitionValue = (TextFromCompletion == TextFromRecognition);
            }

            return completionEqualsRecognitionValue;
        }

        public void ResetData()
        {
            // Clears the last-entered and completed values, sets the page to -1 and the region to
            // empty, and notifies handlers. Recognition values, validity and document field are
            // kept.
            _lastEnteredObject = null;
            _lastEnteredText = null;
            InternalCompletionValue = null;
            _textFromCompletion = null;
            Region = Rectangle.Empty;
            ValuePage = -1;
            _lastEnteredTextRevision = 0;
        }

        public bool HasTextChanged(string textToSet, object internalValue)
        {
            // Null text counts as empty. The text counts as changed if it differs from
            // LastEnteredText, or if a last-entered object exists and is not equal to the given
            // value. With no last object only the text is compared, so last ("A", null) against
            // ("A", row) reports no change.
            if (textToSet == null)
                textToSet = string.Empty;
            bool textHasChanged =
                LastEnteredText != textToSet
                || LastEnteredObject != null && !Equals(LastEnteredObject, internalValue);

            return textHasChanged;
        }
    }
}
