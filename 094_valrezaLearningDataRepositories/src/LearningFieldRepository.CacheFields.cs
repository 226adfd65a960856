/*
 * Loads rows of the Fieldtable_Files table into CacheField objects in four ways: only active rows,
 * every row, and each of those limited to one file id. Each method builds a SQL string, passes it
 * through Database.AdjustSqlCommandForOracle for the current connection, creates a command with
 * Statics.GetCommand, runs it with IDbCommandRetryHelper.ExecuteReaderWithRetry and maps each row
 * column by column. A null or DBNull column becomes a fixed default. The two file-scoped methods
 * bind fileId as a parameter and copy it into each object instead of reading the FileId column.
 * Any exception is logged through _log and rethrown, so callers get either the full list or an
 * exception.
 */
using valreza.AF.Common.Extensions;
using valreza.Data;
using valreza.Learning.Domain.Entities.Recognition;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Drawing;

namespace valreza.Learning.Data.Repositories
{
    public partial class LearningFieldRepository : RepositoryBase, valreza.Learning.Data.IRepositories.ILearningFieldRepository
    {
        /// <summary>
        /// Returns one CacheField per row whose Active column equals 1, in whatever order the
        /// database yields them, since the query has no ORDER BY.
        /// </summary>
        public List<CacheField> GetCacheFields()
        {
            // Created before the try, so the method returns an empty list when the reader yields
            // no rows.
            List<CacheField> cacheFieldList = new List<CacheField>();

            try
            {
                // SQL Server syntax: WITH (NOLOCK) reads without taking shared locks, so rows
                // written by uncommitted transactions can appear. The string is then rewritten for
                // the current connection, so any edit here also passes through that rewrite.
                string cmd = "SELECT * FROM Fieldtable_Files WITH (NOLOCK) WHERE Active=1;";

                //---adjust sql command
                cmd = Database.AdjustSqlCommandForOracle(cmd, this.DBConnection.Connection);

                //---create command
                using (IDbCommand command = Statics.GetCommand(cmd, this.DBConnection))
                {
                    //---execute the command
                    using (IDataReader rs = IDbCommandRetryHelper.ExecuteReaderWithRetry(command, null))
                    {
                        // Each Read moves to the next row until none are left. Every column below
                        // is looked up by name, so each name must exist in the query's result set.
                        while (rs.Read())
                        {
                            // A new object for each row. The shared obj variable is reassigned for
                            // each column and tested against both null and DBNull.Value, which is
                            // how ADO.NET reports a SQL NULL.
                            CacheField cacheField = new CacheField();
                            System.Object obj;

                            obj = rs["FileId"];
                            // Convert.ToInt32 accepts any numeric column type, and -1 marks a
                            // missing value. A stored value outside the int range throws
                            // OverflowException, which ends the whole read through the catch
                            // below.
                            cacheField.FileId = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

                            obj = rs["Region"];
                            // TrimEnd with an empty char array strips trailing white space before
                            // the text goes to the ToRectangle extension. A NULL region becomes
                            // Rectangle.Empty, whose X, Y, width and height are all zero.
                            cacheField.KeywordRegion = (obj != null && obj != DBNull.Value) ? obj.ToString().TrimEnd(new char[] { }).ToRectangle() : Rectangle.Empty;

                            obj = rs["Fieldregion"];
                            cacheField.ValueRegion = (obj != null && obj != DBNull.Value) ? obj.ToString().TrimEnd(new char[] { }).ToRectangle() : Rectangle.Empty;

                            obj = rs["Keywordvalue"];
                            // Trimmed like the regions. A NULL keyword stays null rather than
                            // becoming an empty string.
                            cacheField.Keyword = obj != null && obj != DBNull.Value ? obj.ToString().TrimEnd(new char[] { }) : null;

                            obj = rs["Alignment"];
                            // Enum.Parse matches the trimmed text against Alignment member names
                            // case-sensitively and also accepts a numeric string. Text matching
                            // neither throws ArgumentException, which is logged and rethrown, so
                            // one such row fails the entire call. NULL maps to NotAttached.
                            cacheField.KeywordValueAlignment = (obj != null && obj != DBNull.Value) ? (AF.Common.Recognition.Alignment)Enum.Parse(typeof(AF.Common.Recognition.Alignment), obj.ToString().TrimEnd(new char[] { })) : AF.Common.Recognition.Alignment.NotAttached;

                            obj = rs["Page"];
                            cacheField.PageNo = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

                            obj = rs["Startposition"];
                            cacheField.StartpositionToReadText = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

                            obj = rs["TextLengthToRead"];
                            cacheField.TextLengthToRead = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

                            obj = rs["MarkerToStartReading"];
                            // Both markers are taken untrimmed, unlike the keyword and value
                            // strings, so trailing spaces stored in the database are kept in the
                            // object.
                            cacheField.MarkerToStartReading = (obj != null && obj != DBNull.Value) ? obj.ToString() : null;

                            obj = rs["MarkerToStopReading"];
                            cacheField.MarkerToStopReading = (obj != null && obj != DBNull.Value) ? obj.ToString() : null;

                            obj = rs["NormalizationContainerId"];
                            // This is the only integer column whose missing value becomes 0
                            // instead of -1, so a check for -1 on this property never matches a
                            // NULL row.
                            cacheField.NormalizationContainerId = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : 0;

                            obj = rs["FieldValue"];
                            cacheField.FieldValue = obj != null && obj != DBNull.Value ? obj.ToString().TrimEnd(new char[] { }) : null;

                            obj = rs["OriginalFieldValue"];
                            cacheField.OriginalFieldValue = obj != null && obj != DBNull.Value ? obj.ToString().TrimEnd(new char[] { }) : null;

                            obj = rs["TrainingDate"];
                            // This is an unboxing cast rather than a conversion: the provider must
                            // return a DateTime for this column, or an InvalidCastException is
                            // thrown. NULL becomes DateTime.MaxValue.
                            cacheField.TrainingDate = (obj != null && obj != DBNull.Value) ? (DateTime)obj : DateTime.MaxValue;

                            obj = rs["FieldId"];
                            cacheField.FieldId = obj != null && obj != DBNull.Value ? Convert.ToInt32(obj) : -1;

                            obj = rs["UserId"];
                            cacheField.UserId = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

                            obj = rs["Id"];
                            cacheField.Id = obj != null && obj != DBNull.Value ? Convert.ToInt32(obj) : -1;

                            obj = rs["Active"];
                            // Convert.ToBoolean turns a numeric value into true when it is
                            // nonzero, so 1 gives true and 0 gives false. NULL also counts as
                            // inactive.
                            cacheField.Active = (obj != null && obj != DBNull.Value) ? Convert.ToBoolean(obj) : false;

                            obj = rs["ReleaseId"];
                            cacheField.ReleaseId = obj != null && obj != DBNull.Value ? Convert.ToInt32(obj) : -1;

                            // Rows are appended in reader order.
                            cacheFieldList.Add(cacheField);
                        }//--while
                    }//--using rs
                }//--using command
            }
            catch (Exception ex)
            {
                // The error is logged first. The bare throw keeps the original stack trace, and
                // the partly filled list is dropped because nothing is returned.
                _log.Error(ex);
                throw;
            }

            // Reached only after the reader and command have been disposed by their using blocks.
            return cacheFieldList;
        }

