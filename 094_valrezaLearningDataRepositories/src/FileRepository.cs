/*
 * Reads and writes file records and processing markers in the Files, FileFieldStatus,
 * DeletedDocuments, ProcessedDocuments and ProcessedDocumentsDms tables, and runs two stored
 * procedures that move training data. Each SQL text statement follows one pattern: it is passed
 * through Database.AdjustSqlCommandForOracle, a command is built by Statics.GetCommand on
 * DBConnection, parameters come from Database.GetDbParameter, and it runs through a WithRetry
 * extension. The two stored-procedure calls skip the adjustment step. Rows of Files become File
 * objects in CreateFromReader, which the private GetFile(reader) and GetFiles helpers use for
 * single and list lookups. Most public methods log any exception through the static logger and
 * rethrow it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Files;
using valreza.Learning.Domain.Entities.Files;
using System.Data.Common;
using valreza.Data;
using valreza.Learning.Data.IRepositories;

namespace valreza.Learning.Data.Repositories
{
    /// <summary>
    /// Repository over the file-related tables. The constructor hands the unit of work to
    /// RepositoryBase, and the queries here run on the DBConnection that this class does not
    /// define.
    /// </summary>
    public class FileRepository : RepositoryBase, IFileRepository
    {
        public FileRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {

        }

        /// <summary>
        /// Records an archive ID in DeletedDocuments, using the current time as DeletionDate. A
        /// null or empty ID throws ArgumentNullException before any database work.
        /// </summary>
        public void InsertDeletedDocument(string archiveId)
        {
            if (string.IsNullOrEmpty(archiveId))
                throw new ArgumentNullException(nameof(archiveId));

            try
            {
                string cmdText = "INSERT INTO DeletedDocuments (ArchiveId,DeletionDate) VALUES (@archiveId,@DeletionDate);";
                cmdText = Database.AdjustSqlCommandForOracle(cmdText, this.DBConnection.Connection);
                // The command is built from the adjusted text, not the original. The using block
                // disposes it even when execution throws.
                using (IDbCommand cmd = Statics.GetCommand(cmdText, DBConnection))
                {
                    DbParameter p = Database.GetDbParameter("archiveId", archiveId, this.DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    // DateTime.Now is local time, so DeletionDate follows the clock and time zone
                    // of the machine running this code.
                    p = Database.GetDbParameter("DeletionDate", DateTime.Now, this.DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                _log.Error(ex);

                // The message is upper-cased so the check ignores case. A SqlException whose
                // message contains either marker word is logged and then swallowed, so recording
                // an ID that is already present ends without an error. Any other SqlException is
                // rethrown.
                var message = ex.Message.ToUpper();
                if (!(message.Contains("DUPLICATE") || message.Contains("DOPPELT")))
                {
                    throw;
                }
            }
            catch (Exception ex)
            {
                // Every other exception type lands here and is rethrown. C# requires the narrower
                // SqlException handler to come before this broader one.
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Removes every DeletedDocuments row for the archive ID. The affected-row count is
        /// discarded, so an ID that matches no row is not an error.
        /// </summary>
        public void RemoveDeletedDocument(string archiveId)
        {
            if (string.IsNullOrEmpty(archiveId))
                throw new ArgumentNullException(nameof(archiveId));

            try
            {
                string cmdText = "DELETE FROM DeletedDocuments WHERE ArchiveId=@archiveid;";
                cmdText = Database.AdjustSqlCommandForOracle(cmdText, this.DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(cmdText, DBConnection))
                {
                    DbParameter p = Database.GetDbParameter("archiveid", archiveId, this.DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Inserts a new File and writes the database-generated identity back into file.Id. Only
        /// unsaved files are accepted: a null file, or one whose Id is already positive, throws
        /// ArgumentNullException.
        /// </summary>
        public void InsertFile(File file)
        {
            if (file == null || file.Id > 0)
                throw new System.ArgumentNullException(nameof(file));

            // On SQL Server, the trailing SELECT scope_identity() returns the identity created by
            // this INSERT in the current scope. EntryDate is written only here, because UpdateFile
            // does not set it.
            string cmdText = "INSERT INTO Files(Filename,Originalfilename,EntryDate,ArchiveId,ProfileId,Trained,OcrType,FileStatusInArchive,DocumentFileRowId)VALUES (@finame,@origname,@entdate,@archid,@profid,@trained,@ocrType,@fileStatusInArchive, @DocumentFileRowId);SELECT scope_identity();";
            cmdText = Database.AdjustSqlCommandForOracle(cmdText, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(cmdText, DBConnection))
                {
                    // A null name becomes DBNull so it is sent as SQL NULL. ProfileId and
                    // ArchiveId below are passed unchanged, whereas UpdateFile maps a non-positive
                    // ProfileId and an empty ArchiveId to NULL.
                    object param = file.Filename ?? Convert.DBNull;
                    DbParameter p = Database.GetDbParameter("finame", param, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    param = file.Originalfilename ?? Convert.DBNull;
                    p = Database.GetDbParameter("origname", param, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    p = Database.GetDbParameter("entdate", file.EntryDate, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    p = Database.GetDbParameter("archid", file.ArchiveId, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    p = Database.GetDbParameter("profid", file.ProfileId, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    // Trained is stored as 1 for true and 0 for false here. UpdateFile binds the
                    // bool directly.
                    p = Database.GetDbParameter("trained", Convert.ToInt32(file.Trained), DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    // Both enums are stored by member name, so OcrType.None is written as the text
                    // None. CreateFromReader parses these names back with Enum.Parse, so renaming
                    // an enum member breaks reading rows that are already stored.
                    p = Database.GetDbParameter("fileStatusInArchive", file.FileStatusInArchive.ToString(), DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    p = Database.GetDbParameter("ocrType", file.OcrType.ToString(), DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    p = Database.GetDbParameter("DocumentFileRowId", file.DocumentFileRowId, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    // When GetOracleOutputParameter returns a parameter, the new ID is read from
                    // its Value after a non-query execution. When it returns null, the ID is the
                    // scalar result of scope_identity; for example, a decimal 42 becomes 42. Each
                    // branch overwrites the initial -1.
                    DbParameter integerOutputParam = Database.GetOracleOutputParameter(DBConnection.Connection);
                    Int32 insertId = -1;
                    if (integerOutputParam != null)
                    {
                        cmd.Parameters.Add(integerOutputParam);
                        cmd.ExecuteNonQueryWithRetry();
                        insertId = Convert.ToInt32(integerOutputParam.Value);
                    }
                    else
                        insertId = Convert.ToInt32(cmd.ExecuteScalarWithRetry());

                    // This is assigned only after a successful execution. If anything throws,
                    // file.Id keeps its original non-positive value.
                    file.Id = insertId;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes all field states stored for one file. A fileId of zero or below throws
        /// ArgumentNullException.
        /// </summary>
        public void DeleteFileFieldStateByFile(int fileId)
        {
            if (!(fileId > 0))
                throw new ArgumentNullException(nameof(fileId));

            try
            {
                string cmdText = "DELETE FROM FileFieldStatus WHERE FileId=@fileid;";
                cmdText = Database.AdjustSqlCommandForOracle(cmdText, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(cmdText, DBConnection))
                {
                    DbParameter p = Database.GetDbParameter("fileid", fileId, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// The stored field states of a file, keyed by field id.
        /// </summary>
        public Dictionary<int, FileFieldState> GetFileFieldStates(int fileId)
        {
            // fileId is not checked here, unlike in the delete methods. When no rows match, the
            // empty dictionary is returned.
            var result = new Dictionary<int, FileFieldState>();
            try
            {
                string cmdText = "SELECT FieldId, OcrError, NotOnDocument, CompletionWrong, CannotTrain FROM FileFieldStatus WHERE FileId=@fileid;";
                cmdText = Database.AdjustSqlCommandForOracle(cmdText, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(cmdText, DBConnection))
                {
                    cmd.Parameters.Add(Database.GetDbParameter("fileid", fileId, DBConnection.Connection));
                    // The reader is disposed before the command, because the using blocks are
                    // nested.
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            int fieldId = Convert.ToInt32(reader["FieldId"]);
                            // The indexer is used rather than Add, so a second row with the same
                            // FieldId replaces the first instead of throwing. Each flag goes
                            // through Convert.ToBoolean, so 0 and 1 or bit values both work, but a
                            // DBNull flag makes Convert throw InvalidCastException.
                            result[fieldId] = new FileFieldState(Convert.ToBoolean(reader["OcrError"]), Convert.ToBoolean(reader["NotOnDocument"]),
                                Convert.ToBoolean(reader["CompletionWrong"]), Convert.ToBoolean(reader["CannotTrain"]), fieldId);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Deletes the states of one field across all files. It follows the same positive-ID rule
        /// as DeleteFileFieldStateByFile.
        /// </summary>
        public void DeleteFileFieldStateByField(int fieldId)
        {
            if (!(fieldId > 0))
                throw new ArgumentNullException(nameof(fieldId));

            try
            {
                string cmdText = "DELETE FROM FileFieldStatus WHERE FieldId=@fieldid;";
                cmdText = Database.AdjustSqlCommandForOracle(cmdText, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(cmdText, DBConnection))
                {
                    DbParameter p = Database.GetDbParameter("fieldid", fieldId, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes the Files row whose Id is file.Id. No argument check is made: a null file fails
        /// inside the try, where the error is logged and rethrown, and an Id that matches no row
        /// deletes nothing.
        /// </summary>
        public void DeleteFile(File file)
        {
            string cmdText = "DELETE FROM Files WHERE Id=@id;";
            cmdText = Database.AdjustSqlCommandForOracle(cmdText, DBConnection.Connection);
            try
            {
                DbParameter p = null;

                using (IDbCommand cmd = Statics.GetCommand(cmdText, DBConnection))
                {
                    p = Database.GetDbParameter("id", file.Id, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Overwrites every mutable column of an existing row, found by Id, and leaves EntryDate as
        /// it was inserted. A null file or a non-positive Id throws ArgumentNullException, so new
        /// files must go through InsertFile first.
        /// </summary>
        public void UpdateFile(File file)
        {
            if (file == null || !(file.Id > 0))
                throw new System.ArgumentNullException(nameof(file));

            try
            {
                string cmdText = "UPDATE Files SET Filename=@name,OriginalFilename=@origname,Trained=@trained,ArchiveId=@archid,ProfileId=@profid,OcrType=@ocrType, FileStatusInArchive=@fileStatusInArchive, DocumentFileRowId=@DocumentFileRowId WHERE Id=@id;";
                cmdText = Database.AdjustSqlCommandForOracle(cmdText, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(cmdText, DBConnection))
                {
                    DbParameter p = Database.GetDbParameter("id", file.Id, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    object param = file.Filename ?? Convert.DBNull;
                    p = Database.GetDbParameter("name", param, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    param = file.Originalfilename ?? Convert.DBNull;
                    p = Database.GetDbParameter("origname", param, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    // A ProfileId of 0 or below is written as NULL, so 0 becomes NULL and 7 stays
                    // 7. An empty or null ArchiveId likewise becomes NULL.
                    param = file.ProfileId > 0 ? (object)file.ProfileId : Convert.DBNull;
                    p = Database.GetDbParameter("profid", param, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    param = !string.IsNullOrEmpty(file.ArchiveId) ? file.ArchiveId : Convert.DBNull;
                    p = Database.GetDbParameter("archid", param, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    p = Database.GetDbParameter("trained", file.Trained, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    p = Database.GetDbParameter("ocrType", file.OcrType.ToString(), DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    p = Database.GetDbParameter("fileStatusInArchive", file.FileStatusInArchive.ToString(), DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    p = Database.GetDbParameter("DocumentFileRowId", file.DocumentFileRowId, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Finds the File that matches both the archive ID and the document-file row GUID. It
        /// returns the first such row, or null when none matches. WITH (NOLOCK) is a SQL Server
        /// hint that reads without shared locks, so the result may include changes other
        /// transactions have not committed.
        /// </summary>
        public File GetFileByArchiveId(string archiveId, Guid documentFileRowId)
        {
            string cmdText = "SELECT Id, Filename, OriginalFilename, EntryDate, ProfileId, ArchiveId, Trained, OcrType, FileStatusInArchive, DocumentFileRowId FROM Files WITH (NOLOCK) WHERE ArchiveId=@id AND DocumentFileRowId=@DocumentFileRowId;";
            cmdText = Database.AdjustSqlCommandForOracle(cmdText, DBConnection.Connection);
            try
            {
                DbParameter p = null;

                using (IDbCommand cmd = Statics.GetCommand(cmdText, DBConnection))
                {
                    p = Database.GetDbParameter("id", archiveId, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    p = Database.GetDbParameter("DocumentFileRowId", documentFileRowId, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    // GetFile copies the first row before the reader is disposed. Returning from
                    // inside the using block still runs the disposal.
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        File ret = GetFile(reader);

                        return ret;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns every File with the given archive ID across all document-file rows. An ID with
        /// no rows yields an empty list, and archiveId itself is not validated.
        /// </summary>
        public List<File> GetFilesByArchiveId(string archiveId)
        {
            string cmdText = "SELECT Id, Filename, OriginalFilename, EntryDate, ProfileId, ArchiveId, Trained, OcrType, FileStatusInArchive, DocumentFileRowId FROM Files WITH (NOLOCK) WHERE ArchiveId=@id;";
            cmdText = Database.AdjustSqlCommandForOracle(cmdText, DBConnection.Connection);
            try
            {
                DbParameter p = null;

                using (IDbCommand cmd = Statics.GetCommand(cmdText, DBConnection))
                {
                    p = Database.GetDbParameter("id", archiveId, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        List<File> ret = GetFiles(reader);

                        return ret;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Looks up a File by exact Filename and returns the first match, or null. A null or empty
        /// name throws ArgumentNullException.
        /// </summary>
        public File GetFile(string filename)
        {
            if (string.IsNullOrEmpty(filename))
                throw new System.ArgumentNullException(nameof(filename));

            File ret = null;

            try
            {
                string cmdText = "SELECT Id, Filename, OriginalFilename, EntryDate, ProfileId, ArchiveId, Trained, OcrType, FileStatusInArchive, DocumentFileRowId FROM Files WITH (NOLOCK) WHERE Filename=@filename;";
                cmdText = Database.AdjustSqlCommandForOracle(cmdText, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(cmdText, DBConnection))
                {
                    DbParameter p = Database.GetDbParameter("filename", filename, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        // The returned Filename is replaced with the argument, so it equals what
                        // the caller searched for even where the trimmed column value differs. For
                        // example, an argument of "a.pdf " keeps its trailing space.
                        ret = GetFile(reader);
                        if (ret != null)
                            ret.Filename = filename; // needed due to trim
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return ret;
        }

        /// <summary>
        /// Loads a File by primary key. A non-positive id throws ArgumentNullException, and a
        /// missing row throws ApplicationException with the id in its message. That exception also
        /// passes through the catch below and is logged before it leaves.
        /// </summary>
        public File GetFile(int id)
        {
            if (!(id > 0))
                throw new System.ArgumentNullException(nameof(id));

            try
            {
                string cmdText = "SELECT Id, Filename, OriginalFilename, EntryDate, ProfileId, ArchiveId, Trained, OcrType, FileStatusInArchive, DocumentFileRowId FROM Files WITH (NOLOCK) WHERE Id=@id;";
                cmdText = Database.AdjustSqlCommandForOracle(cmdText, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(cmdText, DBConnection))
                {
                    DbParameter p = Database.GetDbParameter("id", id, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        File ret = GetFile(reader);

                        if (ret == null)
                            throw new System.ApplicationException($"File not found with id: {id}");

                        // CreateFromReader already parsed Id from a row selected by this same id,
                        // so the value does not change.
                        ret.Id = id;

                        return ret;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Loads every Files row into one list in memory. GetFiles reserves capacity for 10000
        /// entries up front.
        /// </summary>
        public List<File> GetFiles()
        {
            try
            {
                string cmdText = "SELECT Id, Filename, OriginalFilename, EntryDate, ProfileId, ArchiveId, Trained, OcrType, FileStatusInArchive, DocumentFileRowId FROM Files WITH (NOLOCK);";
                cmdText = Database.AdjustSqlCommandForOracle(cmdText, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(cmdText, DBConnection))
                {
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        return GetFiles(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Detaches all files from one profile by setting ProfileId to NULL on every row that
        /// references it. A non-positive profileId throws ArgumentNullException.
        /// </summary>
        public void NullProfileId(int profileId)
        {
            if (!(profileId > 0))
                throw new ArgumentNullException(nameof(profileId));

            try
            {
                string cmdText = "UPDATE Files SET ProfileId=NULL WHERE ProfileId=@profid;";
                cmdText = Database.AdjustSqlCommandForOracle(cmdText, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(cmdText, DBConnection))
                {
                    DbParameter p = Database.GetDbParameter("profid", profileId, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public int GetDocumentCount(List<int> learningFieldIds)
        {
            if (learningFieldIds == null || !(learningFieldIds.Count > 0))
                throw new ArgumentNullException(nameof(learningFieldIds));
            try
            {
                string cmdText = "SELECT COUNT(DISTINCT FileId) FROM Fieldtable_Supplier WITH (NOLOCK) WHERE Id=@id1";
                // Each extra ID adds one OR clause. For three IDs the text becomes WHERE Id=@id1
                // OR Id=@id2 OR Id=@id3, and the loop below binds id1, id2 and id3 to list
                // elements 0, 1 and 2. A repeated ID only repeats a condition, so the distinct
                // count is unchanged.
                for (int i = 2; i <= learningFieldIds.Count; i++)
                {
                    cmdText = $"{cmdText} OR Id=@id{i.ToString()}";
                }
                cmdText = $"{cmdText};";
                cmdText = Database.AdjustSqlCommandForOracle(cmdText, DBConnection.Connection);

                using (IDbCommand cmd = Statics.GetCommand(cmdText, DBConnection))
                {
                    for (int i = 1; i <= learningFieldIds.Count; i++)
                    {
                        DbParameter p = Database.GetDbParameter($"id{i.ToString()}", learningFieldIds[i - 1], DBConnection.Connection);
                        cmd.Parameters.Add(p);
                    }

                    object result = cmd.ExecuteScalarWithRetry();

                    // A null or DBNull scalar is reported as 0 instead of being passed to Convert.
                    int ret = result != null && result != System.DBNull.Value ? Convert.ToInt32(result) : 0;

                    return ret;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Maps each requested archive ID to whether ProcessedDocuments contains it. A null list
        /// throws, and an empty list returns an empty dictionary without running a query.
        /// </summary>
        public Dictionary<string, bool> GetProcessedStatus(List<string> archiveIds)
        {
            if (archiveIds == null)
                throw new ArgumentNullException(nameof(archiveIds));

            try
            {
                Dictionary<string, bool> ret = new Dictionary<string, bool>();
                if (archiveIds.Count == 0)
                    return ret;
                string cmdText = "SELECT ArchiveId FROM ProcessedDocuments WITH (NOLOCK) WHERE ArchiveId=@archid1";
                // An empty list returns an empty result above, so @archid1 is always bound. Like
                // GetProcessedDocs, this method checks the count before building the query.
                for (int i = 2; i <= archiveIds.Count; i++)
                {
                    // The clause list is built the same way as in GetDocumentCount. Each further
                    // ID appends OR ArchiveId=@archIdN, and the loop below binds the parameter
                    // with the same N to element N-1 of the list.
                    cmdText = $"{cmdText} OR ArchiveId=@archId{i.ToString()}";
                }

                cmdText = $"{cmdText};";
                cmdText = Database.AdjustSqlCommandForOracle(cmdText, DBConnection.Connection);

                using (IDbCommand cmd = Statics.GetCommand(cmdText, DBConnection))
                {
                    for (int i = 1; i <= archiveIds.Count; i++)
                    {
                        DbParameter p = Database.GetDbParameter($"archId{i.ToString()}", archiveIds[i - 1], DBConnection.Connection);
                        cmd.Parameters.Add(p);
                    }

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            string archiveId = reader["ArchiveId"].ToString();
                            ret.Add(archiveId, true);
                        }
                    }
                }

                // all archiveids not found or not processed will get false
                foreach (string archiveId in archiveIds)
                {
                    // ContainsKey also absorbs duplicates in the input. With ["A","A","B"]
                    // requested and only A processed, the result is {A: true, B: false}.
                    if (!ret.ContainsKey(archiveId))
                        ret.Add(archiveId, false);
                }

                return ret;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the given archive IDs that occur in ProcessedDocuments, in the order the reader
        /// yields them. An empty list returns an empty list without a query, and a null list throws
        /// ArgumentNullException.
        /// </summary>
        public List<string> GetProcessedDocs(List<string> archiveIds)
        {
            if (archiveIds == null)
                throw new ArgumentNullException(nameof(archiveIds));

            try
            {
                List<string> ret = new List<string>();
                if (archiveIds.Count > 0)
                {
                    string cmdText = "SELECT ArchiveId FROM ProcessedDocuments WITH (NOLOCK) WHERE ArchiveId=@archid1";
                    for (int i = 2; i <= archiveIds.Count; i++)
                    {
                        cmdText = $"{cmdText} OR ArchiveId=@archId{i.ToString()}";
                    }

                    cmdText = $"{cmdText};";
                    cmdText = Database.AdjustSqlCommandForOracle(cmdText, DBConnection.Connection);

                    using (IDbCommand cmd = Statics.GetCommand(cmdText, DBConnection))
                    {
                        for (int i = 1; i <= archiveIds.Count; i++)
                        {
                            DbParameter p = Database.GetDbParameter($"archId{i.ToString()}", archiveIds[i - 1], DBConnection.Connection);
                            cmd.Parameters.Add(p);
                        }

                        using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                        {
                            while (reader.Read())
                            {
                                ret.Add(reader["ArchiveId"].ToString());
                            }
                        }
                    }
                }

                return ret;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the ArchiveId of every ProcessedDocuments row. An ID stored in several rows
        /// appears that many times.
        /// </summary>
        public List<string> GetProcessedDocs()
        {
            try
            {
                List<string> ret = new List<string>();
                string cmdText = "SELECT ArchiveId FROM ProcessedDocuments WITH (NOLOCK);";
                cmdText = Database.AdjustSqlCommandForOracle(cmdText, DBConnection.Connection);

                using (IDbCommand cmd = Statics.GetCommand(cmdText, DBConnection))
                {
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            ret.Add(reader["ArchiveId"].ToString());
                        }
                    }
                }

                return ret;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Reports whether any ProcessedDocuments row has this archive ID. COUNT(DISTINCT) on one
        /// ID yields 0 or 1, so the result is true exactly when such a row exists.
        /// ProcessedDocumentsDms is not consulted.
        /// </summary>
        public bool DocumentProcessed(string archiveId)
        {
            if (string.IsNullOrEmpty(archiveId))
                throw new ArgumentNullException(nameof(archiveId));

            try
            {
                string cmdText = "SELECT COUNT(DISTINCT ArchiveId) FROM ProcessedDocuments WITH (NOLOCK) WHERE ArchiveId=@archid;";
                cmdText = Database.AdjustSqlCommandForOracle(cmdText, DBConnection.Connection);

                using (IDbCommand cmd = Statics.GetCommand(cmdText, DBConnection))
                {
                    DbParameter p = Database.GetDbParameter("archid", archiveId, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    int nRet = Convert.ToInt32(cmd.ExecuteScalarWithRetry());

                    bool ret = nRet > 0;

                    return ret;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Inserts a processed marker into ProcessedDocumentsDms when dms is true, and into
        /// ProcessedDocuments otherwise. Of the two tables, only ProcessedDocuments is read by
        /// DocumentProcessed, GetProcessedStatus and GetProcessedDocs.
        /// </summary>
        public void SetDocumentProcessed(string archiveId, DateTime processingTime, FileProcessedType type, string comment, bool dms)
        {
            if (string.IsNullOrEmpty(archiveId))
                throw new ArgumentNullException(nameof(archiveId));

            try
            {
                string cmdText;

                if (dms)
                {
                    cmdText = "INSERT INTO ProcessedDocumentsDms (ArchiveId,ProcessingDate,ProcessingType,Comment) VALUES (@archid,@procdate,@proctype,@comment);";
                }
                else
                {
                    cmdText = "INSERT INTO ProcessedDocuments (ArchiveId,ProcessingDate,ProcessingType,Comment) VALUES (@archid,@procdate,@proctype,@comment);";
                }

                cmdText = Database.AdjustSqlCommandForOracle(cmdText, DBConnection.Connection);

                using (IDbCommand cmd = Statics.GetCommand(cmdText, DBConnection))
                {
                    DbParameter p = Database.GetDbParameter("archid", archiveId, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    // DateTime.MinValue and DateTime.MaxValue are stored as NULL. Any other time
                    // is stored as given.
                    object param = processingTime != DateTime.MaxValue && processingTime != DateTime.MinValue ? (object)processingTime : Convert.DBNull;
                    p = Database.GetDbParameter("procdate", param, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    // The type is stored by name through Enum.GetName. A value with no named
                    // member produces null here.
                    param = Enum.GetName(typeof(FileProcessedType), type);
                    p = Database.GetDbParameter("proctype", param, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    // A null or empty comment is stored as NULL.
                    param = !string.IsNullOrEmpty(comment) ? comment : Convert.DBNull;
                    p = Database.GetDbParameter("comment", param, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Adds a parameter with a generated name to a list the caller owns. lastLindex is
        /// incremented first, so a counter starting at 0 yields param1, and the next call yields
        /// param2. The out name lets the caller write the matching placeholder into its SQL.
        /// </summary>
        private void CreateParam(out string paramName, object paramObject, List<DbParameter> parameters, ref int lastLindex)
        {
            lastLindex = lastLindex + 1;
            paramName = $"param{lastLindex.ToString()}";
            DbParameter p = Database.GetDbParameter(paramName, paramObject, DBConnection.Connection);
            parameters.Add(p);
        }

        /// <summary>
        /// Maps the current reader row to a new File, so the caller must already have called Read.
        /// Trailing spaces are trimmed from the string columns.
        /// </summary>
        private File CreateFromReader(IDataReader reader)
        {
            if (reader == null)
                throw new System.ArgumentNullException(nameof(reader));

            File ret = new File();
            // Id goes through ToString and int.Parse, so a column whose text is a plain integer
            // such as 42 is accepted whatever its provider type.
            int nId = int.Parse(reader["Id"].ToString());
            ret.Id = nId;
            ret.Filename = reader.GetFromReader<string>("Filename").TrimEnd();
            ret.Originalfilename = reader.GetFromReader<string>("OriginalFilename").TrimEnd();
            ret.EntryDate = reader.GetFromReader<DateTime>("EntryDate");
            ret.ProfileId = reader.GetFromReader<int>("ProfileId");
            ret.ArchiveId = reader.GetFromReader<string>("ArchiveId").TrimEnd();
            ret.DocumentFileRowId = reader.GetFromReader<Guid>("DocumentFileRowId");

            object o = reader["Trained"];
            // Trained is false when the value is null or DBNull. Otherwise Convert.ToBoolean
            // decides, so 1 gives true and 0 gives false.
            ret.Trained = o != null && o != Convert.DBNull && Convert.ToBoolean(o);

            o = reader["OcrType"];
            if (o != null && o.ToString() == "Unknown")
            {
                o = "None"; // Unknown state will be converted to None state
            }
            // DBNull also becomes None. Any other text must be an exact OcrType member name, or
            // Enum.Parse throws.
            ret.OcrType = o != null && o != Convert.DBNull ? (AF.Common.PageOcr.OcrType)Enum.Parse(typeof(AF.Common.PageOcr.OcrType), o.ToString()) : AF.Common.PageOcr.OcrType.None;

            o = reader["FileStatusInArchive"];
            // The value falls back to Unknown only for null or DBNull. Text that names no member
            // makes Enum.Parse throw.
            ret.FileStatusInArchive = o != null && o != Convert.DBNull ? (FileStatusInArchive)Enum.Parse(typeof(FileStatusInArchive), o.ToString()) : FileStatusInArchive.Unknown;

            return ret;
        }

        /// <summary>
        /// Reads every remaining row through CreateFromReader. The capacity of 10000 only reserves
        /// space and does not limit the number of rows.
        /// </summary>
        private List<File> GetFiles(IDataReader reader)
        {
            List<File> ret = new List<File>(10000);

            while (reader.Read())
            {
                File file = CreateFromReader(reader);
                ret.Add(file);
            }

            return ret;
        }

        /// <summary>
        /// Returns the first row as a File, or null when the reader has no rows. Any later rows are
        /// left unread.
        /// </summary>
        private File GetFile(IDataReader reader)
        {
            while (reader.Read())
            {
                File ret = CreateFromReader(reader);
                return ret;
            }
            return null;
        }

        /// <summary>
        /// Deletes the DMS processed markers for an archive ID, undoing SetDocumentProcessed called
        /// with dms set to true.
        /// </summary>
        public void RemoveFromProcessedDocumentsDms(string archiveId)
        {
            if (string.IsNullOrEmpty(archiveId))
                throw new ArgumentNullException(nameof(archiveId));

            try
            {
                string cmdText = "DELETE FROM ProcessedDocumentsDms WHERE ArchiveId=@archiveid;";
                cmdText = Database.AdjustSqlCommandForOracle(cmdText, DBConnection.Connection);

                using (IDbCommand cmd = Statics.GetCommand(cmdText, DBConnection))
                {
                    DbParameter p = Database.GetDbParameter("archiveid", archiveId, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes the ProcessedDocuments markers for an archive ID. Afterwards DocumentProcessed
        /// reports false for that ID.
        /// </summary>
        public void RemoveFromProcessedDocuments(string archiveId)
        {
            if (string.IsNullOrEmpty(archiveId))
                throw new ArgumentNullException(nameof(archiveId));

            try
            {
                string cmdText = "DELETE FROM ProcessedDocuments WHERE ArchiveId=@archiveid;";
                cmdText = Database.AdjustSqlCommandForOracle(cmdText, DBConnection.Connection);

                using (IDbCommand cmd = Statics.GetCommand(cmdText, DBConnection))
                {
                    DbParameter p = Database.GetDbParameter("archiveid", archiveId, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Runs sp_MoveTrainingToSupplier with both IDs passed through unchanged. There is no
        /// try/catch, so a failure propagates without being written to _log.
        /// </summary>
        public void MoveTrainingToNewSupplier(int destinationFingerprintId, int supplierIdForFiles)
        {
            using (IDbCommand cmd = Statics.GetCommand("sp_MoveTrainingToSupplier", DBConnection))
            {
                cmd.CommandType = CommandType.StoredProcedure;

                DbParameter p = Database.GetDbParameter("destinationFingerprintId", destinationFingerprintId, DBConnection.Connection);
                cmd.Parameters.Add(p);

                p = Database.GetDbParameter("supplierIdForFiles", supplierIdForFiles, DBConnection.Connection);
                cmd.Parameters.Add(p);

                cmd.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Runs sp_MoveTrainingForFileToSupplier for a single archive ID, following the same
        /// stored-procedure pattern. archiveId is not checked for null or empty.
        /// </summary>
        public void MoveTrainingForFileToSupplier(int destinationFingerprintId, string archiveId)
        {
            using (IDbCommand cmd = Statics.GetCommand("sp_MoveTrainingForFileToSupplier", DBConnection))
            {
                cmd.CommandType = CommandType.StoredProcedure;

                DbParameter p = Database.GetDbParameter("destinationFingerprintId", destinationFingerprintId, DBConnection.Connection);
                cmd.Parameters.Add(p);

                p = Database.GetDbParameter("archiveId", archiveId, DBConnection.Connection);
                cmd.Parameters.Add(p);

                cmd.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// One logger is shared by all instances. Each catch block writes to it and then uses a
        /// bare throw, which keeps the original stack trace.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(FileRepository));
            

    }

}
