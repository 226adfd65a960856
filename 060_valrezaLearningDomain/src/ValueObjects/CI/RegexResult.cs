using System;
using valreza.AF.Common.PageOcr;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Domain.ValueObjects.CI
{
    /// <summary>
    /// Ergebnis der Formatprüfung eines Standardformats mit allen passenden <see cref="FormatResult"/>
    /// </summary>
    public class StandardFormatMatchResult : FormatMatchResult
    {
        #region fields
        private OcrItem _ocrItem;
        private object _candidateSource;
        private List<FormatResult> _formats;
        private bool _manualChosenFormat;
        private bool _hasFormatConflict;
        private bool _internalValueEqual;
        private object _completionInternalValue;
        #endregion

        #region ctor
        public StandardFormatMatchResult(string text) : base(text)
        {
        }

        public StandardFormatMatchResult(string text, bool hasFormatConflict, List<FormatResult> formats) : this(text)
        {
            _hasFormatConflict = hasFormatConflict;
            _formats = formats;
        }
        #endregion

        #region properties
        public OcrItem OcrItem
        {
            get { return _ocrItem; }
            set { _ocrItem = value; }
        }

        public object CandidateSource
        {
            get { return _candidateSource; }
            set { _candidateSource = value; }
        }

        public List<FormatResult> FormatResults
        {
            // The list is created lazily, so this getter never returns null, even after a setter
            // call with null.
            get { return _formats ?? (_formats = new List<FormatResult>()); }
            set { _formats = value; }
        }

        /// <summary>
        /// Das erste Ergebnis, sofern es eindeutig ist oder ein Format manuell gewählt wurde, sonst null
        /// </summary>
        public FormatResult SelectedFormatMatchResult
        {
            // Returns the first result when it is the only one, when there is no conflict, or when
            // a format was chosen by hand. The manual choice is expected to have been moved to the
            // front of the list. Only an unresolved conflict with two or more results gives null.
            get
            {
                List<FormatResult> results = FormatResults;
                if (results.Any())
                {
                    if (results.Count == 1)
                    {
                        return results.FirstOrDefault();
                    }
                    if (!HasFormatConflict)
                    {
                        return results.FirstOrDefault();
                    }
                    if (ManualChosenFormat)
                    {
                        return results.FirstOrDefault();
                    }
                }
                return null;
            }
        }

        public bool ManualChosenFormat
        {
            get { return _manualChosenFormat; }
            set { _manualChosenFormat = value; }
        }

        public bool HasUnresolvedFormatConflict
        {
            get { return HasFormatConflict && !ManualChosenFormat; }
        }

        public bool HasFormatConflict
        {
            get { return _hasFormatConflict; }
            set { _hasFormatConflict = value; }
        }

        public bool InternalValueEqual
        {
            get { return _internalValueEqual; }
            set { _internalValueEqual = value; }
        }

        public object CompletionInternalValue
        {
            get { return _completionInternalValue; }
            set { _completionInternalValue = value; }
        }
        #endregion

        #region methods
        public override string ToString()
        {
            return string.Format("InputText: {0}, CompletionInternalValue: {1}, CandidateSource: {2}, HasFormatConflict: {3}, InternalValueEqual: {4}",
                                 InputText, _completionInternalValue, _candidateSource, _hasFormatConflict, _internalValueEqual);
        }

        public override FieldTypeCategory.FieldTypeCategoryEnum GetFieldTypeCategory()
        {
            return FieldTypeCategory.FieldTypeCategoryEnum.Format;
        }

        /// <summary>
        /// A manual format choice does not change this result. Use HasUnresolvedFormatConflict to
        /// account for it.
        /// </summary>
        public override bool? IsOK()
        {
            return !HasFormatConflict;
        }
        #endregion
    }

    /// <summary>
    /// Stellt das Ergebnis dar, wenn ein interner Wert in einen von ToString() formatierten Wert, versucht zu konvertieren wird.
    /// Wenn die Konvertierung erfolgt war oder nicht (<see cref="Success"/>), dann sind folgende Werte belegt:
    /// <para>Wenn <see cref="Success"/> ist <c>true</c></para> InternalResult enthält den konvertierten internen Wert UND FormattedText beinhaltet dann idealerweise 
    /// identischen ausgabeformörmatierten Text, sofern der im Dialog gewählte interne Wert gleich ist.
    /// <para>Wenn <see cref="Success"/> ist <c>false</c></para> sind TEXT und INTERNER WERT entweder leer, oder haben den Wert <see cref="object.ToString"/>
    /// entsprechen.
    /// </summary>
    public class FormatResult
    {
        #region fields
        private bool _success;
        private object _internalResult;
        private string _formattedText;
        private Entities.CI.Format _format;
        [NonSerialized] private readonly string _buildStack;
        #endregion

        #region properties
        public string BuildStack
        {
            get => _buildStack;
        }

        public bool Success
        {
            get { return _success; }
            set { _success = value; }
        }

        public object InternalResult
        {
            get { return _internalResult; }
            set
            {
                // Clearing the cached text makes FormattedText rebuild it from the new value
                // through the FormatProvider.
                _internalResult = value;
                _formattedText = null;
            }
        }

        /// <summary>
        /// Das <see cref="Format"/>, welches validert wurde
        /// </summary>
        public Entities.CI.Format Format
        {
            get { return _format; }
            set { _format = value; }
        }
        #endregion

        public static FormatResult Empty
        {
            // Each access returns a new instance, so changing the result does not affect later
            // callers.
            get { return new FormatResult(false, null); }
        }

        /// <summary>
        /// Gibt die formatierte Ansicht zurück. Ist noch kein Text gesetzt und sind <see cref="_internalResult"/>, <see cref="_format"/> und
        /// dessen FormatProvider nicht null, wird der Text über den FormatProvider erzeugt.
        /// </summary>
        public string FormattedText
        {
            get
            {
                // The text is produced only when none is cached yet. A whitespace-only value that
                // was set explicitly is therefore overwritten by the formatted value.
                if (InternalResult != null
                    && string.IsNullOrWhiteSpace(_formattedText)
                    && Format != null
                    && Format.FormatProvider != null)
                {
                    _formattedText = Format.FormatProvider.ToString(InternalResult);
                }
                return _formattedText;
            }
            set => _formattedText = value;
        }

        #region ctor

        /// <summary>
        /// Der Standardkonstruktor, internalResult wird auf Interner Wert, success im FieldsMatcher auf das Match.Success gesetzt
        /// </summary>
        /// <param name="success"></param>
        /// <param name="internalResult"></param>
        /// <param name="format"></param>
        public FormatResult(bool success, object internalResult, Entities.CI.Format format = null)
        {
            _format = format;
            _success = success;
            _internalResult = internalResult;
        }
        #endregion

        #region methods
        public override string ToString()
        {
            return string.Format("Success: {0}, InternalResult: {1}, Format: {2}",
                                 _success, _internalResult, _format);
        }
        #endregion


    }

    /// <summary>
    /// Container für das Ergebnis beim Formatwahldialog
    /// </summary>
    public class ParseResult
    {
        private bool _hasFormatConflict;
        private readonly ICollection<Entities.CI.Format> _matchedFormats = new List<Entities.CI.Format>();
        private readonly ICollection<FormatResult> _formatResults = new List<FormatResult>();

        /// <summary>
        /// Ist wahr, wenn auf <see cref="ICiDocument"/> gesnapt wurde. Hier verwendet, um zu sehen, OB hier überhaupt ein Snap vorlag.
        /// </summary>
        public bool Matched { get; set; }

        /// <summary>
        /// Internes Format wie bspsw. DateTime für eine Datum
        /// </summary>
        public object ParsedValue { get; set; }

        /// <summary>
        /// formatierter Ausgabewert im Result-Panel des Format-Wahldialogs
        /// </summary>
        public string ParsedText { get; set; }

        /// <summary>
        /// Nachricht, falls es einen Konflikt gab, Ergebnis in <see cref="HasFormatConflict"/>
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Alle <see cref="Entities.CI.Format"/>, bei denen ein Match passted
        /// </summary>
        public ICollection<int> MatchedFormatIds
        {
            // A new list of ids is built on every access. Adding to it does not change
            // MatchedFormats.
            get { return _matchedFormats.Select(x => x.Id).ToList(); }
        }

        /// <summary>
        /// Gibt an, ob es in <see cref="MatchedFormatIds"/> und deren Maskenergebnis mehrere Möglichkeiten gab. Dies heißt dann, dass man den Dialog aktualisieren muss.
        /// </summary>
        public bool HasFormatConflict
        {
            get { return _hasFormatConflict; }
            set { _hasFormatConflict = value; }
        }

        /// <summary>
        /// Gibt alle gematchte Formate zurück. Sollten hier keine Einträge vorhanden sein, dann ist beim Snapping
        /// im <see cref="ICiDocument"/> etwas schiefgegangen.
        /// </summary>
        public ICollection<Entities.CI.Format> MatchedFormats
        {
            get { return _matchedFormats; }
        }

        /// <summary>
        /// Gibt alle Maskenergebnisse, in Verbindung mit <see cref="Entities.CI.Format"/> zurück, die auf den Formatmasken des Formattabellenfelds
        /// im Standardfall mit dem Snap-Wert validert wurden
        /// </summary>
        public ICollection<FormatResult> FormatResults
        {
            get { return _formatResults; }
        }

        public override string ToString()
        {
            return string.Format("Matched: {0}, ParsedValue: {1}, ParsedText: {2}, Message: {3}", Matched,
                                 ParsedValue, ParsedText, Message);
        }
    }

    public class FormatUpdateResult
    {
        private List<CaptureThis.Common.Recognition.RecognitionResult> _badRecognitionResults =
            new List<CaptureThis.Common.Recognition.RecognitionResult>();

        private List<CaptureThis.Common.Recognition.RecognitionResult> _badRecognitionFieldResults =
            new List<CaptureThis.Common.Recognition.RecognitionResult>();

        private List<Entities.Recognition.LearningField> _badFieldTableCloudIds =
            new List<Entities.Recognition.LearningField>();

        private List<Entities.Recognition.LearningField> _badFieldTableSupplierIds =
            new List<Entities.Recognition.LearningField>();
        public List<CaptureThis.Common.Recognition.RecognitionResult> BadRecognitionResults
        {
            get { return _badRecognitionResults; }
            set { _badRecognitionResults = value; }
        }
        public List<CaptureThis.Common.Recognition.RecognitionResult> BadRecognitionFieldResults
        {
            get { return _badRecognitionFieldResults; }
            set { _badRecognitionFieldResults = value; }
        }
        public List<Entities.Recognition.LearningField> BadFieldTableCloudIds
        {
            get { return _badFieldTableCloudIds; }
            set { _badFieldTableCloudIds = value; }
        }

        public List<Entities.Recognition.LearningField> BadFieldTableSupplierIds
        {
            get { return _badFieldTableSupplierIds; }
            set { _badFieldTableSupplierIds = value; }
        }
    }
}
