/*
 * Stores and loads field types in the FieldTypes table and keeps their links to formats and
 * special formats in FieldtypeFormats and FieldtypeSpecialFormats. Insert and Update share one
 * parameter builder, and CreateFieldtypeFromReader is the reverse mapping, so missing ids written
 * as NULL (-1 or 0) come back as those same values. Every query text passes through
 * Database.AdjustSqlCommandForOracle first. Insert learns the new id either from an output
 * parameter or from a scalar result. The link inserts look for an existing pair first and skip
 * duplicates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories.CaptureIntelligence;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.CI.ODBC;
using valreza.Learning.Domain.ValueObjects.CI;

namespace valreza.Learning.Data.Repositories.CaptureIntelligence
{
    /// <summary>
    /// Repository für die Felder
    /// </summary>
    public class FieldTypeRepository : RepositoryBase, IFieldTypeRepository
    {
        #region Logging

        /// <summary>
        /// Logger
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(FieldRepository));

        #endregion

        #region Ctor, Dispose

        /// <summary>
        /// The unit of work goes to RepositoryBase; this class keeps no state of its own besides
        /// the static logger.
        /// </summary>
        public FieldTypeRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds the ten parameters shared by Insert and Update; their names match the
        /// @-placeholders in both statements, and Update appends idx itself afterwards.
        /// </summary>
        private IEnumerable<DbParameter> GetInserOrUpdateParameters(FieldType fieldType)
        {
            var list = new List<DbParameter>();

            var parameter = Database.GetDbParameter("namex", fieldType.Name, DBConnection.Connection);
            list.Add(parameter);

            // A ValueListId of zero or less is stored as NULL; for example, the -1 that
            // CreateFieldtypeFromReader gives a loaded row without a value list writes NULL, which
            // reads back as -1 again.
            parameter = fieldType.ValueListId > 0
                ? Database.GetDbParameter("valuelistid", fieldType.ValueListId, DBConnection.Connection)
                : Database.GetDbParameter("valuelistid", DBNull.Value, DBConnection.Connection);
            list.Add(parameter);

            // A null InternalName falls back to Name, so a field type named "Amount" with no
            // internal name is saved with InternalName "Amount".
            parameter = Database.GetDbParameter("internalname", fieldType.InternalName ?? fieldType.Name, DBConnection.Connection);
            list.Add(parameter);

            parameter = Database.GetDbParameter("isReadonly", fieldType.IsReadOnly, DBConnection.Connection);
            list.Add(parameter);

            parameter = Database.GetDbParameter("revision", fieldType.Revision, DBConnection.Connection);
            list.Add(parameter);

            // LastChangeOn is always the current local time at the moment of saving; the
            // LastChangeOn value held on the object is never written.
            parameter = Database.GetDbParameter("lastchangeon", DateTime.Now, DBConnection.Connection);
            list.Add(parameter);

            // The category is stored as the enum member's name, which CreateFieldtypeFromReader
            // turns back into the enum with Enum.Parse, so stored names must stay in step with the
            // enum's members.
            var category = Enum.GetName(typeof(FieldTypeCategory.FieldTypeCategoryEnum), fieldType.Category.Category);
            parameter = Database.GetDbParameter("category", category, DBConnection.Connection);
            list.Add(parameter);

            // A NormalizationContainerId of 0 is written as NULL and read back as 0; the cast to
            // object lets both branches of the conditional share one type.
            parameter = Database.GetDbParameter("normalizationContainerId", fieldType.NormalizationContainerId != 0 ? (object)fieldType.NormalizationContainerId : Convert.DBNull, DBConnection.Connection);
            list.Add(parameter);

            parameter = Database.GetDbParameter("valueTypeName", fieldType.ValueTypeName, DBConnection.Connection);
            list.Add(parameter);
            
            parameter = Database.GetDbParameter("translationText", fieldType.DisplayNameTranslationCSV, DBConnection.Connection);
            list.Add(parameter);

            return list;
        }

        /// <summary>
        /// Creates the fieldtype from reader.
        /// </summary>
        /// <param name="readerIn">IDataReader</param>
        /// <returns>FieldType instance</returns>
        private FieldType CreateFieldtypeFromReader(IDataReader readerIn)
        {
            // Maps only the row the caller has already moved to with Read and never advances the
            // reader itself; a reader the wrapper reports as closed gives null.
            IDataReaderExtender reader = new IDataReaderExtender(readerIn, true);

            if (reader != null && !reader.IsClosed)
            {
                FieldType fieldType;
                object fc = reader["Category"];
                var categoryname = (fc != null && fc != DBNull.Value) ? Convert.ToString(fc) : null;
                // A NULL, empty or whitespace Category maps to General; any other text goes to
                // Enum.Parse, which throws ArgumentException when the text names no member.
                var category = string.IsNullOrWhiteSpace(categoryname) ? FieldTypeCategory.FieldTypeCategoryEnum.General : (FieldTypeCategory.FieldTypeCategoryEnum)Enum.Parse(typeof(FieldTypeCategory.FieldTypeCategoryEnum), categoryname);

                // General rows become FormatFieldType objects, and every other category becomes
                // SpecialFormatFieldType, before the shared properties are filled in.
                if (category == FieldTypeCategory.FieldTypeCategoryEnum.General)
                    fieldType = new FormatFieldType();
                else
                    fieldType = new SpecialFormatFieldType();
                fieldType.Category = FieldTypeCategory.GetCategory(category);

                // NULL columns fall back to fixed values: Id and ValueListId -1,
                // NormalizationContainerId and Revision 0, and Name, InternalName and
                // ValueTypeName null.
                object f = reader["Id"];
                fieldType.Id = (f != null && f != DBNull.Value) ? Convert.ToInt32(f) : -1;

                f = reader["Name"];
                fieldType.Name = (f != null && f != DBNull.Value) ? Convert.ToString(f) : null;

                f = reader["InternalName"];
                fieldType.InternalName = (f != null && f != DBNull.Value) ? Convert.ToString(f) : null;

                f = reader["ValueTypeName"];
                fieldType.ValueTypeName = (f != null && f != DBNull.Value) ? Convert.ToString(f) : null;

                f = reader["NormalizationContainerId"];
                fieldType.NormalizationContainerId = (f != null && f != DBNull.Value) ? Convert.ToInt32(f) : 0;

                f = reader["IsReadOnly"];
                // NULL gives false; otherwise Convert.ToBoolean reads a bool directly and treats
                // any non-zero number as true.
                fieldType.IsReadOnly = (f != null && f != DBNull.Value) && Convert.ToBoolean(f);

                f = reader["ValueListId"];
                fieldType.ValueListId = (f != null && f != DBNull.Value) ? Convert.ToInt32(f) : -1;

                f = reader["LastChangeOn"];
                // A NULL change time becomes DateTime.MaxValue, so such rows sort after every real
                // timestamp.
                fieldType.LastChangeOn = (f != null && f != DBNull.Value) ? Convert.ToDateTime(f) : DateTime.MaxValue;

                f = reader["Revision"];
                fieldType.Revision = (f != null && f != DBNull.Value) ? Convert.ToInt32(f) : 0;

                // Translationtext ist ein zusätlicher Punkt und nicht immer zu Verfügung
                if (reader.HasColumn("TranslationText"))
                {
                    // A NULL column becomes an empty string, because DBNull.ToString returns
                    // empty; when the column is absent, DisplayNameTranslationCSV keeps its
                    // default.
                    f = reader["TranslationText"];
                    fieldType.DisplayNameTranslationCSV = f?.ToString() ?? "";
                }

                return fieldType;
            }

            // Only reached for a closed reader; GetAll drops the null, and Get would return it.
            return null;
        }

        #endregion
        

        #region Methods

        /// <summary>
        /// Inserts the specified fieldtype.
        /// </summary>
        /// <param name="fieldType">FieldType instance</param>
        public void Insert(FieldType fieldType)
        {
            if (fieldType == null)
                throw new ArgumentNullException(nameof(fieldType));

            // Only ids of zero or less count as new, so both a fresh object with 0 and the -1 that
            // CreateFieldtypeFromReader uses for a missing id may be inserted.
            if (fieldType.Id > 0)
                throw new InvalidOperationException("Fieldtype already exists");

            try
            {
                // The trailing SELECT scope_identity() returns the generated id as the scalar of
                // the same batch.
                string sqlCmd = "INSERT INTO FieldTypes (Name,ValueListId, InternalName, Revision, Category, LastChangeOn, IsReadOnly, NormalizationContainerId, ValueTypeName, TranslationText)" +
                                "VALUES (@namex,@valuelistid,@internalname,@revision, @category,@lastchangeon,@isReadonly, @normalizationContainerId, @valueTypeName, @translationText);SELECT scope_identity();";

                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (var cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    var parameter = GetInserOrUpdateParameters(fieldType);
                    foreach (var DbParameter in parameter)
                    {
                        cmd.Parameters.Add(DbParameter);
                    }
                    // When GetOracleOutputParameter supplies a parameter, the id is read from its
                    // Value after a non-query run; when it returns null, the scope_identity scalar
                    // is used instead.
                    var nextIDOutputParameter = Database.GetOracleOutputParameter(DBConnection.Connection);
                    int nextID;
                    if (nextIDOutputParameter != null)
                    {
                        cmd.Parameters.Add(nextIDOutputParameter);
                        cmd.ExecuteNonQueryWithRetry();
                        nextID = Convert.ToInt32(nextIDOutputParameter.Value);
                    }
                    else
                    {
                        nextID = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                    }

                    // The new id is written back onto the caller's object, so inserting the same
                    // instance a second time throws InvalidOperationException.
                    fieldType.Id = nextID;
                }
            }
            catch (Exception ex)
            {
                // Logging and then rethrowing with a bare throw keeps the original exception type
                // and stack trace for the caller; every method here follows this pattern.
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Updates the specified fieldtype.
        /// </summary>
        /// <param name="fieldType">FieldType instance</param>
        public void Update(FieldType fieldType)
        {
            if (fieldType == null)
                throw new ArgumentNullException(nameof(fieldType));

            // The counterpart of the Insert check: only an object that already has a positive id
            // can be updated, and every column, LastChangeOn included, is overwritten.
            if (fieldType.Id <= 0)
                throw new InvalidOperationException("Insert Fieldtype first");

            try
            {
                string sqlCmd = "UPDATE Fieldtypes SET Name=@namex, ValueListId=@valuelistid, InternalName=@internalname, Category=@category, LastChangeOn=@lastchangeon, Revision=@revision, IsReadOnly=@isReadonly, NormalizationContainerId=@normalizationContainerId, ValueTypeName=@valueTypeName, TranslationText=@translationText WHERE Id=@idx;";
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (var cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    var parameter = GetInserOrUpdateParameters(fieldType);
                    foreach (var dbParameter in parameter)
                    {
                        cmd.Parameters.Add(dbParameter);
                    }

                    // idx is added after the ten shared parameters and binds the WHERE clause, so
                    // exactly the row with this id is changed.
                    var idParameter = Database.GetDbParameter("idx", fieldType.Id, DBConnection.Connection);
                    cmd.Parameters.Add(idParameter);

                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Unlike Update, Delete does no id check and runs the statement with whatever id the
        /// object holds. Rows in FieldtypeFormats and FieldtypeSpecialFormats are not touched here;
        /// the Delete...ByFieldtype methods remove those.
        /// </summary>
        public void Delete(FieldType fieldType)
        {
            if (fieldType == null)
                throw new ArgumentNullException(nameof(fieldType));

            try
            {
                string sqlCmd = "DELETE FROM Fieldtypes WHERE Id=@idx;";
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (var cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    var idParameter = Database.GetDbParameter("idx", fieldType.Id, DBConnection.Connection);
                    cmd.Parameters.Add(idParameter);

                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the specified fieldtype id.
        /// </summary>
        /// <param name="fieldTypeId">fieldtype id</param>
        /// <returns>FieldType instance</returns>
        public FieldType Get(int fieldTypeId)
        {
            // Ids of zero or less are rejected with ArgumentNullException before any query runs.
            if (fieldTypeId <= 0)
                throw new ArgumentNullException(nameof(fieldTypeId));

            // The SQL text is prepared outside the try block, so an exception from
            // AdjustSqlCommandForOracle is not logged by this method.
            string sqlCmd = "SELECT Id, Name, InternalName, Category, ValueListId, LastChangeOn, Revision, IsReadOnly, ValueTypeName, NormalizationContainerId, TranslationText FROM Fieldtypes WITH (NOLOCK) WHERE Id=@idx";
            sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
            try
            {
                using (var cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    var parameter = Database.GetDbParameter("idx", fieldTypeId, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        // Only the first matching row is mapped; when no row matches, the method
                        // returns null.
                        if (reader != null && reader.Read())
                        {
                            FieldType newFieldtype = this.CreateFieldtypeFromReader(reader);
                            return newFieldtype;
                        }
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets all.
        /// </summary>
        /// <returns>FieldType instance list</returns>
        public List<FieldType> GetAll()
        {
            // Reads every row of the table; rows for which CreateFieldtypeFromReader returns null
            // are dropped, so an empty table gives an empty list rather than null.
            var fieldTypeList = new List<FieldType>();

            string sqlCmd = "SELECT Id, Name, InternalName, Category, ValueListId, LastChangeOn, Revision, IsReadOnly, ValueTypeName, NormalizationContainerId, TranslationText FROM Fieldtypes WITH (NOLOCK);";
            sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
            try
            {
                using (var cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader != null && reader.Read())
                        {
                            var fieldType = this.CreateFieldtypeFromReader(reader);
                            if (fieldType != null) fieldTypeList.Add(fieldType);
                        }
                    }
                }

                return fieldTypeList;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        public int InsertFieldtypeFormat(int fieldtypeId, int formatId)
        {
            if (fieldtypeId <= 0)
                throw new ArgumentNullException(nameof(fieldtypeId));

            if (formatId <= 0)
                throw new ArgumentNullException(nameof(formatId));


            // Existing links are read first: if the pair is already there, a warning is logged and
            // 0 is returned without writing; otherwise the result of ExecuteNonQueryWithRetry for
            // the insert is returned.
            List<int> formatids = this.GetFieldTypeFormatIds(fieldtypeId);
            if (formatids.Contains(formatId))
            {
                Log.Warn("Formate werden vorher vom Feldtypen gelöscht! Sollte nicht auftreten! Doublette!");
                return 0;
            }

            try
            {
                string sqlCmd = "INSERT INTO FieldTypeFormats (FieldtypeId, FormatId) VALUES (@fieldtypeid, @formatid);";
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (var cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    var parameter = Database.GetDbParameter("fieldtypeid", fieldtypeId, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("formatid", formatId, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    return cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Removes every format link of one field type; after this, the duplicate check in
        /// InsertFieldtypeFormat finds nothing for that field type, so the links can be written
        /// again from scratch.
        /// </summary>
        public void DeleteFieldtypeFormatsByFieldtype(int fieldtypeId)
        {
            if (fieldtypeId <= 0)
                throw new ArgumentNullException(nameof(fieldtypeId));

            try
            {
                string sqlCmd = "DELETE FROM FieldtypeFormats WHERE FieldtypeId=@fieldtypeid";
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (var cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    var parameter = Database.GetDbParameter("fieldtypeid", fieldtypeId, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Removes one format from every field type that links to it.
        /// </summary>
        public void DeleteFieldtypeFormatsByFormat(int formatId)
        {
            if (formatId <= 0)
                throw new ArgumentNullException(nameof(formatId));

            try
            {
                string sqlCmd = "DELETE FROM FieldtypeFormats WHERE FormatId=@formatid";
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (var cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    var parameter = Database.GetDbParameter("formatid", formatId, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the linked format ids in the order the reader delivers them, without DISTINCT;
        /// InsertFieldtypeFormat uses this list for its duplicate check.
        /// </summary>
        public List<int> GetFieldTypeFormatIds(int fieldtypeId)
        {
            if (fieldtypeId <= 0)
                throw new ArgumentNullException(nameof(fieldtypeId));

            List<int> ids = new List<int>();
            try
            {
                string sqlCmd = "SELECT FormatId FROM FieldtypeFormats WITH (NOLOCK) WHERE FieldtypeId=@idx;";
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (var cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    var parameter = Database.GetDbParameter("idx", fieldtypeId, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader != null && reader.Read())
                        {
                            ids.Add(Convert.ToInt32(reader["FormatId"]));
                        }
                    }
                }

                return ids;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// DISTINCT returns each linked format id once, however many field types share it; an empty
        /// link table gives an empty list.
        /// </summary>
        public List<int> GetAllFieldTypeFormatIds()
        {
            var list = new List<int>();
            try
            {
                string sqlCmd = "SELECT DISTINCT FormatId FROM FieldtypeFormats WITH (NOLOCK);";
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (var cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader != null && reader.Read())
                        {
                            list.Add(Convert.ToInt32(reader["FormatId"]));
                        }
                    }
                }

                return list;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Special format links go to their own table, with a SpecialFormatId column; an existing
        /// pair is skipped silently, with no warning and no return value.
        /// </summary>
        public void InsertFieldtypeSpecialFormat(int fieldtypeId, int formatId)
        {
            if (fieldtypeId <= 0)
                throw new ArgumentNullException(nameof(fieldtypeId));

            if (formatId <= 0)
                throw new ArgumentNullException(nameof(formatId));

            if (CheckIfRecordExists(fieldtypeId, formatId))
                return;

            try
            {
                string sqlCmd = "INSERT INTO FieldTypeSpecialFormats (FieldtypeId, SpecialFormatId) VALUES (@fieldtypeid, @formatid);SELECT scope_Identity();";
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (var cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    var parameter = Database.GetDbParameter("fieldtypeid", fieldtypeId, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("formatid", formatId, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Runs a SELECT for the pair and returns true as soon as one row is read; no row, or a
        /// null reader, falls through to false.
        /// </summary>
        private bool CheckIfRecordExists(int fieldtypeId, int formatId)
        {
            try
            {
                string sqlCmd = "SELECT * FROM FieldtypeSpecialFormats WITH (NOLOCK) WHERE FieldtypeId=@idx and SpecialFormatId=@idy;";
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (var cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    var parameter = Database.GetDbParameter("idx", fieldtypeId, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("idy", formatId, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader != null && reader.Read())
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
            return false;
        }

        /// <summary>
        /// Clears all special format links of one field type, the counterpart of
        /// DeleteFieldtypeFormatsByFieldtype.
        /// </summary>
        public void DeleteFieldtypeSpecialFormatsByFieldtype(int fieldtypeId)
        {
            if (fieldtypeId <= 0)
                throw new ArgumentNullException(nameof(fieldtypeId));

            try
            {
                string sqlCmd = "DELETE FROM FieldtypeSpecialFormats WHERE FieldtypeId=@fieldtypeid";
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (var cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    var parameter = Database.GetDbParameter("fieldtypeid", fieldtypeId, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Removes one special format from every field type that links to it.
        /// </summary>
        public void DeleteFieldtypeSpecialFormatsByFormat(int formatId)
        {
            if (formatId <= 0)
                throw new ArgumentNullException(nameof(formatId));

            try
            {
                string sqlCmd = "DELETE FROM FieldtypeSpecialFormats WHERE SpecialFormatId=@formatid";
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (var cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    var parameter = Database.GetDbParameter("formatid", formatId, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Same shape as GetFieldTypeFormatIds, but reads SpecialFormatId from the special format
        /// link table; ids of zero or less are rejected.
        /// </summary>
        public List<int> GetFieldTypeSpecialFormatIds(int fieldtypeId)
        {
            if (fieldtypeId <= 0)
                throw new ArgumentNullException(nameof(fieldtypeId));

            List<int> ids = new List<int>();
            try
            {
                string sqlCmd = "SELECT SpecialFormatId FROM FieldtypeSpecialFormats WITH (NOLOCK) WHERE FieldtypeId=@idx;";
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (var cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    var parameter = Database.GetDbParameter("idx", fieldtypeId, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader != null && reader.Read())
                        {
                            ids.Add(Convert.ToInt32(reader["SpecialFormatId"]));
                        }
                    }
                }

                return ids;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// DISTINCT list of every special format id that any field type links to.
        /// </summary>
        public List<int> GetAllFieldTypeSpecialFormatIds()
        {
            var list = new List<int>();
            try
            {
                string sqlCmd = "SELECT DISTINCT SpecialFormatId FROM FieldtypeSpecialFormats WITH (NOLOCK);";
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (var cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader != null && reader.Read())
                        {
                            list.Add(Convert.ToInt32(reader["SpecialFormatId"]));
                        }
                    }
                }

                return list;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        #endregion
    }
}
