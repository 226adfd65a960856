/*
 * Stores, checks, reads and deletes line-item tables in the RecognizedLineItems table, where each
 * row is keyed by archive id plus recognition source, and the source is kept in the Type column.
 * On write, the whole table object is compressed by the shared compressor into TableData; on read,
 * it is unzipped back. Each method builds SQL with @-named parameters and passes it through
 * AdjustSqlCommandForOracle for the current connection. It then runs the command with retry,
 * logging and rethrowing any exception. Insert and update do not choose between themselves, so a
 * caller can use RecognizedLineItemsExists to decide which one to call.
 */
using System;
using System.Data;
using System.Data.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Data;
using valreza.Learning.Data.IRepositories.LineItems;
namespace valreza.Learning.Data.Repositories.LineItems
{
	public class RecognizedLineItemRepository : RepositoryBase, IRecognizedLineItemRepository
	{
		/// <summary>
		/// Static, so one logger and one compressor serve every instance; the same compressor type
		/// both zips in insert and update and unzips in GetRecognizedTable.
		/// </summary>
		private static readonly ILog _log = LogManager.GetLogger(typeof(RecognizedLineItemRepository));
		private static readonly IObjectCompressor _objectCompressor = new ObjectCompressor();
		public RecognizedLineItemRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
		{
		}

		/// <summary>
		/// Adds a row without checking for one with the same archive id and source, so calling it
		/// twice stores two rows for that key.
		/// </summary>
		public void InsertRecognizedTable(LineItemDataTable table, string archiveId)
		{
			if (table == null) throw new ArgumentNullException("table");
			if (archiveId == null) throw new ArgumentNullException("table");

			string qid = @"INSERT INTO RecognizedLineItems(ArchiveId,LastChangeOn,Type,TableData)" +
					"VALUES (@archiveId,@lastChangeOn,@recSource,@datax);";
			qid = Database.AdjustSqlCommandForOracle(qid, DBConnection.Connection);

			try
			{
				using (var sqlCmd = Statics.GetCommand(qid, DBConnection))
				{
					DbParameter param = Database.GetDbParameter("archiveId", archiveId, DBConnection.Connection);
					sqlCmd.Parameters.Add(param);

					// Stamped on the caller's object before zipping, so the LastChangeOn column
					// and the timestamp inside the compressed blob match.
					table.LastChangeOn = DateTime.Now;
					param = Database.GetDbParameter("lastChangeOn", table.LastChangeOn, DBConnection.Connection);
					sqlCmd.Parameters.Add(param);					
					
					// The Type column stores the recognition source; every other method filters or
					// writes rows by this value.
					param = Database.GetDbParameter("recSource", table.RecognitionSource, DBConnection.Connection);
					sqlCmd.Parameters.Add(param);

					param = Database.GetDbParameter("datax", _objectCompressor.ZipObject(table), DBConnection.Connection);
					sqlCmd.Parameters.Add(param);

					sqlCmd.ExecuteNonQueryWithRetry();
				}
			}
			catch (Exception ex)
			{
				_log.Error(ex);
				throw;
			}
		}

		/// <summary>
		/// Matches on archive id and the table's own RecognitionSource; the affected-row count is
		/// ignored, so a missing row changes nothing and raises no error.
		/// </summary>
		public void UpdateRecognizedTable(LineItemDataTable table, string archiveId)
		{
			if (table == null) throw new ArgumentNullException("table");
			if (archiveId == null) throw new ArgumentNullException("table");

			string qid = @"Update RecognizedLineItems " +
			             "Set LastChangeOn=@lastChangeOn,TableData=@datax " +
						"where ArchiveId=@archiveId AND Type=@laType";
			qid = Database.AdjustSqlCommandForOracle(qid, DBConnection.Connection);

			try
			{
				DbParameter param = null;
				using (var sqlCmd = Statics.GetCommand(qid, DBConnection))
				{
					param = Database.GetDbParameter("archiveId", archiveId, DBConnection.Connection);
					sqlCmd.Parameters.Add(param);

					// Set before zipping for the same reason as in insert, keeping column and blob
					// in step.
					table.LastChangeOn = DateTime.Now;
					param = Database.GetDbParameter("lastChangeOn", table.LastChangeOn, DBConnection.Connection);
					sqlCmd.Parameters.Add(param);

					param = Database.GetDbParameter("laType", table.RecognitionSource, DBConnection.Connection);
					sqlCmd.Parameters.Add(param);

					param = Database.GetDbParameter("datax", _objectCompressor.ZipObject(table), DBConnection.Connection);
					sqlCmd.Parameters.Add(param);

					sqlCmd.ExecuteNonQueryWithRetry();
				}

			}
			catch (Exception ex)
			{
				_log.Error(ex);
				throw;
			}
		}

