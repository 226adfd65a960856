/*
 * One row of a report on field values over time: the value with its field, page and region, the
 * document's barcode and optional archive id, when and by what source it was created, and its
 * validity and recognition sources and flags.
 */
using System;

namespace valreza.Learning.Domain.Entities.Reports
{
    [Serializable]
    public class FieldValueTimeSeriesData
    {
        public string MatchingValidity { get; set; }
        public string ValidityState { get; set; }
        public bool IsAlternative { get; set; }
        public bool IsReference { get; set; }
        public DateTime DateCreated { get; set; }
        public string CreationSource { get; set; }
        public string FieldSource { get; set; }
        public string Barcode { get; set; }
        public Guid? ArchiveId { get; set; }
        public string FieldName { get; set; }
        public string InternalFieldName { get; set; }
        public string Value { get; set; }
        public int Page { get; set; }
        public string Region { get; set; }
        public string RecognitionSource { get; set; }
        public string ValiditySource { get; set; }
    }
}
