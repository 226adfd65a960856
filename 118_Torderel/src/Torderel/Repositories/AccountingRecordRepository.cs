/*
 * Stores and loads booking records and records export runs through hand-written SQL on the unit of
 * work's connection. Every public method hands its SQL to one of three private runners. Execute
 * binds all record fields for insert or update, ExecuteScalar takes at most one parameter, and
 * Read maps each row with CreateFromReader. Each runner passes the SQL and the connection through
 * Database.AdjustSqlCommandForOracle, builds the command with Statics.GetCommand, and logs and
 * rethrows any exception unchanged. Insert and Update share the Columns and Values constants,
 * which must stay aligned entry for entry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Torderel.Torderel.Domain;
using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;

namespace Torderel.Torderel.Repositories
{
    /// <summary>
    /// Booking records in the table AccountingRecord and the export runs in AccountingRecordExportRun
    /// (Scripts/Torderel_tables.sql).
    /// </summary>
    public class AccountingRecordRepository : RepositoryBase, IAccountingRecordRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(AccountingRecordRepository));

        /// <summary>
        /// Column names in table spelling, bracketed because some hold spaces or hyphens; no entry
        /// may contain a comma, since Update splits this list on commas.
        /// </summary>
        private const string Columns = "[ArchiveId],[Datum],[Exportiert],[ExportId],[ExportiertAm],[FehlerZahl],[Umsatz],[SollHaben],[Konto],[Gegenkonto],[Belegdatum],[BelegFeld1],[BelegFeld2],[Buchungstext],[Kostenstelle 1],[Kostenstelle 2],[Mandant],[Beraternummer],[BU-Schlüssel],[Fehlertext],[WKZ],[Jahr],[Monat],[Typ],[Umsatzsteuer-ID],[LastChangeOn]";
        private const string Values = "@ArchiveId,@Datum,@Exportiert,@ExportId,@ExportiertAm,@FehlerZahl,@Umsatz,@SollHaben,@Konto,@Gegenkonto,@Belegdatum,@BelegFeld1,@BelegFeld2,@Buchungstext,@Kostenstelle1,@Kostenstelle2,@Mandant,@Beraternummer,@BUSchluessel,@Fehlertext,@WKZ,@Jahr,@Monat,@Typ,@UmsatzsteuerId,@LastChangeOn";

        public AccountingRecordRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        public void Insert(AccountingRecord record)
        {
            // The trailing SELECT scope_Identity() returns the Id generated by this INSERT, and
            // Execute reads it with ExecuteScalar because insert is true.
            var id = Execute("INSERT INTO [AccountingRecord](" + Columns + ") VALUES (" + Values + ");SELECT scope_Identity();", record, true);
            // Writes the new key back into the object, so a later Update on the same object
            // targets its row; Convert.ToInt32 turns the numeric identity result into an int.
            record.Id = Convert.ToInt32(id);
        }

        public void Update(AccountingRecord record)
        {
            var assignments = new List<string>();
            // Pairs columns and parameters by index, giving [ArchiveId]=@ArchiveId,[Datum]=@Datum
            // and so on; every column is rewritten, including the export flags and LastChangeOn.
            var columns = Columns.Split(',');
            var values = Values.Split(',');
            for (var i = 0; i < columns.Length; i++)
            {
                assignments.Add(columns[i] + "=" + values[i]);
            }
            // @Id is bound only on this path, where insert is false, so the WHERE clause matches
            // the record's current key.
            Execute("UPDATE [AccountingRecord] SET " + string.Join(",", assignments) + " WHERE [Id]=@Id;", record, false);
        }

        public DateTime GetLastExportRun()
        {
            // MAX over an empty table yields NULL, which comes back as DBNull.Value.
            var lastRun = ExecuteScalar("SELECT MAX([ExportRunOn]) FROM [AccountingRecordExportRun];");
            // With no run recorded yet, the caller gets DateTime.MinValue instead of null.
            return lastRun == null || lastRun == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(lastRun);
        }

        public void ExportRunReady()
        {
            // Stamps the run with the local clock; the scalar result of the INSERT is ignored.
            ExecuteScalar("INSERT INTO [AccountingRecordExportRun]([ExportRunOn]) VALUES (@ExportRunOn);", "ExportRunOn", DateTime.Now);
        }

        public List<AccountingRecord> GetAllBookingItemsToExport()
        {
            // Unexported rows in Id order, so the caller gets them in the order their keys were
            // generated.
            return Read("SELECT * FROM [AccountingRecord] WHERE [Exportiert]=0 ORDER BY [Id];");
        }

        public List<AccountingRecord> GetAllBookingItemsToExportForClient(string clientNumber)
        {
            // The same filter narrowed to one client, bound through the single optional parameter
            // of Read.
            return Read("SELECT * FROM [AccountingRecord] WHERE [Exportiert]=0 AND [Mandant]=@Mandant ORDER BY [Id];", "Mandant", clientNumber);
        }

        /// <summary>
        /// Clears the error count and text of the records not yet exported, so that they are tried again.
        /// </summary>
        public void ResetBlockedBookingItems()
        {
            ExecuteScalar("UPDATE [AccountingRecord] SET [FehlerZahl]=0,[Fehlertext]=NULL WHERE [Exportiert]=0 AND [FehlerZahl]>0;");
        }

        /// <summary>
        /// Binds all record fields by name, whichever statement is run, so Insert and Update share
        /// one binder; insert chooses between returning the scalar and returning the affected row
        /// count.
        /// </summary>
        private object Execute(string sql, AccountingRecord record, bool insert)
        {
            try
            {
                // Set before binding, so the stored row and the caller's object get the same time
                // for this write.
                record.LastChangeOn = DateTime.Now;
                using (IDbCommand cmd = Statics.GetCommand(Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection), DBConnection))
                {
                    AddParameter(cmd, "ArchiveId", record.ArchiveId);
                    AddParameter(cmd, "Datum", record.Datum);
                    AddParameter(cmd, "Exportiert", record.Exportiert);
                    AddParameter(cmd, "ExportId", record.ExportId);
                    AddParameter(cmd, "ExportiertAm", record.ExportiertAm);
                    AddParameter(cmd, "FehlerZahl", record.FehlerZahl);
                    AddParameter(cmd, "Umsatz", record.Umsatz);
                    AddParameter(cmd, "SollHaben", record.SollHaben);
                    AddParameter(cmd, "Konto", record.Konto);
                    AddParameter(cmd, "Gegenkonto", record.Gegenkonto);
                    AddParameter(cmd, "Belegdatum", record.Belegdatum);
                    AddParameter(cmd, "BelegFeld1", record.BelegFeld1);
                    AddParameter(cmd, "BelegFeld2", record.BelegFeld2);
                    AddParameter(cmd, "Buchungstext", record.Buchungstext);
                    AddParameter(cmd, "Kostenstelle1", record.Kostenstelle1);
                    AddParameter(cmd, "Kostenstelle2", record.Kostenstelle2);
                    AddParameter(cmd, "Mandant", record.Mandant);
                    AddParameter(cmd, "Beraternummer", record.Beraternummer);
                    AddParameter(cmd, "BUSchluessel", record.BUSchlüssel);
                    AddParameter(cmd, "Fehlertext", record.ErrorText);
                    AddParameter(cmd, "WKZ", record.WKZ);
                    AddParameter(cmd, "Jahr", record.Jahr);
                    AddParameter(cmd, "Monat", record.Monat);
                    AddParameter(cmd, "Typ", record.Typ);
                    AddParameter(cmd, "UmsatzsteuerId", record.UmsatzsteuerId);
                    AddParameter(cmd, "LastChangeOn", record.LastChangeOn);
                    // The INSERT text has no @Id, so Id is added only for updates.
                    if (!insert)
                    {
                        AddParameter(cmd, "Id", record.Id);
                    }
                    // ExecuteScalar returns the identity selected after the INSERT;
                    // ExecuteNonQuery returns the affected row count, boxed as object.
                    return insert ? cmd.ExecuteScalar() : cmd.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                // A bare throw rethrows with the original stack trace after logging.
                throw;
            }
        }

        /// <summary>
        /// A null parameterName adds no parameter; the result is the first column of the first row,
        /// or null if there is none.
        /// </summary>
        private object ExecuteScalar(string sql, string parameterName = null, object parameterValue = null)
        {
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection), DBConnection))
                {
                    if (parameterName != null) AddParameter(cmd, parameterName, parameterValue);
                    return cmd.ExecuteScalar();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Maps every row with CreateFromReader; a query with no rows gives an empty list, never
        /// null.
        /// </summary>
        private List<AccountingRecord> Read(string sql, string parameterName = null, object parameterValue = null)
        {
            try
            {
                var records = new List<AccountingRecord>();
                using (IDbCommand cmd = Statics.GetCommand(Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection), DBConnection))
                {
                    if (parameterName != null) AddParameter(cmd, parameterName, parameterValue);
                    using (IDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            records.Add(CreateFromReader(reader));
                        }
                    }
                }
                return records;
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        private void AddParameter(IDbCommand cmd, string name, object value)
        {
            cmd.Parameters.Add(Database.GetDbParameter(name, value, DBConnection.Connection));
        }

        /// <summary>
        /// Relies on SELECT * returning Id and LastChangeOn besides the Columns entries and reads
        /// names in table spelling, with Fehlertext going to ErrorText. ExportId is read with as
        /// Guid?, so DBNull gives null.
        /// </summary>
        private static AccountingRecord CreateFromReader(IDataReader reader)
        {
            return new AccountingRecord
            {
                Id = reader.GetFromReader<int>("Id"),
                LastChangeOn = reader.GetFromReader<DateTime>("LastChangeOn"),
                ArchiveId = reader.GetFromReader<string>("ArchiveId"),
                Datum = reader.GetFromReader<DateTime>("Datum"),
                Exportiert = reader.GetFromReader<bool>("Exportiert"),
                ExportId = reader["ExportId"] as Guid?,
                ExportiertAm = reader.GetFromReader<DateTime?>("ExportiertAm"),
                FehlerZahl = reader.GetFromReader<int>("FehlerZahl"),
                Umsatz = reader.GetFromReader<decimal>("Umsatz"),
                SollHaben = reader.GetFromReader<string>("SollHaben"),
                Konto = reader.GetFromReader<string>("Konto"),
                Gegenkonto = reader.GetFromReader<string>("Gegenkonto"),
                Belegdatum = reader.GetFromReader<DateTime>("Belegdatum"),
                BelegFeld1 = reader.GetFromReader<string>("BelegFeld1"),
                BelegFeld2 = reader.GetFromReader<string>("BelegFeld2"),
                Buchungstext = reader.GetFromReader<string>("Buchungstext"),
                Kostenstelle1 = reader.GetFromReader<string>("Kostenstelle 1"),
                Kostenstelle2 = reader.GetFromReader<string>("Kostenstelle 2"),
                Mandant = reader.GetFromReader<string>("Mandant"),
                Beraternummer = reader.GetFromReader<string>("Beraternummer"),
                BUSchlüssel = reader.GetFromReader<string>("BU-Schlüssel"),
                ErrorText = reader.GetFromReader<string>("Fehlertext"),
                WKZ = reader.GetFromReader<string>("WKZ"),
                Jahr = reader.GetFromReader<string>("Jahr"),
                Monat = reader.GetFromReader<string>("Monat"),
                Typ = reader.GetFromReader<string>("Typ"),
                UmsatzsteuerId = reader.GetFromReader<string>("Umsatzsteuer-ID")
            };
        }
    }
}
