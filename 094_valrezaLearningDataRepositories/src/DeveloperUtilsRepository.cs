/*
 * Resets application data by running fixed SQL statements through one private helper; two of the
 * statements come from resource scripts. The public methods do not depend on each other. The
 * helper rewrites the SQL for Oracle, logs the final text at info level and gives each command up
 * to 300 seconds.
 */
using System.Data;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.Repositories.Properties;

namespace valreza.Learning.Data.Repositories
{
    public class DeveloperUtilsRepository : RepositoryBase, IDeveloperUtilsRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DeveloperUtilsRepository));

        public DeveloperUtilsRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// Moves all Docs that are not in Archived to Recognition
        /// </summary>
        public void MoveAllDocsToRecognition()
        {
            // Sets Status 1, Lock 0 and NextStep 4 and clears the recognition fields on every
            // document whose Status is neither 10 nor 7. LastChangeOn takes the database server's
            // clock through GetDate().
            string resetCmd =
                "UPDATE [dbo].[Documents] SET [Status] = 1, [Lock] = 0, [NextStep] = 4,SenderNumber = NULL,CustomInfoField1 = NULL,CustomInfoField2 = NULL,CustomInfoField3 = NULL,CustomInfoField4 = NULL,CustomInfoField5 = NULL,DocType = NULL,DocumentExportSource = NULL,CompletionUser = NULL,DocumentIssue = NULL,SupplierId = NULL,CanProcessDark = NULL,ProcessedDark = NULL,LastChangeOn = GetDate() WHERE Status <> 10 AND Status <> 7;";

            ExecuteNonQueryWithRetry(resetCmd);
        }

        public void ResetLookups()
        {
            // Each table is emptied and its identity reseeded to 0, so once rows have existed the
            // next row inserted gets identity 1. The statements run as one batch in the order
            // listed.
            string resetQuery =
                "DELETE FROM OutputMapping;DBCC CHECKIDENT (OutputMapping,RESEED, 0);DELETE FROM RuleCondition;DBCC CHECKIDENT (RuleCondition,RESEED, 0);DELETE FROM LookupRule;DBCC CHECKIDENT (LookupRule,RESEED, 0);";

            ExecuteNonQueryWithRetry(resetQuery);
        }

        public void ResetTraining()
        {
            ExecuteNonQueryWithRetry(Resources.DeleteTrainedData);
        }

        public void ResetCustomSettings()
        {
            // Empties customsettings and reseeds its identity the same way as ResetLookups does.
            string resetQuery =
                "DELETE FROM customsettings;DBCC CHECKIDENT (customsettings,RESEED, 0);";

            ExecuteNonQueryWithRetry(resetQuery);
        }

        public void ResetRecognition(bool resetClient)
        {
            // The update has no WHERE clause, so it clears every document row whatever its status.
            // ClientId is cleared only when resetClient is true. The resource script runs only
            // after this update succeeds.
            string resetDocs =
                "UPDATE [dbo].[Documents] SET SenderNumber = NULL,CustomInfoField1 = NULL,CustomInfoField2 = NULL,CustomInfoField3 = NULL,CustomInfoField4 = NULL,CustomInfoField5 = NULL,DocType = NULL,DocumentExportSource = NULL,CompletionUser = NULL,DocumentIssue = NULL,SupplierId = NULL," +
                (resetClient ? "ClientId= NULL, " : "") +
                "CanProcessDark = NULL,ProcessedDark = NULL,LastChangeOn = GetDate() ";
            ExecuteNonQueryWithRetry(resetDocs);

            ExecuteNonQueryWithRetry(Resources.ResetRecognitionData);
        }

        private void ExecuteNonQueryWithRetry(string sql)
        {
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            _log.Info(sql);
            using (IDbCommand deleteCmd = Statics.GetCommand(sql, DBConnection))
            {
                // 300 seconds applies to every statement routed through this helper, resource
                // scripts included.
                deleteCmd.CommandTimeout = 300; // 5min
                deleteCmd.ExecuteNonQueryWithRetry();
            }
        }
    }
}
