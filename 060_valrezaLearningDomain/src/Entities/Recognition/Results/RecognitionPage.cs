using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Domain.Entities.Recognition.Results
{
    /// <summary>
    /// Recognition results of one page, per field id, with the fingerprints and classifier results
    /// that the page was recognised by.
    /// </summary>
    [Serializable]
    public class RecognitionPage
    {
        public int Page { get; set; }

        public Doctypes.Doctype Doctype { get; set; }

        public int ProfileId { get; set; }

        public bool RecFromLearningTool { get; set; }

        public Dictionary<int, List<RecognitionResult>> Results { get; set; } = new Dictionary<int, List<RecognitionResult>>();

        public List<string> ClassifierResults { get; set; }

        public VariantFingerprint FingerprintByVariantFingerprint { get; set; }

        public DmsFingerprint DmsFingerprint { get; set; }

        /// <summary>
        /// The fingerprint of the page's doctype (used by the recognition engine, 106).
        /// </summary>
        public IFingerprint DoctypeFingerprint { get; set; }

        public int RecognizedDmsFingerprintId { get; set; }

        public int CompletedDmsFingerprintId { get; set; }

        public IFingerprintPageResult IFingerprintPageResult { get; set; }
        public string ArchiveId { get; set; }
        public string CustomerSupplierNumber { get; set; }
        public Suppliers.Supplier Supplier { get; set; }
        public int DoctypeId { get; set; }
        public DateTime RecognitionDate { get; set; }
        public int Id { get; set; }
        public int FingerprintIdByVariantFingerprint { get; set; }
    }
}
