/*
 * Reads and writes doctypes, their links to fields and tables, and their synonym rows through
 * ADO.NET commands on the unit of work's connection. Each public method builds one SQL text in SQL
 * Server syntax and passes it through Database.AdjustSqlCommandForOracle. It then binds values
 * with Database.GetDbParameter, runs the command and maps rows through private reader helpers.
 * Inserts read the new key either from an output parameter supplied by
 * Database.GetOracleOutputParameter or from the scalar result of SELECT scope_identity().
 * InsertDoctype also writes a synonym row for the new doctype, using the key it has just read.
 * Every command run sits in a try block that logs through the shared static logger and rethrows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.AF.Common.Converter;
using valreza.Data;
using valreza.CaptureThis.Common.Doctypes;
using valreza.Learning.Domain.Entities;

namespace valreza.Learning.Data.Repositories
{
    /// <summary>
    /// Logic class for working with the Doctypetable
    /// </summary>
    public class DoctypeRepository : RepositoryBase, valreza.Learning.Data.IRepositories.IDoctypeRepository
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="unitOfWork"></param>
        public DoctypeRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        /// <summary>
        /// Reads only the Name column of every Doctypes row, in whatever order the database returns
        /// them, since there is no ORDER BY. Only trailing blanks are cut here with TrimEnd, while
        /// CreateFromReader trims both ends, so a name with leading blanks reads differently in the
        /// two paths. A DBNull name becomes an empty string in the list rather than being skipped.
        /// </summary>
        public List<string> GetDoctypeNames()
        {
            var retList = new List<string>();
            // WITH (NOLOCK) is a SQL Server table hint that reads without taking shared locks, so
            // rows from writes not yet committed can show up in the result.
            var sSql = "SELECT Name FROM Doctypes WITH (NOLOCK);";
            // ReSharper disable once LocalizableElement
            sSql = Database.AdjustSqlCommandForOracle(sSql, DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = valreza.Data.Statics.GetCommand(sSql, DBConnection))
                {
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            retList.Add(reader["Name"].ToString().TrimEnd());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged and rethrown with a bare throw, which keeps the original
                // stack trace. The same pattern surrounds every command run in this class, while
                // argument checks and AdjustSqlCommandForOracle sit outside the try and are not
                // logged.
                _log.Error(ex);
                throw;
            }
            return retList;
        }

        /// <summary>
        /// Returns List of Doctype instances with all Doctypes from the db. or an empty list if no doctypes were found.
        /// </summary>
        /// <returns>List containing Doctype objects or an empty List.</returns>
        public List<Doctype> GetAllDoctypes()
        {
            // Assigned only inside the using block; if the query fails the catch rethrows, so the
            // return below never sees it unassigned.
            List<Doctype> doctypes;
            string sSql = "SELECT * FROM Doctypes WITH (NOLOCK);";
            // ReSharper disable once LocalizableElement
            sSql = Database.AdjustSqlCommandForOracle(sSql, DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = valreza.Data.Statics.GetCommand(sSql, DBConnection))
                {
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        // GetDoctypes reads until the reader is exhausted, so an empty table
                        // yields an empty list, never null.
                        doctypes = GetDoctypes(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return doctypes;
        }

        /// <summary>
        /// Returns List of Doctype instances a doctype or an empty list if no doctypes were found.
        /// </summary>
        /// <estimate>1H</estimate>
        /// <returns>List containing Doctype objects or an empty List.</returns>
        private List<Doctype> GetDoctypes(IDataReader reader)
        {
            List<Doctype> doctypes = new List<Doctype>();
            while (reader.Read())
            {
                Doctype doctype = CreateFromReader(reader);
                doctypes.Add(doctype);
            }
            return doctypes;
        }

        /// <summary>
        /// Maps only the first row and returns at once, leaving further rows unread; a reader with
        /// no rows gives null. GetDoctype(int) and GetDoctypeByName both rely on this, so a name
        /// matching several rows yields just the first row the database returns.
        /// </summary>
        private Doctype GetDoctype(IDataReader reader)
        {
            while (reader.Read())
            {
                Doctype doctype = CreateFromReader(reader);
                return doctype;
            }
            return null;
        }

        /// <summary>
        /// Create an instance and setup from a resultset.
        /// </summary>
        /// <estimate>4H</estimate>
        /// <param name="readerIn">The DbDataReader.</param>
        /// <returns>The result instance.</returns>
        private Doctype CreateFromReader(IDataReader readerIn)
        {
            // Every column below is read through this wrapper around the caller's reader, not
            // through the raw reader itself.
            IDataReader reader = new IDataReaderExtender(readerIn, true);
            Doctype doctype = new Doctype();
            // Id is parsed from its string form outside the try block. A DBNull Id, whose ToString
            // gives an empty string, throws a FormatException that escapes this method and ends
            // the whole read.
            doctype.Id = int.Parse(reader["Id"].ToString());
            // Null and DBNull both map to null; any other value is trimmed at both ends, e.g. "
            // Invoice " becomes "Invoice". Description and ExportValue follow the same rule.
            doctype.Name = reader["Name"] != null && reader["Name"].GetType() != typeof(DBNull) ? reader["Name"].ToString().Trim() : null;
            doctype.Description = reader["Description"] != null && reader["Description"].GetType() != typeof(DBNull) ? reader["Description"].ToString().Trim() : null;
            doctype.ExportValue = reader["ExportValue"] != null && reader["ExportValue"].GetType() != typeof(DBNull) ? reader["ExportValue"].ToString().Trim() : null;
            // LastChangeOn and StandardDoctype share one try block. An exception in the date step
            // skips the StandardDoctype step as well, and the doctype is still returned with those
            // members left at their defaults after a warning is logged.
            try
            {
                // Only a null reference is excluded here; a DBNull value still goes to
                // DateTimeConverter, and any exception from the conversion or from reading .Value
                // lands in the catch.
                if (reader["LastChangeOn"] != null)
                    doctype.LastChangeOn = DateTimeConverter.ToDateTime(reader["LastChangeOn"]).Value;
                // A null value becomes an empty string, and DBNull.ToString() also gives an empty
                // string, so both cases leave StandardDoctype untouched.
                string stDoctype = reader["StandardDoctype"]?.ToString() ?? "";
                if (!string.IsNullOrWhiteSpace(stDoctype))
                {
                    // Enum.Parse accepts a member name, as CreateInsertUpdateParams writes it, or
                    // a numeric string. It is case-sensitive, and an unknown name throws
                    // ArgumentException, which the catch below turns into a warning.
                    doctype.StandardDoctype = (StandardDoctype)Enum.Parse(typeof(StandardDoctype), stDoctype);
                }
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }

            // Outside the try block. A null or DBNull column gives an empty string, never null,
            // unlike the text columns above, and this value is not trimmed.
            doctype.DisplayNameTranslationCSV = reader["TranslationText"]?.ToString() ?? "";

            return doctype;
        }


        /// <summary>
        /// Insert a new instance of the Doctype class.
        /// </summary>
        /// <estimate>1H</estimate>
        /// <param name="doctype"></param>
        public void InsertDoctype(Doctype doctype)
        {
            // One batch runs the INSERT and then SELECT scope_identity(), which in SQL Server
            // returns the identity value created in the same scope; ExecuteScalarWithRetry reads
            // it below.
            const string sSql = "INSERT INTO Doctypes (Name,Description,TranslationText,StandardDoctype,ExportValue,LastChangeOn) VALUES (@namex,@description,@TranslationText,@standardDoctype,@exportValue,@lastChangeOn);SELECT scope_identity();";

            var finalSql = Database.AdjustSqlCommandForOracle(sSql, DBConnection.Connection);

            try
            {
                object obj = null;
                DbParameter oracleId = null;
                int doctypeId = -1;
                using (IDbCommand cmd = valreza.Data.Statics.GetCommand(finalSql, DBConnection))
                {
                    // Adds the shared parameters and also sets doctype.LastChangeOn to the current
                    // local time, so the caller's object carries the timestamp that gets stored.
                    CreateInsertUpdateParams(doctype, cmd);

                    // When GetOracleOutputParameter returns a parameter, the new key comes back
                    // through it after ExecuteNonQueryWithRetry. When it returns null, the key is
                    // the scalar result of the batch, and Convert.ToInt32 turns the decimal that
                    // scope_identity() yields into an int.
                    oracleId = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (oracleId != null)
                    {
                        cmd.Parameters.Add(oracleId);
                        cmd.ExecuteNonQueryWithRetry();
                        doctypeId = Convert.ToInt32(oracleId.Value);

                    }
                    else
                        doctypeId = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                    // The key is copied onto the passed doctype before the synonym insert, so it
                    // is set even if that second step fails. The synonym is created with Id -1,
                    // which is the only kind of Id that makes InsertDoctypeSynonym write a row.
                    doctype.Id = doctypeId;
                }

                //Insert a new, empty synonym entry
                InsertDoctypeSynonym(new DoctypeSynonym(-1, doctypeId));
            }
            catch (Exception ex)
            {
                // A failure in either the doctype insert or the synonym insert ends here. A
                // synonym failure is logged twice, once in InsertDoctypeSynonym and once here, and
                // the doctype row already written is not removed by this method.
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Update a instance of the Doctype class.
        /// </summary>
        /// <estimate>1H</estimate>
        /// <param name="doctype">The Doctype</param>
        public void UpdateDoctype(Doctype doctype)
        {
            if (doctype == null)
                throw new ArgumentNullException(nameof(doctype));
            // Ids of 0 or below are rejected before any SQL runs; this check throws
            // ArgumentNullException with "id" as the parameter name.
            if (doctype.Id <= 0)
                throw new ArgumentNullException("id");

            // Uses the same parameter names as the INSERT in InsertDoctype, plus idx, which this
            // method adds itself before the shared ones.
            const string sql = "UPDATE Doctypes SET Name=@namex,Description=@description,TranslationText=@TranslationText,StandardDoctype=@standardDoctype,ExportValue=@exportValue,LastChangeOn=@lastChangeOn WHERE Id=@idx;";

            var finalSql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                // CreateInsertUpdateParams sets LastChangeOn to DateTime.Now again, so the stored
                // value is the second of the two readings.
                doctype.LastChangeOn = DateTime.Now;
                DbParameter param = null;
                object obj = null;
                using (IDbCommand cmd = valreza.Data.Statics.GetCommand(finalSql, DBConnection))
                {
                    param = Database.GetDbParameter("idx", doctype.Id, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    CreateInsertUpdateParams(doctype, cmd);

                    // The affected row count is not checked, so an Id with no matching row updates
                    // nothing and raises no error.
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
        /// Adds the six values shared by InsertDoctype and UpdateDoctype, under the names both SQL
        /// texts use. It also writes a new LastChangeOn back onto the doctype, so calling it
        /// changes the caller's object.
        /// </summary>
        private void CreateInsertUpdateParams(Doctype doctype, IDbCommand cmd)
        {
            DbParameter param;

            // A null or empty Name is stored as DBNull, not as an empty string; Description is
            // handled the same way below.
            object obj = !String.IsNullOrEmpty(doctype.Name) ? doctype.Name : Convert.DBNull;
            param = Database.GetDbParameter("namex", obj, DBConnection.Connection);
            cmd.Parameters.Add(param);

            // TranslationText and ExportValue are passed as they are, with no null or empty
            // mapping, so what a null becomes is left to GetDbParameter.
            param = Database.GetDbParameter("TranslationText", doctype.DisplayNameTranslationCSV, DBConnection.Connection);
            cmd.Parameters.Add(param);

            obj = !String.IsNullOrEmpty(doctype.Description) ? doctype.Description : Convert.DBNull;
            param = Database.GetDbParameter("description", obj, DBConnection.Connection);
            cmd.Parameters.Add(param);

            param = Database.GetDbParameter("exportValue", doctype.ExportValue, DBConnection.Connection);
            cmd.Parameters.Add(param);

            doctype.LastChangeOn = DateTime.Now;
            param = Database.GetDbParameter("lastChangeOn", doctype.LastChangeOn, DBConnection.Connection);
            cmd.Parameters.Add(param);

            // Written as the enum's ToString form: a value with a defined member name is stored as
            // that name, and a value without one is stored as its number. CreateFromReader parses
            // either form back with Enum.Parse.
            param = Database.GetDbParameter("standardDoctype", doctype.StandardDoctype.ToString(), DBConnection.Connection);
            cmd.Parameters.Add(param);
        }

        /// <summary>
        /// Delete a instance of the Doctype class.
        /// </summary>
        /// <estimate>1H</estimate>
        /// <param name="doctype">The Doctype</param>
        public void DeleteDoctype(Doctype doctype)
        {
            if (doctype == null)
                throw new ArgumentNullException(nameof(doctype));
            if (doctype.Id <= 0)
                throw new ArgumentNullException("id");

            // Only the single Doctypes row is deleted here. DeleteAllDoctypeFieldsForDoctype,
            // DeleteAllDoctypeTablesForDoctype and DeleteDoctypeSynonym are separate calls that
            // this method does not make.
            const string sql = "DELETE FROM Doctypes WHERE Id=@id;";

            var finalSql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = valreza.Data.Statics.GetCommand(finalSql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("id", doctype.Id, DBConnection.Connection);
                    cmd.Parameters.Add(param);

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
        /// The method retrieves a instance of the Doctype class. Returns the Doctype.
        /// </summary>
        /// <estimate>3H</estimate>
        /// <param name="id">The Doctype id</param>
        /// <returns>Doctype</returns>
        public Doctype GetDoctype(int id)
        {
            // An Id with no matching row gives null through GetDoctype(IDataReader) rather than an
            // exception.
            const string sSql = "SELECT * FROM Doctypes WITH (NOLOCK) where Id=@id;";

            var finalSql = Database.AdjustSqlCommandForOracle(sSql, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = valreza.Data.Statics.GetCommand(finalSql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("id", id, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        // Returning inside the using blocks disposes the reader and the command
                        // only after the Doctype has been fully built from the row.
                        return GetDoctype(reader);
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
        /// Insert instance of the DoctypeField class.
        /// </summary>
        /// <estimate>1H</estimate>
        /// <param name="doctypeField">The DoctypeField</param>
        public void InsertDoctypeField(DoctypeField doctypeField)
        {
            const string sql = "INSERT INTO DoctypeFields (FieldId,DoctypeId,Priority) VALUES (@fieldid,@doctypeid,@priority);SELECT scope_identity();";

            // These checks run before the try block, so a null doctypeField throws
            // NullReferenceException here without being logged. Only 0 is refused for FieldId and
            // DoctypeId, so negative values reach the database, and Priority is not checked on
            // insert, unlike in UpdateDoctypeField.
            if (doctypeField.FieldId == 0)
                throw new ArgumentException("Die Feld Id darf nicht 0 sein.");
            if (doctypeField.DoctypeId == 0)
                throw new ArgumentException("Die Dokumenttyp Id darf nicht 0 sein.");

            var finalSql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                DbParameter param = null;
                int insertId = -1;
                using (IDbCommand cmd = valreza.Data.Statics.GetCommand(finalSql, DBConnection))
                {
                    param = Database.GetDbParameter("fieldid", doctypeField.FieldId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("doctypeid", doctypeField.DoctypeId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("priority", doctypeField.Priority, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    // The new key is read in the same two ways as in InsertDoctype and then stored
                    // on doctypeField.Id.
                    param = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (param != null)
                    {
                        cmd.Parameters.Add(param);
                        cmd.ExecuteNonQueryWithRetry();
                        insertId = Convert.ToInt32(param.Value);
                    }
                    else
                    {
                        insertId = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                    }
                    doctypeField.Id = insertId;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Update instance of the DoctypeField class.
        /// </summary>
        /// <estimate>2H</estimate>
        /// <param name="doctypeField">The DoctypeField</param>
        public void UpdateDoctypeField(DoctypeField doctypeField)
        {
            // The cast to object makes this a plain reference comparison, even if DoctypeField
            // defines its own == operator.
            if ((object)doctypeField == null)
                throw new ArgumentNullException(nameof(doctypeField) + " darf nicht null sein");
            if (doctypeField.Id <= 0)
                throw new ArgumentNullException("doctypeField Id darf nicht kleiner als 0 sein");

            const string sql = "UPDATE DoctypeFields SET FieldId=@fieldid,DoctypeId=@doctypeid,Priority=@priority WHERE Id=@id;";

            if (doctypeField.FieldId == 0)
                throw new ArgumentException("Die Feld Id darf nicht 0 sein.");
            if (doctypeField.DoctypeId == 0)
                throw new ArgumentException("Die Dokumenttyp Id darf nicht 0 sein.");
            // Priority must be 0 or more. The value 9999, which CreateDoctypeFieldFromReader uses
            // for an unreadable priority, passes this check.
            if (doctypeField.Priority < 0)
                throw new ArgumentException("Priority darf nicht kleiner als 0 sein.");

            var finalSql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                DbParameter param = null;

                using (IDbCommand cmd = valreza.Data.Statics.GetCommand(finalSql, DBConnection))
                {
                    param = Database.GetDbParameter("id", doctypeField.Id, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("fieldid", doctypeField.FieldId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("doctypeid", doctypeField.DoctypeId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("priority", doctypeField.Priority, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    // The affected row count is not checked, so an Id with no matching row changes
                    // nothing without an error.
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
        /// Delete instance of the DoctypeField class.
        /// </summary>
        /// <estimate>1H</estimate>
        /// <param name="doctypeField">The DoctypeField</param>
        public void DeleteDoctypeField(DoctypeField doctypeField)
        {
            if ((object)doctypeField == null)
                throw new ArgumentNullException(nameof(doctypeField));
            if (doctypeField.Id <= 0)
                throw new ArgumentNullException("id");

            const string sql = "DELETE FROM DoctypeFields WHERE Id=@id;";

            var finalSql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                DbParameter param = null;

                using (IDbCommand cmd = valreza.Data.Statics.GetCommand(finalSql, DBConnection))
                {
                    param = Database.GetDbParameter("id", doctypeField.Id, DBConnection.Connection);
                    cmd.Parameters.Add(param);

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
        /// Removes every link row for the field in one statement, with no check on fieldId; a value
        /// with no matching rows simply deletes nothing.
        /// </summary>
        public void DeleteAllDoctypeFieldsForField(int fieldId)
        {
            const string sql = "DELETE FROM DoctypeFields WHERE FieldId=@id;";

            var finalSql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                DbParameter param = null;

                using (IDbCommand cmd = valreza.Data.Statics.GetCommand(finalSql, DBConnection))
                {
                    param = Database.GetDbParameter("id", fieldId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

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
        /// Same as DeleteAllDoctypeFieldsForField, but matches on DoctypeId.
        /// </summary>
        public void DeleteAllDoctypeFieldsForDoctype(int doctypeId)
        {
            const string sql = "DELETE FROM DoctypeFields WHERE DoctypeId=@id;";

            var finalSql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                DbParameter param = null;

                using (IDbCommand cmd = valreza.Data.Statics.GetCommand(finalSql, DBConnection))
                {
                    param = Database.GetDbParameter("id", doctypeId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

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
        /// Reads all rows first and then sorts them by Priority, lowest first. OrderBy is stable,
        /// so fields with equal priority keep the order the database returned. Example: priorities
        /// 3, 1 and an unreadable one come out as 1, 3, 9999.
        /// </summary>
        private List<DoctypeField> GetDoctypeFields(IDataReader reader)
        {
            List<DoctypeField> doctypeFields = new List<DoctypeField>();
            while (reader.Read())
            {
                DoctypeField doctypeField = CreateDoctypeFieldFromReader(reader);
                doctypeFields.Add(doctypeField);
            }
            return doctypeFields.OrderBy(x => x.Priority).ToList();
        }

        /// <summary>
        /// Like GetDoctype(IDataReader), this maps only the first row or returns null. Unlike that
        /// method, it wraps the reader in IDataReaderExtender here, before mapping.
        /// </summary>
        private DoctypeField GetDoctypeField(IDataReader reader)
        {
            while (reader.Read())
            {
                DoctypeField result = CreateDoctypeFieldFromReader(new IDataReaderExtender(reader, true));
                return result;
            }
            return null;
        }

        private DoctypeField CreateDoctypeFieldFromReader(IDataReader reader)
        {
            // Convert.ToInt32 throws InvalidCastException on DBNull, so Id, FieldId and DoctypeId
            // must hold values in every row.
            int id = System.Convert.ToInt32(reader["Id"]);
            int fieldId = System.Convert.ToInt32(reader["FieldId"]);
            int doctypeId = System.Convert.ToInt32(reader["DoctypeId"]);
            int priority;
            // A null value becomes an empty string, and a DBNull or non-numeric Priority also
            // fails TryParse. All of these become 9999 and sort after any lower priority in
            // GetDoctypeFields.
            if (!Int32.TryParse(reader["Priority"]?.ToString() ?? "", out priority))
            {
                priority = 9999;
            }

            var retVal = new DoctypeField { Id = id, FieldId = fieldId, DoctypeId = doctypeId, Priority = priority };
            return retVal;
        }

        public DoctypeField GetDoctypeField(int id)
        {
            const string sql = "SELECT * FROM DoctypeFields WITH (NOLOCK) WHERE Id=@id;";

            var finalSql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = valreza.Data.Statics.GetCommand(finalSql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("id", id, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        return GetDoctypeField(reader);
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
        /// Returns all instances of the DoctypeField class.
        /// </summary>
        /// <estimate>3H</estimate>
        /// <returns>List{DoctypeField}</returns>
        public List<DoctypeField> GetAllDoctypeFields()
        {
            List<DoctypeField> result = null;
            string sSql = "SELECT * FROM DoctypeFields WITH (NOLOCK);";
            // ReSharper disable once LocalizableElement
            sSql = Database.AdjustSqlCommandForOracle(sSql, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = valreza.Data.Statics.GetCommand(sSql, DBConnection))
                {
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        // The list comes back ordered by Priority through GetDoctypeFields, not by
                        // Id.
                        result = GetDoctypeFields(new IDataReaderExtender(reader, true));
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
        /// Insert instance of the DoctypeTable class.
        /// </summary>
        /// <estimate>1H</estimate>
        /// <param name="doctypeTable">The DoctypeTable</param>
        public void InsertDoctypeTable(DoctypeTable doctypeTable)
        {
            const string sSql = "INSERT INTO DoctypeTables (TableId,DoctypeId) VALUES (@fid,@did);SELECT scope_identity();";

            // Only 0 is refused for TableId and DoctypeId; negative values reach the database. A
            // null doctypeTable throws NullReferenceException here, before the try block.
            if (doctypeTable.TableId == 0)
            {
                throw new ArgumentException("Die Feld Id darf nicht 0 sein.");
            }
            if (doctypeTable.DoctypeId == 0)
            {
                throw new ArgumentException("Die Dokumenttyp Id darf nicht 0 sein.");
            }

            var finalSql = Database.AdjustSqlCommandForOracle(sSql, DBConnection.Connection);
            try
            {
                DbParameter param = null;
                int insertId = -1;
                using (IDbCommand cmd = valreza.Data.Statics.GetCommand(finalSql, DBConnection))
                {
                    param = Database.GetDbParameter("fid", doctypeTable.TableId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("did", doctypeTable.DoctypeId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    // The new key is read in the same two ways as in InsertDoctype and then stored
                    // on doctypeTable.Id.
                    param = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (param != null)
                    {
                        cmd.Parameters.Add(param);
                        cmd.ExecuteNonQueryWithRetry();
                        insertId = Convert.ToInt32(param.Value);
                    }
                    else
                        insertId = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                    doctypeTable.Id = insertId;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Update instance of the DoctypeTable class.
        /// </summary>
        /// <estimate>2H</estimate>
        /// <param name="doctypeTable">The DoctypeTable</param>
        public void UpdateDoctypeTable(DoctypeTable doctypeTable)
        {
            if (doctypeTable == null)
                throw new ArgumentNullException(nameof(doctypeTable));
            // Ids of 0 or below are rejected with ArgumentNullException before the TableId and
            // DoctypeId checks run.
            if (doctypeTable.Id <= 0)
                throw new ArgumentNullException("id");

            const string sql = "UPDATE DoctypeTables SET TableId=@fid,DoctypeId=@did WHERE Id=@id;";

            if (doctypeTable.TableId == 0)
            {
                throw new ArgumentException("Die Feld Id darf nicht 0 sein.");
            }
            if (doctypeTable.DoctypeId == 0)
            {
                throw new ArgumentException("Die Dokumenttyp Id darf nicht 0 sein.");
            }

            var finalSql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                DbParameter param = null;

                using (IDbCommand cmd = valreza.Data.Statics.GetCommand(finalSql, DBConnection))
                {
                    param = Database.GetDbParameter("id", doctypeTable.Id, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("fid", doctypeTable.TableId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("did", doctypeTable.DoctypeId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    // The affected row count is not checked, so an Id with no matching row changes
                    // nothing without an error.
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
        /// Delete instance of the DoctypeTable class.
        /// </summary>
        /// <estimate>1H</estimate>
        /// <param name="doctypeTable">The DoctypeTable</param>
        public void DeleteDoctypeTable(DoctypeTable doctypeTable)
        {
            if (doctypeTable == null)
                throw new ArgumentNullException(nameof(doctypeTable));
            if (doctypeTable.Id <= 0)
                throw new ArgumentNullException("id");

            const string sql = "DELETE FROM DoctypeTables WHERE Id=@id;";

            var finalSql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                DbParameter param = null;

                using (IDbCommand cmd = valreza.Data.Statics.GetCommand(finalSql, DBConnection))
                {
                    param = Database.GetDbParameter("id", doctypeTable.Id, DBConnection.Connection);
                    cmd.Parameters.Add(param);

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
        /// Removes every link row for the table in one statement, with no check on tableId.
        /// </summary>
        public void DeleteAllDoctypeTablesForTable(int tableId)
        {
            const string sql = "DELETE FROM DoctypeTables WHERE TableId=@id;";

            var finalSql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                DbParameter param = null;

                using (IDbCommand cmd = valreza.Data.Statics.GetCommand(finalSql, DBConnection))
                {
                    param = Database.GetDbParameter("id", tableId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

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
        /// Same as DeleteAllDoctypeTablesForTable, but matches on DoctypeId.
        /// </summary>
        public void DeleteAllDoctypeTablesForDoctype(int doctypeId)
        {
            const string sql = "DELETE FROM DoctypeTables WHERE DoctypeId=@id;";

            var finalSql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                DbParameter param = null;

                using (IDbCommand cmd = valreza.Data.Statics.GetCommand(finalSql, DBConnection))
                {
                    param = Database.GetDbParameter("id", doctypeId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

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
        /// Unlike GetDoctypeFields, this does not sort, so the rows keep the order the database
        /// returns.
        /// </summary>
        private List<DoctypeTable> GetDoctypeTables(IDataReader reader)
        {
            List<DoctypeTable> doctypeTables = new List<DoctypeTable>();
            while (reader.Read())
            {
                DoctypeTable result = CreateDoctypeTableFromReader(reader);
                doctypeTables.Add(result);
            }
            return doctypeTables;
        }

        /// <summary>
        /// Maps only the first row or returns null, reading from the raw reader without the
        /// IDataReaderExtender wrapper.
        /// </summary>
        private DoctypeTable GetDoctypeTable(IDataReader reader)
        {
            while (reader.Read())
            {
                DoctypeTable result = CreateDoctypeTableFromReader(reader);
                return result;
            }
            return null;
        }

        private DoctypeTable CreateDoctypeTableFromReader(IDataReader reader)
        {
            DoctypeTable retVal = new DoctypeTable();
            // Each key is parsed from its string form, so a DBNull value, which gives an empty
            // string, throws FormatException.
            retVal.Id = int.Parse(reader["Id"].ToString());
            retVal.TableId = int.Parse(reader["TableId"].ToString());
            retVal.DoctypeId = int.Parse(reader["DoctypeId"].ToString());

            return retVal;
        }

        /// <summary>
        /// Returns instance of the DoctypeTable class or null if not found.
        /// </summary>
        /// <estimate>3H</estimate>
        /// <param name="id">The id</param>
        /// <returns>DoctypeTable</returns>
        public DoctypeTable GetDoctypeTable(int id)
        {
            const string sql = "SELECT * FROM DoctypeTables WITH (NOLOCK) WHERE Id=@id;";

            var finalSql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = valreza.Data.Statics.GetCommand(finalSql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("id", id, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        // An Id with no matching row gives null rather than an exception.
                        return GetDoctypeTable(reader);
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
        /// Returns all DoctypeTable instances.
        /// </summary>
        /// <estimate>3H</estimate>
        /// <returns>List{DoctypeTable}</returns>
        public List<DoctypeTable> GetAllDoctypeTables()
        {
            List<DoctypeTable> result = null;
            const string sSql = "SELECT * FROM DoctypeTables WITH (NOLOCK);";
            var finalSql = Database.AdjustSqlCommandForOracle(sSql, DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = valreza.Data.Statics.GetCommand(finalSql, DBConnection))
                {
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        result = GetDoctypeTables(reader);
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
        /// The name is bound as a parameter and compared with = in the database, so case and
        /// trailing-blank handling follow the database's own comparison rules. The rows are mapped
        /// by GetDoctype(IDataReader), which returns the first match or null.
        /// </summary>
        public Doctype GetDoctypeByName(string name)
        {
            const string sSql = "SELECT * FROM Doctypes WITH (NOLOCK) WHERE Name=@nameParam;";

            var finalSql = Database.AdjustSqlCommandForOracle(sSql, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = valreza.Data.Statics.GetCommand(finalSql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("nameParam", name, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        return GetDoctype(reader);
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
        /// This query has no NOLOCK hint, unlike the other reads here. An empty table gives an
        /// empty list.
        /// </summary>
        public List<DoctypeSynonym> GetAllDoctypeSynonyms()
        {
            const string selectCommandText = "SELECT Id ,DoctypeId ,Synonyms FROM DoctypeSynonyms;";
            var finalSql = Database.AdjustSqlCommandForOracle(selectCommandText, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(finalSql, DBConnection))
                using (IDataReader dataReader = cmd.ExecuteReaderWithRetry())
                    return GetDoctypeSynonymFromReader(dataReader);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Delegates by Id; a null doctype throws NullReferenceException here, before any query
        /// runs and without being logged.
        /// </summary>
        public DoctypeSynonym GetDoctypeSynonym(Doctype doctype)
        {
            return GetDoctypeSynonym(doctype.Id);
        }

        public DoctypeSynonym GetDoctypeSynonym(int doctypeId)
        {
            // TOP 1 has no ORDER BY, so when several synonym rows share a DoctypeId, which one
            // comes back is up to the database. FirstOrDefault below turns no rows into null.
            const string selectCommandText = "SELECT TOP 1 Id, DoctypeId, Synonyms FROM DoctypeSynonyms WHERE DoctypeId = @doctypeId;";
            var finalSql = Database.AdjustSqlCommandForOracle(selectCommandText, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(finalSql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("doctypeId", doctypeId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        return GetDoctypeSynonymFromReader(reader).FirstOrDefault();
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public DoctypeSynonym InsertDoctypeSynonym(DoctypeSynonym doctypeSynonym)
        {
            // Only a negative Id, such as the -1 that InsertDoctype passes, leads to an insert. An
            // Id of 0 or above is returned as passed, without touching the database.
            if (doctypeSynonym.Id >= 0)
                return doctypeSynonym;

            const string insertCommandText = "INSERT INTO DoctypeSynonyms (DoctypeId, Synonyms) VALUES (@doctypeId, @synonyms); SELECT scope_identity(); ";
            var finalSql = Database.AdjustSqlCommandForOracle(insertCommandText, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd =
                    Statics.GetCommand(finalSql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("doctypeId", doctypeSynonym.DoctypeId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("synonyms", doctypeSynonym.Synonyms, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetOracleOutputParameter(DBConnection.Connection);
                    int identity = -1;
                    if (param != null)
                    {
                        cmd.Parameters.Add(param);
                        cmd.ExecuteNonQueryWithRetry();
                        identity = Convert.ToInt32(param.Value);
                    }
                    else
                    {
                        identity = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                    }
                    // Returns a new object that carries the identity, while the passed object
                    // keeps its old Id. Callers must therefore use the return value, unlike
                    // InsertDoctype, which sets Id on its argument.
                    return new DoctypeSynonym(identity, doctypeSynonym.DoctypeId, doctypeSynonym.Synonyms);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void UpdateDoctypeSynonym(DoctypeSynonym doctypeSynonym)
        {
            // An Id of 0 or below returns silently, so a synonym that was never inserted is not
            // reported as an error.
            if (doctypeSynonym.Id <= 0)
                return;

            const string updateCommandText = "UPDATE DoctypeSynonyms SET DoctypeId = @doctypeId, Synonyms = @synonyms WHERE Id = @id; ";
            var finalSql = Database.AdjustSqlCommandForOracle(updateCommandText, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd =
                    Statics.GetCommand(finalSql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("doctypeId", doctypeSynonym.DoctypeId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("synonyms", doctypeSynonym.Synonyms, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("id", doctypeSynonym.Id, DBConnection.Connection);
                    cmd.Parameters.Add(param);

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
        /// An Id of 0 or below goes to InsertDoctypeSynonym, whose own check inserts only for
        /// negative Ids. For example, Id -1 is inserted and a copy with the new key is returned, Id
        /// 0 comes back unchanged, and Id 5 is updated and the same object returned.
        /// </summary>
        public DoctypeSynonym InsertOrUpdateDoctypeSynonym(DoctypeSynonym doctypeSynonym)
        {
            if (doctypeSynonym.Id <= 0)
                return InsertDoctypeSynonym(doctypeSynonym);

            UpdateDoctypeSynonym(doctypeSynonym);
            return doctypeSynonym;
        }

        public void DeleteDoctypeSynonym(DoctypeSynonym doctypeSynonym)
        {
            if (doctypeSynonym.Id <= 0)
                return;

            // T-SQL accepts DELETE without FROM, and this statement removes only the row with the
            // given Id.
            const string deleteCommandText = "DELETE DoctypeSynonyms WHERE Id = @id;";
            var finalSql = Database.AdjustSqlCommandForOracle(deleteCommandText, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd =
                    Statics.GetCommand(finalSql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("id", doctypeSynonym.Id, DBConnection.Connection);
                    cmd.Parameters.Add(param);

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
        /// Static and readonly, so one logger is shared by all instances. Every catch block in the
        /// class writes through it, including the warning in CreateFromReader.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(DoctypeRepository));

        /// <summary>
        /// Maps every row in reader order; an empty result gives an empty list, which
        /// GetDoctypeSynonym turns into null through FirstOrDefault.
        /// </summary>
        private List<DoctypeSynonym> GetDoctypeSynonymFromReader(IDataReader reader)
        {
            List<DoctypeSynonym> tables = new List<DoctypeSynonym>();
            while (reader.Read())
            {
                DoctypeSynonym table = CreateDoctypeSynonymFromReader(reader);
                tables.Add(table);
            }
            return tables;
        }

        /// <summary>
        /// Static because it uses no instance state. Id and DoctypeId are parsed from their string
        /// form, so a DBNull in either throws FormatException.
        /// </summary>
        private static DoctypeSynonym CreateDoctypeSynonymFromReader(IDataReader readerIn)
        {
            IDataReader reader = new IDataReaderExtender(readerIn, true);
            int id = int.Parse(reader["Id"].ToString());
            int doctypeId = int.Parse(reader["DoctypeId"].ToString());
            // The initializer runs after the two-argument constructor, so its Synonyms value
            // replaces whatever the constructor set. Null and DBNull become null, and any other
            // value is trimmed at both ends.
            DoctypeSynonym retVal = new DoctypeSynonym(id, doctypeId)
            {
                Synonyms = reader["Synonyms"] != null && reader["Synonyms"].GetType() != typeof(DBNull) ? reader["Synonyms"].ToString().Trim() : null
            };
            return retVal;
        }
    }
}
