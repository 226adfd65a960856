/*
 * Stores and loads three kinds of import datasource configuration (CSV, SQL and LDAP) in
 * relational tables, using hand-written parameterized SQL. Each Save method picks insert or update
 * from the entity's Id and writes the parent first so that its identity value exists. It then
 * copies that Id onto every child and writes the children the same way; LDAP adds a third level of
 * field mapping configurations. Get methods read parent rows, close that reader, then query the
 * child tables once per parent and attach the lists. Every statement runs on the inherited
 * DBConnection, and every catch block logs through the shared static logger and rethrows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Domain.Entities.ExternalDataImport.Entities;

namespace valreza.Learning.Data.IRepositories
{
    /// <summary>
    /// Implements IDatasourceRepository on top of RepositoryBase and keeps no per-call state of its
    /// own. Results reach callers by changing the entities they pass in or get back. Inserts write
    /// new identity values into Id, saves copy parent Ids onto children, and reads fill child lists
    /// and, for CSV and SQL rows, a Datasource back-reference.
    /// </summary>
    public class DatasourceRepository : RepositoryBase, IDatasourceRepository
    {
        /// <summary>
        /// One logger is shared by all instances. Each catch block below records the exception here
        /// and then uses a bare throw, which rethrows the same exception with its original stack
        /// trace, so logging never swallows a failure or changes its type.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(DatasourceRepository));

        /// <summary>
        /// Passes the unit of work to RepositoryBase. DBConnection, which every command below is
        /// built on, is not declared in this class, so it comes from that base.
        /// </summary>
        public DatasourceRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        { 
        }

        #region Datasource - Save-/Insert-/UpdateMethods 

        /// <summary>
        /// Upserts a CSV datasource and its rows. An Id above zero means the record exists and is
        /// updated; zero or less means insert, and the insert writes the new identity back into
        /// datasource.Id. Example: a new datasource with Id 0 and two new rows; if the insert
        /// returns 17, both rows get CsvDatasourceId 17 and are inserted, each receiving its own
        /// Id. Rows that are absent from the collection are left in the table;
        /// DeleteCsvDatasourceRow removes them.
        /// </summary>
        public void SaveCsvDatasource(CsvDatasource datasource)
        {
            if (datasource.Id > 0)
                UpdateCsvDatasource(datasource);
            else
                InsertCsvDatasource(datasource);

            // The parent must be written before this loop. For a new datasource the Id is only
            // known after InsertCsvDatasource, and both row writers throw when CsvDatasourceId is
            // zero or less. A null CsvDatasourceRows collection makes this foreach throw a
            // NullReferenceException.
            foreach (var el in datasource.CsvDatasourceRows)
            {
                // The parent Id is copied on every save, not only after an insert, so a row added
                // to an existing datasource's collection without its foreign key set still passes
                // the row writers' positive-parent check.
                el.CsvDatasourceId = datasource.Id;
                // Same Id rule as for the parent: a positive Id updates the existing row, anything
                // else inserts and receives a fresh Id.
                if (el.Id > 0)
                    UpdateCsvDatasourceRow(el);
                else
                    InsertCsvDatasourceRow(el);
            }
        }

        /// <summary>
        /// Applies the same upsert pattern as SaveCsvDatasource to SQL datasources: write the
        /// parent, then each SqlDatasourceRow with SqlDatasourceId set to the parent's Id.
        /// Statements are executed one at a time. If a row write throws, the parent and any earlier
        /// rows have already been executed on the connection before the exception leaves this
        /// method.
        /// </summary>
        public void SaveSqlDatasource(SqlDatasource datasource)
        {
            if (datasource.Id > 0)
                UpdateSqlDatasource(datasource);
            else
                InsertSqlDatasource(datasource);

            foreach (var el in datasource.SqlDatasourceRows)
            {
                // Copied before the insert/update choice because InsertSqlDatasourceRow and
                // UpdateSqlDatasourceRow both reject a SqlDatasourceId of zero or less.
                el.SqlDatasourceId= datasource.Id;
                if (el.Id > 0)
                    UpdateSqlDatasourceRow(el);
                else
                    InsertSqlDatasourceRow(el);
            }
        }

        /// <summary>
        /// Three-level upsert: the LDAP datasource, then each of its rows, then each row's field
        /// mapping configurations. Each level needs the Id produced by the level above. For that
        /// reason a row is fully written before its mappings are touched, and the mappings of one
        /// row are handled before the loop moves to the next row.
        /// </summary>
        public void SaveLdapDatasource(LdapDatasource datasource)
        {
            if (datasource.Id > 0)
                UpdateLdapDatasource(datasource);
            else
                InsertLdapDatasource(datasource);

            foreach (var el in datasource.LdapDatasourceRows)
            {
                // After a parent insert this is the only place the new LdapDatasource Id reaches
                // the row; the row statements bind it through the @ldapDatasourceRowId
                // placeholder.
                el.LdapDatasourceId = datasource.Id;
                if(el.Id > 0)
                    UpdateLdapDatasourceRow(el);
                else
                    InsertLdapDatasourceRow(el);

                // Runs after the row write, so a newly inserted row already carries its identity
                // in el.Id. Both mapping writers throw when LdapDatasourceRowId is zero or less. A
                // null LdapFieldMappingConfigurations collection throws here.
                foreach (var field in el.LdapFieldMappingConfigurations)
                {
                    // Copied on every save, as with the parent Id above. A mapping therefore
                    // always belongs to the row whose collection it sits in, and the update
                    // statement also rewrites this column.
                    field.LdapDatasourceRowId = el.Id;
                    if (field.Id > 0)
                        UpdateLdapFieldMappingConfiguration(field);
                    else
                        InsertLdapFieldMappingConfiguration(field);
                }
            }
        }

        /// <summary>
        /// Overwrites every configurable column of an existing CSV datasource, matched by Id.
        /// Preconditions: a non-null entity with Id above zero. An Id that matches no row raises no
        /// error here, because the result of ExecuteNonQueryWithRetry is not inspected. Unset
        /// values become NULL through the shared parameter helper.
        /// </summary>
        private void UpdateCsvDatasource(CsvDatasource datasource)
        {
            if (datasource == null) throw new ArgumentNullException("datasource");
            if (datasource.Id <= 0) throw new ArgumentOutOfRangeException("Id");
            
            try
            {
                string query = "UPDATE CsvDatasources " +
                               "SET " +
                               " Title=@title, ImportPath=@importPath, FileNamePrefix=@fileNamePrefix, FileNameSuffix=@fileNameSuffix, FileExtension=@fileExtension, FileEncodingCodePage=@fileEncodingCodePage, " +
                               " AutoDetectColumnSeparator=@autoDetectColumnSeparator, ColumnSeparator=@columnSeparator, AutoDetectQuoteChar=@autoDetectQuoteChar, QuoteChar=@quoteChar, MappingFileExtension=@mappingFileExtension " +
                               " WHERE Id=@idx;";

                // The command is disposed by the using block even when execution throws; the catch
                // below only logs and rethrows.
                using (IDbCommand command = Statics.GetCommand(query, DBConnection))
                {
                    // Only the WHERE key is added here. The shared CreateInsertUpdateParams
                    // overload supplies all SET values, so every placeholder in the query must
                    // match a name that helper registers, and a column added to the SET list needs
                    // a matching parameter there.
                    DbParameter param = Database.GetDbParameter("idx", datasource.Id, DBConnection.Connection);
                    command.Parameters.Add(param);

                    CreateInsertUpdateParams(datasource, command);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Updates a CSV row's source name, import table and the two organizational unit columns,
        /// matched by Id. ObjectId and CsvDatasourceId are not in the SET list, so an existing row
        /// keeps its ObjectId and its parent. The CsvDatasourceId check still requires a positive
        /// value before anything runs.
        /// </summary>
        private void UpdateCsvDatasourceRow(CsvDatasourceRow datasourceRow)
        {
            if (datasourceRow == null) throw new ArgumentNullException("datasourceRow");
            if (datasourceRow.Id <= 0) throw new ArgumentOutOfRangeException("Id");
            if(datasourceRow.CsvDatasourceId <= 0) throw new ArgumentOutOfRangeException("CsvDatasourceId");

            try
            {
                string query =
                    "UPDATE CsvDatasourceRows " +
                    "SET " +
                    " SourceName=@sourceName, ImportTable=@importTable, CompanyOrganizationalUnits2=@companyOrganizationalUnits2, CompanyOrganizationalUnits3=@companyOrganizationalUnits3" +
                    " WHERE Id=@idx;";

                // Same command pattern as the datasource update: the key parameter goes in first,
                // then the shared row helper adds the value parameters, then the statement runs
                // once.
                using (IDbCommand command = Statics.GetCommand(query, DBConnection))
                {
                    DbParameter paramIdx = Database.GetDbParameter("idx", datasourceRow.Id, DBConnection.Connection);
                    command.Parameters.Add(paramIdx);

                    CreateInsertUpdateParams(datasourceRow, command);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Overwrites the SQL datasource settings, matched by Id, including connection string,
        /// table prefix and suffix, command timeout and the difference-sync values. Numeric and
        /// boolean settings are always written as given, zero included, because the SQL helper does
        /// not map them to NULL. Precondition: a non-null entity with a positive Id.
        /// </summary>
        private void UpdateSqlDatasource(SqlDatasource datasource)
        {
            if (datasource == null) throw new ArgumentNullException("datasource");
            if (datasource.Id <= 0) throw new ArgumentOutOfRangeException("Id");

            try
            {
                string query = "UPDATE SqlDatasources " +
                               "SET " +
                               " Title=@title, ConnectionString=@connectionString, TablePrefix=@tablePrefix, " + 
                               " TableSuffix=@tableSuffix, CommandTimeoutInSeconds=@commandTimeoutInSeconds, " +
                               " EnableDifferenceSync=@enableDifferenceSync, DifferenceSyncOffsetInMinutes=@differenceSyncOffsetInMinutes, " +
                               " DifferenceSyncAdjustmentInMinutes=@differenceSyncAdjustmentInMinutes " +
                               " WHERE Id=@idx;";

                using (IDbCommand command = Statics.GetCommand(query, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("idx", datasource.Id, DBConnection.Connection);
                    command.Parameters.Add(param);

                    CreateInsertUpdateParams(datasource, command);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Updates a SQL datasource row's import table, source name and organizational unit
        /// columns, matched by Id. As with CSV rows, ObjectId and the parent key are not rewritten,
        /// but a positive SqlDatasourceId is required before the statement runs.
        /// </summary>
        private void UpdateSqlDatasourceRow(SqlDatasourceRow datasourceRow)
        {
            if (datasourceRow == null) throw new ArgumentNullException("datasourceRow");
            if (datasourceRow.Id <= 0) throw new ArgumentOutOfRangeException("Id");
            if (datasourceRow.SqlDatasourceId <= 0) throw new ArgumentOutOfRangeException("SqlDatasourceId");

            try
            {
                string query =
                    "UPDATE SqlDatasourceRows " +
                    "SET " +
                    " ImportTable=@importTable, SourceName=@sourceName, CompanyOrganizationalUnits2=@companyOrganizationalUnits2, CompanyOrganizationalUnits3=@companyOrganizationalUnits3" +
                    " WHERE Id=@idx;";

                using (IDbCommand command = Statics.GetCommand(query, DBConnection))
                {
                    DbParameter paramIdx = Database.GetDbParameter("idx", datasourceRow.Id, DBConnection.Connection);
                    command.Parameters.Add(paramIdx);

                    CreateInsertUpdateParams(datasourceRow, command);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Overwrites the LDAP connection settings of an existing datasource, matched by Id.
        /// AuthType is stored as its enum name; ServerPort, ProtocolVersion and the flags are
        /// stored as given. BindDn and BindPassword are passed unchanged rather than through the
        /// empty-to-NULL mapping used for Title and ServerName.
        /// </summary>
        private void UpdateLdapDatasource(LdapDatasource datasource)
        {
            if (datasource == null) throw new ArgumentNullException("datasource");
            if (datasource.Id <= 0) throw new ArgumentOutOfRangeException("Id");

            try
            {
                string query =
                    "UPDATE LdapDatasources " +
                    "SET " +
                    " Title=@title, ServerName=@serverName, ServerPort=@serverPort, UseSSL=@useSSL, AuthType=@authType, ProtocolVersion=@protocolVersion, TrustAllCertificates=@trustAllCertificates, BindDn=@bindDn, BindPassword=@bindPassword" +
                    " WHERE Id=@idx;";

                using (IDbCommand command = Statics.GetCommand(query, DBConnection))
                {
                    DbParameter paramIdx = Database.GetDbParameter("idx", datasource.Id, DBConnection.Connection);
                    command.Parameters.Add(paramIdx);

                    CreateInsertUpdateParams(datasource, command);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        private void UpdateLdapDatasourceRow(LdapDatasourceRow datasourceRow)
        {
            if (datasourceRow == null) throw new ArgumentNullException("datasourceRow");
            if (datasourceRow.Id <= 0) throw new ArgumentOutOfRangeException("Id");
            if (datasourceRow.LdapDatasourceId <= 0) throw new ArgumentOutOfRangeException("LdapDatasourceId");

            try
            {
                // The placeholder names here must match those registered by the LdapDatasourceRow
                // overload of CreateInsertUpdateParams: ldapDatasourceRowId, fieldName, isActive,
                // baseDn, ldapFilter and searchScope.
                string query =
                    "UPDATE LdapDatasourceRows " +
                    "SET " +
                    " LdapDatasourceId=@ldapDatasourceRowId, FieldName=@fieldName, IsActive=@isActive, BaseDn=@baseDn, LdapFilter=@ldapFilter, SearchScope=@searchScope" +
                    " WHERE Id=@idx;";

                using (IDbCommand command = Statics.GetCommand(query, DBConnection))
                {
                    DbParameter paramIdx = Database.GetDbParameter("idx", datasourceRow.Id, DBConnection.Connection);
                    command.Parameters.Add(paramIdx);

                    CreateInsertUpdateParams(datasourceRow, command);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Updates a field mapping's parent row, field name and value, matched by Id. Because
        /// LdapDatasourceRowId is in the SET list, a mapping follows whatever row Id the save loop
        /// copied onto it. Empty FieldName or Value strings are stored as NULL.
        /// </summary>
        private void UpdateLdapFieldMappingConfiguration(LdapFieldMappingConfiguration ldapFieldMappingConfiguration)
        {
            if (ldapFieldMappingConfiguration == null) throw new ArgumentNullException(nameof(ldapFieldMappingConfiguration));
            if (ldapFieldMappingConfiguration.Id <= 0) throw new ArgumentOutOfRangeException("Id");
            if (ldapFieldMappingConfiguration.LdapDatasourceRowId <= 0) throw new ArgumentOutOfRangeException("LdapDatasourceRowId");

            try
            {
                string query =
                    "UPDATE LdapFieldMappingConfigurations " +
                    "SET " +
                    " LdapDatasourceRowId=@ldapDatasourceRowId, FieldName=@fieldName, Value=@value" +
                    " WHERE Id=@idx;";

                using (IDbCommand command = Statics.GetCommand(query, DBConnection))
                {
                    DbParameter paramIdx = Database.GetDbParameter("idx", ldapFieldMappingConfiguration.Id, DBConnection.Connection);
                    command.Parameters.Add(paramIdx);

                    CreateInsertUpdateParams(ldapFieldMappingConfiguration, command);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        
        /// <summary>
        /// Inserts a CSV datasource and reads back its identity in the same batch. The batch ends
        /// with SELECT scope_identity(), which on SQL Server returns the identity created in the
        /// current scope as a numeric value, and Convert.ToInt32 turns it into the int Id. The
        /// entity's Id must be zero or less on entry.
        /// </summary>
        private void InsertCsvDatasource(CsvDatasource datasource)
        {
            if (datasource == null) throw new ArgumentNullException("datasource");
            if (datasource.Id > 0) throw new ArgumentOutOfRangeException("Id");

            try
            {
                string query = "INSERT INTO CsvDatasources " +
                               "(Title,ImportPath,FileNamePrefix,FileNameSuffix,FileExtension,FileEncodingCodePage,AutoDetectColumnSeparator,ColumnSeparator,AutoDetectQuoteChar,QuoteChar,MappingFileExtension" +
                               ") " +
                               "VALUES (@title,@importPath,@fileNamePrefix,@fileNameSuffix,@fileExtension,@fileEncodingCodePage,@autoDetectColumnSeparator,@columnSeparator,@autoDetectQuoteChar,@quoteChar,@mappingFileExtension" +
                               ");" +
                               "SELECT scope_identity();";

                using (IDbCommand command = Statics.GetCommand(query, DBConnection))
                {
                    CreateInsertUpdateParams(datasource, command);

                    // ExecuteScalarWithRetry returns the first column of the first row, here the
                    // scope_identity() value. For example, a returned value of 17 becomes Id 17.
                    int newId = Convert.ToInt32(command.ExecuteScalarWithRetry());
                    // Writing the Id back onto the entity is what lets SaveCsvDatasource copy it
                    // onto the rows right after this call returns.
                    datasource.Id = newId;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Inserts a CSV row under an already persisted datasource and stores the new identity in
        /// datasourceRow.Id. Preconditions: non-null, Id zero or less, and a positive
        /// CsvDatasourceId, which SaveCsvDatasource sets before calling.
        /// </summary>
        private void InsertCsvDatasourceRow(CsvDatasourceRow datasourceRow)
        {
            if (datasourceRow == null) throw new ArgumentNullException("datasourceRow");
            if (datasourceRow.Id > 0) throw new ArgumentOutOfRangeException("Id");
            if (datasourceRow.CsvDatasourceId <= 0) throw new ArgumentOutOfRangeException("CsvDatasourceId");

            try
            {
                string query = "INSERT INTO CsvDatasourceRows " +
                               "(CsvDatasourceId,ObjectId,SourceName,ImportTable,CompanyOrganizationalUnits2,CompanyOrganizationalUnits3" +
                               ") " +
                               "VALUES (@csvDatasourceId,@objectId,@sourceName,@importTable,@companyOrganizationalUnits2,@companyOrganizationalUnits3" +
                               ");" +
                               "SELECT scope_identity();";

                using (IDbCommand command = Statics.GetCommand(query, DBConnection))
                {
                    // The helper adds csvDatasourceId, sourceName, importTable and both
                    // organizational unit values, which covers every VALUES placeholder except
                    // @objectId.
                    CreateInsertUpdateParams(datasourceRow, command);

                    // ObjectId is bound here rather than in the shared helper because the update
                    // statement leaves ObjectId unchanged. The Guid is taken from the entity as it
                    // is; this method does not generate one.
                    DbParameter param =
                        Database.GetDbParameter("objectId", datasourceRow.ObjectId, DBConnection.Connection);
                    command.Parameters.Add(param);

                    int newId = Convert.ToInt32(command.ExecuteScalarWithRetry());
                    datasourceRow.Id = newId;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Inserts a SQL datasource and assigns the identity returned by scope_identity() to
        /// datasource.Id. The eight value parameters come from the SQL datasource helper. The
        /// numeric settings and the difference-sync flag are written as given, including zero.
        /// </summary>
        private void InsertSqlDatasource(SqlDatasource datasource)
        {
            try
            {
                string query = "INSERT INTO SqlDatasources " +
                               "(Title,ConnectionString,TablePrefix,TableSuffix,CommandTimeoutInSeconds," +
                               "EnableDifferenceSync,DifferenceSyncOffsetInMinutes,DifferenceSyncAdjustmentInMinutes" +
                               ") " +
                               "VALUES (@title,@connectionString,@tablePrefix,@tableSuffix,@commandTimeoutInSeconds,@enableDifferenceSync,@differenceSyncOffsetInMinutes,@differenceSyncAdjustmentInMinutes" +
                               ");" +
                               "SELECT scope_identity();";

                using (IDbCommand command = Statics.GetCommand(query, DBConnection))
                {
                    // Supplies title, connectionString, tablePrefix, tableSuffix,
                    // commandTimeoutInSeconds, enableDifferenceSync and the two difference-sync
                    // minute values, matching the VALUES list above one for one.
                    CreateInsertUpdateParams(datasource, command);

                    int newId = Convert.ToInt32(command.ExecuteScalarWithRetry());
                    datasource.Id = newId;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Inserts a SQL row under a persisted SQL datasource and stores the new identity in
        /// datasourceRow.Id. Preconditions: non-null, Id zero or less, positive SqlDatasourceId.
        /// ObjectId is added separately for the same reason as in the CSV row insert.
        /// </summary>
        private void InsertSqlDatasourceRow(SqlDatasourceRow datasourceRow)
        {
            if (datasourceRow == null) throw new ArgumentNullException("datasourceRow");
            if (datasourceRow.Id > 0) throw new ArgumentOutOfRangeException("Id");
            if (datasourceRow.SqlDatasourceId <= 0) throw new ArgumentOutOfRangeException("SqlDatasourceId");

            try
            {
                string query = "INSERT INTO SqlDatasourceRows " +
                               "(SqlDatasourceId,ObjectId,SourceName,ImportTable,CompanyOrganizationalUnits2,CompanyOrganizationalUnits3" +
                               ") " +
                               "VALUES (@sqlDatasourceId,@objectId,@sourceName,@importTable,@companyOrganizationalUnits2,@companyOrganizationalUnits3" +
                               ");" +
                               "SELECT scope_identity();";

                using (IDbCommand command = Statics.GetCommand(query, DBConnection))
                {
                    CreateInsertUpdateParams(datasourceRow, command);

                    // The @objectId placeholder is filled here because the shared row helper does
                    // not add it; without this parameter the insert batch would lack a value for
                    // that placeholder.
                    DbParameter param =
                        Database.GetDbParameter("objectId", datasourceRow.ObjectId, DBConnection.Connection);
                    command.Parameters.Add(param);

                    int newId = Convert.ToInt32(command.ExecuteScalarWithRetry());
                    datasourceRow.Id = newId;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Inserts an LDAP datasource and assigns the identity returned by scope_identity() to
        /// datasource.Id. SaveLdapDatasource then copies that Id onto every row before writing it.
        /// AuthType goes in as its enum name, which CreateLdapFromReader parses back when reading.
        /// </summary>
        private void InsertLdapDatasource(LdapDatasource datasource)
        {
            try
            {
                string query = "INSERT INTO LdapDatasources " +
                               "(Title,ServerName,ServerPort,UseSSL,AuthType,ProtocolVersion,TrustAllCertificates,BindDn,BindPassword" +
                               ") " +
                               "VALUES (@title,@serverName,@serverPort,@useSSL,@authType,@protocolVersion,@trustAllCertificates,@bindDn,@bindPassword" +
                               ");" +
                               "SELECT scope_identity();";

                using (IDbCommand command = Statics.GetCommand(query, DBConnection))
                {
                    CreateInsertUpdateParams(datasource, command);

                    int newId = Convert.ToInt32(command.ExecuteScalarWithRetry());
                    datasource.Id = newId;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Inserts an LDAP row and stores the new identity in datasourceRow.Id. The Id must be set
        /// before SaveLdapDatasource writes the row's field mappings, because each mapping is
        /// stamped with it. Preconditions: non-null, Id zero or less, positive LdapDatasourceId.
        /// </summary>
        private void InsertLdapDatasourceRow(LdapDatasourceRow datasourceRow)
        {
            if (datasourceRow == null) throw new ArgumentNullException(nameof(datasourceRow));
            if (datasourceRow.Id > 0) throw new ArgumentOutOfRangeException(nameof(datasourceRow.Id));
            if (datasourceRow.LdapDatasourceId <= 0) throw new ArgumentOutOfRangeException(nameof(datasourceRow.LdapDatasourceId));

            try
            {
                // @ldapDatasourceRowId fills the LdapDatasourceId column: the row helper binds the
                // parent datasource Id under that parameter name.
                string query = "INSERT INTO LdapDatasourceRows " +
                               "(LdapDatasourceId,ObjectId,FieldName,IsActive,BaseDn,LdapFilter,SearchScope" +
                               ") " +
                               "VALUES (@ldapDatasourceRowId,@objectId,@fieldName,@isActive,@baseDn,@ldapFilter,@searchScope" +
                               ");" +
                               "SELECT scope_identity();";

                using (IDbCommand command = Statics.GetCommand(query, DBConnection))
                {
                    CreateInsertUpdateParams(datasourceRow, command);

                    DbParameter param = Database.GetDbParameter("objectId", datasourceRow.ObjectId, DBConnection.Connection);
                    command.Parameters.Add(param);

                    int newId = Convert.ToInt32(command.ExecuteScalarWithRetry());
                    datasourceRow.Id = newId;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Inserts one field mapping for a persisted LDAP row and stores the new identity in its
        /// Id. Preconditions: non-null, Id zero or less, and a positive LdapDatasourceRowId, which
        /// the save loop copies from the freshly written row.
        /// </summary>
        private void InsertLdapFieldMappingConfiguration(LdapFieldMappingConfiguration ldapFieldMappingConfiguration)
        {
            if (ldapFieldMappingConfiguration == null) throw new ArgumentNullException(nameof(ldapFieldMappingConfiguration));
            if (ldapFieldMappingConfiguration.Id > 0) throw new ArgumentOutOfRangeException("Id");
            if (ldapFieldMappingConfiguration.LdapDatasourceRowId <= 0) throw new ArgumentOutOfRangeException("LdapDatasourceRowId");

            try
            {
                string query = "INSERT INTO LdapFieldMappingConfigurations " +
                               "(LdapDatasourceRowId,FieldName,Value" +
                               ") " +
                               "VALUES (@ldapDatasourceRowId,@fieldName,@value" +
                               ");" +
                               "SELECT scope_identity();";

                using (IDbCommand command = Statics.GetCommand(query, DBConnection))
                {
                    CreateInsertUpdateParams(ldapFieldMappingConfiguration, command);
                    
                    int newId = Convert.ToInt32(command.ExecuteScalarWithRetry());
                    ldapFieldMappingConfiguration.Id = newId;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        #endregion

        #region Datasource - Get-Methods

        /// <summary>
        /// Loads one CSV datasource with all its rows. First() throws InvalidOperationException
        /// when no record has that Id; the exception is logged and rethrown, so callers get an
        /// exception, never null. A datasourceId of zero or less finds no record and fails the same
        /// way.
        /// </summary>
        public CsvDatasource GetCsvDatasource(int datasourceId)
        {
            CsvDatasource csvDatasource;
            try
            {
                string query = "SELECT * FROM CsvDatasources WHERE Id=@idx;";

                using (IDbCommand command = Statics.GetCommand(query, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("idx", datasourceId, DBConnection.Connection);
                    command.Parameters.Add(param);

                    // The reader is disposed at the end of this block, before the row query below
                    // runs, so the connection never has two open readers at once.
                    using (IDataReader reader = command.ExecuteReaderWithRetry())
                    {
                        csvDatasource = GetCsvDatasources(reader).First();
                    }
                }

                // Each row gets a Datasource back-reference to this same instance, so the returned
                // graph contains a cycle from datasource to row and back.
                csvDatasource.CsvDatasourceRows = GetCsvDatasourceRowsByCsvDatasourceId(csvDatasource.Id);
                foreach (CsvDatasourceRow csvDatasourceRow in csvDatasource.CsvDatasourceRows)
                {
                    csvDatasourceRow.Datasource = csvDatasource;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return csvDatasource;
        }

        /// <summary>
        /// Loads one SQL datasource and its rows. As with the CSV loader, First() throws when the
        /// Id matches nothing, and the exception is logged and rethrown.
        /// </summary>
        public SqlDatasource GetSqlDatasource(int datasourceId)
        {
            SqlDatasource sqlDatasource;
            try
            {
                string query = "SELECT * FROM SqlDatasources WHERE Id=@idx;";

                using (IDbCommand command = Statics.GetCommand(query, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("idx", datasourceId, DBConnection.Connection);
                    command.Parameters.Add(param);

                    using (IDataReader reader = command.ExecuteReaderWithRetry())
                    {
                        sqlDatasource = GetSqlDatasources(reader).First();
                    }
                }

                // datasourceId can be passed here directly: it equals sqlDatasource.Id because the
                // parent was selected on that Id.
                sqlDatasource.SqlDatasourceRows = GetSqlDatasourceRowsBySqlDatasourceId(datasourceId);
                foreach (SqlDatasourceRow sqlDatasourceRow in sqlDatasource.SqlDatasourceRows)
                {
                    sqlDatasourceRow.Datasource = sqlDatasource;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return sqlDatasource;
        }

        /// <summary>
        /// Loads one LDAP datasource and its rows. Each row already carries its field mapping
        /// configurations, because GetLdapDatasourceRowsByLdapDatasourceId loads them per row. No
        /// Datasource back-reference is assigned in this method. First() throws when the Id matches
        /// nothing.
        /// </summary>
        public LdapDatasource GetLdapDatasource(int datasourceId)
        {
            LdapDatasource ldapDatasource;
            try
            {
                string query = "SELECT * FROM LdapDatasources WHERE Id=@idx;";

                using (IDbCommand command = Statics.GetCommand(query, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("idx", datasourceId, DBConnection.Connection);
                    command.Parameters.Add(param);

                    using (IDataReader reader = command.ExecuteReaderWithRetry())
                    {
                        ldapDatasource = GetLdapDatasources(reader).First();
                    }
                }

                ldapDatasource.LdapDatasourceRows = GetLdapDatasourceRowsByLdapDatasourceId(datasourceId);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return ldapDatasource;
        }

        /// <summary>
        /// Loads every CSV datasource with its rows. It runs one query for the datasources, then
        /// one query per datasource for its rows, so the number of statements grows with the number
        /// of datasources. An empty table returns an empty list, not an exception.
        /// </summary>
        public IList<CsvDatasource> GetAllCsvDatasources()
        {
            List<CsvDatasource> datasources;
            try
            {
                string query = "SELECT * FROM CsvDatasources;";

                using (IDbCommand command = Statics.GetCommand(query, DBConnection))
                {
                    using (IDataReader reader = command.ExecuteReaderWithRetry())
                    {
                        datasources = GetCsvDatasources(reader);
                    }
                }

                // This loop runs only after the datasource reader is disposed, so the
                // per-datasource row queries never overlap that open reader.
                foreach (var datasource in datasources)
                {
                    datasource.CsvDatasourceRows = GetCsvDatasourceRowsByCsvDatasourceId(datasource.Id);

                    foreach (CsvDatasourceRow csvDatasourceRow in datasource.CsvDatasourceRows)
                    {
                        csvDatasourceRow.Datasource = datasource;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return datasources;
        }

        /// <summary>
        /// Returns the rows whose CsvDatasourceId equals the argument, or an empty list when there
        /// are none. Rejects ids of zero or less before querying. The rows returned have no
        /// Datasource set; the public loaders assign it.
        /// </summary>
        private IList<CsvDatasourceRow> GetCsvDatasourceRowsByCsvDatasourceId(int csvDatasourceId)
        {
            if (csvDatasourceId <= 0)
                throw new ArgumentOutOfRangeException("csvDatasourceId");

            List<CsvDatasourceRow> datasourceRows;

            try
            {
                string query = "SELECT * FROM CsvDatasourceRows WHERE CsvDatasourceId=@csvDatasourceId;";

                using (IDbCommand command = Statics.GetCommand(query, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("csvDatasourceId", csvDatasourceId, DBConnection.Connection);
                    command.Parameters.Add(param);

                    using (IDataReader reader = command.ExecuteReaderWithRetry())
                    {
                        datasourceRows = GetCsvDatasourceRows(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return datasourceRows;
        }

        /// <summary>
        /// Loads every SQL datasource and its rows with one extra query per datasource, then sets
        /// each row's Datasource to its parent instance. An empty table yields an empty list.
        /// </summary>
        public IList<SqlDatasource> GetAllSqlDatasources()
        {
            List<SqlDatasource> datasources;
            try
            {
                string query = "SELECT * FROM SqlDatasources;";

                using (IDbCommand command = Statics.GetCommand(query, DBConnection))
                {
                    using (IDataReader reader = command.ExecuteReaderWithRetry())
                    {
                        datasources = GetSqlDatasources(reader);
                    }
                }

                foreach (var datasource in datasources)
                {
                    datasource.SqlDatasourceRows = GetSqlDatasourceRowsBySqlDatasourceId(datasource.Id);

                    foreach(SqlDatasourceRow sqlDatasourceRow in datasource.SqlDatasourceRows)
                    {
                        sqlDatasourceRow.Datasource = datasource;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            
            return datasources;
        }

        /// <summary>
        /// Returns the rows whose SqlDatasourceId equals the argument, or an empty list. Rejects
        /// ids of zero or less before querying. The rows have no Datasource back-reference until a
        /// caller sets it.
        /// </summary>
        private IList<SqlDatasourceRow> GetSqlDatasourceRowsBySqlDatasourceId(int sqlDatasourceId)
        {
            if (sqlDatasourceId <= 0)
                throw new ArgumentOutOfRangeException("sqlDatasourceId");

            List<SqlDatasourceRow> datasourceRows;

            try
            {
                string query = "SELECT * FROM SqlDatasourceRows WHERE SqlDatasourceId=@sqlDatasourceId;";

                using (IDbCommand command = Statics.GetCommand(query, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("sqlDatasourceId", sqlDatasourceId, DBConnection.Connection);
                    command.Parameters.Add(param);

                    using (IDataReader reader = command.ExecuteReaderWithRetry())
                    {
                        datasourceRows = GetSqlDatasourceRows(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return datasourceRows;
        }

        /// <summary>
        /// Loads every LDAP datasource, then its rows, then each row's field mapping
        /// configurations. Statement count grows with datasources and rows, so large configurations
        /// mean many round trips.
        /// </summary>
        public IList<LdapDatasource> GetAllLdapDatasources()
        {
            List<LdapDatasource> datasources;
            try
            {
                string query = "SELECT * FROM LdapDatasources;";

                using (IDbCommand command = Statics.GetCommand(query, DBConnection))
                {
                    using (IDataReader reader = command.ExecuteReaderWithRetry())
                    {
                        datasources = GetLdapDatasources(reader);
                    }
                }

                foreach (var datasource in datasources)
                {
                    datasource.LdapDatasourceRows = GetLdapDatasourceRowsByLdapDatasourceId(datasource.Id);

                    // Each row's LdapFieldMappingConfigurations list is replaced here by a fresh
                    // query result, after the row loader has already filled it.
                    foreach(var datasourceRow in datasource.LdapDatasourceRows)
                    {
                        datasourceRow.LdapFieldMappingConfigurations = GetLdapFieldMappingConfigurationsByLdapDatasourceId(datasourceRow.Id);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return datasources;
        }

        /// <summary>
        /// Returns the LDAP rows of one datasource, each with its field mappings attached. The row
        /// reader is fully consumed and disposed before the mapping queries start, so only one
        /// reader is open at a time. Rejects ids of zero or less.
        /// </summary>
        private IList<LdapDatasourceRow> GetLdapDatasourceRowsByLdapDatasourceId(int ldapDatasourceId)
        {
            if (ldapDatasourceId <= 0)
                throw new ArgumentOutOfRangeException("ldapDatasourceId");

            List<LdapDatasourceRow> datasourceRows;

            try
            {
                string query = "SELECT * FROM LdapDatasourceRows WHERE LdapDatasourceId=@ldapDatasourceId;";

                using (IDbCommand command = Statics.GetCommand(query, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("ldapDatasourceId", ldapDatasourceId, DBConnection.Connection);
                    command.Parameters.Add(param);

                    using (IDataReader reader = command.ExecuteReaderWithRetry())
                    {
                        datasourceRows = GetLdapDatasourceRows(reader);
                    }
                }

                // datasourceRow.Id is positive for every stored row, so this call passes the
                // argument check in the mapping loader.
                foreach(var datasourceRow in datasourceRows)
                {
                    datasourceRow.LdapFieldMappingConfigurations = GetLdapFieldMappingConfigurationsByLdapDatasourceId(datasourceRow.Id);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return datasourceRows;
        }

        /// <summary>
        /// Despite the method name, it filters on LdapDatasourceRowId, so callers must pass a row's
        /// Id, not a datasource Id. Returns an empty list when the row has no mappings, and rejects
        /// ids of zero or less.
        /// </summary>
        private IList<LdapFieldMappingConfiguration> GetLdapFieldMappingConfigurationsByLdapDatasourceId(int ldapDatasourceRowId)
        {
            if (ldapDatasourceRowId <= 0)
                throw new ArgumentOutOfRangeException("ldapDatasourceRowId");

            List<LdapFieldMappingConfiguration>  ldapFieldMappingConfigurations;

            try
            {
                string query = "SELECT * FROM LdapFieldMappingConfigurations WHERE LdapDatasourceRowId=@ldapDatasourceRowId;";

                using (IDbCommand command = Statics.GetCommand(query, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("ldapDatasourceRowId", ldapDatasourceRowId, DBConnection.Connection);
                    command.Parameters.Add(param);

                    using (IDataReader reader = command.ExecuteReaderWithRetry())
                    {
                        ldapFieldMappingConfigurations = GetLdapFieldMappingConfigurations(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return ldapFieldMappingConfigurations;
        }

        #endregion

        #region Datasource - Delete Methods

        /// <summary>
        /// Deletes one CSV datasource record by Id after rejecting non-positive ids. Only the
        /// CsvDatasources row is targeted; whether its rows block, cascade or remain is decided by
        /// the database schema.
        /// </summary>
        public void DeleteCsvDatasource(int datasourceId)
        {
            if(datasourceId <= 0) throw new ArgumentOutOfRangeException(nameof(datasourceId));
            DeleteDatasource("CsvDatasources", datasourceId);
        }

        /// <summary>
        /// Same as DeleteCsvDatasource for the SqlDatasources table; child rows are not deleted by
        /// this statement.
        /// </summary>
        public void DeleteSqlDatasource(int datasourceId)
        {
            if (datasourceId <= 0) throw new ArgumentOutOfRangeException(nameof(datasourceId));
            DeleteDatasource("SqlDatasources", datasourceId);
        }

        /// <summary>
        /// Same as DeleteCsvDatasource for the LdapDatasources table; its rows and field mappings
        /// are not deleted by this statement.
        /// </summary>
        public void DeleteLdapDatasource(int datasourceId)
        {
            if (datasourceId <= 0) throw new ArgumentOutOfRangeException(nameof(datasourceId));
            DeleteDatasource("LdapDatasources", datasourceId);
        }

        /// <summary>
        /// Row deletes reuse DeleteDatasource, whose statement works for any table keyed by an Id
        /// column, with a fixed row table name.
        /// </summary>
        public void DeleteSqlDatasourceRow(int dataSourceRowId)
        {
            if (dataSourceRowId <= 0) throw new ArgumentOutOfRangeException(nameof(dataSourceRowId));
            DeleteDatasource("SqlDatasourceRows", dataSourceRowId);
        }

        public void DeleteCsvDatasourceRow(int dataSourceRowId)
        {
            if (dataSourceRowId <= 0) throw new ArgumentOutOfRangeException(nameof(dataSourceRowId));
            DeleteDatasource("CsvDatasourceRows", dataSourceRowId);
        }

        private void DeleteDatasource(string tableName, int id)
        {
            if (id <= 0) throw new ArgumentOutOfRangeException(nameof(id));

            string query = "DELETE FROM " + tableName + " WHERE Id=@id;";

            try
            {
                using (IDbCommand command = Statics.GetCommand(query, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("id", id, DBConnection.Connection);
                    command.Parameters.Add(param);

                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        #endregion

        #region Datasource - Helper Methods

        /// <summary>
        /// Adds the eleven value parameters shared by the CSV datasource insert and update. Null or
        /// empty strings become DBNull, and a non-positive code page, column separator or quote
        /// char becomes DBNull, so an unset value is stored as NULL. The two auto-detect flags are
        /// always written.
        /// </summary>
        private void CreateInsertUpdateParams(CsvDatasource datasource, IDbCommand command)
        {
            // The (object) cast gives both branches of the conditional a common type; DBNull and
            // string have no implicit conversion between them.
            object param = string.IsNullOrEmpty(datasource.Title) ? DBNull.Value : (object)datasource.Title;
            DbParameter dbParam = Database.GetDbParameter("title", param, DBConnection.Connection);
            command.Parameters.Add(dbParam);

            param = string.IsNullOrEmpty(datasource.ImportPath) ? DBNull.Value : (object)datasource.ImportPath;
            dbParam = Database.GetDbParameter("importPath", param, DBConnection.Connection);
            command.Parameters.Add(dbParam);

            param = string.IsNullOrEmpty(datasource.FileNamePrefix) ? DBNull.Value : (object)datasource.FileNamePrefix;
            dbParam = Database.GetDbParameter("fileNamePrefix", param, DBConnection.Connection);
            command.Parameters.Add(dbParam);

            param = string.IsNullOrEmpty(datasource.FileNameSuffix) ? DBNull.Value : (object)datasource.FileNameSuffix;
            dbParam = Database.GetDbParameter("fileNameSuffix", param, DBConnection.Connection);
            command.Parameters.Add(dbParam);

            param = string.IsNullOrEmpty(datasource.FileExtension) ? DBNull.Value : (object)datasource.FileExtension;
            dbParam = Database.GetDbParameter("fileExtension", param, DBConnection.Connection);
            command.Parameters.Add(dbParam);

            // A code page of zero or less is stored as NULL; a positive code page is stored
            // unchanged.
            param = datasource.FileEncodingCodePage <= 0 ? DBNull.Value : (object)datasource.FileEncodingCodePage;
            dbParam = Database.GetDbParameter("fileEncodingCodePage", param, DBConnection.Connection);
            command.Parameters.Add(dbParam);

            // Booleans have no unset state here, so false is written as false, not NULL.
            dbParam = Database.GetDbParameter("autoDetectColumnSeparator", datasource.AutoDetectColumnSeparator, DBConnection.Connection);
            command.Parameters.Add(dbParam);

            // char is unsigned, so <= 0 is true only for '\0'. A default ColumnSeparator is stored
            // as NULL, while ';' (59) or ',' is stored as the character.
            param = datasource.ColumnSeparator <= 0 ? DBNull.Value : (object)datasource.ColumnSeparator;
            dbParam = Database.GetDbParameter("columnSeparator", param, DBConnection.Connection);
            command.Parameters.Add(dbParam);

            dbParam = Database.GetDbParameter("autoDetectQuoteChar", datasource.AutoDetectQuoteChar, DBConnection.Connection);
            command.Parameters.Add(dbParam);

            // Same '\0'-to-NULL rule as the column separator, applied to the quote character.
            param = datasource.QuoteChar <= 0 ? DBNull.Value : (object)datasource.QuoteChar;
            dbParam = Database.GetDbParameter("quoteChar", param, DBConnection.Connection);
            command.Parameters.Add(dbParam);

            param = string.IsNullOrEmpty(datasource.MappingFileExtension) ? DBNull.Value : (object)datasource.MappingFileExtension;
            dbParam = Database.GetDbParameter("mappingFileExtension", param, DBConnection.Connection);
            command.Parameters.Add(dbParam);
        }

        private void CreateInsertUpdateParams(CsvDatasourceRow datasourceRow, IDbCommand command)
        {
            DbParameter param = Database.GetDbParameter("csvDatasourceId", datasourceRow.CsvDatasourceId, DBConnection.Connection);
            command.Parameters.Add(param);

            // SourceName is passed unchanged, without the empty-to-NULL mapping applied to the
            // other strings, so an empty source name stays an empty string.
            object paramVal = datasourceRow.SourceName;
            param = Database.GetDbParameter("sourceName", paramVal, DBConnection.Connection);
            command.Parameters.Add(param);

            // Null or empty ImportTable is stored as NULL; CreateCsvDatasourceRowFromReader does
            // not map it back to an empty string the way it does for the organizational unit
            // columns.
            paramVal = string.IsNullOrEmpty(datasourceRow.ImportTable) ? DBNull.Value : (object)datasourceRow.ImportTable;
            param = Database.GetDbParameter("importTable", paramVal, DBConnection.Connection);
            command.Parameters.Add(param);

            paramVal = string.IsNullOrEmpty(datasourceRow.CompanyOrganizationalUnits2) ? DBNull.Value : (object)datasourceRow.CompanyOrganizationalUnits2;
            param = Database.GetDbParameter("companyOrganizationalUnits2", paramVal, DBConnection.Connection);
            command.Parameters.Add(param);

            paramVal = string.IsNullOrEmpty(datasourceRow.CompanyOrganizationalUnits3) ? DBNull.Value : (object)datasourceRow.CompanyOrganizationalUnits3;
            param = Database.GetDbParameter("companyOrganizationalUnits3", paramVal, DBConnection.Connection);
            command.Parameters.Add(param);
        }

        /// <summary>
        /// Adds the eight value parameters for SQL datasource statements. Only Title,
        /// ConnectionString, TablePrefix and TableSuffix go through the empty-to-NULL mapping; the
        /// timeout, the difference-sync flag and the two minute values are always written, zero
        /// included.
        /// </summary>
        private void CreateInsertUpdateParams(SqlDatasource datasource, IDbCommand command)
        {
            object param = string.IsNullOrEmpty(datasource.Title) ? DBNull.Value : (object)datasource.Title;
            DbParameter dbParam = Database.GetDbParameter("title", param, DBConnection.Connection);
            command.Parameters.Add(dbParam);

            param = string.IsNullOrEmpty(datasource.ConnectionString) ? DBNull.Value : (object)datasource.ConnectionString;
            dbParam = Database.GetDbParameter("connectionString", param, DBConnection.Connection);
            command.Parameters.Add(dbParam);

            param = string.IsNullOrEmpty(datasource.TablePrefix) ? DBNull.Value : (object)datasource.TablePrefix;
            dbParam = Database.GetDbParameter("tablePrefix", param, DBConnection.Connection);
            command.Parameters.Add(dbParam);

            param = string.IsNullOrEmpty(datasource.TableSuffix) ? DBNull.Value : (object)datasource.TableSuffix;
            dbParam = Database.GetDbParameter("tableSuffix", param, DBConnection.Connection);
            command.Parameters.Add(dbParam);

            dbParam = Database.GetDbParameter("commandTimeoutInSeconds", datasource.CommandTimeoutInSeconds, DBConnection.Connection);
            command.Parameters.Add(dbParam);

            dbParam = Database.GetDbParameter("enableDifferenceSync", datasource.EnableDifferenceSync, DBConnection.Connection);
            command.Parameters.Add(dbParam);

            dbParam = Database.GetDbParameter("differenceSyncOffsetInMinutes", datasource.DifferenceSyncOffsetInMinutes, DBConnection.Connection);
            command.Parameters.Add(dbParam);

            dbParam = Database.GetDbParameter("differenceSyncAdjustmentInMinutes", datasource.DifferenceSyncAdjustmentInMinutes, DBConnection.Connection);
            command.Parameters.Add(dbParam);
        }

        /// <summary>
        /// SQL row counterpart of the CSV row helper. It adds the parent key, import table,
        /// unchanged SourceName and the two organizational unit values, with empty strings except
        /// SourceName stored as NULL.
        /// </summary>
        private void CreateInsertUpdateParams(SqlDatasourceRow datasourceRow, IDbCommand command)
        {
            DbParameter param = Database.GetDbParameter("sqlDatasourceId", datasourceRow.SqlDatasourceId, DBConnection.Connection);
            command.Parameters.Add(param);

            object paramVal = string.IsNullOrEmpty(datasourceRow.ImportTable) ? DBNull.Value : (object)datasourceRow.ImportTable;
            param = Database.GetDbParameter("importTable", paramVal, DBConnection.Connection);
            command.Parameters.Add(param);

            paramVal = datasourceRow.SourceName;
            param = Database.GetDbParameter("sourceName", paramVal, DBConnection.Connection);
            command.Parameters.Add(param);

            paramVal = string.IsNullOrEmpty(datasourceRow.CompanyOrganizationalUnits2) ? DBNull.Value : (object)datasourceRow.CompanyOrganizationalUnits2;
            param = Database.GetDbParameter("companyOrganizationalUnits2", paramVal, DBConnection.Connection);
            command.Parameters.Add(param);

            paramVal = string.IsNullOrEmpty(datasourceRow.CompanyOrganizationalUnits3) ? DBNull.Value : (object)datasourceRow.CompanyOrganizationalUnits3;
            param = Database.GetDbParameter("companyOrganizationalUnits3", paramVal, DBConnection.Connection);
            command.Parameters.Add(param);
        }

        /// <summary>
        /// Adds the nine value parameters for LDAP datasource statements. Title and ServerName map
        /// empty to NULL. Port, protocol version and flags are written as given, AuthType as its
        /// name, and BindDn and BindPassword unchanged.
        /// </summary>
        private void CreateInsertUpdateParams(LdapDatasource datasource, IDbCommand command)
        {
            object param = string.IsNullOrEmpty(datasource.Title) ? DBNull.Value : (object)datasource.Title;
            DbParameter dbParam = Database.GetDbParameter("title", param, DBConnection.Connection);
            command.Parameters.Add(dbParam);

            param = string.IsNullOrEmpty(datasource.ServerName) ? DBNull.Value : (object)datasource.ServerName;
            dbParam = Database.GetDbParameter("serverName", param, DBConnection.Connection);
            command.Parameters.Add(dbParam);

            dbParam = Database.GetDbParameter("serverPort", datasource.ServerPort, DBConnection.Connection);
            command.Parameters.Add(dbParam);

            dbParam = Database.GetDbParameter("useSSL", datasource.UseSSL, DBConnection.Connection);
            command.Parameters.Add(dbParam);

            // AuthType is stored by name through ToString(). CreateLdapFromReader parses that name
            // back, and any text it cannot parse loads as the enum's default value.
            dbParam = Database.GetDbParameter("authType", datasource.AuthType.ToString(), DBConnection.Connection);
            command.Parameters.Add(dbParam);

            dbParam = Database.GetDbParameter("protocolVersion", datasource.ProtocolVersion, DBConnection.Connection);
            command.Parameters.Add(dbParam);

            dbParam = Database.GetDbParameter("trustAllCertificates", datasource.TrustAllCertificates, DBConnection.Connection);
            command.Parameters.Add(dbParam);

            dbParam = Database.GetDbParameter("bindDn", datasource.BindDn, DBConnection.Connection);
            command.Parameters.Add(dbParam);

            dbParam = Database.GetDbParameter("bindPassword", datasource.BindPassword, DBConnection.Connection);
            command.Parameters.Add(dbParam);
        }

        private void CreateInsertUpdateParams(LdapDatasourceRow datasourceRow, IDbCommand command)
        {
            DbParameter param = Database.GetDbParameter("ldapDatasourceRowId", datasourceRow.LdapDatasourceId, DBConnection.Connection);
            command.Parameters.Add(param);

            object paramVal = string.IsNullOrEmpty(datasourceRow.FieldName) ? DBNull.Value : (object)datasourceRow.FieldName;
            param = Database.GetDbParameter("fieldName", paramVal, DBConnection.Connection);
            command.Parameters.Add(param);

            // IsActive is always written; a false flag is stored as false, not NULL.
            param = Database.GetDbParameter("isActive", datasourceRow.IsActive, DBConnection.Connection);
            command.Parameters.Add(param);

            paramVal = string.IsNullOrEmpty(datasourceRow.BaseDn) ? DBNull.Value : (object)datasourceRow.BaseDn;
            param = Database.GetDbParameter("baseDn", paramVal, DBConnection.Connection);
            command.Parameters.Add(param);

            paramVal = string.IsNullOrEmpty(datasourceRow.LdapFilter) ? DBNull.Value : (object)datasourceRow.LdapFilter;
            param = Database.GetDbParameter("ldapFilter", paramVal, DBConnection.Connection);
            command.Parameters.Add(param);

            // SearchScope is stored as its enum name. CreateLdapDatasourceRowFromReader reads it
            // back with Enum.Parse, which throws on text it cannot parse.
            param = Database.GetDbParameter("searchScope", datasourceRow.SearchScope.ToString(), DBConnection.Connection);
            command.Parameters.Add(param);
        }

        /// <summary>
        /// Adds the parent row key, field name and value for both mapping statements. Empty field
        /// names and values become NULL.
        /// </summary>
        private void CreateInsertUpdateParams(LdapFieldMappingConfiguration ldapFieldMappingConfiguration, IDbCommand command)
        {
            DbParameter param = Database.GetDbParameter("ldapDatasourceRowId", ldapFieldMappingConfiguration.LdapDatasourceRowId, DBConnection.Connection);
            command.Parameters.Add(param);

            object paramVal = string.IsNullOrEmpty(ldapFieldMappingConfiguration.FieldName) ? DBNull.Value : (object)ldapFieldMappingConfiguration.FieldName;
            param = Database.GetDbParameter("fieldName", paramVal, DBConnection.Connection);
            command.Parameters.Add(param);

            paramVal = string.IsNullOrEmpty(ldapFieldMappingConfiguration.Value) ? DBNull.Value : (object)ldapFieldMappingConfiguration.Value;
            param = Database.GetDbParameter("value", paramVal, DBConnection.Connection);
            command.Parameters.Add(param);
        }        

        /// <summary>
        /// Reads the whole result set into a list, one entity per record. An empty result gives an
        /// empty list, which GetCsvDatasource's First() then turns into an exception.
        /// </summary>
        private static List<CsvDatasource> GetCsvDatasources(IDataReader reader)
        {
            List<CsvDatasource> items = new List<CsvDatasource>();

            while (reader.Read())
            {
                CsvDatasource item = CreateCsvDatasourceFromReader(reader);
                items.Add(item);
            }

            return items;
        }

        /// <summary>
        /// Maps columns by name, so the column order of SELECT * does not matter, but each named
        /// column must exist in the result. String columns are taken as GetFromReader returns them,
        /// without any NULL-to-empty mapping.
        /// </summary>
        private static CsvDatasource CreateCsvDatasourceFromReader(IDataReader reader)
        {
            var csvDatasourceItem = new CsvDatasource
            {
                Id = reader.GetFromReader<int>("Id"),
                Title = reader.GetFromReader<string>("Title"),
                ColumnSeparator = reader.GetFromReader<char>("ColumnSeparator"),
                FileExtension = reader.GetFromReader<string>("FileExtension"),
                ImportPath = reader.GetFromReader<string>("ImportPath"),
                QuoteChar = reader.GetFromReader<char>("QuoteChar"),
                FileNamePrefix = reader.GetFromReader<string>("FileNamePrefix"),
                FileNameSuffix = reader.GetFromReader<string>("FileNameSuffix"),
                MappingFileExtension = reader.GetFromReader<string>("MappingFileExtension"),
                AutoDetectColumnSeparator = reader.GetFromReader<bool>("AutoDetectColumnSeparator"),
                AutoDetectQuoteChar = reader.GetFromReader<bool>("AutoDetectQuoteChar"),
                FileEncodingCodePage = reader.GetFromReader<int>("FileEncodingCodePage")
            };

            return csvDatasourceItem;
        }

        /// <summary>
        /// Drains a CsvDatasourceRows result into a list; an empty result gives an empty list.
        /// </summary>
        private static List<CsvDatasourceRow> GetCsvDatasourceRows(IDataReader reader)
        {
            List<CsvDatasourceRow> items = new List<CsvDatasourceRow>();

            while (reader.Read())
            {
                CsvDatasourceRow item = CreateCsvDatasourceRowFromReader(reader);
                items.Add(item);
            }

            return items;
        }

        /// <summary>
        /// Maps one CsvDatasourceRows record. The two organizational unit columns are coalesced to
        /// empty strings. A NULL written for an empty value therefore comes back as an empty
        /// string, not null, and saving that empty string again stores NULL again.
        /// </summary>
        private static CsvDatasourceRow CreateCsvDatasourceRowFromReader(IDataReader reader)
        {
            var csvDatasourceRowItem = new CsvDatasourceRow
            {
                Id = reader.GetFromReader<int>("Id"),
                ObjectId = reader.GetFromReader<Guid>("ObjectId"),
                CsvDatasourceId = reader.GetFromReader<int>("CsvDatasourceId"),
                ImportTable = reader.GetFromReader<string>("ImportTable"),
                SourceName = reader.GetFromReader<string>("SourceName"),
                CompanyOrganizationalUnits2 = reader.GetFromReader<string>("CompanyOrganizationalUnits2") ?? string.Empty,
                CompanyOrganizationalUnits3 = reader.GetFromReader<string>("CompanyOrganizationalUnits3") ?? string.Empty
            };
            
            return csvDatasourceRowItem;
        }

        /// <summary>
        /// Drains a SqlDatasources result into a list; an empty result gives an empty list.
        /// </summary>
        private static List<SqlDatasource> GetSqlDatasources(IDataReader reader)
        {
            List<SqlDatasource> items = new List<SqlDatasource>();

            while (reader.Read())
            {
                SqlDatasource item = CreateSqlDatasourceFromReader(reader);
                items.Add(item);
            }

            return items;
        }

        /// <summary>
        /// DifferenceSyncAdjustmentInMinutes is read along with the other difference-sync settings.
        /// </summary>
        private static SqlDatasource CreateSqlDatasourceFromReader(IDataReader reader)
        {
            // Maps columns by name from the SqlDatasources record. Ints and bools are read
            // directly, matching the write side, which always stores them.
            var sqlDatasourceItem = new SqlDatasource
            {
                Id = reader.GetFromReader<int>("Id"),
                Title = reader.GetFromReader<string>("Title"),
                ConnectionString = reader.GetFromReader<string>("ConnectionString"),
                TablePrefix = reader.GetFromReader<string>("TablePrefix"),
                TableSuffix = reader.GetFromReader<string>("TableSuffix"),
                EnableDifferenceSync = reader.GetFromReader<bool>("EnableDifferenceSync"),
                CommandTimeoutInSeconds = reader.GetFromReader<int>("CommandTimeoutInSeconds"),
                DifferenceSyncOffsetInMinutes = reader.GetFromReader<int>("DifferenceSyncOffsetInMinutes"),
                DifferenceSyncAdjustmentInMinutes = reader.GetFromReader<int>("DifferenceSyncAdjustmentInMinutes")
            };

            return sqlDatasourceItem;
        }

        /// <summary>
        /// Drains a SqlDatasourceRows result into a list; an empty result gives an empty list.
        /// </summary>
        private static List<SqlDatasourceRow> GetSqlDatasourceRows(IDataReader reader)
        {
            List<SqlDatasourceRow> items = new List<SqlDatasourceRow>();

            while (reader.Read())
            {
                SqlDatasourceRow item = CreateSqlDatasourceRowFromReader(reader);
                items.Add(item);
            }

            return items;
        }

        /// <summary>
        /// Same mapping as the CSV row reader, with SqlDatasourceId as the parent key. The
        /// organizational unit columns are coalesced to empty strings.
        /// </summary>
        private static SqlDatasourceRow CreateSqlDatasourceRowFromReader(IDataReader reader)
        {
            var sqlDatasourceRowItem = new SqlDatasourceRow
            {
                Id = reader.GetFromReader<int>("Id"),
                ObjectId = reader.GetFromReader<Guid>("ObjectId"),
                SqlDatasourceId = reader.GetFromReader<int>("SqlDatasourceId"),
                ImportTable = reader.GetFromReader<string>("ImportTable"),
                SourceName = reader.GetFromReader<string>("SourceName"),
                CompanyOrganizationalUnits2 = reader.GetFromReader<string>("CompanyOrganizationalUnits2") ?? string.Empty,
                CompanyOrganizationalUnits3 = reader.GetFromReader<string>("CompanyOrganizationalUnits3") ?? string.Empty
            };

            return sqlDatasourceRowItem;
        }

        /// <summary>
        /// Drains an LdapDatasources result into a list; an empty result gives an empty list.
        /// </summary>
        private static List<LdapDatasource> GetLdapDatasources(IDataReader reader)
        {
            List<LdapDatasource> items = new List<LdapDatasource>();

            while (reader.Read())
            {
                LdapDatasource item = CreateLdapFromReader(reader);
                items.Add(item);
            }

            return items;
        }

        /// <summary>
        /// Maps one LdapDatasources record. The stored AuthType name is parsed before the object is
        /// built, because the object initializer needs the parsed value.
        /// </summary>
        private static LdapDatasource CreateLdapFromReader(IDataReader reader)
        {
            // The return value of TryParse is ignored. If the stored text is not a member name,
            // authType keeps the enum's default value, so an unreadable AuthType loads without an
            // error.
            Enum.TryParse(reader.GetFromReader<string>("AuthType"), out System.DirectoryServices.Protocols.AuthType authType);

            var item = new LdapDatasource
            {
                Id = reader.GetFromReader<int>("Id"),
                Title = reader.GetFromReader<string>("Title"),
                AuthType = authType,
                BindDn = reader.GetFromReader<string>("BindDn"),
                BindPassword = reader.GetFromReader<string>("BindPassword"),
                ProtocolVersion = reader.GetFromReader<int>("ProtocolVersion"),
                ServerName = reader.GetFromReader<string>("ServerName"),
                ServerPort = reader.GetFromReader<int>("ServerPort"),
                TrustAllCertificates = reader.GetFromReader<bool>("TrustAllCertificates"),
                UseSSL = reader.GetFromReader<bool>("UseSSL")
            };

            return item;
        }

        private static List<LdapDatasourceRow> GetLdapDatasourceRows(IDataReader reader)
        {
            List<LdapDatasourceRow> items = new List<LdapDatasourceRow>();

            while (reader.Read())
            {
                LdapDatasourceRow item = CreateLdapDatasourceRowFromReader(reader);
                items.Add(item);
            }

            return items;
        }

        /// <summary>
        /// Maps one LdapDatasourceRows record with plain assignments. Field mapping configurations
        /// are not read here; GetLdapDatasourceRowsByLdapDatasourceId attaches them afterwards.
        /// </summary>
        private static LdapDatasourceRow CreateLdapDatasourceRowFromReader(IDataReader reader)
        {
            var item = new LdapDatasourceRow();
            item.Id = reader.GetFromReader<int>("Id");
            item.ObjectId = reader.GetFromReader<Guid>("ObjectId");
            item.LdapDatasourceId = reader.GetFromReader<int>("LdapDatasourceId");
            item.BaseDn = reader.GetFromReader<string>("BaseDn");
            item.FieldName = reader.GetFromReader<string>("FieldName");
            item.IsActive = reader.GetFromReader<bool>("IsActive");
            item.LdapFilter = reader.GetFromReader<string>("LdapFilter");
            // Unlike the AuthType read, Enum.Parse throws when the stored SearchScope text is not
            // a member name (case-sensitive by default) or is null. The exception then propagates
            // through the loader's catch, which logs and rethrows it.
            item.SearchScope = (System.DirectoryServices.Protocols.SearchScope)Enum.Parse(typeof(System.DirectoryServices.Protocols.SearchScope), reader.GetFromReader<string>("SearchScope"));
            return item;
        }

        /// <summary>
        /// Drains an LdapFieldMappingConfigurations result into a list; an empty result gives an
        /// empty list.
        /// </summary>
        private static List<LdapFieldMappingConfiguration> GetLdapFieldMappingConfigurations(IDataReader reader)
        {
            List<LdapFieldMappingConfiguration> items = new List<LdapFieldMappingConfiguration>();

            while (reader.Read())
            {
                var item = CreateLdapFieldMappingConfigurationFromReader(reader);
                items.Add(item);
            }

            return items;
        }

        /// <summary>
        /// Maps one mapping record. FieldName and Value come back as GetFromReader returns them,
        /// with no NULL-to-empty mapping.
        /// </summary>
        private static LdapFieldMappingConfiguration CreateLdapFieldMappingConfigurationFromReader(IDataReader reader)
        {
            var ldapFieldMappingConfigurationItem = new LdapFieldMappingConfiguration()
            {
                Id = reader.GetFromReader<int>("Id"),
                LdapDatasourceRowId = reader.GetFromReader<int>("LdapDatasourceRowId"),
                FieldName = reader.GetFromReader<string>("FieldName"),
                Value = reader.GetFromReader<string>("Value")
            };

            return ldapFieldMappingConfigurationItem;
        }

        #endregion
    }
}
