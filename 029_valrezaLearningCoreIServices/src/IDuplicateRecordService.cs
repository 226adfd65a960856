using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.DuplicateCheck;
using valreza.Learning.Domain.ValueObjects.DublicateChecker;

namespace valreza.Learning.Core.IServices
{
    /// <summary>
    /// Provides functionality to handle duplicates. Swap records, delete records, get records.
    /// </summary>
    public interface IDuplicateRecordService : IService
    {
        /// <summary>
        /// Inserts the duplicate record.
        /// </summary>
        /// <param name="record">The record.</param>
        void Insert(DuplicateRecord record);

        /// <summary>
        /// Updates the duplicate record.
        /// </summary>
        /// <param name="record">The record.</param>
        void Update(DuplicateRecord record);

        /// <summary>
        /// Deletes the duplicate record by document id.
        /// </summary>
        /// <param name="archiveId">The document's archive id.</param>
        void Delete(string archiveId);

        List<DuplicateRecord> GetDuplicateRecordsForSearchTerm(string term);
        /// <summary>
        /// duplicateSelectMapping is optional and defaults to null, so a call without it passes
        /// null.
        /// </summary>
        DuplicateRecordCheckResult GetDuplicateDocuments(DuplicateRecord duplicateRecord, DuplicateSelectMapping duplicateSelectMapping = null);
        List<DuplicateSelectStyle> ServiceGetDuplicateSelectStyles();
        /// <summary>
        /// The three DuplicateSelectStyle writers return a bool, unlike Insert and Update for
        /// records, which return nothing.
        /// </summary>
        bool ServiceInsertDuplicateSelectStyles(DuplicateSelectStyle duplicateSelectStyle);
        bool ServiceUpdateDuplicateSelectStyles(DuplicateSelectStyle duplicateSelectStyle);
        bool ServiceDeleteDuplicateSelectStyles(DuplicateSelectStyle duplicateSelectStyle);
        void RemoveAllDuplicates();
        /// <summary>
        /// Returns a list for one archive id, so several duplicate records can belong to one
        /// document; GetDuplicateRecord fetches a single record by int id.
        /// </summary>
        List<DuplicateRecord> GetDuplicateRecords(string archiveId);
        DuplicateRecord GetDuplicateRecord(int id);
        void InsertOrUpdate(DuplicateRecord record);
    }
}
