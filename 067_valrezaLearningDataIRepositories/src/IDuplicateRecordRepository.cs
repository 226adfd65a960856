using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.DuplicateCheck;
using valreza.Learning.Domain.ValueObjects.DublicateChecker;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories {
    /// <summary>
    /// Repository interface for getting duplicates
    /// </summary>
    public interface IDuplicateRecordRepository : IRepository {
        /// <summary>
        /// Stores the data used for duplicate checks. Each record belongs to an archive id, and
        /// Delete removes all records for that id.
        /// </summary>
        void Insert(DuplicateRecord record);
        void Update(DuplicateRecord record);
        /// <summary>
        /// Searches records for a free-text term rather than for structured invoice data.
        /// </summary>
        List<DuplicateRecord> GetDuplicateRecordsForSearchTerm(string term);
        /// <summary>
        /// Searches for duplicates in the duplicate table using CI data
        /// </summary>
        /// <param name="invoiceNumbers"></param>
        /// <param name="senderNumber"></param>
        /// <param name="amount"></param>
        /// <param name="documentDate"></param>
        /// <param name="clientNumber"></param>
        /// <param name="duplicateSelectMapping">Overrides the property set in the configuration. If null, it will be determined using configuration.GetDuplicateSelectMapping()</param>
        /// <returns></returns>
        DuplicateRecordCheckResult GetDuplicateRecords(List<string> invoiceNumbers,
            string senderNumber,
            decimal amount,
            DateTime documentDate, string clientNumber, string barcode, DuplicateSelectMapping duplicateSelectMapping=null);

        /// <summary>
        /// Duplicate select styles are managed here. Each change returns a bool telling whether it
        /// succeeded.
        /// </summary>
        List<DuplicateSelectStyle> GetDuplicateSelectStyles();
        bool InsertDuplicateSelectStyles(DuplicateSelectStyle duplicateSelectStyle);
        bool UpdateDuplicateSelectStyles(DuplicateSelectStyle duplicateSelectStyle);
        bool DeleteDuplicateSelectStyles(DuplicateSelectStyle duplicateSelectStyle);
        void Delete(string archiveId);
        /// <summary>
        /// Clears all stored duplicate records, not just those of one document.
        /// </summary>
        void RemoveAllDuplicates();
        /// <summary>
        /// Returns the duplicate records stored for a single archive id.
        /// </summary>
        List<DuplicateRecord> GetDuplicateRecords(string archiveId);
        DuplicateRecord GetDuplicateRecord(int id);

    }
}
