using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Lookup.Completion;

namespace valreza.CaptureThis.Common.Recognition
{
    /// <summary>
    /// Das Ergebnis der Erkennung eines Felds: Text, interner Wert, Lage auf der Seite, Quelle und Gültigkeit.
    /// </summary>
    [Serializable]
    public class RecognitionResult : IRecognitionResult, ICloneable
    {
        public RecognitionResult()
        {
        }

        public RecognitionResult(RecognitionSource source)
        {
            RecognitionSource = source;
        }

        public RecognitionResult(RecognitionSource source, int fieldId, string fieldName, string internalNameOfField = null) : this(source)
        {
            FieldId = fieldId;
            FieldName = fieldName;
            OriginalName = fieldName;
            InternalNameOfField = internalNameOfField;
        }

        public Guid Identifier { get; set; }
        public RecognitionType RecognitionType { get; set; }
        public RecognitionSource RecognitionSource { get; set; }
        public DateTime RecognitionDate { get; set; } = DateTime.Now;

        public string FieldName { get; set; }
        public string ItemName { get => FieldName; set => FieldName = value; }
        public int FieldId { get; set; }
        public string InternalNameOfField { get; set; }
        public string InternalFieldName { get => InternalNameOfField; set => InternalNameOfField = value; }
        /// <summary>
        /// Der Feldname bei der Erzeugung, auch nach einer Umbenennung.
        /// </summary>
        public string OriginalName { get; set; }
        public bool IsFormatField { get; set; }
        public bool IsAmountField { get; set; }
        public int ClientId { get; set; }
        public int ProfileId { get; set; }
        public string ArchiveId { get; set; }

        public string ArrayName { get; set; }
        public int ArrayIndex { get; set; }
        public bool IsLineItemResult { get; set; }
        // used by the recognition engine (106): a result of a multi field (one of an array), the script group that
        // found it, and the keyword analyzer whose keyword led to it
        public bool MultiField { get; set; }
        public string Groupname { get; set; }
        public string KeywordAnalyzer { get; set; }

        public int Page { get; set; }
        /// <summary>
        /// Der DMS-Fingerprint, aus dem das Ergebnis stammt.
        /// </summary>
        public DmsFingerprintResult DmsFingerprintResult { get; set; }
        public Rectangle Region { get; set; }
        public Rectangle ScaledRegion { get; set; }
        public int OcrLine { get; set; }
        /// <summary>The OCR line of the linked word (the script's results are read by it); without one, OcrLine.</summary>
        public int Line { get => LinkedOcrItem != null ? LinkedOcrItem.Line : OcrLine; set => OcrLine = value; }

        public string Text { get; set; }
        public object InternalValue { get; set; }
        public string OriginalText { get; set; }
        public List<string> Alternatives { get; set; } = new List<string>();
        public int AlternativeCount { get; set; }
        public int Points { get; set; }

        public bool Recognized { get; set; }
        /// <summary>
        /// Das Ergebnis ist sicher genug für die Dunkelverarbeitung.
        /// </summary>
        public bool Dark { get; set; }
        public SecurityStageType SecurityStageType { get; set; }
        /// <summary>
        /// Beim Ablegen mit verknüpftem OCR-Element wird das Ergebnis als erkannt markiert.
        /// </summary>
        public bool SetToRecognized { get; set; } = true;
        public bool RecognizedFromDatabase { get; set; }

        // Werte aus der Nachbearbeitung und der Prüfung
        public string CompletionText { get; set; }
        public object CompletionInternalValue { get; set; }
        public string CheckedValue { get; set; }
        public object CheckInternalValue { get; set; }

