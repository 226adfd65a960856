/*
 * Reads, inserts and deletes rows of the CustomObjects table through the connection that the unit
 * of work hands to the base class. Each SQL string goes through Database.AdjustSqlCommandForOracle
 * before a command is built, and every parameter comes from Database.GetDbParameter for the same
 * connection. GetByName passes its reader to GetList, which builds one entity per row with
 * CreateFromReader. Insert writes the new identity back onto the entity, and Insert and Delete log
 * any failure and rethrow it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.CustomObjects;

namespace valreza.Learning.Data.Repositories.Fingerprints
{
    public class CustomObjectRepository : RepositoryBase, ICustomObjectRepository
    {
        public CustomObjectRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        /// <summary>
        /// Reads until Read returns false, so a query with no matching rows gives an empty list
        /// rather than null.
        /// </summary>
        private List<CustomObject>GetList(IDataReader reader)
        {
            var list = new List<CustomObject>();
            while (reader.Read())
            {
                CustomObject customObject = CreateFromReader(reader);
                list.Add(customObject);
            }

            return list;
        }
        /// <summary>
        /// A null or DBNull Id becomes -1, and a null Name stays null; a present Name loses
        /// trailing whitespace, so "abc   " becomes "abc".
        /// </summary>
        private CustomObject CreateFromReader(IDataReader reader)
        {
            CustomObject customObject = new CustomObject();
            customObject.DataObject = reader["DataObject"].ToObject();

            object id = reader["Id"];
            customObject.Id = (id != null && id != DBNull.Value) ? Convert.ToInt32(id) : -1;

            object name = reader["Name"];
            customObject.Name = (name != null && name != DBNull.Value) ? name.ToString().TrimEnd() : null;

            return customObject;
        }

        public List<CustomObject> GetByName(string name)
        {
            // The parameter added below is named namex to match @namex in this text.
            string sql = Database.AdjustSqlCommandForOracle("SELECT * FROM CustomObjects WITH (NOLOCK) WHERE Name=@namex;", DBConnection.Connection);
            using (IDbCommand cmd = sql.GetCommand(DBConnection))
            {
                DbParameter param = Database.GetDbParameter("namex", name, DBConnection.Connection);
                cmd.Parameters.Add(param);

                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    return GetList(reader);
                }
            }
        }
        public void Insert(CustomObject customObject)
        {
            if (customObject == null)
                throw new ArgumentNullException("customObject");

            string sql = @"INSERT INTO CustomObjects(Name,DataObject)VALUES (@namex,@datax);SELECT scope_identity();";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                DbParameter param = null;
                int newid = 0;
                using (IDbCommand cmd = sql.GetCommand(DBConnection))
                {
                    // DataObject is stored as the bytes from ToByteArray; CreateFromReader turns
                    // the column back with ToObject.
                    param = Database.GetDbParameter("datax", customObject.DataObject.ToByteArray(), DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("namex", customObject.Name, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    // When this helper returns a parameter, the new id is read from it after
                    // execution; otherwise it is the scalar result of the SELECT scope_identity()
                    // appended to the insert.
                    param = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (param != null)
                    {
                        cmd.Parameters.Add(param);
                        cmd.ExecuteNonQueryWithRetry();
                        newid = Convert.ToInt32(param.Value);
                    }
                    else newid = Convert.ToInt32(cmd.ExecuteScalarWithRetry());

                    // The Id is set only after the statement succeeds, so a failed insert leaves
                    // the entity's Id unchanged.
                    customObject.Id = newid;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        public void Delete(CustomObject customObject)
        {
            if (customObject == null)
                throw new ArgumentNullException("customObject");

            // Ids of zero or below, including the -1 that CreateFromReader gives a missing Id, are
            // rejected before any SQL runs.
            if (customObject.Id <= 0)
                throw new ArgumentNullException("id");

            string sql = "DELETE FROM CustomObjects WHERE Id=@id;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = sql.GetCommand(DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("id", customObject.Id, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch(Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        /// <summary>
        /// One logger is shared by all instances and is used by Insert and Delete.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(CustomObjectRepository));
    }
}
