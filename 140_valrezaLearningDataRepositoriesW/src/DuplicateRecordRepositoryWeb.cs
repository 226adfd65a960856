/*
 * Implements IDuplicateRecordRepository for the web variant by deriving from RepositoryBase and
 * throwing NotImplementedException from every member, including the style-management calls that
 * return a bool. No call reaches WebConnection.Proxy or any other store, so no duplicate check,
 * search, insert, update or deletion can succeed through this type. Any code that resolves this
 * repository and calls one of its members gets an exception rather than an empty result or false.
 */
using System.Collections.Generic;
using valreza.Learning.Domain.ValueObjects.DublicateChecker;
using System;
using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.DuplicateCheck;

namespace valreza.Learning.Data.Repositories.Web
{
    /// <summary>
    /// Holds only the unit of work; the web connection offers none of its calls, so every member
    /// throws.
    /// </summary>
    public class DuplicateRecordRepositoryWeb : RepositoryBase, IDuplicateRecordRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DuplicateRecordRepositoryWeb));

        /// <summary>
        /// Passes the unit of work to RepositoryBase and stores nothing else, so constructing the
        /// type always succeeds even though each later call throws.
        /// </summary>
        public DuplicateRecordRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {

        }

        public void Delete(string archiveId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The bool return of this method and of the other style methods is never produced, because
        /// the call throws before any result exists.
        /// </summary>
        public bool DeleteDuplicateSelectStyles(DuplicateSelectStyle duplicateSelectStyle)
        {
            throw new NotImplementedException();
        }

        public DuplicateRecord GetDuplicateRecord(int id)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The duplicateSelectMapping parameter defaults to null, so callers may omit it, but the
        /// call throws whether it is supplied or not.
        /// </summary>
        public DuplicateRecordCheckResult GetDuplicateRecords(List<string> invoiceNumbers, string senderNumber, decimal amount, DateTime documentDate, string clientNumber, string barcode, DuplicateSelectMapping duplicateSelectMapping=null)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The overload that takes an archive id throws just like the multi-criteria overload
        /// above; neither form can return records.
        /// </summary>
        public List<DuplicateRecord> GetDuplicateRecords(string archiveId)
        {
            throw new NotImplementedException();
        }

        public List<DuplicateRecord> GetDuplicateRecordsForSearchTerm(string term)
        {
            throw new NotImplementedException();
        }

        public List<DuplicateSelectStyle> GetDuplicateSelectStyles()
        {
            throw new NotImplementedException();
        }

        public void Insert(DuplicateRecord record)
        {
            throw new NotImplementedException();
        }

        public bool InsertDuplicateSelectStyles(DuplicateSelectStyle duplicateSelectStyle)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Clears nothing: the call throws, so no duplicate data is removed through this type.
        /// </summary>
        public void RemoveAllDuplicates()
        {
            throw new NotImplementedException();
        }

        public void Update(DuplicateRecord record)
        {
            throw new NotImplementedException();
        }

        public bool UpdateDuplicateSelectStyles(DuplicateSelectStyle duplicateSelectStyle)
        {
            throw new NotImplementedException();
        }
    }
}
