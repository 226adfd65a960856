/*
 * Disposable repository contract for document types and the records tied to them: doctype fields,
 * doctype tables and doctype synonyms. Each group has its own insert, update and delete methods
 * taking whole entities, while the bulk deletes take an integer id from either the doctype side or
 * the field or table side.
 */
using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories {
    public interface IDoctypeRepository : IRepository, IDisposable {
        /// <summary>
        /// Gets all document types of the related profile
        /// </summary>
        /// <returns>
        /// A <see cref="List{DoctypeDomainModel}"/> containing all document type
        /// </returns>
        List<Doctype> GetAllDoctypes();

        void InsertDoctype(Doctype doctype);
        void UpdateDoctype(Doctype doctype);
        void DeleteDoctype(Doctype doctype);
        Doctype GetDoctype(int id);

        void InsertDoctypeField(DoctypeField doctypeField);
        void UpdateDoctypeField(DoctypeField doctypeField);
        void DeleteDoctypeField(DoctypeField doctypeField);
        /// <summary>
        /// The two bulk field deletes differ in which id selects the rows: fieldId works from the
        /// field side, doctypeId from the doctype side.
        /// </summary>
        void DeleteAllDoctypeFieldsForField(int fieldId);
        void DeleteAllDoctypeFieldsForDoctype(int doctypeId);
        DoctypeField GetDoctypeField(int id);
        List<DoctypeField> GetAllDoctypeFields();

        List<string> GetDoctypeNames();

        void DeleteAllDoctypeTablesForDoctype(int doctypeId);
        void DeleteAllDoctypeTablesForTable(int tableId);
        void InsertDoctypeTable(DoctypeTable doctypeTable);
        void UpdateDoctypeTable(DoctypeTable doctypeTable);
        void DeleteDoctypeTable(DoctypeTable doctypeTable);

        List<DoctypeTable> GetAllDoctypeTables();

        Doctype GetDoctypeByName(string name);


        List<DoctypeSynonym> GetAllDoctypeSynonyms();
        /// <summary>
        /// A synonym can be fetched by Doctype object or by doctype id, so a caller holding only
        /// the id need not load the Doctype first.
        /// </summary>
        DoctypeSynonym GetDoctypeSynonym(Doctype doctype);
        DoctypeSynonym GetDoctypeSynonym(int doctypeId);

        /// <summary>
        /// Insert and insert-or-update return a DoctypeSynonym, unlike Update and Delete, so
        /// callers continue with the returned object.
        /// </summary>
        DoctypeSynonym InsertDoctypeSynonym(DoctypeSynonym doctypeSynonym);
        DoctypeSynonym InsertOrUpdateDoctypeSynonym(DoctypeSynonym doctypeSynonym);
        void UpdateDoctypeSynonym(DoctypeSynonym doctypeSynonym);
        void DeleteDoctypeSynonym(DoctypeSynonym doctypeSynonym);
    }
}
