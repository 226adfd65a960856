/*
 * Maps AddressInformation entities to the AddressInformations table over the unit of work's
 * connection. Each SQL string goes through AdjustSqlCommandForOracle before a command is built,
 * and values are bound as named parameters. The SVSContainer is written as a byte array from
 * ToByteArray and read back through ToObject. Every public method logs any exception and rethrows
 * it unchanged. Insert takes the new row's key from an output parameter when the connection
 * provides one, otherwise from the scalar result, and writes it into the entity's Id.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Gutachten.Gutachten.Domain;

namespace valreza.Gutachten.Gutachten.Repositories
{
    public class AddressInformationRepository : RepositoryBase, IAddressInformationRepository
    {

        public AddressInformationRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        #region IAddressInformationRepository Members


        /// <summary>
        /// Returns the first row whose AddressId matches, or null when none does; any further
        /// matching rows are ignored.
        /// </summary>
        public AddressInformation GetAddressInformation(int addressId)
        {
            try
			{
				string select = "SELECT * FROM AddressInformations where AddressId = @addressId;";
                select = Database.AdjustSqlCommandForOracle(select, DBConnection.Connection);
				using (IDbCommand cmd = Statics.GetCommand(select, DBConnection))
				{
					DbParameter parm = Database.GetDbParameter("addressId", addressId, DBConnection.Connection);
					cmd.Parameters.Add(parm);
					using (IDataReader reader = cmd.ExecuteReader())
					{
						return GetRecord(reader);
					}
				}
			}
			catch (System.Exception err)
			{
				_log.Error(err);
				throw;
			}
        }

        public void Insert(AddressInformation addressInformation)
        {
            try
            {
				// The trailing SELECT scope_Identity() supplies the generated key that
				// ExecuteScalar returns on the non-output-parameter path.
				string sql = "INSERT INTO AddressInformations([AddressId],[SVSContainer]) VALUES (@addressId,@svsContainer);SELECT scope_Identity();";
				sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
				using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
				{
					AddParameters(addressInformation, cmd);
					int ret = -1;
					// A non-null parameter means the key comes back through it, so the statement
					// runs as a non-query; otherwise the scalar result is converted, e.g. a scalar
					// 42 sets Id to 42.
					DbParameter Oidparm = Database.GetOracleOutputParameter(DBConnection.Connection);
					if (Oidparm != null)
					{
						cmd.Parameters.Add(Oidparm);
						cmd.ExecuteNonQuery();                      
						ret = System.Convert.ToInt32(Oidparm.Value);
					}
					else
						ret = System.Convert.ToInt32(cmd.ExecuteScalar());
					// Both branches replace the -1, so it never reaches the entity; if execution
					// throws, this line is skipped and Id keeps its old value.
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
				// Rows are matched by Id, not AddressId, so the entity must carry the Id from a
				// prior read or Insert.
				string sql = "Update AddressInformations SET AddressId= @addressId, SVSContainer = @svsContainer WHERE Id = @id;";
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

        #endregion

        /// <summary>
        /// Adds the addressId and svsContainer parameters shared by Insert and Update, and returns
        /// the svsContainer one, the last added.
        /// </summary>
        private DbParameter AddParameters(AddressInformation record, IDbCommand cmd)
        {
            DbParameter parm = Database.GetDbParameter("addressId", record.AddressId, DBConnection.Connection);
            cmd.Parameters.Add(parm);
            parm = Database.GetDbParameter("svsContainer", record.SvsContainer.ToByteArray(), DBConnection.Connection);
            cmd.Parameters.Add(parm);
            return parm;
        }

        /// <summary>
        /// Builds an entity from the reader's current row; the cast fails if the stored bytes turn
        /// into anything but an SVSContainer.
        /// </summary>
        private AddressInformation CreateFromReader(IDataReader reader)
        {
            return new AddressInformation()
            {
                Id = ((IDataReader)reader).GetFromReader<int>("Id"),
                AddressId = ((IDataReader)reader).GetFromReader<int>("AddressId"),
                SvsContainer = (SVSContainer)((IDataRecord)reader)["SVSContainer"].ToObject()
            };
        }

        private readonly static ILog _log = LogManager.GetLogger(typeof(AddressInformationRepository));

        /// <summary>
        /// The loop returns on the first successful Read, so it acts as an if; an empty reader
        /// yields null.
        /// </summary>
        private AddressInformation GetRecord(IDataReader reader)
        {
            while (reader.Read())
            {
                return CreateFromReader(reader);
            }
            return null;
        }
        /// <summary>
        /// Collects every row in reader order; an empty reader gives an empty list.
        /// </summary>
        private List<AddressInformation> GetRecords(IDataReader reader)
        {
            var records = new List<AddressInformation>();
            while (reader.Read())
            {
                records.Add(CreateFromReader(reader));
            }
            return records;
        }
    }
}
