/*
 * Writes field value records into the FieldValueTimeSeriesData table, one INSERT per record. The
 * single-record writer passes the fixed InsertCommand through Database.AdjustSqlCommandForOracle,
 * binds one parameter per column in SetParameterValues and runs the command; the batch writer
 * calls the single-record writer in a loop. Nothing is read back, and errors are logged and
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories.Reports;
using valreza.Learning.Domain.Entities.Reports;

namespace valreza.Learning.Data.Repositories.Reports
{
    public class FieldValueTimeSeriesDataRepository: RepositoryBase, IFieldValueTimeSeriesDataRepository
    {
        /// <summary>
        /// SET ANSI_WARNINGS OFF at the start of the batch makes SQL Server truncate strings that
        /// are too long for their column instead of failing the insert. The sixteen @ names must
        /// match the sixteen parameters bound in SetParameterValues, so adding a column means
        /// changing both.
        /// </summary>
        private const string InsertCommand = "SET ANSI_WARNINGS OFF; " +
                                       "INSERT INTO FieldValueTimeSeriesData (" +
                                       "ArchiveId, " +
                                       "FieldName, " +
                                       "InternalFieldName, " +
                                       "[Value], " +
                                       "[Page], " +
                                       "Region, " +
                                       "RecognitionSource, " +
                                       "ValiditySource, " +
                                       "MatchingValidity, " +
                                       "ValidityState, " +
                                       "IsAlternative, " +
                                       "IsReference, " +
                                       "DateCreated, " +
                                       "CreationSource, " +
                                       "FieldSource, " +
                                       "Barcode) " +
                                       "VALUES (" +
                                       "@ArchiveId, " +
                                       "@FieldName, " +
                                       "@InternalFieldName, " +
                                       "@Value, " +
                                       "@Page, " +
                                       "@Region, " +
                                       "@RecognitionSource, " +
                                       "@ValiditySource, " +
                                       "@MatchingValidity, " +
                                       "@ValidityState, " +
                                       "@IsAlternative, " +
                                       "@IsReference, " +
                                       "@DateCreated, " +
                                       "@CreationSource, " +
                                       "@FieldSource, " +
                                       "@Barcode);";

        private static readonly ILog Log = LogManager.GetLogger(typeof(FieldValueTimeSeriesDataRepository));

        public FieldValueTimeSeriesDataRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {

        }

        public void WriteFieldValueTimeSeriesData(FieldValueTimeSeriesData data)
        {
            var command = Database.AdjustSqlCommandForOracle(InsertCommand, DBConnection.Connection);
            try
            {
                using (var cmd = Statics.GetCommand(command, DBConnection))
                {
                    SetParameterValues(cmd, data);
                    // Runs with plain ExecuteNonQuery, not the retrying call used elsewhere in
                    // this project, so a failed write is not retried.
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Binds each property of data to the placeholder of the same name; a null data argument
        /// throws on the first property access, before anything runs.
        /// </summary>
        private void SetParameterValues(IDbCommand cmd, FieldValueTimeSeriesData data)
        {
            cmd.Parameters.Add(Database.GetDbParameter("ArchiveId", data.ArchiveId, DBConnection.Connection));
            cmd.Parameters.Add(Database.GetDbParameter("FieldName", data.FieldName, DBConnection.Connection));
            cmd.Parameters.Add(Database.GetDbParameter("InternalFieldName", data.InternalFieldName, DBConnection.Connection));
            cmd.Parameters.Add(Database.GetDbParameter("Value", data.Value, DBConnection.Connection));
            cmd.Parameters.Add(Database.GetDbParameter("Page", data.Page, DBConnection.Connection));
            cmd.Parameters.Add(Database.GetDbParameter("Region", data.Region, DBConnection.Connection));
            cmd.Parameters.Add(Database.GetDbParameter("RecognitionSource", data.RecognitionSource, DBConnection.Connection));
            cmd.Parameters.Add(Database.GetDbParameter("ValiditySource", data.ValiditySource, DBConnection.Connection));
            cmd.Parameters.Add(Database.GetDbParameter("MatchingValidity", data.MatchingValidity, DBConnection.Connection));
            cmd.Parameters.Add(Database.GetDbParameter("ValidityState", data.ValidityState, DBConnection.Connection));
            cmd.Parameters.Add(Database.GetDbParameter("IsAlternative", data.IsAlternative, DBConnection.Connection));
            cmd.Parameters.Add(Database.GetDbParameter("IsReference", data.IsReference, DBConnection.Connection));
            cmd.Parameters.Add(Database.GetDbParameter("DateCreated", data.DateCreated, DBConnection.Connection));
            cmd.Parameters.Add(Database.GetDbParameter("CreationSource", data.CreationSource, DBConnection.Connection));
            cmd.Parameters.Add(Database.GetDbParameter("FieldSource", data.FieldSource, DBConnection.Connection));
            cmd.Parameters.Add(Database.GetDbParameter("Barcode", data.Barcode, DBConnection.Connection));
        }

        /// <summary>
        /// Each record gets its own command and round trip. An exception on one record leaves the
        /// loop, so later records are not written, and this method does not undo the records
        /// already written; a null sequence throws at the foreach.
        /// </summary>
        public void WriteFieldValueTimeSeriesData(IEnumerable<FieldValueTimeSeriesData> data)
        {
            foreach (var d in data)
            {
                WriteFieldValueTimeSeriesData(d);
            }
        }
    }
}
