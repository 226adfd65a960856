/*
 * Stores and looks up permission rows in a Permissions table of Id and Name, using each
 * Permissions enum value's name as the stored Name. Every public method builds a parameterized
 * query, passes it through Database.AdjustSqlCommandForOracle with the current connection, runs it
 * with the retrying execute helpers, and logs then rethrows any exception. Name-to-id and
 * id-to-name lookups read only the first matching row through small reader helpers. GetPermission
 * turns the stored text back into the enum through ParsePermission, which also accepts three extra
 * names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories.Authentication;
using valreza.Learning.Domain.Entities.Login;
using valreza.Data;

namespace valreza.Learning.Data.Repositories.Authentication
{
    public class PermissionLoginRepository : RepositoryBase, IPermissionLoginRepository
    {
        #region - members -

        #region - readonly fields -
        /// <summary>
        /// Shared by all instances; each public method writes caught exceptions here before
        /// rethrowing them unchanged.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(UserLoginRepository));
        #endregion

        #endregion

        #region - c'tor -

        public PermissionLoginRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        #endregion

        #region - functions -

        /// <summary>
        /// Adds a row only when no row with the same name exists: a COUNT query runs first and
        /// returns early on a match, then the insert runs in a second command.
        /// </summary>
        public void InsertPermission(Permissions permission)
        {
            string queryCheck = "Select Count(*) from Permissions where Name =@name";
            
            string queryInsert = "INSERT INTO Permissions(Name)VALUES (@name);SELECT scope_identity();";
            queryInsert = Database.AdjustSqlCommandForOracle(queryInsert, DBConnection.Connection);

            int outParam = -1;
            try
            {
                object name = null;
                DbParameter para = null;

                queryCheck = Database.AdjustSqlCommandForOracle(queryCheck, DBConnection.Connection);
                using (IDbCommand command = Statics.GetCommand(queryCheck, DBConnection.Connection))
                {
                    para = Database.GetDbParameter("name", permission.ToString(), DBConnection.Connection);
                    command.Parameters.Add(para);
                    var count = command.ExecuteScalarWithRetry();
                    // The scalar is converted through its text so the check works whatever numeric
                    // type the provider returns for COUNT(*).
                    if( Int32.Parse(count.ToString()) > 0) return;
                }

                using (IDbCommand command = Statics.GetCommand(queryInsert, DBConnection))
                {
                    // An empty enum text is stored as DBNull rather than an empty string.
                    name = !String.IsNullOrEmpty(permission.ToString()) ? permission.ToString() : (object)DBNull.Value;
                    para = Database.GetDbParameter("name", name, DBConnection.Connection);
                    command.Parameters.Add(para);

                    // When an Oracle output parameter is supplied, the new id is read from it
                    // after a non-query execution. Otherwise the id is the scalar from the
                    // appended SELECT scope_identity().
                    para = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (para != null)
                    {
                        command.Parameters.Add(para);
                        command.ExecuteNonQueryWithRetry();
                        outParam = Convert.ToInt32(para.Value);
                    }
                    else
                        outParam = Convert.ToInt32(command.ExecuteScalarWithRetry());
                }

            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }

        }

        public List<Permission> GetAllPermissions()
        {
            List<Permission> permissions = new List<Permission>();

            // WITH (NOLOCK) is a SQL Server table hint that reads without taking shared locks.
            string query = "SELECT * FROM Permissions WITH (NOLOCK);";
            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
            try
            {
                using (IDbCommand command = Statics.GetCommand(query, DBConnection))
                {
                    using (IDataReader reader = command.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            // Columns are read by position, so the table's first column must be
                            // the integer Id and the second the string Name. A NULL Name would
                            // make GetString throw.
                            permissions.Add(new Permission(reader.GetInt32(0),reader.GetString(1)));
                        }
                    }
                    return permissions;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Returns the Id of the first row whose Name equals the enum's text. It throws if no row
        /// matches, and that exception is also logged by the catch below.
        /// </summary>
        public int GetPermissionId(Permissions permission)
        {
            string query = "SELECT * FROM Permissions WITH (NOLOCK) WHERE Name=@name;";
            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
            try
            {
                using (IDbCommand command = Statics.GetCommand(query, DBConnection))
                {
                    DbParameter para = Database.GetDbParameter("name", permission.ToString(), DBConnection.Connection);
                    command.Parameters.Add(para);

                    using (IDataReader reader = command.ExecuteReaderWithRetry())
                    {
                        int permissionId=GetPermissionId(reader);

                        // -1 is the helper's "no row" marker, so any other value is a real id.
                        if (-1 != permissionId)
                            return permissionId;
                    }

                    throw new Exception("Die angegebene Gruppe mit der Id " + permission.ToString() +
                                         " wurde nicht gefunden");
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Reads at most one row: the loop body returns on the first row, so extra matches are
        /// ignored and an empty result yields -1.
        /// </summary>
        private int GetPermissionId(IDataReader reader)
        {
            while (reader.Read())
            {
                int permissionId = CreatePermissionIdFromReader(reader);
                return permissionId;
            }
            return -1;
        }

        private int CreatePermissionIdFromReader(IDataReader reader)
        {
            // Read by column name and parsed from text, so the value only has to print as an
            // integer, whatever CLR type the provider uses.
            int permissionId = Int32.Parse(reader["Id"].ToString());

            return permissionId;
        }

        /// <summary>
        /// Looks up the Name for an id and converts it to the enum. A missing row or an empty name
        /// both end in the "not found" exception.
        /// </summary>
        public Permissions GetPermission(int permissionId)
        {
            string query = "SELECT Name FROM Permissions WITH (NOLOCK) WHERE Id=@id;";
            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
            try
            {
                using (IDbCommand command = Statics.GetCommand(query, DBConnection))
                {
                    DbParameter para = Database.GetDbParameter("id", permissionId, DBConnection.Connection);
                    command.Parameters.Add(para);

                    using (IDataReader reader = command.ExecuteReaderWithRetry())
                    {
                        string permission = GetPermission(reader);
                        if (!String.IsNullOrEmpty(permission))
                        {
                            return ParsePermission(permission);
                        }
                    }

                    throw new Exception("Die angegebene Permission mit der Id " + permissionId +
                                        " wurde nicht gefunden");
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }


        /// <summary>
        /// Enum.Parse matches the exact member name first. If it fails, three other names are
        /// mapped by hand: "CanView" and "CanComplete" both give CanAssessTextAngles, and
        /// "CanTrain" gives CanUseLearning. Any other text throws NotSupportedException. That
        /// exception is caught and replaced by an InvalidOperationException carrying the first
        /// parse error's message.
        /// </summary>
        private static Permissions ParsePermission(string permission)
        {
            Permissions parsedPermission;
            try
            {
                parsedPermission = (Permissions)Enum.Parse(typeof(Permissions), permission);
            }
            catch (Exception ex)
            {
                try
                {

                    switch (permission)
                    {
                        case "CanView":
                            parsedPermission = Permissions.CanAssessTextAngles;
                            break;
                        case "CanTrain":
                            parsedPermission = Permissions.CanUseLearning;
                            break;
                        case "CanComplete":
                            parsedPermission = Permissions.CanAssessTextAngles;
                            break;
                        default:
                            throw new NotSupportedException(permission);
                    }
                }

                catch (Exception)
                {
                    throw new InvalidOperationException("Aus der Datenbank ausgelesene Permission konnte nicht geparst werden.\n" + ex.Message);
                }

            }

            return parsedPermission;
        }

        /// <summary>
        /// Like the id helper, it returns the first row's name or an empty string when the reader
        /// has no rows. The caller treats the empty string as "not found".
        /// </summary>
        private string GetPermission(IDataReader reader)
        {
            while (reader.Read())
            {
                string permission = CreatePermissionFromReader(reader);
                return permission;
            }

            return string.Empty;
        }

        private string CreatePermissionFromReader(IDataReader reader)
        {
            string permission = String.Empty;
            // Trailing padding is removed so the stored text can match an enum member name, for
            // example "CanTrain   " becomes "CanTrain".
            permission = reader["Name"].ToString().TrimEnd();
            return permission;
        }

        #endregion
    }
}
