/*
 * Writes one analysis record per archive into the VolldurchlaufAnalyse table through the unit of
 * work's shared connection. Insert builds a seven-column INSERT, passes the text through
 * Database.AdjustSqlCommandForOracle and lets CreateParams supply the values. InsertOrUpdate first
 * deletes the rows with the same ArchiveId and then calls Insert, so repeated calls for one
 * archive leave only the newest record. Each database error is logged and rethrown unchanged.
 */
using System;
using System.Data;
using System.Data.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.ValueObjects.Support;

namespace valreza.Learning.Data.Repositories
{
    public class DarkProcessingAnalysisRepository : RepositoryBase, IDarkProcessingAnalysisRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DarkProcessingAnalysisRepository));

        public DarkProcessingAnalysisRepository(IUnitOfWork unitOfWork) : base(unitOfWork) { }

        public void Insert(DarkProcessingAnalysis document)
        {
            // Columns and placeholders match by position, and each placeholder carries a trailing
            // x; CreateParams must add parameters under exactly these names, so renaming one side
            // alone breaks the insert.
            var query = "INSERT INTO [VolldurchlaufAnalyse](" +
                        "[ArchiveId]," +
                        "[SachkontoEinstellungAktiv]," +
                        "[KostenstelleEinstellungAktiv]," +
                        "[SachkontenGefunden]," +
                        "[Kostenstellengefunden]," +
                        "[GefundeneSachkonten]," +
                        "[GefundeneKostenstellen]" +
                        ")" +
                        "VALUES" +
                        "(" +
                        "@ArchiveIdx," +
                        "@SachkontoEinstellungAktivx," +
                        "@KostenstelleEinstellungAktivx," +
                        "@SachkontenGefundenx," +
                        "@Kostenstellengefundenx," +
                        "@GefundeneSachkontenx," +
                        "@GefundeneKostenstellenx" +
                        ")";
            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);

            try
            {
                using (var cmd = Statics.GetCommand(query, DBConnection))
                {
                    // The command text holds only placeholders, so the parameters have to be
                    // attached before execution.
                    CreateParams(document, cmd);
                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                // A bare throw keeps the original exception and stack trace, so callers see the
                // provider error rather than a wrapped one.
                throw;
            }
        }

        /// <summary>
        /// Public so that any command using these seven placeholder names can get the same values;
        /// GetDbParameter receives the connection each time, and every value is taken from the
        /// matching document property.
        /// </summary>
        public void CreateParams(DarkProcessingAnalysis document, IDbCommand command)
        {
            var p = Database.GetDbParameter("ArchiveIdx", document.ArchiveId, DBConnection.Connection);
            command.Parameters.Add(p);
            
            p = Database.GetDbParameter("SachkontoEinstellungAktivx", document.SachkontoEinstellungAktiv,
                DBConnection.Connection);
            command.Parameters.Add(p);
            p = Database.GetDbParameter("KostenstelleEinstellungAktivx", document.KostenstelleEinstellungAktiv,
                DBConnection.Connection);
            command.Parameters.Add(p);
            p = Database.GetDbParameter("SachkontenGefundenx", document.SachkontenGefunden, DBConnection.Connection);
            command.Parameters.Add(p);
            p = Database.GetDbParameter("Kostenstellengefundenx", document.Kostenstellengefunden,
                DBConnection.Connection);
            command.Parameters.Add(p);
            p = Database.GetDbParameter("GefundeneSachkontenx", document.GefundeneSachkonten,
                DBConnection.Connection);
            command.Parameters.Add(p);
            p = Database.GetDbParameter("GefundeneKostenstellenx", document.GefundeneKostenstellen,
                DBConnection.Connection);
            command.Parameters.Add(p);
        }

        public void InsertOrUpdate(DarkProcessingAnalysis document)
        {
            // Rows are matched only by ArchiveId, so every earlier analysis for that archive is
            // removed, and finding none is not an error.
            var query = Database.AdjustSqlCommandForOracle("delete from VolldurchlaufAnalyse where ArchiveId = @ArchiveIdx;", DBConnection.Connection);

            try
            {

                using (var cmd = Statics.GetCommand(query, DBConnection))
                {
                   var p = Database.GetDbParameter("ArchiveIdx", document.ArchiveId, DBConnection.Connection);
                    cmd.Parameters.Add(p);
                    
                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            // Reached only after the delete succeeded; if the delete throws, the rethrow skips
            // this insert.
            Insert(document);
        }
    }
}
