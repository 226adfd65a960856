/*
 * Reads and writes two tables: ProductionQuotas, where each row holds a supplier, field and
 * profile with a done-document count and a date, and ProdQuotaDocs, which links archive ids to a
 * quota with a found flag. Every method follows the same path. It builds SQL text, passes it
 * through Database.AdjustSqlCommandForOracle for the current connection, creates the command with
 * Statics.GetCommand, binds named values from Database.GetDbParameter, and runs it through a retry
 * helper. Quota rows read back are mapped by BuildProductionQuota. Deletes that span both tables
 * remove the link rows before the quota rows.
 */
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.AF.Common.Logging;
using valreza.Data;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.QA;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace valreza.Learning.Data.Repositories
{
	public class TestsetRepository : RepositoryBase, ITestsetRepository
	{
		/// <summary>
		/// One logger is shared by all instances. The catch blocks log the exception and then use a
		/// bare throw, so callers still see the original exception and stack trace.
		/// </summary>
		private static readonly ILog _log = LogManager.GetLogger(typeof(TestsetRepository));

		/// <summary>
		/// The unit of work goes to the base class, which supplies the DBConnection that every
		/// command here is built on.
		/// </summary>
		public TestsetRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
		{ }

		#region Methods 

		/// <summary>
		/// Overwrites the supplier, done count, field and profile of the row whose Id matches
		/// quota.Id. Date, QuotaType and the other columns set by StartProductionQuota are left as
		/// they are. A null quota throws ArgumentNullException.
		/// </summary>
		public void UpdateProductionQuota(ProductionQuota quota)
		{
			if (quota == null) throw new ArgumentNullException(nameof(quota));

			try
			{
				string cmdtext = "UPDATE ProductionQuotas SET SupplierId=@supplierid,DocsDone=@docsdone,FieldId=@fieldid,ProfileId=@profileid WHERE Id=@quotaid;";
				cmdtext = Database.AdjustSqlCommandForOracle(cmdtext, DBConnection.Connection);
				using (IDbCommand cmd = Statics.GetCommand(cmdtext, DBConnection))
				{
					// Ids of zero or below are written as database NULL, not as a number.
					// BuildProductionQuota turns NULL back into -1, so a quota read with missing
					// ids and saved again keeps NULL in those columns.
					object value = quota.SupplierId > 0 ? quota.SupplierId : Convert.DBNull;
					DbParameter param = Database.GetDbParameter("supplierid", value, DBConnection.Connection);
					cmd.Parameters.Add(param);

					value = quota.ProfileId > 0 ? quota.ProfileId : Convert.DBNull;
					param = Database.GetDbParameter("profileid", value, DBConnection.Connection);
					cmd.Parameters.Add(param);

					// DocsDone has no range check, so zero or negative counts are stored
					// unchanged.
					value = quota.DocsDone;
					param = Database.GetDbParameter("docsdone", value, DBConnection.Connection);
					cmd.Parameters.Add(param);

					value = quota.Id > 0 ? quota.Id : Convert.DBNull;
					param = Database.GetDbParameter("quotaid", value, DBConnection.Connection);
					cmd.Parameters.Add(param);

					value = quota.FieldId > 0 ? quota.FieldId : Convert.DBNull;
					param = Database.GetDbParameter("fieldid", value, DBConnection.Connection);
					cmd.Parameters.Add(param);

					cmd.ExecuteNonQueryWithRetry();
				}
			}
			catch (Exception ex)
			{
				_log.Error(ex);
				throw;
			}
		}

		/// <summary>
		/// Returns null when no row has this id. Otherwise it builds the quota from the first row
		/// read.
		/// </summary>
		public ProductionQuota GetProductionQuota(int quotaId)
		{
			// Ids of zero or below are rejected before any database call, with
			// ArgumentNullException rather than an out-of-range exception.
			if (quotaId <= 0) throw new ArgumentNullException(nameof(quotaId));

			try
			{
				ProductionQuota quota = null;
				string cmdtext = "SELECT * FROM ProductionQuotas WHERE Id=@quotaid;";
				cmdtext = Database.AdjustSqlCommandForOracle(cmdtext, DBConnection.Connection);
				using (IDbCommand cmd = Statics.GetCommand(cmdtext, DBConnection))
				{
					DbParameter param = Database.GetDbParameter("quotaid", quotaId, DBConnection.Connection);
					cmd.Parameters.Add(param);

					using (IDataReader rdr = cmd.ExecuteReaderWithRetry())
					{
						if (rdr.Read())
						{
							quota = BuildProductionQuota(rdr);
						}
					}
				}
				return quota;
			}
			catch (Exception ex)
			{
				_log.Error(ex);
				throw;
			}
		}

		/// <summary>
		/// Produces two totals in one aggregate row over the quota's link rows. ToFind counts all
		/// of them and ValsFound counts those with Found=1. For example, five linked archives of
		/// which three were found give valuesToFind=5 and valuesFound=3.
		/// </summary>
		public void GetValuesToFindAndFound(int quotaId, out int valuesToFind, out int valuesFound)
		{
			if (quotaId <= 0) throw new ArgumentNullException(nameof(quotaId));
			try
			{
				// Both outputs start at 0 so they have a value even when the reader returns no
				// row.
				valuesToFind = 0;
				valuesFound = 0;

				string cmdtext =
					"SELECT Count(Id) AS ToFind," +
					"SUM(CASE WHEN Found=1 THEN 1 ELSE 0 END) AS ValsFound " +
					"FROM ProdQuotaDocs WITH (NOLOCK)" +
					"WHERE QuotaId=@quotaid;";
				cmdtext = Database.AdjustSqlCommandForOracle(cmdtext, DBConnection.Connection);
				using (IDbCommand cmd = Statics.GetCommand(cmdtext, DBConnection))
				{
					DbParameter param = Database.GetDbParameter("quotaid", quotaId, DBConnection.Connection);
					cmd.Parameters.Add(param);
					using (IDataReader rdr = cmd.ExecuteReaderWithRetry())
					{
						if (rdr.Read())
						{
							// SUM over zero rows yields NULL rather than 0, so each column is
							// checked for DBNull and falls back to 0.
							object obj = rdr["ToFind"];
							valuesToFind = (obj != null && obj != DBNull.Value)
									? Convert.ToInt32(obj)
									: 0;
							obj = rdr["ValsFound"];
							valuesFound = (obj != null && obj != DBNull.Value)
									? Convert.ToInt32(obj)
									: 0;
						}
					}
				}
			}
			catch (Exception ex)
			{
				_log.Error(ex);
				throw;
			}
		}

		/// <summary>
		/// Removes the links between one archive id and one quota only. The same archive linked to
		/// other quotas keeps those rows.
		/// </summary>
		public void DeleteFileFromProdQuota(int quotaId, string archiveId)
		{
			if (quotaId <= 0) throw new ArgumentNullException(nameof(quotaId));
			if (string.IsNullOrEmpty(archiveId)) throw new ArgumentNullException(nameof(archiveId));

			try
			{
				string cmdtext = "DELETE FROM ProdQuotaDocs WHERE QuotaId=@quotaid AND ArchiveId=@archid;";
				cmdtext = Database.AdjustSqlCommandForOracle(cmdtext, DBConnection.Connection);
				Database.AdjustSqlCommandForOracle(cmdtext, DBConnection.Connection);
				using (IDbCommand cmd = Statics.GetCommand(cmdtext, DBConnection))
				{
					DbParameter param = Database.GetDbParameter("archid", archiveId, DBConnection.Connection);
					cmd.Parameters.Add(param);
					param = Database.GetDbParameter("quotaid", quotaId, DBConnection.Connection);
					cmd.Parameters.Add(param);
					cmd.ExecuteNonQueryWithRetry();
				}
			}
			catch (Exception ex)
			{
				_log.Error(ex);
				throw;
			}
		}

		/// <summary>
		/// Inserts one link row stamped with local DateTime.Now, storing found as 1 or 0 through
		/// Convert.ToInt32. Nothing checks for an existing link, so adding the same archive twice
		/// creates two rows, and both are counted by GetValuesToFindAndFound and DocumentDone.
		/// </summary>
		public void AddFileToProdQuota(string archiveId, int quotaId, bool found)
		{
			if (quotaId <= 0) throw new ArgumentNullException(nameof(quotaId));
			if (string.IsNullOrEmpty(archiveId)) throw new ArgumentNullException(nameof(archiveId));
			try
			{
				string cmdtext = "INSERT INTO ProdQuotaDocs (ArchiveId,QuotaId,InsertDate,Found) VALUES (@archid,@quotaid,@indate,@found);";
				cmdtext = Database.AdjustSqlCommandForOracle(cmdtext, DBConnection.Connection);
				Database.AdjustSqlCommandForOracle(cmdtext, DBConnection.Connection);
				using (IDbCommand cmd = Statics.GetCommand(cmdtext, DBConnection))
				{
					DbParameter param = Database.GetDbParameter("archid", archiveId, DBConnection.Connection);
					cmd.Parameters.Add(param);
					param = Database.GetDbParameter("quotaid", quotaId, DBConnection.Connection);
					cmd.Parameters.Add(param);
					param = Database.GetDbParameter("indate", DateTime.Now, DBConnection.Connection);
					cmd.Parameters.Add(param);
					param = Database.GetDbParameter("found", Convert.ToInt32(found), DBConnection.Connection);
					cmd.Parameters.Add(param);
					cmd.ExecuteNonQueryWithRetry();
				}
			}
			catch (Exception ex)
			{
				_log.Error(ex);
				throw;
			}
		}

		/// <summary>
		/// Removes every quota of a field together with its link rows. There is no try/catch here,
		/// so failures reach the caller without being logged.
		/// </summary>
		public void DeleteProductionQuotas(int fieldId)
		{
			if (fieldId <= 0) throw new ArgumentNullException(nameof(fieldId));

			// This must run first. The subquery finds the quota ids in ProductionQuotas, so
			// deleting the quotas first would leave their link rows behind with nothing to select
			// them by.
			string cmdtext = "DELETE FROM ProdQuotaDocs WHERE QuotaId In (SELECT Id FROM ProductionQuotas WHERE FieldId = @id2)";
			cmdtext = Database.AdjustSqlCommandForOracle(cmdtext, DBConnection.Connection);
			using (IDbCommand cmd = Statics.GetCommand(cmdtext, DBConnection))
			{
				DbParameter param = Database.GetDbParameter("id2", fieldId, DBConnection.Connection);
				cmd.Parameters.Add(param);
				cmd.ExecuteNonQueryWithRetry();
			}

			cmdtext = "DELETE FROM ProductionQuotas WHERE FieldId=@id2;";
			cmdtext = Database.AdjustSqlCommandForOracle(cmdtext, DBConnection.Connection);
			using (IDbCommand cmd = Statics.GetCommand(cmdtext, DBConnection))
			{
				DbParameter param = Database.GetDbParameter("id2", fieldId, DBConnection.Connection);
				cmd.Parameters.Add(param);
				cmd.ExecuteNonQueryWithRetry();
			}
		}

		/// <summary>
		/// Clears all link rows of one quota. The quota row and its DocsDone value are not touched.
		/// </summary>
		public void DeleteFilesForProdQuota(int quotaId)
		{
			if (quotaId <= 0) throw new ArgumentNullException(nameof(quotaId));

			try
			{
				string cmdtext = "DELETE FROM ProdQuotaDocs WHERE QuotaId=@quotaid;";
				cmdtext = Database.AdjustSqlCommandForOracle(cmdtext, DBConnection.Connection);

				using (IDbCommand cmd = Statics.GetCommand(cmdtext, DBConnection))
				{
					DbParameter param = Database.GetDbParameter("quotaid", quotaId, DBConnection.Connection);
					cmd.Parameters.Add(param);
					cmd.ExecuteNonQueryWithRetry();
				}
			}
			catch (Exception ex)
			{
				_log.Error(ex);
				throw;
			}
		}

		/// <summary>
		/// Returns true when at least one ProdQuotaDocs row pairs this archive id with this quota.
		/// </summary>
		public bool DocumentDone(string archiveId, int quotaId)
		{
			if (string.IsNullOrEmpty("archiveId")) throw new ArgumentNullException(archiveId);

			try
			{
				string cmdtext = "SELECT COUNT(Id) FROM ProdQuotaDocs WITH (NOLOCK) WHERE ArchiveId=@archid AND QuotaId=@quotaid;";
				cmdtext = Database.AdjustSqlCommandForOracle(cmdtext, DBConnection.Connection);

				using (IDbCommand cmd = Statics.GetCommand(cmdtext, DBConnection))
				{
					DbParameter param = Database.GetDbParameter("archid", archiveId, DBConnection.Connection);
					cmd.Parameters.Add(param);

					param = Database.GetDbParameter("quotaid", quotaId, DBConnection.Connection);
					cmd.Parameters.Add(param);

					var count = cmd.ExecuteScalarWithRetry();
					// A null or DBNull scalar is treated as a count of 0, so the method then
					// returns false.
					int cnt = (count != null && count != DBNull.Value) ? Convert.ToInt32(count) : 0;

					return cnt > 0;
				}
			}
			catch (Exception ex)
			{
				_log.Error(ex);
				throw;
			}
		}

		/// <summary>
		/// Creates a quota for the supplier, field and profile with DocsDone, ValuesToRecognize,
		/// ValuesFound and Finished at 0, QuotaType 'none', and Date set to the local time now. The
		/// new Id is not returned. Duplicates are not checked here; HasProductionQuota tests the
		/// same three keys.
		/// </summary>
		public void StartProductionQuota(int supplierId, int fieldId, int profileId)
		{
			if (supplierId <= 0) throw new ArgumentNullException(nameof(supplierId));
			if (fieldId <= 0) throw new ArgumentNullException(nameof(fieldId));
			if (profileId <= 0) throw new ArgumentNullException(nameof(profileId));

			try
			{
				string cmdtext =
					"INSERT INTO ProductionQuotas (SupplierId,FieldId,DocsDone,Date,QuotaType,ValuesToRecognize,ValuesFound,Finished,ProfileId) " +
					"VALUES (@supplierid,@fieldid,0,@curdate,'none',0,0,0,@profileid);";
				cmdtext = Database.AdjustSqlCommandForOracle(cmdtext, DBConnection.Connection);
				using (IDbCommand cmd = Statics.GetCommand(cmdtext, DBConnection))
				{
					DbParameter param = Database.GetDbParameter("supplierid", supplierId, DBConnection.Connection);
					cmd.Parameters.Add(param);

					param = Database.GetDbParameter("profileid", profileId, DBConnection.Connection);
					cmd.Parameters.Add(param);

					param = Database.GetDbParameter("fieldid", fieldId, DBConnection.Connection);
					cmd.Parameters.Add(param);

					param = Database.GetDbParameter("curdate", DateTime.Now, DBConnection.Connection);
					cmd.Parameters.Add(param);

					cmd.ExecuteNonQueryWithRetry();
				}
			}
			catch (Exception ex)
			{
				_log.Error(ex);
				throw;
			}
		}

		/// <summary>
		/// Counts the quotas matching all three keys and returns true for one or more. A null or
		/// DBNull count gives false.
		/// </summary>
		public bool HasProductionQuota(int supplierId, int fieldId, int profileId)
		{
			if (supplierId <= 0) throw new ArgumentNullException(nameof(supplierId));
			if (fieldId <= 0) throw new ArgumentNullException(nameof(fieldId));
			if (profileId <= 0) throw new ArgumentNullException(nameof(profileId));

			try
			{
				string cmdtext = "SELECT Count(Id) FROM ProductionQuotas WITH (NOLOCK) WHERE SupplierId=@supplierid AND FieldId=@fieldid AND ProfileId=@profileid;";
				cmdtext = Database.AdjustSqlCommandForOracle(cmdtext, DBConnection.Connection);

				using (IDbCommand cmd = Statics.GetCommand(cmdtext, DBConnection))
				{
					DbParameter param = Database.GetDbParameter("supplierid", supplierId, DBConnection.Connection);
					cmd.Parameters.Add(param);

					param = Database.GetDbParameter("profileid", profileId, DBConnection.Connection);
					cmd.Parameters.Add(param);

					param = Database.GetDbParameter("fieldid", fieldId, DBConnection.Connection);
					cmd.Parameters.Add(param);

					var count = cmd.ExecuteScalarWithRetry();
					if (count != null && count != DBNull.Value)
						return Convert.ToInt32(count) > 0;
				}
				return false;
			}
			catch (Exception ex)
			{
				_log.Error(ex);
				throw;
			}

		}

		/// <summary>
		/// Maps the reader's current row, so the caller must already have called Read() and
		/// received true. It returns null only for a null or closed reader. NULL id columns become
		/// -1 and a NULL DocsDone becomes 0.
		/// </summary>
		private ProductionQuota BuildProductionQuota(IDataReader reader)
		{
			ProductionQuota quota = null;
			if (reader != null && !reader.IsClosed)
			{
				quota = new ProductionQuota();

				object val = reader["Id"];
				quota.Id = (val != null && val != DBNull.Value)
					? Convert.ToInt32(val)
					: -1;

				val = reader["SupplierId"];
				quota.SupplierId = (val != null && val != DBNull.Value)
					? Convert.ToInt32(val)
					: -1;

				val = reader["DocsDone"];
				quota.DocsDone = (val != null && val != DBNull.Value)
					? Convert.ToInt32(val)
					: 0;

				val = reader["FieldId"];
				quota.FieldId = (val != null && val != DBNull.Value)
					? Convert.ToInt32(val)
					: -1;

				val = reader["ProfileId"];
				quota.ProfileId = (val != null && val != DBNull.Value)
					? Convert.ToInt32(val)
					: -1;
			}

			return quota;
		}

		/// <summary>
		/// Returns one entry per matching row, or an empty list when none match. It never returns
		/// null.
		/// </summary>
		public List<ProductionQuota> GetProductionQuotas(int supplierId, int profileId)
		{
			if (supplierId <= 0) throw new ArgumentNullException(nameof(supplierId));
			if (profileId <= 0) throw new ArgumentNullException(nameof(profileId));

			try
			{
				List<ProductionQuota> quotas = new List<ProductionQuota>();
				string cmdtext = "SELECT * FROM ProductionQuotas WHERE SupplierId=@supplierid AND ProfileId=@profileid;";
				cmdtext = Database.AdjustSqlCommandForOracle(cmdtext, DBConnection.Connection);
				using (IDbCommand cmd = Statics.GetCommand(cmdtext, DBConnection))
				{
					DbParameter param = Database.GetDbParameter("supplierid", supplierId, DBConnection.Connection);
					cmd.Parameters.Add(param);
					param = Database.GetDbParameter("profileid", profileId, DBConnection.Connection);
					cmd.Parameters.Add(param);

					using (IDataReader rdr = cmd.ExecuteReaderWithRetry())
					{
						while (rdr.Read())
						{
							ProductionQuota quota = BuildProductionQuota(rdr);
							if (quota != null)
								quotas.Add(quota);
						}
					}
				}
				return quotas;
			}
			catch (Exception ex)
			{
				_log.Error(ex);
				throw;
			}
		}

		/// <summary>
		/// When several quotas share these keys, the query sets no order, so which row gets built
		/// depends on the database. Returns null if none match. This overload has no try/catch.
		/// </summary>
		public ProductionQuota GetProductionQuota(int supplierId, int fieldId, int profileId)
		{
			if (supplierId <= 0) throw new ArgumentNullException(nameof(supplierId));
			if (fieldId <= 0) throw new ArgumentNullException(nameof(fieldId));
			if (profileId <= 0) throw new ArgumentNullException(nameof(profileId));
			ProductionQuota quota = null;
			string cmdtext = "SELECT * FROM ProductionQuotas WHERE SupplierId=@supplierid AND FieldId=@fieldid AND ProfileId=@profileid;";
			cmdtext = Database.AdjustSqlCommandForOracle(cmdtext, DBConnection.Connection);
			using (IDbCommand cmd = Statics.GetCommand(cmdtext, DBConnection))
			{
				DbParameter param = Database.GetDbParameter("supplierid", supplierId, DBConnection.Connection);
				cmd.Parameters.Add(param);
				param = Database.GetDbParameter("profileid", profileId, DBConnection.Connection);
				cmd.Parameters.Add(param);
				param = Database.GetDbParameter("fieldid", fieldId, DBConnection.Connection);
				cmd.Parameters.Add(param);
				using (IDataReader rdr = cmd.ExecuteReaderWithRetry())
				{
					if (rdr.Read())
					{
						quota = BuildProductionQuota(rdr);
					}
				}
			}
			return quota;
		}

		/// <summary>
		/// Among the quotas for this key dated before latestQuota, keeps the newest and deletes the
		/// others. DateTime.MinValue and DateTime.MaxValue are rejected as limits. Link rows of the
		/// deleted quotas are not removed here.
		/// </summary>
		public void DeleteOldProductionQuotas(int supplierId, int fieldId, int profileId, DateTime latestQuota)
		{
			if (supplierId <= 0) throw new ArgumentNullException(nameof(supplierId));
			if (fieldId <= 0) throw new ArgumentNullException(nameof(fieldId));
			if (profileId <= 0) throw new ArgumentNullException(nameof(profileId));
			if (latestQuota == DateTime.MaxValue ||
				latestQuota == DateTime.MinValue)
				throw new ArgumentNullException(nameof(latestQuota));

			try
			{
				List<int> ids = new List<int>();
				// Ordering by Date DESC puts the newest of the older quotas at ids[0], which is
				// the one kept.
				string cmdtext = "SELECT Id FROM ProductionQuotas WHERE SupplierId=@supplierid AND FieldId=@fieldid AND ProfileId=@profileid AND Date<@latestdate ORDER BY Date DESC;";
				cmdtext = Database.AdjustSqlCommandForOracle(cmdtext, DBConnection.Connection);
				using (IDbCommand cmd = Statics.GetCommand(cmdtext, DBConnection))
				{
					DbParameter param = Database.GetDbParameter("supplierid", supplierId, DBConnection.Connection);
					cmd.Parameters.Add(param);
					param = Database.GetDbParameter("profileId", profileId, DBConnection.Connection);
					cmd.Parameters.Add(param);
					param = Database.GetDbParameter("fieldid", fieldId, DBConnection.Connection);
					cmd.Parameters.Add(param);
					param = Database.GetDbParameter("latestdate", latestQuota, DBConnection.Connection);
					cmd.Parameters.Add(param);

					using (IDataReader rdr = cmd.ExecuteReaderWithRetry())
					{
						while (rdr.Read())
						{
							ids.Add(Convert.ToInt32(rdr["Id"]));
						}
					}
				}
				// With zero or one older quota nothing is deleted, since the only one found is the
				// one to keep.
				if (ids.Count > 1)
				{
					// Builds one placeholder per id after the first, starting at @id2. For ids
					// [40, 31, 22] the text becomes "Id=@id2 OR Id=@id3".
					cmdtext = "DELETE FROM ProductionQuotas WHERE Id=@id2";
					for (int i = 3; i <= ids.Count; i++)
					{
						cmdtext += " OR Id=@id" + i.ToString();
					}
					cmdtext += ";";
					cmdtext = Database.AdjustSqlCommandForOracle(cmdtext, DBConnection.Connection);

					using (IDbCommand cmd = Statics.GetCommand(cmdtext, DBConnection))
					{
						// Placeholder @idN is bound to ids[N-1], so ids[0] is never bound. In the
						// example, @id2 binds 31 and @id3 binds 22, and quota 40 survives.
						for (int i = 2; i <= ids.Count; i++)
						{
							DbParameter param = Database.GetDbParameter("id" + i.ToString(), ids[i - 1], DBConnection.Connection);
							cmd.Parameters.Add(param);
						}
						cmd.ExecuteNonQueryWithRetry();
					}
				}
			}
			catch (Exception ex)
			{
				_log.Error(ex);
				throw;
			}
		}

		/// <summary>
		/// Works like the one-argument DeleteProductionQuotas, but limits both deletes to quotas
		/// that match the field and the profile, again removing link rows before quota rows. For
		/// example, fieldId 7 with profileId 2 leaves field 7's quotas under other profiles in
		/// place.
		/// </summary>
		internal void DeleteProductionQuotas(int fieldId, int profileId)
		{
			if (fieldId <= 0) throw new ArgumentNullException(nameof(fieldId));
			if (profileId <= 0) throw new ArgumentNullException(nameof(profileId));
			string cmdtext = "DELETE FROM ProdQuotaDocs WHERE QuotaId In (SELECT Id FROM ProductionQuotas WHERE FieldId = @id2 AND ProfileId=@profileid)";
			cmdtext = Database.AdjustSqlCommandForOracle(cmdtext, DBConnection.Connection);
			using (IDbCommand cmd = Statics.GetCommand(cmdtext, DBConnection))
			{
				DbParameter param = Database.GetDbParameter("id2", fieldId, DBConnection.Connection);
				cmd.Parameters.Add(param);
				param = Database.GetDbParameter("profileid", profileId, DBConnection.Connection);
				cmd.Parameters.Add(param);
				cmd.ExecuteNonQueryWithRetry();
			}

			cmdtext = "DELETE FROM ProductionQuotas WHERE FieldId=@id2 AND ProfileId=@profileid;";
			cmdtext = Database.AdjustSqlCommandForOracle(cmdtext, DBConnection.Connection);
			using (IDbCommand cmd = Statics.GetCommand(cmdtext, DBConnection))
			{
				DbParameter param = Database.GetDbParameter("id2", fieldId, DBConnection.Connection);
				cmd.Parameters.Add(param);
				param = Database.GetDbParameter("profileid", profileId, DBConnection.Connection);
				cmd.Parameters.Add(param);
				cmd.ExecuteNonQueryWithRetry();
			}
		}

		#endregion Methods 
	}
}