        /// <summary>
        /// Uses the same mapping as GetCacheFields() but without the Active filter, so inactive
        /// rows are included. Their Active property is false when the column holds 0 or NULL.
        /// </summary>
        public List<CacheField> GetAllCacheFields()
        {
            List<CacheField> cacheFieldList = new List<CacheField>();

            try
            {
                // With no WHERE clause, the entire table is loaded into one list in memory.
                string cmd = "SELECT * FROM Fieldtable_Files WITH (NOLOCK);";

                //---adjust sql command
                cmd = Database.AdjustSqlCommandForOracle(cmd, this.DBConnection.Connection);

                //---create command
                using (IDbCommand command = Statics.GetCommand(cmd, this.DBConnection))
                {
                    //---execute the command
                    using (IDataReader rs = IDbCommandRetryHelper.ExecuteReaderWithRetry(command, null))
                    {
                        while (rs.Read())
                        {
                            CacheField cacheField = new CacheField();
                            System.Object obj;

                            obj = rs["FileId"];
                            // FileId is read from each row here because rows from many files come
                            // back together in one result.
                            cacheField.FileId = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

                            obj = rs["Region"];
                            cacheField.KeywordRegion = (obj != null && obj != DBNull.Value) ? obj.ToString().TrimEnd(new char[] { }).ToRectangle() : Rectangle.Empty;

                            obj = rs["Fieldregion"];
                            cacheField.ValueRegion = (obj != null && obj != DBNull.Value) ? obj.ToString().TrimEnd(new char[] { }).ToRectangle() : Rectangle.Empty;

                            obj = rs["Keywordvalue"];
                            cacheField.Keyword = obj != null && obj != DBNull.Value ? obj.ToString().TrimEnd(new char[] { }) : null;

                            obj = rs["Alignment"];
                            // As in GetCacheFields(), alignment text that does not parse aborts
                            // the whole call rather than skipping the row.
                            cacheField.KeywordValueAlignment = (obj != null && obj != DBNull.Value) ? (AF.Common.Recognition.Alignment)Enum.Parse(typeof(AF.Common.Recognition.Alignment), obj.ToString().TrimEnd(new char[] { })) : AF.Common.Recognition.Alignment.NotAttached;

                            obj = rs["Page"];
                            cacheField.PageNo = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

                            obj = rs["Startposition"];
                            cacheField.StartpositionToReadText = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

                            obj = rs["TextLengthToRead"];
                            cacheField.TextLengthToRead = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

                            obj = rs["MarkerToStartReading"];
                            cacheField.MarkerToStartReading = (obj != null && obj != DBNull.Value) ? obj.ToString() : null;

                            obj = rs["MarkerToStopReading"];
                            cacheField.MarkerToStopReading = (obj != null && obj != DBNull.Value) ? obj.ToString() : null;

                            obj = rs["NormalizationContainerId"];
                            cacheField.NormalizationContainerId = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : 0;

                            obj = rs["FieldValue"];
                            cacheField.FieldValue = obj != null && obj != DBNull.Value ? obj.ToString().TrimEnd(new char[] { }) : null;

                            obj = rs["OriginalFieldValue"];
                            cacheField.OriginalFieldValue = obj != null && obj != DBNull.Value ? obj.ToString().TrimEnd(new char[] { }) : null;

                            obj = rs["TrainingDate"];
                            // NULL dates become DateTime.MaxValue, so these rows sort after every
                            // real training date.
                            cacheField.TrainingDate = (obj != null && obj != DBNull.Value) ? (DateTime)obj : DateTime.MaxValue;

                            obj = rs["FieldId"];
                            cacheField.FieldId = obj != null && obj != DBNull.Value ? Convert.ToInt32(obj) : -1;

                            obj = rs["UserId"];
                            cacheField.UserId = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

                            obj = rs["Id"];
                            cacheField.Id = obj != null && obj != DBNull.Value ? Convert.ToInt32(obj) : -1;

                            obj = rs["Active"];
                            cacheField.Active = (obj != null && obj != DBNull.Value) ? Convert.ToBoolean(obj) : false;

                            obj = rs["ReleaseId"];
                            cacheField.ReleaseId = obj != null && obj != DBNull.Value ? Convert.ToInt32(obj) : -1;

                            // Inactive rows are kept alongside active ones, and callers can tell
                            // them apart only by the Active property.
                            cacheFieldList.Add(cacheField);
                        }//--while
                    }//--using rs
                }//--using command
            }
            catch (Exception ex)
            {
                // The error is logged and rethrown unchanged; no partial list escapes.
                _log.Error(ex);
                throw;
            }

            return cacheFieldList;
        }