        public OcrItem LinkedOcrItem { get; set; }
        /// <summary>
        /// The letters of the result's region as the OCR engine read them again (080's ResultConfidenceValidationRule).
        /// </summary>
        public OcrLetter[] Letters { get; set; }
        /// <summary>
        /// The OCR items that a result typed over several regions carries (130's MultiSearchRegionControl).
        /// </summary>
        public List<OcrItem> Attributes { get; set; }
        /// <summary>
        /// The OCR lines the result was found in (organisational-level recognition, 106's LineAttacher).
        /// </summary>
        public List<OcrLine> LinkedLines { get; set; }
        /// <summary>
        /// The classifier's result for the page the result was found on (sender free-form recognition).
        /// </summary>
        public string Classification { get; set; }
        /// <summary>
        /// The sender's reference id in the master data; its name is also the internal name of the
        /// sender number field that the validation maps (106's PrototypeValidator).
        /// </summary>
        public string SupplierRefId { get; set; }
        /// <summary>
        /// The conflicting sender fingerprint result of the document, kept on the sender field's final result (106).
        /// </summary>
        public SupplierFingerprintResult SupplierFingerprintConflictResult { get; set; }
        public OcrItem LinkedKeywordItem { get; set; }
        public string Keyword { get; set; }
        public Rectangle KeywordRegion { get; set; }

        public ValidityContainer Validity { get; set; }
        public bool FormatConflict { get; set; }
        public List<int> MatchedFormats { get; set; } = new List<int>();
        public LookupViewResultForCompletion LookupViewResult { get; set; }

        public int DoctypeId { get; set; }
        public int LearningFieldId { get; set; }

        /// <summary>
        /// Links the result to the learning rule that found it.
        /// </summary>
        public void SetLearningRelatedId(int learningFieldId)
        {
            LearningFieldId = learningFieldId;
        }

        public DoctypeFingerprintResult DoctypeFingerprintResult { get; set; }

        /// <summary>
        /// Path of the value in an XML input; empty for results read from OCR.
        /// </summary>
        public string XPath { get; set; }

        public bool IsXmlResult
        {
            get { return !string.IsNullOrEmpty(XPath); }
        }

        /// <summary>
        /// Confidence in percent that a classifier gave the value.
        /// </summary>
        public int Confidence { get; set; }
        public Type ValueType { get; set; }
        public string Synonym { get; set; }
        public bool IsTrainingField { get; set; }
        public bool Exported { get; set; }
        public bool ValidBeforeMerge { get; set; }
        public bool ValidAfterMerge { get; set; }
        public List<RecognitionResult> AlternativeResults { get; set; } = new List<RecognitionResult>();
        public bool HasAnyAlternativeResults => AlternativeResults != null && AlternativeResults.Count > 0;
        public List<RecognitionResult> MultipleValues { get; set; } = new List<RecognitionResult>();
        public decimal SplitDistribution { get; set; }
        public int? SplitDistributionIndex { get; set; }

        /// <summary>
        /// Das Ergebnis des Dokumenttyps (internes Feld "Doctype"), nicht eines Felds.
        /// </summary>
        public bool IsDoctypeResult => InternalNameOfField == "Doctype";

        /// <summary>
        /// Setzen gibt dem Ergebnis den Zustand Safe oder Wrong; die Quelle der Gültigkeit bleibt.
        /// </summary>
        public bool Valid
        {
            get => Validity != null && !Validity.IsWrong();
            set => Validity = new ValidityContainer(value ? ValidityState.Safe : ValidityState.Wrong, Validity?.Source ?? ValiditySource.Unknown, Validity?.MatchingValidity ?? MatchingValidity.Unknown, Validity?.Message);
        }
        public bool Safe => Validity != null && Validity.IsSafe();
        /// <summary>Checked as plausible (ValidityState.Plausible set), e.g. for the recognition statistics (106).</summary>
        public bool Plausible => Validity != null && (Validity.State & ValidityState.Plausible) == ValidityState.Plausible;
        public bool IsEmpty => string.IsNullOrEmpty(Text) && InternalValue == null;

        /// <summary>
        /// Der Wert als Zahl (Beträge tragen ihn als decimal); null ohne Wert oder wenn er keine Zahl ist.
        /// </summary>
        public decimal? GetDecimal()
        {
            return valreza.AF.Common.Converter.DecimalConverter.ToDecimal(InternalValue, null, true);
        }

        public void Set(object internalValue)
        {
            Set(internalValue.ToStringByDefaultFormat(), internalValue);
        }

        public void Set(string formattedText, object internalValue)
        {
            Text = formattedText;
            InternalValue = internalValue;
        }

