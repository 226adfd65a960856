/*
 * Looks up and records rows of the MT940Export table, which ties an archive id to a payment's
 * intended use, account number and amount, plus a Booked flag. GetValue finds the archive id for
 * an exact match of the three payment fields, AddValue inserts a new row with Booked set to 0, and
 * UpdateValueBooked sets that flag for every row of an archive id. All commands run on the
 * connection of the unit of work passed to the constructor. AddValue and UpdateValueBooked log
 * their failures and rethrow them.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Data;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories.MT940;
using System;

namespace valreza.Learning.Data.Repositories.MT940
{
    public class Mt940Repository : RepositoryBase, IMt940Repository
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(Mt940Repository));

        public Mt940Repository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// The query is limited by TOP 1 to one row for the given archive id, and each column of
        /// that row is converted to its local type as it is read.
        /// </summary>
        public void GetValueByArchivId(string archivId)
        {
            string query = "SELECT TOP 1 ArchivId, IntendedUse, AccountNumber, Amount FROM MT940Export WHERE ArchivId=@ArchivId;";
            var strSql = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
            using (var cmd = Statics.GetCommand(strSql, DBConnection))
            {
                var parameter = Database.GetDbParameter("ArchivId", archivId, DBConnection.Connection);
                cmd.Parameters.Add(parameter);

                using (var reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        archivId = Convert.ToString(reader["ArchivId"]);
                        var intendedUse = Convert.ToString(reader["IntendedUse"]);
                        var accountNumber = Convert.ToString(reader["AccountNumber"]);
                        decimal amount = Convert.ToDecimal(reader["Amount"]);
                    }
                }
            }
        }
        /// <summary>
        /// All three fields must match exactly, amount included as a decimal.
        /// </summary>
        public string GetValue(string intendedUse, string accountNumber, decimal amount)
        {
            string query = "SELECT ArchivId, IntendedUse, AccountNumber, Amount FROM MT940Export WHERE IntendedUse = @IntendedUse AND AccountNumber = @AccountNumber And Amount = @Amount;";
            var strSql = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
            using (var cmd = Statics.GetCommand(strSql, DBConnection))
            {
                cmd.Parameters.Add(Database.GetDbParameter("IntendedUse", intendedUse, DBConnection.Connection));
                cmd.Parameters.Add(Database.GetDbParameter("AccountNumber", accountNumber, DBConnection.Connection));
                cmd.Parameters.Add(Database.GetDbParameter("Amount", amount, DBConnection.Connection));

                using (var reader = cmd.ExecuteReaderWithRetry())
                {
                    // The first row read wins. If several rows share the same intended use,
                    // account and amount, which archive id comes back depends on row order,
                    // because the query has no ORDER BY.
                    while (reader.Read())
                    {
                        return Convert.ToString(reader["ArchivId"]);
                    }
                }
            }

            // An empty string, not null, signals that no row matched.
            return string.Empty;
        }
        /// <summary>
        /// The new row always starts unbooked (Booked = 0). The amount arrives as a string and is
        /// passed to the parameter as it is.
        /// </summary>
        public void AddValue(string archiveId, string intendedUse, string accountNumber, string amount)
        {
            try
            {
                string query = "INSERT MT940Export (ArchivId, IntendedUse, AccountNumber, Amount, Booked) "
                   + " VALUES (@archiveId, @intendedUse, @accountNumber, @amount, @booked); "
                   + " SELECT SCOPE_IDENTITY(); ";
                using (var cmd = Statics.GetCommand(query, DBConnection))
                {
                    var parameter = Database.GetDbParameter("archiveId", archiveId, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("intendedUse", intendedUse, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("AccountNumber", accountNumber, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("amount", amount, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("booked", 0, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    int newId = 0;
                    // If the helper supplies an output parameter, the generated id is read from it
                    // after execution. Otherwise it comes from the SCOPE_IDENTITY scalar.
                    parameter = Database.GetOracleOutputParameter(DBConnection.Connection);

                    if (parameter != null)
                    {
                        cmd.Parameters.Add(parameter);
                        cmd.ExecuteNonQueryWithRetry();
                        newId = Convert.ToInt32(parameter.Value);
                    }
                    else
                    {
                        newId = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        public void UpdateValueBooked(string archiveId, bool booked)
        {
            try
            {
                // The flag is one of two fixed literals, "0" or "1", chosen from the bool and
                // placed into the SQL text. The archive id is bound as a parameter.
                var newBookedValue = "0";
                if (booked)
                {
                    newBookedValue = "1";
                }
                var query = "UPDATE MT940Export" +
                            "   SET Booked = " + newBookedValue + "" +
                            " WHERE ArchivId = @archiveId";
                using (var cmd = Statics.GetCommand(query, DBConnection))
                {
                    var parameter = Database.GetDbParameter("archiveId", archiveId, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    cmd.ExecuteNonQuery();
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }
    }
}
