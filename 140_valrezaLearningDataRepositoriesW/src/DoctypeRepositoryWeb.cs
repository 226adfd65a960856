/*
 * Serves document types, their fields and tables, and the doctype names through
 * IDoctypeRepository. Each proxy-backed read is passed to WebConnection.Proxy and its result is
 * returned unchanged. The reads come in two shapes: whole-collection calls (all doctypes, all
 * doctype fields, all doctype tables, all names) and a single lookup by id. No state is held and
 * nothing is cached, so every call reaches the proxy.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Doctypes;

namespace valreza.Learning.Data.Repositories.Web
{
    public partial class DoctypeRepositoryWeb : RepositoryBase, IDoctypeRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DoctypeRepositoryWeb));

        /// <summary>
        /// The unit of work goes only to RepositoryBase. The reads below use WebConnection.Proxy
        /// instead.
        /// </summary>
        public DoctypeRepositoryWeb(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// Returns every doctype in one proxy call, with no paging or filtering here.
        /// </summary>
        public List<Doctype> GetAllDoctypes()
        {
            return WebConnection.Proxy.GetAllDoctypes();
        }

        /// <summary>
        /// The lookup by id is resolved on the proxy side. This method adds no null or range check,
        /// so what comes back for an unknown id is decided there.
        /// </summary>
        public Doctype GetDoctype(int id)
        {
            return WebConnection.Proxy.GetDoctype(id);
        }

        /// <summary>
        /// The fields of all doctypes come back together in one list, so a caller that needs one
        /// doctype's fields filters this list itself.
        /// </summary>
        public List<DoctypeField> GetAllDoctypeFields()
        {
            return WebConnection.Proxy.GetAllDoctypeFields();
        }

        /// <summary>
        /// Returns only the names as strings, without Doctype entities, so no ids come with them.
        /// </summary>
        public List<string> GetDoctypeNames()
        {
            return WebConnection.Proxy.GetDoctypeNames();
        }

        /// <summary>
        /// Returns the tables of all doctypes in a single proxy call, mirroring
        /// GetAllDoctypeFields.
        /// </summary>
        public List<DoctypeTable> GetAllDoctypeTables() {
            return WebConnection.Proxy.GetAllDoctypeTables();
        }

        public void DeleteAllDoctypeFieldsForDoctype(int doctypeId)
        {
            throw new NotImplementedException();
        }

        public void DeleteAllDoctypeFieldsForField(int fieldId)
        {
            throw new NotImplementedException();
        }

        public void DeleteAllDoctypeTablesForDoctype(int doctypeId)
        {
            throw new NotImplementedException();
        }

        public void DeleteAllDoctypeTablesForTable(int tableId)
        {
            throw new NotImplementedException();
        }

        public void DeleteDoctype(Doctype doctype)
        {
            throw new NotImplementedException();
        }

        public void DeleteDoctypeField(DoctypeField doctypeField)
        {
            throw new NotImplementedException();
        }

        public void DeleteDoctypeSynonym(DoctypeSynonym doctypeSynonym)
        {
            throw new NotImplementedException();
        }

        public void DeleteDoctypeTable(DoctypeTable doctypeTable)
        {
            throw new NotImplementedException();
        }

        public List<DoctypeSynonym> GetAllDoctypeSynonyms()
        {
            throw new NotImplementedException();
        }

        public Doctype GetDoctypeByName(string name)
        {
            throw new NotImplementedException();
        }

        public DoctypeField GetDoctypeField(int id)
        {
            throw new NotImplementedException();
        }

        public DoctypeSynonym GetDoctypeSynonym(Doctype doctype)
        {
            throw new NotImplementedException();
        }

        public DoctypeSynonym GetDoctypeSynonym(int doctypeId)
        {
            throw new NotImplementedException();
        }

        public void InsertDoctype(Doctype doctype)
        {
            throw new NotImplementedException();
        }

        public void InsertDoctypeField(DoctypeField doctypeField)
        {
            throw new NotImplementedException();
        }

        public DoctypeSynonym InsertDoctypeSynonym(DoctypeSynonym doctypeSynonym)
        {
            throw new NotImplementedException();
        }

        public void InsertDoctypeTable(DoctypeTable doctypeTable)
        {
            throw new NotImplementedException();
        }

        public DoctypeSynonym InsertOrUpdateDoctypeSynonym(DoctypeSynonym doctypeSynonym)
        {
            throw new NotImplementedException();
        }

        public void UpdateDoctype(Doctype doctype)
        {
            throw new NotImplementedException();
        }

        public void UpdateDoctypeField(DoctypeField doctypeField)
        {
            throw new NotImplementedException();
        }

        public void UpdateDoctypeSynonym(DoctypeSynonym doctypeSynonym)
        {
            throw new NotImplementedException();
        }

        public void UpdateDoctypeTable(DoctypeTable doctypeTable)
        {
            throw new NotImplementedException();
        }
    }


}
