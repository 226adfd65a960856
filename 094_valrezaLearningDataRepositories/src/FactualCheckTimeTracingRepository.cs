/*
 * Records when each document, keyed by ArchiveId, last had a factual check, in table
 * FactualCheckTimeTracing with one row per archive id. The constructor runs the table-creation
 * script on every instantiation over a separate connection taken from the IoC container. Callers
 * use Insert for a document's first check and Update afterwards, and read the stored time with
 * GetLastFactualCheckForDocument. Every method logs and rethrows failures.
 */
using System;
using System.Data.Common;
using System.IO;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.SQL;
using valreza.Data;
using valreza.Learning.Data.IRepositories;
using Ninject;

namespace valreza.Learning.Data.Repositories
{
    public class FactualCheckTimeTracingRepository : RepositoryBase, IFactualCheckTimeTracingRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FactualCheckTimeTracingRepository));

        /// <summary>
        /// Each construction runs the table check script against the database, so construction
        /// fails if that script fails.
        /// </summary>
        public FactualCheckTimeTracingRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
            CreateTableIfNotExists();
        }

        /// <summary>
        /// Returns null when no row exists or LastCheck is null, otherwise the stored time; the
        /// unique ArchiveId constraint allows at most one matching row.
        /// </summary>
        public DateTime? GetLastFactualCheckForDocument(string archiveId)
        {
            var command = "SELECT [LastCheck] FROM [FactualCheckTimeTracing] WITH (NOLOCK) where [ArchiveId] = @archiveIdx;";
            // Only this select goes through AdjustSqlCommandForOracle; the insert and update texts
            // are used unchanged.
            command = Database.AdjustSqlCommandForOracle(command, DBConnection.Connection);
            try
            {
                using (var cmd = Statics.GetCommand(command, DBConnection))
                {
                    var archiveIdParam = Database.GetDbParameter("archiveIdx", archiveId, DBConnection.Connection);
                    cmd.Parameters.Add(archiveIdParam);

                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Column 0 is LastCheck, the only selected column.
                            if (reader[0] == null || reader[0] is DBNull)
                                return null;

                            return (DateTime) reader["LastCheck"];
                        }
                    }

                    return null;
                }
            }
            catch (Exception x)
            {
                _log.Error(x);
                throw;
            }
        }

        /// <summary>
        /// Stores the current local time for archiveId. A second insert for the same id violates
        /// IX_UniqueArchiveId, and an id absent from Documents violates the foreign key; both
        /// surface as the provider's exception after logging.
        /// </summary>
        public void InsertFactualCheckTimeTracing(string archiveId)
        {
            try
            {
                var command = "INSERT INTO [FactualCheckTimeTracing] ([ArchiveId], [LastCheck]) VALUES (@archiveIdx, @lastCheckx)";
                using (var cmd = Statics.GetCommand(command, DBConnection))
                {
                    var archiveIdParam = Database.GetDbParameter("archiveIdx", archiveId, DBConnection.Connection);
                    cmd.Parameters.Add(archiveIdParam);

                    var lastCheckParam = Database.GetDbParameter("lastCheckx", DateTime.Now, DBConnection.Connection);
                    cmd.Parameters.Add(lastCheckParam);
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception x)
            {
                _log.Error(x);
                throw;
            }
        }

        /// <summary>
        /// Sets LastCheck to the current local time; when no row exists for archiveId nothing is
        /// changed and no error is raised.
        /// </summary>
        public void UpdateFactualCheckTimeTracing(string archiveId)
        {
            try
            {
                var command = "UPDATE [FactualCheckTimeTracing] SET [LastCheck] = @lastCheckx WHERE [ArchiveId] = @archiveIdx";
                using (var cmd = Statics.GetCommand(command, DBConnection))
                {
                    var archiveIdParam = Database.GetDbParameter("archiveIdx", archiveId, DBConnection.Connection);
                    cmd.Parameters.Add(archiveIdParam);

                    var lastCheckParam = Database.GetDbParameter("lastCheckx", DateTime.Now, DBConnection.Connection);
                    cmd.Parameters.Add(lastCheckParam);

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception x)
            {
                _log.Error(x);
                throw;
            }
        }

        private void CreateTableIfNotExists()
        {
            // The table is created only when sys.tables has none of this name. ArchiveId is unique
            // and references Documents.Id with ON DELETE CASCADE, so deleting a document also
            // removes its tracing row.
            var sqlQuery = @"IF NOT EXISTS (SELECT * FROM sys.tables WHERE Name = N'FactualCheckTimeTracing')
                            BEGIN
                                CREATE TABLE [dbo].[FactualCheckTimeTracing](
	                                [id] [bigint] IDENTITY(1,1) NOT NULL,
	                                [ArchiveId] [varchar](40) NOT NULL,
	                                [LastCheck] [datetime] NOT NULL,

                                    CONSTRAINT [PK_FactualCheckTimeTracing] PRIMARY KEY CLUSTERED
                                    (
	                                    [id] ASC
                                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY],
                                      CONSTRAINT [IX_UniqueArchiveId] UNIQUE NONCLUSTERED
                                    (
	                                    [ArchiveId] ASC
                                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                                ) ON [PRIMARY]

                                ALTER TABLE [dbo].[FactualCheckTimeTracing]  WITH CHECK ADD  CONSTRAINT [FK_FactualCheckTimeTracing_Documents] FOREIGN KEY([ArchiveId])
                                REFERENCES [dbo].[Documents] ([Id])
                                ON DELETE CASCADE

                                ALTER TABLE [dbo].[FactualCheckTimeTracing] CHECK CONSTRAINT [FK_FactualCheckTimeTracing_Documents]
                            END";

            // Uses its own connection from the container rather than DBConnection; it is opened
            // here and closed in the finally block even when the script fails.
            var dbConnectionFactory = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();
            using (var connection = dbConnectionFactory.Create())
            {
                try
                {
                    connection.Open();
                    var runner = new SqlScriptRunner(connection.Connection);
                    runner.RunScriptFile(sqlQuery, false, false);
                }
                finally
                {
                    connection.Close();
                }
            }
        }
    }
}