        /// <summary>
        /// Leert Wert, Gültigkeit und Lage; das Feld (FieldId, InternalNameOfField) nur ohne keepField.
        /// </summary>
        public void ClearData(bool keepAlternatives = false, bool removePosition = true, bool keepField = true)
        {
            if (!keepField)
            {
                FieldId = 0;
                InternalNameOfField = string.Empty;
            }
            Text = "";
            InternalValue = null;
            Validity = ValidityContainer.Default;
            if(!keepAlternatives)
            {
                Alternatives = new List<string>();
            }
            if (removePosition)
            {
                ClearLocation();
            }
            RecognitionDate = DateTime.Now;
        }

        public void ClearLocation()
        {
            Region = Rectangle.Empty;
            ScaledRegion = Rectangle.Empty;
            Page = 1;
            OcrLine = -1;
        }

        public object Clone()
        {
            var clone = (RecognitionResult)MemberwiseClone();
            clone.Alternatives = new List<string>(Alternatives ?? new List<string>());
            clone.MatchedFormats = new List<int>(MatchedFormats ?? new List<int>());
            clone.AlternativeResults = AlternativeResults?.Select(r => (RecognitionResult)r.Clone()).ToList();
            return clone;
        }

        /// <summary>
        /// Eine Kopie mit Wert, Lage und Gültigkeit, ohne die Verweise auf OCR-Elemente und ohne Alternativen (z. B. für Adresslisten).
        /// </summary>
        public RecognitionResult CloneToSmallResult()
        {
            var clone = (RecognitionResult)MemberwiseClone();
            clone.LinkedOcrItem = null;
            clone.LinkedKeywordItem = null;
            clone.LinkedLines = null;
            clone.Attributes = null;
            clone.Alternatives = new List<string>();
            clone.AlternativeResults = new List<RecognitionResult>();
            clone.MultipleValues = new List<RecognitionResult>();
            clone.MatchedFormats = new List<int>(MatchedFormats ?? new List<int>());
            clone.Validity = Validity?.Copy();
            return clone;
        }

        /// <summary>
        /// Eine Regel der Nachvalidierung hat das Ergebnis bestätigt.
        /// </summary>
        public bool RuleValid { get; set; }

        public override string ToString()
        {
            return $"{FieldName}: {Text} (Seite {Page}, {RecognitionSource})";
        }
        public bool IsCompleted { get; set; }
        public OcrType OcrSource { get; set; }
        public string FreeformValue { get; set; }
        public string LearningValue { get; set; }
        public string AddressNumber { get; set; }
        public bool FreeformValueEqual { get; set; }
        public bool LearningValueEqual { get; set; }
        public int Id { get; set; }
        public int FieldTableCloudId { get; set; }
        public bool RecognitionEqualsCompletion { get; set; }
        public bool CheckEqualsCompletion { get; set; }

        // results of the address recognition
        public double TresholdPoints { get; set; }
        public valreza.Recognition.ImproveAndNormalize.FuzzyMatchResultSet MatchResult { get; set; }
        public SupplierFingerprintResult SupplierFingerprintResult { get; set; }
        public object LinkedSupplier { get; set; }
        public valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType AddressType { get; set; }

        /// <summary>
        /// The value-list row that the result holds as its internal value, else null.
        /// </summary>
        public IValueRow InternalValueRow => InternalValue as IValueRow;

        /// <summary>
        /// The key of the value-list row, else the internal value as text.
        /// </summary>
        public string Key => InternalValueRow != null ? InternalValueRow.Key : InternalValue?.ToString();

        public string RecognizedReceiverSynynom { get; set; }
        public int AddressIndexFromFreeform { get; set; }
        public bool HasValue => !IsEmpty;
        public string InternalNameOfFieldOrFieldNameIfEmpty => string.IsNullOrEmpty(InternalNameOfField) ? FieldName : InternalNameOfField;

        public void Reset()
        {
            ClearData();
        }

        /// <summary>
        /// The value of a further fuzzy argument that matched the same row (030's FuzzyImprovementService).
        /// </summary>
        public string ArgumentAlternative { get; set; }

        /// <summary>
        /// Links a new OCR item made from this result's text and place (page, line, region), for a value that
        /// comes from no OCR item, e.g. one read from an e-invoice XML.
        /// </summary>
        public void CreateLinkedOcrItem()
        {
            LinkedOcrItem = new OcrItem { Text = Text, Page = Page, Line = OcrLine, Region = Region };
        }

