using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Lookup.Completion;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using Convert = System.Convert;

namespace valreza.Workflow.Core
{
    /// <summary>
    /// A recognized field holding three text/value pairs: the current one, the completion
    /// (user-edited) one and the recognition (original) one.
    /// </summary>
    [Serializable]
    public class DocumentField : ICloneable, ISimpleRecognitionResult
    {
        private string _completionText;
        private object _completionValue;
        private int _fieldId;
        private int _learningFieldId;
        private string _fieldName;
        private object _internalValue;
        private string _recognitionText;
        private object _recognitionValue;
        private string _text;
        private ValidityContainer _validity;
        private LookupViewResultForCompletion _lookupViewResult;
        private int? _splitDistributionIndex;
        private Rectangle _region;
        private List<DocumentField> _multipleValues;
        private DateTime _recognitionDate;
        [NonSerialized]
        private readonly string _buildStack;

        #region Properties

        /// <summary>
        /// Name of the information that is visible in completion
        /// (Hint: You can create internal identifier via 'InternalNameOfField'
        /// </summary>
        public string FieldName
        {
            get { return _fieldName; }
            set
            {
                // Only a rename from a non-blank name is logged; the first assignment stays
                // silent.
                if (!String.IsNullOrWhiteSpace(_fieldName) && _fieldName != value)
                {
                    DebugCTTools.WriteLine4Debug("DocumentField Change FieldName from " + _fieldName + " to " + value, true);
                }
                _fieldName = value;
            }
        }

        public string InternalFieldName
        {
            get { return InternalNameOfField; }
            set
            {
                if (!String.IsNullOrWhiteSpace(InternalNameOfField) && InternalNameOfField != value)
                {
                    DebugCTTools.WriteLine4Debug("DocumentField Change InternalNameOfField from " + InternalNameOfField + " to " + value, true);
                }
                InternalNameOfField = value;
            }
        }

        [Obsolete("Use InternalFieldName")]
        public string InternalNameOfField { get; set; }

        public string InternalNameOfFieldOrFieldNameIfEmpty
        {
            get
            {
                return !String.IsNullOrWhiteSpace(InternalNameOfField)
                           ? InternalNameOfField
                           : FieldName;
            }
        }

        public int FieldId
        {
            get { return _fieldId; }
            set { _fieldId = value; }
        }

        public int LearningFieldId
        {
            get { return _learningFieldId; }
            set { _learningFieldId = value; }
        }

        public int DoctypeId { get; set; }

        public bool IsDoctype
        {
            get { return DoctypeId > 0; }
        }

        public int SupplierId { get; set; }

        public bool HasValue
        {
            get { return !IsEmpty; }
        }

