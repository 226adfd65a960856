/*
 * Reads and writes AddressInformations rows and reads the Gewerke list through the unit of work's
 * connection. Every statement is written in SQL Server syntax and passed through
 * AdjustSqlCommandForOracle before the command is built, and parameters are created for the same
 * connection. Each method logs any exception and rethrows it, so callers still see the failure.
 * Insert and Update share AddParameters, and GetAddressInformation maps rows through
 * CreateFromReader.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.PropertyExpert.PropertyExpert.Domain;

namespace valreza.PropertyExpert.PropertyExpert.Repositories
{
    /// <summary>
    /// Maps AddressInformation objects to the AddressInformations table by Id, AddressId and
    /// BranchenId.
    /// </summary>
    public class AddressInformationRepository : RepositoryBase, IAddressInformationRepository
    {

        public AddressInformationRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        #region IAddressInformationRepository Members


        /// <summary>
        /// Returns the first row for the address, or null if there is none.
        /// </summary>
        public AddressInformation GetAddressInformation(int addressId)
        {
            try
            {
                // SELECT * relies on the table having the Id, AddressId and BranchenId columns
                // that CreateFromReader reads.
                string select = "SELECT * FROM AddressInformations where AddressId = @addressId;";
                select = Database.AdjustSqlCommandForOracle(select, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(select, DBConnection))
                {
                    DbParameter parm = Database.GetDbParameter("addressId", addressId, DBConnection.Connection);
                    cmd.Parameters.Add(parm);
                    using (IDataReader reader = cmd.ExecuteReader())
                    {
                        // The loop returns on the first row, so further rows for the same address
                        // are ignored. With no row the method returns null.
                        while (reader.Read())
                        {
                            return CreateFromReader(reader);
                        }
                        return null;
                    }
                }
            }
            catch (System.Exception err)
            {
                // The bare throw rethrows the logged exception unchanged, keeping its stack trace.
                _log.Error(err);
                throw;
            }
        }

        public void Insert(AddressInformation addressInformation)
        {
            try
            {
                // The generated key comes back either from SELECT scope_Identity() or from an
                // Oracle output parameter. The returned Id is written onto the passed object.
                string sql = "INSERT INTO AddressInformations([AddressId],[BranchenId]) VALUES (@addressId,@branchenId);SELECT scope_Identity();";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    AddParameters(addressInformation, cmd);
                    // -1 is only an initial value. Both branches below overwrite it or throw.
                    int ret = -1;
                    // The output parameter must be added before execution, and its value is read
                    // only after ExecuteNonQuery returns.
                    DbParameter Oidparm = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (Oidparm != null)
                    {
                        cmd.Parameters.Add(Oidparm);
                        cmd.ExecuteNonQuery();
                        ret = System.Convert.ToInt32(Oidparm.Value);
                    }
                    else
                        ret = System.Convert.ToInt32(cmd.ExecuteScalar());
                    // A failed statement throws before this line, so the object keeps its old Id.
                    addressInformation.Id = ret;
                }
            }
            catch (System.Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        public void Update(AddressInformation addressInformation)
        {
            try
            {
                // An Id that matches no row updates nothing and raises no error, because the
                // affected-row count is not checked.
                string sql = "Update AddressInformations SET AddressId= @addressId, BranchenId = @branchenId WHERE Id = @id;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    AddParameters(addressInformation, cmd);
                    DbParameter parm = Database.GetDbParameter("id", addressInformation.Id, DBConnection.Connection);
                    cmd.Parameters.Add(parm);
                    cmd.ExecuteNonQuery();
                }
            }
            catch (System.Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        public void Delete(AddressInformation addressInformation)
        {
            try
            {
                // Only the passed object's Id is used. Deleting a row that is already gone does
                // nothing.
                string sql = "Delete from AddressInformations WHERE Id = @id;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter parm = Database.GetDbParameter("id", addressInformation.Id, DBConnection.Connection);
                    cmd.Parameters.Add(parm);
                    cmd.ExecuteNonQuery();
                }
            }
            catch (System.Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        /// <summary>
        /// All Gewerke, ordered by name for the drop-down.
        /// </summary>
        public List<Gewerk> GetGewerke()
        {
            try
            {
                string select = "SELECT Id, Name FROM Gewerke ORDER BY Name;";
                select = Database.AdjustSqlCommandForOracle(select, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(select, DBConnection))
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    // An empty table gives an empty list, never null.
                    var records = new List<Gewerk>();
                    while (reader.Read())
                    {
                        records.Add(new Gewerk()
                        {
                            Id = reader.GetFromReader<int>("Id"),
                            Name = reader.GetFromReader<string>("Name")
                        });
                    }
                    return records;
                }
            }
            catch (System.Exception err)
            {
                _log.Error(err);
                throw;
            }
        }

        #endregion

        /// <summary>
        /// Adds the addressId and branchenId parameters that insert and update share.
        /// </summary>
        private void AddParameters(AddressInformation record, IDbCommand cmd)
        {
            // The parameter names must match the @addressId and @branchenId placeholders of the
            // insert and update statements.
            cmd.Parameters.Add(Database.GetDbParameter("addressId", record.AddressId, DBConnection.Connection));
            cmd.Parameters.Add(Database.GetDbParameter("branchenId", record.BranchenId, DBConnection.Connection));
        }

        private AddressInformation CreateFromReader(IDataReader reader)
        {
            // Columns are read by name, so their order in SELECT * doesn't matter.
            return new AddressInformation()
            {
                Id = reader.GetFromReader<int>("Id"),
                AddressId = reader.GetFromReader<int>("AddressId"),
                BranchenId = reader.GetFromReader<int>("BranchenId")
            };
        }

        /// <summary>
        /// Static, so all repository instances share one logger.
        /// </summary>
        private readonly static ILog _log = LogManager.GetLogger(typeof(AddressInformationRepository));
    }
}