		/// <summary>
		/// Reads only the timestamp column, so a caller can check freshness without unzipping
		/// TableData.
		/// </summary>
		public DateTime? GetDateOfLineItemDataTable(string archiveId, RecognitionSource source)
		{
			if (archiveId == null) throw new ArgumentNullException("table");

			string qid = @"Select LastChangeOn from RecognizedLineItems " +
						"where ArchiveId=@archiveId AND Type=@laType";
			qid = Database.AdjustSqlCommandForOracle(qid, DBConnection.Connection);

			try
			{
				DbParameter param = null;
				using (var sqlCmd = Statics.GetCommand(qid, DBConnection))
				{
					param = Database.GetDbParameter("archiveId", archiveId, DBConnection.Connection);
					sqlCmd.Parameters.Add(param);

					param = Database.GetDbParameter("laType", source, DBConnection.Connection);
					sqlCmd.Parameters.Add(param);

					object obj = sqlCmd.ExecuteScalarWithRetry();
					// A NULL LastChangeOn maps to null; any non-null value is unboxed as DateTime.
					if (obj == DBNull.Value) return null;
					return (DateTime?)obj;
				}
			}
			catch (Exception ex)
			{
				_log.Error(ex);
				throw;
			}
		}

		/// <summary>
		/// Returns the first matching row only, or null when no row matches archive id and source.
		/// </summary>
		public LineItemDataTable GetRecognizedTable(string archiveId, RecognitionSource source)
		{
			if (archiveId == null) throw new ArgumentNullException("table");

			string qid = @"Select TableData from RecognizedLineItems " +
						"where ArchiveId=@archiveId AND Type=@laType";
			qid = Database.AdjustSqlCommandForOracle(qid, DBConnection.Connection);

			try
			{
				DbParameter param = null;
				using (var sqlCmd = Statics.GetCommand(qid, DBConnection))
				{
					param = Database.GetDbParameter("archiveId", archiveId, DBConnection.Connection);
					sqlCmd.Parameters.Add(param);

					param = Database.GetDbParameter("laType", source, DBConnection.Connection);
					sqlCmd.Parameters.Add(param);

					using (IDataReader reader = sqlCmd.ExecuteReaderWithRetry())
					{
						while (reader.Read())
						{
							// A NULL column is passed to UnZipObject as null bytes rather than as
							// DBNull.
							byte[] bytes = reader["TableData"] != null && reader["TableData"].GetType() != typeof(DBNull) ? reader["TableData"].ToByteArray() : null;
							return _objectCompressor.UnZipObject<LineItemDataTable>(bytes);
						}
					}
				}
				// Reached only when the reader yields no rows.
				return null;
			}
			catch (Exception ex)
			{
				_log.Error(ex);
				throw;
			}
		}

		/// <summary>
		/// Only the table's RecognitionSource is used from the table; the result is true for a
		/// count of one or more.
		/// </summary>
		public bool RecognizedLineItemsExists(LineItemDataTable table, string archiveId)
		{
			if (table == null) throw new ArgumentNullException("table");
			if (archiveId == null) throw new ArgumentNullException("table");

			string qid = @"SELECT COUNT(*) FROM RecognizedLineItems where ArchiveId=@archiveId AND Type=@laType";
			qid = Database.AdjustSqlCommandForOracle(qid, DBConnection.Connection);

			try
			{
				DbParameter param = null;
				using (var sqlCmd = Statics.GetCommand(qid, DBConnection))
				{
					param = Database.GetDbParameter("archiveId", archiveId, DBConnection.Connection);
					sqlCmd.Parameters.Add(param);

					param = Database.GetDbParameter("laType", table.RecognitionSource, DBConnection.Connection);
					sqlCmd.Parameters.Add(param);

					// Convert.ToInt32 accepts whichever numeric type the provider returns for
					// COUNT(*), for example a decimal on Oracle.
					int items = Convert.ToInt32(sqlCmd.ExecuteScalarWithRetry());
					return items > 0;
				}

			}
			catch (Exception ex)
			{
				_log.Error(ex);
				throw;
			}
		}

		/// <summary>
		/// Removes the rows for this archive id of every Type at once, not just one recognition
		/// source.
		/// </summary>
		public void DeleteRecognizedTable(string archiveId)
		{

			if (archiveId == null) throw new ArgumentNullException("table");

			string qid = @"DELETE FROM RecognizedLineItems where ArchiveId=@archiveId;";
			qid = Database.AdjustSqlCommandForOracle(qid, DBConnection.Connection);

			try
			{
				DbParameter param = null;
				using (var sqlCmd = Statics.GetCommand(qid, DBConnection))
				{
					param = Database.GetDbParameter("archiveId", archiveId, DBConnection.Connection);
					sqlCmd.Parameters.Add(param);

					sqlCmd.ExecuteNonQueryWithRetry();
				}

			}
			catch (Exception ex)
			{
				_log.Error(ex);
				throw;
			}
		}
	}

}
