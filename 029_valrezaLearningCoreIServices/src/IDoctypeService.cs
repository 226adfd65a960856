/*
 * Contract for document types and what hangs off them: DoctypeField and DoctypeTable links to
 * fields and line-item tables, lookups by profile, name or id, and a DoctypeSynonym per doctype.
 * Separate Init methods cover doctypes, their fields and their tables. Most link operations come
 * in two forms, keyed either by a pair of ids or by the link entity itself.
 */
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Doctypes;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Core.IServices
{
    /// <summary>
    /// Provides access to document types and their assigned fields, tables and synonyms.
    /// </summary>
    public interface IDoctypeService : IService
    {
        List<Doctype> GetDoctypes(List<int> doctypeIds);
        List<Doctype> GetDoctypes();
        /// <summary>
        /// Omitting the argument passes forceRefresh as false; the field and table variants below
        /// take the same flag.
        /// </summary>
        void InitCache(bool forceRefresh = false);
        void InitDoctypeFieldCache(bool forceRefresh = false);
        void InitDoctypeTableCache(bool forceRefresh = false);
        void Insert(Doctype doctype);
        void Update(Doctype doctype);
        void CreateDoctypeFieldForDoctype(Doctype doctype);
        void DeleteDoctype(Doctype doctype);
        Doctype GetDoctype(int doctypeId);
        List<int> GetFieldIdsForDoctype(Doctype doctype);
        List<DoctypeField> GetDoctypeFields(int doctypeId);
        /// <summary>
        /// Field removal returns a bool, while RemoveTableFromDoctype returns void, so only field
        /// callers receive a result to check.
        /// </summary>
        bool RemoveFieldFromDoctype(int fieldId, int doctypeId);
        /// <summary>
        /// Priority defaults to 0 when omitted; AddTableToDoctype takes no priority and returns
        /// void.
        /// </summary>
        bool AddFieldToDoctype(int fieldId, int doctypeId, int priority = 0);
        DoctypeField GetDoctypeField(int fieldId, int doctypeId);
        void DeleteAllDoctypeFieldsForDoctype(int doctypeId);
        void DeleteAllDoctypeFieldsForField(int fieldId);
        void InsertDoctypeField(DoctypeField doctypeField);
        void UpdateDoctypeField(DoctypeField doctypeField);
        void DeleteDoctypeField(DoctypeField doctypeField);
        void AddTableToDoctype(int tableId, int doctypeId);
        void DeleteAllDoctypeTablesForDoctype(int doctypeId);
        void DeleteAllDoctypeTablesForTable(int tableId);
        void DeleteDoctypeTable(DoctypeTable doctypeField);
        List<int> GetTableIdsForDoctype(Doctype doctype);
        List<DoctypeTable> GetDoctypeTables(int doctypeId);
        void RemoveTableFromDoctype(int tableId, int doctypeId);
        DoctypeTable GetDoctypeTable(int tableId, int doctypeId);
        void InsertDoctypeTable(DoctypeTable doctypeField);
        void UpdateDoctypeTable(DoctypeTable doctypeField);
        List<Doctype> GetDoctypesForProfile(Profile profile);
        /// <summary>
        /// Takes standard doctype definitions plus a list of reserved names and returns the Doctype
        /// list built from them.
        /// </summary>
        List<Doctype> CreateNewDoctypes(List<StandardDoctype> types, List<string> reservedNames);
        void DeleteDoctypeFieldsForField(int fieldId);
        Doctype GetDoctypeByName(string name);
        Doctype TryGetDoctypeByName(string name);
        /// <summary>
        /// Id-keyed overload of GetFieldIdsForDoctype(Doctype); GetDoctypesForProfile likewise
        /// accepts either a Profile or a profile id.
        /// </summary>
        List<int> GetFieldIdsForDoctype(int doctypeId);
        IList<int> GetAllDocTypeTableIdsForProfile(Profile currentProfile);
        List<Field> GetFieldsForDoctype(int doctypeId);
        List<Field> GetFieldsByInternalName(string internalNameOfField, Doctype doctype);
        Doctype GetDefaultDoctype(Profile profile);
        List<Doctype> GetDoctypesForProfile(int profileId);
        List<DoctypeSynonym> GetAllDoctypeSynonyms();
        DoctypeSynonym GetDoctypeSynonym(Doctype doctype);
        DoctypeSynonym GetDoctypeSynonym(int doctypeId);
        DoctypeSynonym InsertDoctypeSynonym(DoctypeSynonym doctypeSynonym);
        /// <summary>
        /// Both insert methods hand a DoctypeSynonym back, whereas UpdateDoctypeSynonym returns
        /// nothing.
        /// </summary>
        DoctypeSynonym InsertOrUpdateDoctypeSynonym(DoctypeSynonym doctypeSynonym);
        void UpdateDoctypeSynonym(DoctypeSynonym doctypeSynonym);
        void DeleteDoctypeSynonym(DoctypeSynonym doctypeSynonym);
    }
}