        /// <summary>
        /// A field with blank text still counts as filled when it has alternatives or multiple
        /// values.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(_text)) return false;
                if (Alternatives != null && Alternatives.Any()) return false;
                if (MultipleValues != null && MultipleValues.Any()) return false;
                return true;
            }
        }

        /// <summary>
        /// Sets the value of the field. The text (for display) will be the default format
        /// </summary>
        /// <param name="internalValue"></param>
        public void Set(object internalValue)
        {
            // Throws a NullReferenceException when internalValue is null unless
            // ToStringByDefaultFormat is an extension that accepts null.
            Set(internalValue.ToStringByDefaultFormat(), internalValue);
        }

        /// <summary>
        /// Sets Text (for Display) and Internal Value. For Recognition, Completion is set as well.
        /// </summary>
        /// <param name="formattedText"></param>
        /// <param name="internalValue"></param>
        public void Set(string formattedText, object internalValue)
        {
            Text = formattedText;
            InternalValue = internalValue;
        }

        /// <summary>
        /// CompletionText, but cannot be null. Sets RecognitionText as well.
        /// </summary>
        public string Text
        {
            get { return _text ?? string.Empty; }
            // Setting Text also overwrites recognition and completion text, so it resets the
            // edit-tracking comparison; the timestamp moves only on a real change.
            set
            {
                if (_text != value)
                {
                    RecognitionDate = DateTime.Now;
                }
                _text = value;
                RecognitionText = value;
                CompletionText = value;
            }
        }

        /// <summary>
        /// Value of the field from the Completion, having a proper type
        /// Also sets the Recognition Value which will be tracked as the original value.
        /// </summary>
        public object InternalValue
        {
            get { return _internalValue; }
            // Recognition and completion values are set first and always, even if the value is
            // unchanged; the change event fires only on a reference change.
            set
            {
                RecognitionInternalValue = value;
                CompletionInternalValue = value;

                if (_internalValue != value)
                {
                    _internalValue = value;
                    // Text is only derived from the value when no text exists, e.g. Set("", 5)
                    // ends with text "5".
                    if (string.IsNullOrWhiteSpace(_text) && InternalValue != null)
                    {
                        _text = InternalValue.ToStringByDefaultFormat();
                    }
                    RecognitionDate = DateTime.Now;
                    OnInternalValueChanged();
                }
            }
        }

        /// <summary>
        /// Gets InternalValue as IValueRow. If not castable, we get null.
        /// </summary>
        public IValueRow InternalValueRow
        {
            get { return InternalValue as IValueRow; }
        }

        /// <summary>
        /// Text value of the Field in Completion, cannot be null.
        /// </summary>
        public string CompletionText
        {
            get { return _completionText ?? string.Empty; }
            set
            {
                _completionText = value;
            }
        }

        /// <summary>
        /// Typed value of the Field in Completion
        /// </summary>
        public object CompletionInternalValue
        {
            get { return _completionValue; }
            set
            {
                // Reference comparison: boxed value types such as two separately boxed 5s count as
                // different and refresh the timestamp.
                if (_completionValue != value)
                {
                    _completionValue = value;
                    if (string.IsNullOrWhiteSpace(CompletionText) && _completionValue != null)
                    {
                        CompletionText = _completionValue.ToStringByDefaultFormat();
                    }
                    RecognitionDate = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Property set by the recognition. Is used for statistics.
        /// </summary>
        public string RecognitionText
        {
            get { return _recognitionText ?? string.Empty; }
            private set { _recognitionText = value; }
        }

        /// <summary>
        /// Property set by the recognition. Could be seen as the original recogntion result.
        /// </summary>
        public object RecognitionInternalValue
        {
            get { return _recognitionValue; }
            private set 
            {
                if (_recognitionValue != value)
                {
                    _recognitionValue = value;
                    if (string.IsNullOrWhiteSpace(RecognitionText) && _recognitionValue != null)
                    {
                        RecognitionText = _recognitionValue.ToStringByDefaultFormat();
                    }
                    RecognitionDate = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Returns if value of Recognition value is different to Completion value.
        /// For knowing if the user edit the contents.
        /// </summary>
        public bool TextChangedInCompletion { get { return RecognitionText != CompletionText || Text != CompletionText; } }

        /// <summary>
        /// Returns if value of Recognition value is equal to Completion value.
        /// </summary>
        public bool CompletionAndRecognitionTextIsEqual { get { return !TextChangedInCompletion; } }

        /// <summary>
        /// Properties for Ocr-Debugging/Administration
        /// </summary>
        public string OriginalText { get; set; }

        /// <summary>
        /// Bounding box of the recognition result. Set by recognition engine.
        /// </summary>
        public Rectangle Region
        {
            get { return _region; }
            set
            {
                if (!_region.Equals(value))
                {
                    _region = value;
                    OnRegionChanged();
                }
            }
        }

        public bool Dark { get; set; }

        /// <summary>
        /// Page counting starts at 1, because system setting (download preprocessing) are thought to be 1-based.
        /// </summary>
        public int Page { get; set; }

        public int OcrLine { get; set; }

        private RecognitionSource _recognitionSource = RecognitionSource.None;
        public RecognitionSource RecognitionSource
        {
            get { return _recognitionSource; }
            set
            {
                if (_recognitionSource != value)
                {
                    // Only logged on one debug machine, and not when leaving NoSource.
                    if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.DraverioDev) && !_recognitionSource.IsNoSource())
                    {
                        DebugCTTools.WriteLine4Debug(string.Format("DocumentField: Change RecognitionSource for {0}/{1} from {2} to {3}", FieldName, InternalNameOfField, _recognitionSource, value), true);
                    }
                    _recognitionSource = value;
                }
            }
        }

        /// <summary>
        /// Property to list possible choices, e.g. in screen. Needed for Auto-Completion for Date to tryout several parts.
        /// </summary>
        public List<DocumentField> Alternatives { get; set; }

        public List<DocumentField> MultipleValues
        {
            get => _multipleValues;
            set => _multipleValues = value;
        }

        public List<DocumentField> GetResults()
        {
            // MultipleValues is null-checked in IsEmpty but not here, so a null list throws.
            if (MultipleValues.Any())
                return MultipleValues;

            return new List<DocumentField> { this };
        }

        /// <summary>
        /// Property to split the screen in different parts
        /// Hint: Doesn't work well with others than Factor=2, e.g. parts 30% and 70% 
        /// </summary>
        public decimal SplitDistribution
        {
            get => _splitDistribution;
            set => _splitDistribution = value;
        }

        /// <summary>
        /// Property to indicate that the field is a splitted information.
        /// </summary>
        public int? SplitDistributionIndex
        {
            get => _splitDistributionIndex;
            set => _splitDistributionIndex = value;
        }

        /// <summary>
        /// Field is required before we can proceed the document
        /// </summary>
        public bool RequiredForCompletion { get; set; }

        /// <summary>
        /// Field is required before we can export the field.
        /// </summary>
        public bool RequiredForExport { get; set; }

        /// <summary>
        /// Error index of the field. Default is used for Equals(..) comparison
        /// </summary>
        public ValidityContainer Validity
        {
            get
            {
                if (_validity == null)
                    _validity = ValidityContainer.Default;
                return _validity;
            }
            set
            {
                if (_validity == null || !_validity.Equals(value))
                {
                    _validity = value;
                    OnValidityChanged();
                }
            }
        }

        public int ClientId
        {
            get
            {
                // Any non-positive id reads back as -1.
                if (_clientId <= 0)
                    _clientId = -1;
                return _clientId;
            }
            set { _clientId = value; }
        }

        public LookupViewResultForCompletion LookupViewResult
        {
            get { return _lookupViewResult; }
            set { _lookupViewResult = value; }
        }
        #endregion

        private int _clientId = -1;
        private SecurityStageType _securityStageType = SecurityStageType.Free;
        private decimal _splitDistribution = 1.0m;

        /// <summary>
        /// Reset already runs ClearData, so the constructor leaves Text empty, Page 1 and OcrLine
        /// -1.
        /// </summary>
        public DocumentField()
        {
            FieldName = "";
            FieldId = -1;
            Reset();
            RequiredForCompletion = false;
            RequiredForExport = false;
        }

        #region Constructors

        /// <summary>
        /// Details for caller information
        /// </summary>
        public string BuildStack => _buildStack;

        #endregion

        public DocumentField(int fieldId, string fieldName, string internalNameOfField) : this()
        {
            _fieldId = fieldId;
            _fieldName = fieldName;
            InternalNameOfField = internalNameOfField;
        }

        /// <summary>
        /// Reset data but not position and size
        /// </summary>
        public void Reset()
        {
            // Reset fires InternalValueChanged and RegionChanged only if the old value or region
            // differed.
            if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.DraverioDev) && !string.IsNullOrWhiteSpace(Text))
            {
                DebugCTTools.WriteLine4Debug("Reset " + FieldName + "/" + InternalNameOfField, true);
            }
            Text = "";
            OriginalText = "";

            Page = 1;
            OcrLine = -1;
            _recognitionSource = RecognitionSource.None;
            Dark = false;

            InternalValue = null;
            Region = Rectangle.Empty;

            Alternatives = new List<DocumentField>(5);
            MultipleValues = new List<DocumentField>(5);
            Validity = ValidityContainer.Default;
            ClearData();
        }

        /// <summary>
        /// Reset data but not position and size
        /// </summary>
        public void ClearData(bool keepAlternatives = false)
        {
            // Passing keepAlternatives keeps the alternatives list, but location, value and
            // validity are always cleared.
            Text = "";
            InternalValue = null;
            SupplierId = 0;
            Validity = ValidityContainer.Default;
            if (!keepAlternatives)
            {
                Alternatives = new List<DocumentField>();
            }
            ClearLocation();
            RecognitionDate = DateTime.Now;
        }

        public void ClearLocation()
        {
            Region = Rectangle.Empty;
            Page = 1;
            OcrLine = -1;
        }

        /// <summary>
        /// Debugging info to String
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Guards against a field whose value is itself, which would recurse through ToString.
            return InternalValue == this ? $"Field: {FieldName}, Text/Value: {"N/A"} " : $"Field: {FieldName}, Text: {Text} Value: {InternalValue}";
        }

        public object Clone()
        {
            return CreateCopy();
        }

        /// <summary>
        /// Make a deep copy.  Probably best to replace with the Copy mehod below, since that will copy all of the fields.
        /// </summary>
        /// <returns></returns>
        public DocumentField CreateCopy()
        {

            DocumentField copyField = new DocumentField();

            copyField.FieldId = FieldId;
            copyField.FieldName = FieldName;
            copyField.InternalNameOfField = InternalNameOfField;
            copyField.Text = Text;
            copyField.InternalValue = InternalValue;
            copyField.Region = Region;
            copyField.Page = Page;
            copyField.Validity = Validity.Copy();
            copyField.Dark = Dark;
            copyField.OcrLine = OcrLine;
            copyField.OriginalText = OriginalText;
            copyField.Alternatives = new List<DocumentField>(Alternatives);
            copyField.MultipleValues = new List<DocumentField>(MultipleValues);

            return copyField;
        }

        public string SearchTextFromValueListSearch { get; set; }

        public SecurityStageType SecurityStageType
        {
            get => _securityStageType;
            set => _securityStageType = value;
        }

        public bool MustRunLookups { get; set; }

        public DocumentField Copy()
        {
            DocumentField copyField = new DocumentField();

            copyField.FieldId = FieldId;
            copyField.FieldName = FieldName;
            copyField.InternalNameOfField = InternalNameOfField;
            // Value is set before Text, and completion and recognition are assigned afterwards,
            // because each setter overwrites the other pairs.
            copyField.InternalValue = InternalValue;
            copyField.Text = Text;
            copyField.CompletionInternalValue = CompletionInternalValue;
            copyField.CompletionText = CompletionText;
            copyField.RecognitionInternalValue = RecognitionInternalValue;
            copyField.RecognitionText = RecognitionText;
            copyField.RecognitionSource = RecognitionSource;
            copyField.Page = Page;
            copyField.Region = Region;
            copyField.RequiredForCompletion = RequiredForCompletion;
            copyField.RequiredForExport = RequiredForExport;
            copyField.LookupViewResult = LookupViewResult;
            copyField.MustRunLookups = MustRunLookups;
            copyField.OcrLine = OcrLine;
            copyField.OriginalText = OriginalText;
            copyField.SecurityStageType = SecurityStageType;
            copyField.ClientId = ClientId;
            copyField.Validity = Validity.Copy();
            copyField.SplitDistribution = SplitDistribution;
            copyField.SplitDistributionIndex = SplitDistributionIndex;
            copyField.SupplierId = SupplierId;
            copyField.SearchTextFromValueListSearch = SearchTextFromValueListSearch;
            copyField.DoctypeId = DoctypeId;
            copyField.Dark = Dark;
            // Alternatives and multiple values are copied recursively, unlike CreateCopy.
            foreach (var alternative in Alternatives)
            {
                copyField.Alternatives.Add(alternative.Copy());
            }
            foreach (var mv in MultipleValues)
            {
                copyField.MultipleValues.Add(mv.Copy());
            }
            // Set last because the setters above update RecognitionDate to now.
            copyField.RecognitionDate = RecognitionDate;
            return copyField;
        }


        /// <summary>
        /// Event handlers are not serialized, so a deserialized field has no subscribers.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler InternalValueChanged;

        [field: NonSerialized]
        public event EventHandler ValidityChanged;

        [field: NonSerialized]
        public event EventHandler RegionChanged;

        private void OnInternalValueChanged()
        {
            if (InternalValueChanged != null)
            {
                InternalValueChanged(this, new EventArgs());
            }
        }

        private void OnValidityChanged()
        {
            if (ValidityChanged != null)
            {
                ValidityChanged(this, new EventArgs());
            }
        }

        private void OnRegionChanged()
        {
            if (RegionChanged != null)
            {
                RegionChanged(this, new EventArgs());
            }
        }

        public DateTime RecognitionDate
        {
            get { return _recognitionDate; }
            set { _recognitionDate = value; }
        }

        /// <summary>
        /// Drops all subscribers, e.g. before a field is reused or serialized elsewhere.
        /// </summary>
        internal void ClearEvents()
        {
            InternalValueChanged = null;
            ValidityChanged = null;
            RegionChanged = null;
        }
    }
}
