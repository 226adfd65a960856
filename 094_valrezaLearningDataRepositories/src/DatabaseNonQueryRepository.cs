/*
 * Runs arbitrary SQL text on the unit of work's connection through the retrying command helpers,
 * after Database.AdjustSqlCommandForOracle has adapted it to the connection. Failures are logged
 * and rethrown unchanged.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories;

namespace valreza.Learning.Data.Repositories
{
	public class DatabaseNonQueryRepository : RepositoryBase, IDatabaseNonQueryRepository
	{
		private static readonly ILog _log = LogManager.GetLogger( typeof( DatabaseNonQueryRepository ) );

		public DatabaseNonQueryRepository( IUnitOfWork unitOfWork ) : base( unitOfWork )
		{
		}

		public int ExecuteNonQueryWithRetry( string commandText )
		{
			try
			{
				commandText = Database.AdjustSqlCommandForOracle( commandText, DBConnection.Connection );

				// Removes lines holding only GO, a script batch separator rather than SQL;
				// Multiline makes ^ and $ match at each line, and the optional \r handles CRLF
				// endings.
				commandText = Regex.Replace(commandText, @"^[ \t]*GO[ \t]*\r?$", "", RegexOptions.Multiline);

				using ( IDbCommand cmd = Statics.GetCommand( commandText, DBConnection ) )
				{
					cmd.CommandTimeout = 300;

					int result = cmd.ExecuteNonQueryWithRetry();

					return result;
				}
			}
			catch ( Exception e )
			{
				_log.Error( e );
				throw;
			}
		}

        /// <summary>
        /// Same flow as ExecuteNonQueryWithRetry, returning the first column of the first row; GO
        /// lines are not stripped here.
        /// </summary>
        public object ExecuteScalarWithRetry(string commandText)
        {
            try
            {
                commandText = Database.AdjustSqlCommandForOracle(commandText, DBConnection.Connection);
                
                using (IDbCommand cmd = Statics.GetCommand(commandText, DBConnection))
                {
                    cmd.CommandTimeout = 300;

                    object scalar = cmd.ExecuteScalarWithRetry();

                    return scalar;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }
    }
}
