using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Data;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories.Email;
using valreza.Learning.Domain.Entities.Email;
using SqlDb = valreza.Data.Database;
using System.Data;
using System.Data.SqlClient;
using valreza.AF.Common.Logging;

namespace valreza.Learning.Data.Repositories.Email
{
    /// <summary>
    /// Repository implementation for email trust and blacklist data
    /// </summary>
    public class EmailTrustRepository : RepositoryBase, IEmailTrustRepository
    {

        #region Private data members

        private static readonly ILog _log = LogManager.GetLogger(typeof(EmailTrustRepository));

        #endregion


        #region Constructor

        /// <summary>
        /// Initializes a new instance of the class
        /// </summary>
        /// <param name="unitOfWork">The unit of work to use.</param>
        public EmailTrustRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        #endregion


        #region Public members

        /// <summary>
        /// Adds the address to the whitelist
        /// </summary>
        /// <remarks>
        /// This method tries to add the address to the database. No check for doublet or own entities are performed because this is part of the validation rules
        /// </remarks>
        /// <param name="emailAddress">The email address data object</param>
        public void AddAddressToWhitelist(EmailAddress emailAddress)
        {
            // The positional Values list relies on the table's column order after the identity
            // column: Local, Domain, Tld, IsWhitelisted, IsBlacklisted. Adding or reordering
            // columns breaks this insert. The flags are set on the passed object here, marking
            // it as whitelisted before the insert.
            string sqlCommand = "Insert Into EmailFilter Values(@Local, @Domain, @Tld, @IsWhitelisted, @IsBlacklisted); SELECT scope_Identity();";
            // The statement is rewritten per connection type, so the SCOPE_IDENTITY tail only runs
            // on SQL Server; on Oracle the new id comes back through the output parameter added in
            // AddAddressToList.
            sqlCommand = valreza.Data.Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            emailAddress.IsWhitelisted = true;
            emailAddress.IsBlacklisted = false;
            AddAddressToList(sqlCommand, emailAddress);
        }

        /// <summary>
        /// Adds the address to the blacklist
        /// </summary>
        /// <param name="emailAddress">The email address data object</param>
        /// <remarks>
        /// This method tries to add the address to the database. No check for doublet or own entities are performed because this is part of the validation rules
        /// </remarks>
        public void AddAddressToBlacklist(EmailAddress emailAddress)
        {
            // The text is the same as the whitelist insert, so the blacklist flags are set on
            // emailAddress before the insert.
            string sqlCommand = "Insert Into EmailFilter Values(@Local, @Domain, @Tld, @IsWhitelisted, @IsBlacklisted); SELECT scope_Identity();";
            sqlCommand = valreza.Data.Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            emailAddress.IsWhitelisted = false;
            emailAddress.IsBlacklisted = true;
            AddAddressToList(sqlCommand, emailAddress);
        }