        /// <summary>
        /// Links the OCR item and takes its place on the page; the text stays as it is.
        /// </summary>
        public void SetOcrItemWithoutText(OcrItem ocrItem)
        {
            LinkedOcrItem = ocrItem;
            if (ocrItem == null) return;
            Region = ocrItem.Region;
            Page = ocrItem.Page;
            OcrLine = ocrItem.Line;
        }

        /// <summary>
        /// Takes the OCR item of the fuzzy match: the one of this field, else the best one that has an item.
        /// </summary>
        public void UpdateOcrItemAndRegionByMatchResult()
        {
            var withItem = MatchResult?.Results.Where(r => r.OcrItem != null).ToList();
            if (withItem == null || withItem.Count == 0) return;
            var match = withItem.FirstOrDefault(r => r.Name == FieldName || r.OldFieldName == FieldName || r.LoadValueFrom == FieldName);
            SetOcrItemWithoutText((match.OcrItem != null ? match : withItem.OrderByDescending(r => r.Treshold).First()).OcrItem);
        }

        /// <summary>
        /// With alternatives switched off (the profile setting DISABLE_ALTERNATIVES) the result keeps none.
        /// </summary>
        public void AdjustResultIfAlternativesExist(bool disableAlternatives)
        {
            if (!disableAlternatives) return;
            AlternativeResults = new List<RecognitionResult>();
            Alternatives = new List<string>();
            AlternativeCount = 0;
        }

        public RecognitionResult CloneWithoutAlternatives()
        {
            var clone = (RecognitionResult)Clone();
            clone.Alternatives = new List<string>();
            clone.AlternativeResults = new List<RecognitionResult>();
            return clone;
        }

        /// <summary>
        /// Swaps the recognised contents of two results; each keeps its own field.
        /// </summary>
        public static void SwapValues(RecognitionResult first, RecognitionResult second)
        {
            var firstCopy = (RecognitionResult)first.Clone();
            CopyValues(second, first);
            CopyValues(firstCopy, second);
        }

        /// <summary>
        /// Takes over the recognised contents of the other result (value, text, validity, source and place on
        /// the document); this result keeps its own field.
        /// </summary>
        public void FillWithDocumentValuesFrom(RecognitionResult other)
        {
            CopyValues(other, this);
        }

        private static void CopyValues(RecognitionResult from, RecognitionResult to)
        {
            to.Text = from.Text;
            to.InternalValue = from.InternalValue;
            to.OriginalText = from.OriginalText;
            to.Alternatives = from.Alternatives;
            to.AlternativeResults = from.AlternativeResults;
            to.Points = from.Points;
            to.Validity = from.Validity;
            to.RecognitionSource = from.RecognitionSource;
            to.Page = from.Page;
            to.Region = from.Region;
            to.ScaledRegion = from.ScaledRegion;
            to.OcrLine = from.OcrLine;
            to.LinkedOcrItem = from.LinkedOcrItem;
        }
    }

    public static class RecognitionResultExtensions
    {
        /// <summary>
        /// The recognized value for display: the interpreted value (a date without time) when there is one, else the text.
        /// </summary>
        public static string GetRecognizedValueAsText(this RecognitionResult result)
        {
            if (result == null) return string.Empty;
            if (result.InternalValue is System.DateTime date) return date.ToShortDateString();
            return result.InternalValue != null ? System.Convert.ToString(result.InternalValue, System.Globalization.CultureInfo.CurrentCulture) : result.Text;
        }

        public static bool IsNullOrEmpty(this RecognitionResult result)
        {
            return result == null || result.IsEmpty;
        }

        /// <summary>
        /// The first result, with the others as its alternatives; an empty list gives an empty result.
        /// </summary>
        public static RecognitionResult CreateRecognitonResultWithAlternatives(this List<RecognitionResult> results)
        {
            if (results == null || results.Count == 0)
            {
                return new RecognitionResult();
            }

            var result = results[0].CloneWithoutAlternatives();
            result.AlternativeResults = results.Skip(1).Select(r => r.CloneWithoutAlternatives()).ToList();
            result.Alternatives = result.AlternativeResults.Select(r => r.Text).ToList();
            result.AlternativeCount = result.AlternativeResults.Count;
            return result;
        }
    }
}