        /// <summary>
        /// Returns the active rows for one file. fileId is sent as a parameter rather than written
        /// into the SQL text.
        /// </summary>
        public List<CacheField> GetCacheFields(int fileId)
        {
            // Zero and negative ids throw ArgumentNullException before any database access. For
            // example, fileId 0 throws, while fileId 7 runs the query.
            if (fileId <= 0) throw new ArgumentNullException("fileId");

            List<CacheField> cacheFieldList = new List<CacheField>();

            try
            {
                // The @fileid placeholder is filled by the parameter named fileid that is added to
                // the command below.
                string cmd = "SELECT * FROM Fieldtable_Files WITH (NOLOCK) WHERE FileId=@fileid AND Active=1;";

                //---adjust sql command
                cmd = Database.AdjustSqlCommandForOracle(cmd, this.DBConnection.Connection);

                //---create command
                using (IDbCommand command = Statics.GetCommand(cmd, this.DBConnection))
                {
                    //---add command parameters
                    DbParameter p = Database.GetDbParameter("fileid", fileId, this.DBConnection.Connection);
                    // The parameter must be added before the reader is opened, because the query
                    // cannot run with an unbound placeholder.
                    command.Parameters.Add(p);

                    //---execute the command
                    using (IDataReader rs = IDbCommandRetryHelper.ExecuteReaderWithRetry(command, null))
                    {
                        while (rs.Read())
                        {
                            CacheField cacheField = new CacheField();
                            System.Object obj;

                            // Copied from the argument instead of read from the FileId column,
                            // since the WHERE clause limits the result to rows with this file id.
                            cacheField.FileId = fileId;

                            obj = rs["Region"];
                            cacheField.KeywordRegion = (obj != null && obj != DBNull.Value) ? obj.ToString().TrimEnd(new char[] { }).ToRectangle() : Rectangle.Empty;

                            obj = rs["Fieldregion"];
                            cacheField.ValueRegion = (obj != null && obj != DBNull.Value) ? obj.ToString().TrimEnd(new char[] { }).ToRectangle() : Rectangle.Empty;

                            obj = rs["Keywordvalue"];
                            cacheField.Keyword = obj != null && obj != DBNull.Value ? obj.ToString().TrimEnd(new char[] { }) : null;

                            obj = rs["Alignment"];
                            // An unparseable Alignment here also fails the whole call for this
                            // file.
                            cacheField.KeywordValueAlignment = (obj != null && obj != DBNull.Value) ? (AF.Common.Recognition.Alignment)Enum.Parse(typeof(AF.Common.Recognition.Alignment), obj.ToString().TrimEnd(new char[] { })) : AF.Common.Recognition.Alignment.NotAttached;

                            obj = rs["Page"];
                            cacheField.PageNo = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

                            obj = rs["Startposition"];
                            cacheField.StartpositionToReadText = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

                            obj = rs["TextLengthToRead"];
                            cacheField.TextLengthToRead = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

                            obj = rs["MarkerToStartReading"];
                            cacheField.MarkerToStartReading = (obj != null && obj != DBNull.Value) ? obj.ToString() : null;

                            obj = rs["MarkerToStopReading"];
                            cacheField.MarkerToStopReading = (obj != null && obj != DBNull.Value) ? obj.ToString() : null;

                            obj = rs["NormalizationContainerId"];
                            cacheField.NormalizationContainerId = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : 0;

                            obj = rs["FieldValue"];
                            cacheField.FieldValue = obj != null && obj != DBNull.Value ? obj.ToString().TrimEnd(new char[] { }) : null;

                            obj = rs["OriginalFieldValue"];
                            cacheField.OriginalFieldValue = obj != null && obj != DBNull.Value ? obj.ToString().TrimEnd(new char[] { }) : null;

                            obj = rs["TrainingDate"];
                            // NULL dates become DateTime.MaxValue, as in the other methods.
                            cacheField.TrainingDate = (obj != null && obj != DBNull.Value) ? (DateTime)obj : DateTime.MaxValue;

                            obj = rs["FieldId"];
                            cacheField.FieldId = obj != null && obj != DBNull.Value ? Convert.ToInt32(obj) : -1;

                            obj = rs["UserId"];
                            cacheField.UserId = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

                            obj = rs["Id"];
                            cacheField.Id = obj != null && obj != DBNull.Value ? Convert.ToInt32(obj) : -1;

                            obj = rs["Active"];
                            cacheField.Active = (obj != null && obj != DBNull.Value) ? Convert.ToBoolean(obj) : false;

                            obj = rs["ReleaseId"];
                            cacheField.ReleaseId = obj != null && obj != DBNull.Value ? Convert.ToInt32(obj) : -1;

                            // With the Active=1 filter, each object added here comes from a row
                            // whose Active column equals 1.
                            cacheFieldList.Add(cacheField);
                        }//--while
                    }//--using rs
                }//--using command
            }
            catch (Exception ex)
            {
                // The error is logged and rethrown unchanged.
                _log.Error(ex);
                throw;
            }

            // The list is empty when the file has no active rows, including when fileId matches no
            // file at all.
            return cacheFieldList;
        }

