/*
 * Bundles what a training step needs about one field. That covers the field and doctype identity,
 * status flags from recognition, OCR and completion, the keyword and value OCR items,
 * fingerprints, fixed-value instructions and a format match result. All data members are plain
 * settable properties that nothing here checks against each other. The two computed properties
 * read FormatMatchResult and treat only a StandardFormatMatchResult as meaningful, so any other
 * result type, or none, makes both false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Files;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.CaptureThis.Common.Training;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.CI;

namespace valreza.Learning.Domain.ValueObjects.Training
{
    /// <summary>
    /// The data a field element control trains: the field, its fingerprint and the found items.
    /// </summary>
    [Serializable]
    public class FieldElementData
    {
        public int FieldId { get; set; }
        public string Fieldname { get; set; }
        public string DisplayName { get; set; }
        public int DoctypeId { get; set; }
        public LearningField LearningField { get; set; }
        public int FingerprintIdToTrainOn { get; set; }
        public bool DoTraining { get; set; }
        public bool NotTrainable { get; set; }
        public bool RecognitionError { get; set; }
        public bool Recognized { get; set; }
        public bool OcrError { get; set; }
        public bool CompletionError { get; set; }
        public bool ValueEqualsCompletion { get; set; }
        public bool NotOnDocument { get; set; }
        public bool TrainedOnDocument { get; set; }
        public bool IsSenderRule { get; set; }
        public bool IsHeaderFieldRule { get; set; }
        public TrainControlMode TrainControlMode { get; set; }
        public OcrItem KeywordItem { get; set; }
        public OcrItem ValueItem { get; set; }
        public CacheField CacheField { get; set; }
        public int NormalizationContainerId { get; set; }
        public FieldProcessingData ProcessingData { get; set; }
        public IFingerprint Fingerprint { get; set; }
        /// <summary>
        /// Both fingerprint lists start null and nothing here creates them, so readers must check
        /// before iterating.
        /// </summary>
        public List<SupplierFingerprint> SupplierFingerprint { get; set; }
        public List<DmsFingerprint> DmsFingerprint { get; set; }
        /// <summary>
        /// FixedValue, SetFixedValue and RemoveFixedValue are independent; this class enforces no
        /// relation between them.
        /// </summary>
        public string FixedValue { get; set; }
        public bool SetFixedValue { get; set; }
        public bool RemoveFixedValue { get; set; }
        public FormatMatchResult FormatMatchResult { get; set; }

        /// <summary>
        /// True when a standard format check found at least one matching format.
        /// </summary>
        public bool FormatMatched
        {
            get
            {
                // The as-cast yields null for a null or non-standard result, which the checks turn
                // into false; a null FormatResults list is false as well. Example: results with
                // Success false and true give true.
                var standardResult = FormatMatchResult as StandardFormatMatchResult;
                return standardResult != null && standardResult.FormatResults != null && standardResult.FormatResults.Any(r => r.Success);
            }
        }

        /// <summary>
        /// True when the standard format check matched more than one format.
        /// </summary>
        public bool FormatConflict
        {
            get
            {
                // Relies on the result's own HasFormatConflict flag instead of counting successful
                // FormatResults here.
                var standardResult = FormatMatchResult as StandardFormatMatchResult;
                return standardResult != null && standardResult.HasFormatConflict;
            }
        }
    }
}