        /// <summary>
        /// Adds the address to the list
        /// </summary>
        /// <param name="commandText">The command text.</param>
        /// <param name="emailAddress">The email address data object</param>
        private void AddAddressToList(string commandText, EmailAddress emailAddress)
        {
            try
            {
                // Parameter names here carry no prefix; SqlDb.GetDbParameter is given the bare
                // name for both SQL Server and Oracle.
                using (var command = valreza.Data.Statics.GetCommand(commandText, DBConnection))
                {
                    // adding parameter
                    var parameter = SqlDb.GetDbParameter("Local", emailAddress.Local, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // adding parameter
                    parameter = SqlDb.GetDbParameter("Domain", emailAddress.Domain, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // adding parameter
                    parameter = SqlDb.GetDbParameter("Tld", emailAddress.Tld, DBConnection.Connection);
                    command.Parameters.Add(parameter);


                    // adding parameter
                    parameter = SqlDb.GetDbParameter("IsWhitelisted", emailAddress.IsWhitelisted, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // adding parameter
                    parameter = SqlDb.GetDbParameter("IsBlacklisted", emailAddress.IsBlacklisted, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // adding parameter
                    IDataParameter outputParameter = SqlDb.GetOracleOutputParameter(DBConnection.Connection);
                    int idValue;
                    if (outputParameter != null)
                    {
                        command.Parameters.Add(outputParameter);
                        command.ExecuteNonQueryWithRetry();
                        idValue = Convert.ToInt32(outputParameter.Value);
                    }
                    else
                    {
                        // SCOPE_IDENTITY returns a decimal, and Convert.ToInt32 narrows it, so ids
                        // above Int32.MaxValue throw OverflowException here.
                        idValue = Convert.ToInt32(command.ExecuteScalarWithRetry());
                    }

                    // The generated id is written back into the caller's object, so the same
                    // instance can be passed to UpdateAddress or DeleteAddress afterwards.
                    emailAddress.Id = idValue;
                }
            }
            catch (Exception ex)
            {
                // Every failure is logged and then rethrown with its stack intact, so callers
                // still see the exception. The same pattern recurs in every method below.
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the address whitelist
        /// </summary>
        /// <returns>List of email address entities</returns>
        public List<EmailAddress> GetAddressWhitelist()
        {
            string sqlCommand = "Select * from EmailFilter WHERE IsWhitelisted=1;";
            sqlCommand = valreza.Data.Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            return GetAddressList(sqlCommand);
        }

        /// <summary>
        /// Returns the address blacklist
        /// </summary>
        /// <returns>List of email address entities</returns>
        public List<EmailAddress> GetAddressBlacklist()
        {
            string sqlCommand = "Select * from EmailFilter WHERE IsBlacklisted=1;";
            sqlCommand = valreza.Data.Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            return GetAddressList(sqlCommand);
        }

        /// <summary>
        /// Gets the address list
        /// </summary>
        /// <param name="commandText">The command text.</param>
        private List<EmailAddress> GetAddressList(string commandText)
        {
            var list = new List<EmailAddress>();
            try
            {
                using (var command = valreza.Data.Statics.GetCommand(commandText, DBConnection))
                {
                    using (var reader = command.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            // Columns are read by position: 0 is Id, then Local, Domain, Tld and
                            // the two flags. Select * makes this depend on the physical column
                            // order. A NULL in any column throws here.
                            var mail = new EmailAddress
                            {
                                Id = reader.GetInt32(0),
                                Local = reader.GetString(1),
                                Domain = reader.GetString(2),
                                Tld = reader.GetString(3),
                                IsWhitelisted = reader.GetBoolean(4),
                                IsBlacklisted = reader.GetBoolean(5),
                            };

                            list.Add(mail);
                        }
                    }
                }

                // An empty table yields an empty list, never null.
                return list;

            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }


        /// <summary>
        /// Updates the emails address.
        /// </summary>
        /// <param name="emailAddress">The email address.</param>
        /// <returns>True for success</returns>
        public bool UpdateAddress(EmailAddress emailAddress)
        {
            // Like the other statements, this one is passed through
            // AdjustSqlCommandForOracle before execution.
            string sqlCommand = "UPDATE EmailFilter SET Local=@Local, Domain=@Domain, Tld=@Tld, IsWhitelisted=@IsWhitelisted, IsBlacklisted=@IsBlacklisted WHERE Id=@Id;";
            sqlCommand = valreza.Data.Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            // -1 marks "not executed". Since any exception is rethrown, the return below only sees
            // a real row count.
            int rowCount = -1;
            try
            {
                using (var command = valreza.Data.Statics.GetCommand(sqlCommand, DBConnection))
                {
                    // adding parameter
                    var parameter = SqlDb.GetDbParameter("Id", emailAddress.Id, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // adding parameter
                    parameter = SqlDb.GetDbParameter("Local", emailAddress.Local, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // adding parameter
                    parameter = SqlDb.GetDbParameter("Domain", emailAddress.Domain, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // adding parameter
                    parameter = SqlDb.GetDbParameter("Tld", emailAddress.Tld, DBConnection.Connection);
                    command.Parameters.Add(parameter);


                    // adding parameter
                    parameter = SqlDb.GetDbParameter("IsWhitelisted", emailAddress.IsWhitelisted, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // adding parameter
                    parameter = SqlDb.GetDbParameter("IsBlacklisted", emailAddress.IsBlacklisted, DBConnection.Connection);
                    command.Parameters.Add(parameter);


                    rowCount = command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            // False means no row has this Id. Nothing is inserted in that case.
            return (rowCount > 0);
        }

        /// <summary>
        /// Deletes the email address.
        /// </summary>
        /// <param name="emailAddress">The email address.</param>
        /// <returns>True for success</returns>
        public bool DeleteAddress(EmailAddress emailAddress)
        {
            // Build SQL statement
            string sqlCommand = "DELETE FROM EmailFilter WHERE Id=@id";
            sqlCommand = valreza.Data.Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            // Deleting an id that no longer exists is not an error; the method simply returns
            // false.
            int rowCount = -1;
            try
            {
                using (var command = valreza.Data.Statics.GetCommand(sqlCommand, DBConnection))
                {
                    // adding parameter
                    var parameter = SqlDb.GetDbParameter("id", emailAddress.Id, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    rowCount = command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return (rowCount > 0);
        }

        /// <summary>
        /// Determines whether [is address whitelisted] [the specified emailAddress].
        /// </summary>
        /// <param name="emailAddress">The email address.</param>
        /// <returns>True if emai address is whitelisted.</returns>
        public bool IsWhitelisted(EmailAddress emailAddress)
        {
            // An address with both flags set, or both cleared, matches neither this query nor
            // IsBlacklisted. Local, domain and tld must all match exactly.
            string sqlCommand = "SELECT COUNT(*) FROM EmailFilter WHERE Local=@local AND Domain=@domain AND Tld=@tld AND IsWhitelisted=1 AND IsBlacklisted=0;";
            sqlCommand = valreza.Data.Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            return IsListed(sqlCommand, emailAddress);
        }

        /// <summary>
        /// Determines whether [is [the specified email] blacklisted] [the specified emailAddress].
        /// </summary>
        /// <param name="emailAddress">The email address.</param>
        /// <returns>True if email address is blacklisted.</returns>
        public bool IsBlacklisted(EmailAddress emailAddress)
        {
            string sqlCommand = "SELECT COUNT(*) FROM EmailFilter WHERE Local=@local AND Domain=@domain AND Tld=@tld AND IsWhitelisted=0 AND IsBlacklisted=1";
            sqlCommand = valreza.Data.Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            return IsListed(sqlCommand, emailAddress);
        }

        /// <summary>
        /// Determines whether the specified commandText is listed.
        /// </summary>
        /// <param name="commandText">The command text.</param>
        /// <param name="emailAddress">The email address.</param>
        /// <returns>True if email address is listed</returns>
        private bool IsListed(string commandText, EmailAddress emailAddress)
        {
            int matches = -1;
            try
            {
                IDbDataParameter parameter = null;

                using (var command = valreza.Data.Statics.GetCommand(commandText, DBConnection))
                {
                    // The SQL uses lower-case @local/@domain/@tld while the parameters are named
                    // Local/Domain/Tld. Binding therefore relies on the provider matching names
                    // without regard to case.
                    parameter = valreza.Data.Database.GetDbParameter("Local", emailAddress.Local, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    parameter = valreza.Data.Database.GetDbParameter("Domain", emailAddress.Domain, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    parameter = valreza.Data.Database.GetDbParameter("Tld", emailAddress.Tld, DBConnection.Connection);
                    command.Parameters.Add(parameter);


                    // COUNT(*) always yields one row, so the scalar is never null here.
                    matches = Convert.ToInt32(command.ExecuteScalarWithRetry());
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return (matches > 0);
        }

        /// <summary>
        /// Determines whether the list has entries.
        /// </summary>
        /// <returns>True if list has one and more entries</returns>
        public bool HasEntries()
        {
            int matches = -1;
            string command = "SELECT COUNT(*) FROM EmailFilter";
            try
            {
                using (var dbCommand = valreza.Data.Statics.GetCommand(command, DBConnection))
                {
                    matches = Convert.ToInt32(dbCommand.ExecuteScalarWithRetry());
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            // Counts rows on either list, including rows with neither flag set.
            return (matches > 0);
        }

        #endregion
    }
}