        /// <summary>
        /// Works like GetCacheFields(int) but without Active=1, so the file's inactive rows are
        /// returned as well.
        /// </summary>
        public List<CacheField> GetAllCacheFields(int fileId)
        {
            // Applies the same guard as GetCacheFields(int): any id of zero or below throws
            // ArgumentNullException before a query is built.
            if (fileId <= 0) throw new ArgumentNullException("fileId");

            List<CacheField> cacheFieldList = new List<CacheField>();

            try
            {
                // Both conditions of GetCacheFields(int) are narrowed to the file id alone, so the
                // result includes the file's inactive rows.
                string cmd = "SELECT * FROM Fieldtable_Files WITH (NOLOCK) WHERE FileId=@fileid;";

                //---adjust sql command
                cmd = Database.AdjustSqlCommandForOracle(cmd, this.DBConnection.Connection);

                //---create command
                using (IDbCommand command = Statics.GetCommand(cmd, this.DBConnection))
                {
                    //---add command parameters
                    DbParameter p = Database.GetDbParameter("fileid", fileId, this.DBConnection.Connection);
                    // Bound before execution, like the parameter in GetCacheFields(int).
                    command.Parameters.Add(p);

                    //---execute the command
                    using (IDataReader rs = IDbCommandRetryHelper.ExecuteReaderWithRetry(command, null))
                    {
                        while (rs.Read())
                        {
                            CacheField cacheField = new CacheField();
                            System.Object obj;

                            // Taken from the argument, since every row matched FileId=@fileid.
                            cacheField.FileId = fileId;

                            obj = rs["Region"];
                            cacheField.KeywordRegion = (obj != null && obj != DBNull.Value) ? obj.ToString().TrimEnd(new char[] { }).ToRectangle() : Rectangle.Empty;

                            obj = rs["Fieldregion"];
                            cacheField.ValueRegion = (obj != null && obj != DBNull.Value) ? obj.ToString().TrimEnd(new char[] { }).ToRectangle() : Rectangle.Empty;

                            obj = rs["Keywordvalue"];
                            cacheField.Keyword = obj != null && obj != DBNull.Value ? obj.ToString().TrimEnd(new char[] { }) : null;

                            obj = rs["Alignment"];
                            // Alignment parsing matches the other three methods, and a failure
                            // ends the call through the catch.
                            cacheField.KeywordValueAlignment = (obj != null && obj != DBNull.Value) ? (AF.Common.Recognition.Alignment)Enum.Parse(typeof(AF.Common.Recognition.Alignment), obj.ToString().TrimEnd(new char[] { })) : AF.Common.Recognition.Alignment.NotAttached;

                            obj = rs["Page"];
                            cacheField.PageNo = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

                            obj = rs["Startposition"];
                            cacheField.StartpositionToReadText = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

                            obj = rs["TextLengthToRead"];
                            cacheField.TextLengthToRead = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

                            obj = rs["MarkerToStartReading"];
                            cacheField.MarkerToStartReading = (obj != null && obj != DBNull.Value) ? obj.ToString() : null;

                            obj = rs["MarkerToStopReading"];
                            cacheField.MarkerToStopReading = (obj != null && obj != DBNull.Value) ? obj.ToString() : null;

                            obj = rs["NormalizationContainerId"];
                            cacheField.NormalizationContainerId = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : 0;

                            obj = rs["FieldValue"];
                            cacheField.FieldValue = obj != null && obj != DBNull.Value ? obj.ToString().TrimEnd(new char[] { }) : null;

                            obj = rs["OriginalFieldValue"];
                            cacheField.OriginalFieldValue = obj != null && obj != DBNull.Value ? obj.ToString().TrimEnd(new char[] { }) : null;

                            obj = rs["TrainingDate"];
                            cacheField.TrainingDate = (obj != null && obj != DBNull.Value) ? (DateTime)obj : DateTime.MaxValue;

                            obj = rs["FieldId"];
                            cacheField.FieldId = obj != null && obj != DBNull.Value ? Convert.ToInt32(obj) : -1;

                            obj = rs["UserId"];
                            cacheField.UserId = (obj != null && obj != DBNull.Value) ? Convert.ToInt32(obj) : -1;

                            obj = rs["Id"];
                            cacheField.Id = obj != null && obj != DBNull.Value ? Convert.ToInt32(obj) : -1;

                            obj = rs["Active"];
                            cacheField.Active = (obj != null && obj != DBNull.Value) ? Convert.ToBoolean(obj) : false;

                            obj = rs["ReleaseId"];
                            cacheField.ReleaseId = obj != null && obj != DBNull.Value ? Convert.ToInt32(obj) : -1;

                            // Active can be true or false here, since no filter was applied.
                            cacheFieldList.Add(cacheField);
                        }//--while
                    }//--using rs
                }//--using command
            }
            catch (Exception ex)
            {
                // The error is logged and rethrown with its original stack trace.
                _log.Error(ex);
                throw;
            }

            // The list is empty when no row carries this file id.
            return cacheFieldList;
        }
    }
}
