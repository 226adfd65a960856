using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Domain.Entities.DuplicateCheck
{
    /// <summary>
    /// The duplicates found for a document and the action configured for them.
    /// </summary>
    [Serializable]
    public class DuplicateRecordCheckResult
    {
        public DuplicateRecordAction DuplicateRecordAction { get; set; }
        public List<DuplicateRecord> DuplicateRecords { get; set; } = new List<DuplicateRecord>();

        public bool HasAnyDuplicate => DuplicateRecords != null && DuplicateRecords.Any();
        public string FirstDuplicateBarcode => HasAnyDuplicate ? DuplicateRecords.First().Barcode : null;
        public string FullText => HasAnyDuplicate ? string.Join(Environment.NewLine, DuplicateRecords.Select(r => r.FullDetails)) : string.Empty;

        /// <summary>
        /// Drops the records of the given document, so that it is not its own duplicate.
        /// </summary>
        public void FilterArchiveId(string archiveId)
        {
            DuplicateRecords?.RemoveAll(r => r.ArchiveId == archiveId);
        }
    }
}
