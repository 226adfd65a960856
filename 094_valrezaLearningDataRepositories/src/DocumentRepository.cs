/*
 * Reads and writes rows of the Documents and DocumentFiles tables through parameterized SQL on the
 * unit of work's connection. Every query goes through the private helpers at the end:
 * QueryDocuments and QueryStrings read rows, Scalar reads one value and Execute runs a statement,
 * all with parameters given as alternating name and value. Fill turns a row into an object by
 * matching column names to properties without regard to case, and Insert and Update read those
 * properties back the same way for the WrittenColumns list. The Trained, LastTrainedOn and
 * LastRecognizedForTrainingOn columns together decide which documents MustRecognize returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Doctypes;
using valreza.Data;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Support;
using valreza.Workflow.Core;

namespace valreza.Learning.Data.Repositories
{
    /// <summary>
    /// The Documents table of the learning database (one row per document of the workflow) and
    /// its DocumentFiles. A row is read into every Document property of the same column name.
    /// </summary>
    public class DocumentRepository : RepositoryBase, IDocumentRepository
    {
        /// <summary>
        /// Handed to every command the helpers create or run.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(DocumentRepository));

        /// <summary>The columns that Insert and Update write.</summary>
        private static readonly string[] WrittenColumns =
        {
            "Status", "Lock", "NextStep", "StorageLocation", "AssignedProfileName", "Prio1", "Prio2", "PageNumber",
            "ImportBatchNumber", "Description", "Workflow", "Doctype", "DocCustomType", "DocumentInputType", "CreationTime",
            "LastChangeOn", "ClientId", "ActiveStationId", "ResetCounter", "Barcode", "ExternalArchiveKey", "SenderNumber",
            "ProcessedDark", "CanProcessDark", "AvailableForTraining", "Trained", "DocumentExportSource", "CompletionUser",
            "SupplierId", "LicCounted"
        };

        public DocumentRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        public Document GetById(string docId)
        {
            // An unknown id gives null; if several rows match, the first one read is returned.
            return QueryDocuments("WHERE Id=@id", "id", docId).FirstOrDefault();
        }

        public Document GetByBarcode(string barcode)
        {
            return QueryDocuments("WHERE Barcode=@barcode", "barcode", barcode).FirstOrDefault();
        }

        public List<Document> GetDocuments()
        {
            // An empty clause selects the whole table.
            return QueryDocuments("");
        }

        public List<Document> GetDocumentsByState(int state)
        {
            return QueryDocuments("WHERE Status=@status", "status", state);
        }

        public List<Document> GetDocumentsByStateAndNextStep(int state, int nextStep)
        {
            return QueryDocuments("WHERE Status=@status AND NextStep=@nextStep", "status", state, "nextStep", nextStep);
        }

        public List<Document> GetDocumentsByImportBatch(string batchNumber)
        {
            return QueryDocuments("WHERE ImportBatchNumber=@batch", "batch", batchNumber);
        }

        /// <summary>
        /// The documents of a sender that may be used for training, optionally only the trained ones.
        /// </summary>
        public List<Document> GetTrainingRelevantBySenderNumber(string senderNumber, int clientId, bool onlyTrained)
        {
            // Unlike GetCountForTraining, this never leaves out documents that were processed
            // dark.
            return QueryDocuments("WHERE SenderNumber=@sender AND ClientId=@clientId AND AvailableForTraining=1" + (onlyTrained ? " AND Trained=1" : ""),
                "sender", senderNumber, "clientId", clientId);
        }

        public int GetCountForTraining(string senderNumber, int clientId, bool onlyTrained, bool loadProcessedDark)
        {
            // With onlyTrained true and loadProcessedDark false the clause ends in AND Trained=1
            // AND ProcessedDark=0; with loadProcessedDark true, dark-processed documents are
            // counted as well.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM Documents WHERE SenderNumber=@sender AND ClientId=@clientId AND AvailableForTraining=1"
                                          + (onlyTrained ? " AND Trained=1" : "") + (loadProcessedDark ? "" : " AND ProcessedDark=0"),
                "sender", senderNumber, "clientId", clientId));
        }

        public int GetCountForAddressNumber(string sender, int clientId, string profileName)
        {
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM Documents WHERE SenderNumber=@sender AND ClientId=@clientId AND AssignedProfileName=@profile",
                "sender", sender, "clientId", clientId, "profile", profileName));
        }

        /// <summary>
        /// Documents whose sender number is known but that are not linked to a supplier yet.
        /// </summary>
        public List<Document> GetDocumentsToSenderFix()
        {
            return QueryDocuments("WHERE SupplierId IS NULL AND SenderNumber IS NOT NULL AND SenderNumber<>'' AND ClientId IS NOT NULL");
        }

        public void Insert(Document document)
        {
            if (document == null) throw new ArgumentNullException(nameof(document));
            // Id comes first, then each WrittenColumns name with its value, so every @-name in the
            // VALUES list has a matching parameter.
            var values = new List<object> { "Id", document.Id };
            // GetValue writes null for a column with no matching Document property and for a
            // DateTime.MinValue.
            foreach (var column in WrittenColumns) values.AddRange(new[] { column, GetValue(document, column) });
            Execute("INSERT INTO Documents (Id," + string.Join(",", WrittenColumns) + ") VALUES (@Id," + string.Join(",", WrittenColumns.Select(c => "@" + c)) + ");", values.ToArray());
        }

        public void Update(Document document)
        {
            if (document == null) throw new ArgumentNullException(nameof(document));
            var values = new List<object> { "Id", document.Id };
            foreach (var column in WrittenColumns) values.AddRange(new[] { column, GetValue(document, column) });
            // Id only selects the row, so it never changes; every written column is overwritten,
            // also with null when the property holds null or DateTime.MinValue.
            Execute("UPDATE Documents SET " + string.Join(",", WrittenColumns.Select(c => c + "=@" + c)) + " WHERE Id=@Id;", values.ToArray());
        }

        public void UpdateLicCounted(string documentId, string licCountedChecksum)
        {
            SetColumn(documentId, "LicCounted", licCountedChecksum);
        }

        /// <summary>
        /// The column name is written into the SQL, so only letters, digits and '_' are accepted.
        /// </summary>
        public void UpdateColumnValue(string archiveId, string columnName, string newValue)
        {
            if (string.IsNullOrWhiteSpace(columnName) || !columnName.All(c => char.IsLetterOrDigit(c) || c == '_'))
                throw new ArgumentException("Invalid column name", nameof(columnName));
            SetColumn(archiveId, columnName, newValue);
        }

        public void UpdateLastChangeOn(string archiveId, DateTime datetime)
        {
            SetColumn(archiveId, "LastChangeOn", datetime);
        }

        public void UpdateSenderNumber(string id, string newNumber, int supplierId)
        {
            // Sets the sender number and its supplier together, after which
            // GetDocumentsToSenderFix no longer returns the row.
            Execute("UPDATE Documents SET SenderNumber=@sender, SupplierId=@supplierId WHERE Id=@id;", "sender", newNumber, "supplierId", supplierId, "id", id);
        }

        public void RemoveSenderNumber(string currentExternalNumber, int clientId)
        {
            // Clears every document of that client carrying the number, not a single document.
            Execute("UPDATE Documents SET SenderNumber=NULL, SupplierId=NULL WHERE SenderNumber=@sender AND ClientId=@clientId;", "sender", currentExternalNumber, "clientId", clientId);
        }

        public string GetSenderNumber(string archiveId)
        {
            // No row and a NULL column both come back as null.
            return Scalar("SELECT SenderNumber FROM Documents WHERE Id=@id;", "id", archiveId) as string;
        }

        public void UpdateBarcode(string archiveId, string barcode)
        {
            SetColumn(archiveId, "Barcode", barcode);
        }

        public string GetBarcode(string archiveId)
        {
            return Scalar("SELECT Barcode FROM Documents WHERE Id=@id;", "id", archiveId) as string;
        }

        public void UpdateCanProcessDark(string documentId, bool canProcessDark)
        {
            SetColumn(documentId, "CanProcessDark", canProcessDark);
        }

        public void UpdateAvailableForTraining(string archiveId, bool availableForTraining)
        {
            SetColumn(archiveId, "AvailableForTraining", availableForTraining);
        }

        /// <summary>
        /// Marking a document trained also stamps LastTrainedOn.
        /// </summary>
        public void UpdateTrained(string archiveId, bool trained)
        {
            // LastTrainedOn takes the local time, and MustRecognize compares it with
            // LastRecognizedForTrainingOn; setting false leaves LastTrainedOn unchanged.
            if (trained)
                Execute("UPDATE Documents SET Trained=1, LastTrainedOn=@now WHERE Id=@id;", "now", DateTime.Now, "id", archiveId);
            else
                SetColumn(archiveId, "Trained", false);
        }

        public void SetTrainedStateToFalse(string supplierNumber, int clientId, Profile profile, DocumentInputType documentInputType)
        {
            // The input type is compared by its enum name from ToString, and profile?.Name is null
            // when no profile is given.
            Execute("UPDATE Documents SET Trained=0 WHERE SenderNumber=@sender AND ClientId=@clientId AND AssignedProfileName=@profile AND DocumentInputType=@inputType;",
                "sender", supplierNumber, "clientId", clientId, "profile", profile?.Name, "inputType", documentInputType.ToString());
        }

        public bool IsTrained(string archiveId)
        {
            var value = Scalar("SELECT Trained FROM Documents WHERE Id=@id;", "id", archiveId);
            // No row (null) and a NULL column (DBNull) both count as not trained.
            return value != null && value != DBNull.Value && Convert.ToBoolean(value);
        }

        /// <summary>
        /// Of the given documents of a sender, those that were trained after their last recognition
        /// for training, or were never recognized for it.
        /// </summary>
        public List<string> MustRecognize(List<string> archiveIds, int clientId, string senderNumber)
        {
            // The filter is appended after the IN list, and its parameters are listed before the
            // id parameters.
            return MustRecognize(archiveIds, " AND ClientId=@clientId AND SenderNumber=@sender", "clientId", clientId, "sender", senderNumber);
        }

        public List<string> MustRecognize(List<string> archiveIds)
        {
            return MustRecognize(archiveIds, "");
        }

        private List<string> MustRecognize(List<string> archiveIds, string filter, params object[] parameters)
        {
            // A null or empty list returns an empty list without running a query.
            if (archiveIds == null || archiveIds.Count == 0) return new List<string>();
            var values = parameters.ToList();
            // For ids X and Y this adds a0=X and a1=Y, and the clause reads Id IN (@a0,@a1), so
            // each id is its own parameter.
            for (var i = 0; i < archiveIds.Count; i++) values.AddRange(new object[] { "a" + i, archiveIds[i] });
            // An id comes back when it was never recognized for training, or when LastTrainedOn is
            // later; a NULL LastTrainedOn makes the comparison not true, so such a row only
            // returns when never recognized.
            return QueryStrings("SELECT Id FROM Documents WHERE Id IN (" + string.Join(",", archiveIds.Select((a, i) => "@a" + i)) + ")" + filter
                                + " AND (LastRecognizedForTrainingOn IS NULL OR LastRecognizedForTrainingOn < LastTrainedOn);", values.ToArray());
        }

        public List<string> GetAllArchiveIds(int lastXDocuments = 0)
        {
            // Zero or a negative count returns every id; both forms list the newest CreationTime
            // first.
            return lastXDocuments > 0
                ? QueryStrings("SELECT TOP (@n) Id FROM Documents ORDER BY CreationTime DESC;", "n", lastXDocuments)
                : QueryStrings("SELECT Id FROM Documents ORDER BY CreationTime DESC;");
        }

        public List<string> GetArchiveIdsByClientId(int clientId)
        {
            return QueryStrings("SELECT Id FROM Documents WHERE ClientId=@clientId;", "clientId", clientId);
        }

        public List<string> GetArchiveIdsByStateAndNextStep(int state, int nextStep)
        {
            return QueryStrings("SELECT Id FROM Documents WHERE Status=@status AND NextStep=@nextStep;", "status", state, "nextStep", nextStep);
        }

        public List<string> GetArchiveIdsBySupplierId(int supplierId, DateTime dateLimit)
        {
            // The date limit is inclusive.
            return QueryStrings("SELECT Id FROM Documents WHERE SupplierId=@supplierId AND CreationTime>=@dateLimit;", "supplierId", supplierId, "dateLimit", dateLimit);
        }

        public void SetStatus(string documentId, DocumentStatus documentStatus)
        {
            // Every status change also stamps LastChangeOn with the local time.
            Execute("UPDATE Documents SET Status=@status, LastChangeOn=@now WHERE Id=@id;", "status", (int)documentStatus, "now", DateTime.Now, "id", documentId);
        }

        /// <summary>
        /// Ready again for its next step and unlocked.
        /// </summary>
        public void SetToActive(string documentId)
        {
            Execute("UPDATE Documents SET Status=@status, Lock=0, LastChangeOn=@now WHERE Id=@id;", "status", (int)DocumentStatus.Ready, "now", DateTime.Now, "id", documentId);
        }

        public void SetDocumentIssue(string archiveId, string documentIssue)
        {
            SetColumn(archiveId, "DocumentIssue", documentIssue);
        }

        /// <summary>
        /// A document counts as trained when a file of it in the learning database is trained.
        /// </summary>
        public void CorrectTrainedInDocumentsTable()
        {
            // Documents without any matching file row get 0, so this also resets documents that
            // were marked trained directly.
            Execute("UPDATE Documents SET Trained = CASE WHEN EXISTS (SELECT 1 FROM Files f WHERE f.ArchiveId = Documents.Id AND f.Trained = 1) THEN 1 ELSE 0 END;");
        }

        public int GetSupplierIdByArchiveId(string archiveId)
        {
            var value = Scalar("SELECT SupplierId FROM Documents WHERE Id=@id;", "id", archiveId);
            // Returns -1 when there is no row or no supplier is set.
            return value == null || value == DBNull.Value ? -1 : Convert.ToInt32(value);
        }

        public void UpdateClientNumber(string archiveId, int clientId)
        {
            SetColumn(archiveId, "ClientId", clientId);
        }

        /// <summary>
        /// The oldest ("asc") or newest ("desc") unlocked document that waits for completion, or null.
        /// </summary>
        public string GetNextArchiveIdForCompletion(string sortOrder)
        {
            // Any value other than desc, in any case and including null, sorts ascending, so only
            // the two fixed words ever reach the SQL text.
            var order = string.Equals(sortOrder, "desc", StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC";
            // Locked documents are skipped, and null is returned when no row matches.
            return QueryStrings("SELECT TOP 1 Id FROM Documents WHERE Status=@status AND Lock=0 AND NextStep=@step ORDER BY CreationTime " + order + ";",
                "status", (int)DocumentStatus.Ready, "step", ProcessingStepConstants.Completion).FirstOrDefault();
        }

        public int GetDocumentCount(DocumentStatus[] documentStatus, int[] nextStep)
        {
            var values = new List<object>();
            // Select runs its lambda only when ToList enumerates it, and that is what adds the
            // parameters to values, so ToList must happen before the SQL is built; one status and
            // steps 3 and 5 give Status IN (@s0) AND NextStep IN (@n0,@n1).
            var statuses = (documentStatus ?? new DocumentStatus[0]).Select((s, i) => { values.AddRange(new object[] { "s" + i, (int)s }); return "@s" + i; }).ToList();
            var steps = (nextStep ?? new int[0]).Select((s, i) => { values.AddRange(new object[] { "n" + i, s }); return "@n" + i; }).ToList();
            var where = new List<string>();
            if (statuses.Any()) where.Add("Status IN (" + string.Join(",", statuses) + ")");
            if (steps.Any()) where.Add("NextStep IN (" + string.Join(",", steps) + ")");
            // With both arrays null or empty there is no WHERE, and the whole table is counted.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM Documents" + (where.Any() ? " WHERE " + string.Join(" AND ", where) : "") + ";", values.ToArray()));
        }

        public void GenerateNewRevision(string archiveId)
        {
            // COALESCE treats a NULL revision as 0, so the first call sets 1.
            Execute("UPDATE Documents SET Revision = COALESCE(Revision, 0) + 1 WHERE Id=@id;", "id", archiveId);
        }

        public int GetRevision(string archiveId)
        {
            var value = Scalar("SELECT Revision FROM Documents WHERE Id=@id;", "id", archiveId);
            // Returns 0 when there is no row or no revision yet.
            return value == null || value == DBNull.Value ? 0 : Convert.ToInt32(value);
        }

        public IList<DocumentFile> GetDocumentFiles(string docid)
        {
            var files = new List<DocumentFile>();
            using (var cmd = Command("SELECT * FROM DocumentFiles WHERE DocumentId=@id;", "id", docid))
            using (var reader = cmd.ExecuteReaderWithRetry())
            {
                while (reader.Read())
                {
                    // RowId is handed to the constructor, so Fill is told to skip it.
                    var file = new DocumentFile(Guid.Parse(reader["RowId"].ToString()));
                    Fill(file, reader, "RowId");
                    files.Add(file);
                }
            }
            return files;
        }

        public void InsertDocumentFiles(IList<DocumentFile> documentFiles)
        {
            // A null list inserts nothing; each file is sent as its own INSERT.
            foreach (var file in documentFiles ?? new List<DocumentFile>())
            {
                Execute("INSERT INTO DocumentFiles (RowId,ParentRowId,DocumentId,DocumentFileName,PageCount,CreationTime,OriginHint,Revision) VALUES (@rowId,@parentRowId,@documentId,@fileName,@pageCount,@creationTime,@originHint,@revision);",
                    "rowId", file.RowId.ToString(), "parentRowId", file.ParentRowId.ToString(), "documentId", file.DocumentId, "fileName", file.DocumentFileName,
                    "pageCount", file.PageCount, "creationTime", file.CreationTime, "originHint", file.OriginHint, "revision", file.Revision);
            }
        }

        public void DeleteDocumentFiles(string documentId)
        {
            Execute("DELETE FROM DocumentFiles WHERE DocumentId=@id;", "id", documentId);
        }

        /// <summary>
        /// The column name is concatenated into the statement and only the value is a parameter;
        /// callers pass fixed names except UpdateColumnValue, which checks its name first.
        /// </summary>
        private void SetColumn(string archiveId, string column, object value)
        {
            Execute("UPDATE Documents SET " + column + "=@value WHERE Id=@id;", "value", value, "id", archiveId);
        }

        private static object GetValue(Document document, string column)
        {
            // The lookup ignores case, so WrittenColumns names need not match the property's
            // casing; a missing property yields null.
            var property = typeof(Document).GetProperty(column, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            var value = property?.GetValue(document);
            // DateTime.MinValue is turned into null, so it is never written as a date.
            return value is DateTime date && date == DateTime.MinValue ? null : value;
        }

        private List<Document> QueryDocuments(string where, params object[] parameters)
        {
            var documents = new List<Document>();
            // The where text goes into the SQL as is; every caller passes a fixed clause with
            // @-parameters.
            using (var cmd = Command("SELECT * FROM Documents " + where + ";", parameters))
            using (var reader = cmd.ExecuteReaderWithRetry())
            {
                while (reader.Read())
                {
                    var document = new Document();
                    Fill(document, reader);
                    documents.Add(document);
                }
            }
            return documents;
        }

        /// <summary>
        /// Sets every writable property whose column the row has and is not NULL.
        /// </summary>
        private static void Fill(object target, IDataReader reader, params string[] skip)
        {
            for (var i = 0; i < reader.FieldCount; i++)
            {
                // The column name is matched to a property without regard to case.
                var property = target.GetType().GetProperty(reader.GetName(i), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                // Missing or read-only properties and NULL columns are left at their defaults;
                // skip is compared with the property's declared name, case included.
                if (property == null || property.GetSetMethod() == null || reader.IsDBNull(i) || skip.Contains(property.Name)) continue;
                var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                var value = reader.GetValue(i);
                // Enums are parsed from the value's text, so both a number such as 2 and a member
                // name work; Guids are parsed from text, strings lose trailing spaces, and all
                // other types go through Convert.ChangeType.
                property.SetValue(target, type.IsEnum ? Enum.Parse(type, value.ToString()) : type == typeof(Guid) ? Guid.Parse(value.ToString())
                    : type == typeof(string) ? value.ToString().TrimEnd() : Convert.ChangeType(value, type));
            }
        }

        private List<string> QueryStrings(string sql, params object[] parameters)
        {
            var result = new List<string>();
            using (var cmd = Command(sql, parameters))
            using (var reader = cmd.ExecuteReaderWithRetry())
            {
                while (reader.Read())
                    result.Add(reader[0].ToString().TrimEnd());
            }
            return result;
        }

        private object Scalar(string sql, params object[] parameters)
        {
            using (var cmd = Command(sql, parameters))
                return cmd.ExecuteScalarWithRetry();
        }

        private void Execute(string sql, params object[] parameters)
        {
            // Statements go straight to ParameterizedCommand, while reads build their command
            // through Command and dispose it themselves.
            ParameterizedCommand.Execute(DBConnection, _log, sql, parameters);
        }

        private IDbCommand Command(string sql, params object[] parameters)
        {
            return ParameterizedCommand.Create(DBConnection, _log, sql, parameters);
        }
    }
}
