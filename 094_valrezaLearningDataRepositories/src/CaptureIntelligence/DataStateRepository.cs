/*
 * Reports how many documents are still to be processed by running one COUNT query on the
 * repository's DBConnection, logging and rethrowing any failure.
 */
using System;

using valreza.AF.Common.Logging;

using valreza.AF.Data.UnitOfWork;

using valreza.Data;

using valreza.Learning.Data.IRepositories.CaptureIntelligence;

using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.CI.ODBC;


namespace valreza.Learning.Data.Repositories.CaptureIntelligence
{
    /// <summary>
    /// Repository für Descriptions - DataState
    /// </summary>
    public class DataStateRepository : RepositoryBase, IDataStateRepository
    {
        #region Logging

        /// <summary>
        /// Logger
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(DataStateRepository));

        #endregion

        #region Ctor, Dispose

        public DataStateRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        #endregion



        #region Methods
        /// <summary>
        /// Liefert die Anzahl der noch zu verarbeitenden Dokumente
        /// </summary>
        /// <returns>Anzahl Dokumente</returns>
        public int GetNumberOfRemainingDocuments()
        {
            int cnt = 0;
            try
            {
                // A row counts when its Status is 1 or 4 and its NextStep is anything other than
                // 5; the text goes through Database.AdjustSqlCommandForOracle before the command
                // is built.
                string sqlCmd = "SELECT COUNT(*) FROM Documents WHERE (Status = 1 OR Status = 4) AND NextStep <> 5;";
                sqlCmd = Database.AdjustSqlCommandForOracle(sqlCmd, DBConnection.Connection);
                using (var cmd = Statics.GetCommand(sqlCmd, DBConnection))
                {
                    var result = cmd.ExecuteScalarWithRetry();
                    // A DBNull scalar leaves the initial 0 in place, and a null result also gives
                    // 0 through Convert.ToInt32, so the method returns 0 rather than failing when
                    // nothing comes back.
                    if (result != DBNull.Value)
                    {
                        cnt = Convert.ToInt32(result);
                    }

                }
                return cnt;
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
