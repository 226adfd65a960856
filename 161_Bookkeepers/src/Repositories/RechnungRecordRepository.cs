/*
 * Reads and writes rows of the Rechnung table and looks up client ids in ClientsPortal, using the
 * connection of the unit of work passed in. Every SQL text goes through AdjustSqlCommandForOracle
 * before use, and each value is bound through Database.GetDbParameter. Insert and Update share
 * AddParameters, so both bind the same fifteen values. Reads map columns back through
 * CreateFromReader, and GetByArchiveId returns at most one record.
 */
using System;
using System.Data;
using Bookkeepers.Domain;
using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;

namespace Bookkeepers.Repositories
{
	public class RechnungRecordRepository : RepositoryBase, IRechnungRecordRepository
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(RechnungRecordRepository));
		public RechnungRecordRepository(IUnitOfWork unitOfWork)
		: base (unitOfWork)
		{

		}

		/// <summary>
		/// Writes the record and stores the generated key in record.Id, so a later Update of the
		/// same object targets the new row.
		/// </summary>
		public void Insert(RechnungItem record)
		{
			try
			{
				string command =
					"INSERT INTO [Rechnung]([KredebName],[KredebId],[RechnungsNr],[ReferenzNr],[Betrag],[Waehrung],[Rechnungsdatum],[IsEingang],[IsAusgang],[IsAnlage],[IsVollstaendig],[NachErf],[ClientId],[FullTextSearch],Buchungsdatum ) VALUES (@KredebNamex,@KredebIdx,@RechnungsNrx,@ReferenzNrx,@Betragx,@Waehrungx,@Rechnungsdatumx,@IsEingangx,@IsAusgangx,@IsAnlagex,@IsVollstaendigx,@NachErfx,@ClientIdx,@FullTextSearchx,@Buchungsdatumx);SELECT scope_Identity();";
				// The command ends with SELECT scope_Identity() so that the non-Oracle path can
				// read the new key as a scalar.
				command = Database.AdjustSqlCommandForOracle(command, DBConnection.Connection);

				using (IDbCommand cmd = Statics.GetCommand(command, DBConnection))
				{

					AddParameters(record, cmd);

					int id = -1;
					// On Oracle the key comes back in an output parameter after ExecuteNonQuery.
					// Otherwise this is null and ExecuteScalar returns the value of
					// scope_Identity.
					var oraparam = Database.GetOracleOutputParameter(DBConnection.Connection);
					if (oraparam != null)
					{
						cmd.Parameters.Add(oraparam);
						cmd.ExecuteNonQuery();
						id = Convert.ToInt32(oraparam.Value);
					}
					else id = Convert.ToInt32(cmd.ExecuteScalar());

					record.Id = id;
				}

			}
			catch (Exception e)
			{
				_log.Error(e);
				// The error is logged and rethrown unchanged, so the caller's unit of work sees
				// the failure.
				throw;
			}
		}
		/// <summary>
		/// Binds the fifteen column values whose names end in "x"; the id for Update is added by
		/// the caller. The return value is the last parameter added, for Buchungsdatumx.
		/// </summary>
		private System.Data.Common.DbParameter AddParameters(RechnungItem record, IDbCommand cmd)
		{
			var param = Database.GetDbParameter("Betragx", record.Betrag, DBConnection.Connection);
			cmd.Parameters.Add(param);
			param = Database.GetDbParameter("ClientIdx", record.ClientId, DBConnection.Connection);
			cmd.Parameters.Add(param);
			param = Database.GetDbParameter("FullTextSearchx", record.FullTextSearch, DBConnection.Connection);
			cmd.Parameters.Add(param);
			param = Database.GetDbParameter("IsAnlagex", record.IsAnlage, DBConnection.Connection);
			cmd.Parameters.Add(param);
			param = Database.GetDbParameter("IsEingangx", record.IsEingang, DBConnection.Connection);
			cmd.Parameters.Add(param);
			param = Database.GetDbParameter("IsAusgangx", record.IsAusgang, DBConnection.Connection);
			cmd.Parameters.Add(param);
			param = Database.GetDbParameter("IsVollstaendigx", record.IsVollständig, DBConnection.Connection);
			cmd.Parameters.Add(param);
			param = Database.GetDbParameter("KredebIdx", record.KredDebId, DBConnection.Connection);
			cmd.Parameters.Add(param);
			param = Database.GetDbParameter("KredebNamex", record.KredDebName, DBConnection.Connection);
			cmd.Parameters.Add(param);
			param = Database.GetDbParameter("NachErfx", record.NachErf, DBConnection.Connection);
			cmd.Parameters.Add(param);
			param = Database.GetDbParameter("RechnungsNrx", record.RechnungsNr, DBConnection.Connection);
			cmd.Parameters.Add(param);
			param = Database.GetDbParameter("Rechnungsdatumx", record.Rechnungsdatum, DBConnection.Connection);
			cmd.Parameters.Add(param);
			param = Database.GetDbParameter("ReferenzNrx", record.ReferenzNr, DBConnection.Connection);
			cmd.Parameters.Add(param);
			param = Database.GetDbParameter("waehrungx", record.Währung, DBConnection.Connection);
			cmd.Parameters.Add(param);
			param = Database.GetDbParameter("Buchungsdatumx", record.Buchungsdatum, DBConnection.Connection);
			cmd.Parameters.Add(param);

			return param;
		}

		/// <summary>
		/// Despite its name, this looks up the ReferenzNr column; InsertOrUpdate uses it to decide
		/// between insert and update.
		/// </summary>
		public RechnungItem GetByArchiveId(string archiveId)
		{

			string command = "Select * From Rechnung where ReferenzNr = @idx;";
			command = Database.AdjustSqlCommandForOracle(command, DBConnection.Connection);
			try
			{

				using (IDbCommand cmd = Statics.GetCommand(command, DBConnection))
				{
					var param = Database.GetDbParameter("idx", archiveId, DBConnection.Connection);
					cmd.Parameters.Add(param);
					using (IDataReader reader = cmd.ExecuteReader())
					{
						return GetDocument(reader);
					}
				}
			}
			catch (Exception e)
			{
				_log.Error(e);
				throw;
			}
		}
		public void Update(RechnungItem record)
		{
			try
			{
				string command = "UPDATE [Rechnung] SET KredebName=@KredebNamex,KredebId=@KredebIdx,RechnungsNr=@RechnungsNrx,ReferenzNr=@ReferenzNrx,Betrag=@Betragx,Waehrung=@Waehrungx,Rechnungsdatum=@Rechnungsdatumx,IsEingang=@IsEingangx,IsAusgang=@IsAusgangx,IsAnlage=@IsAnlagex,IsVollstaendig=@IsVollstaendigx,NachErf=@NachErfx,ClientId=@ClientIdx,FullTextSearch=@FullTextSearchx,Buchungsdatum=@Buchungsdatumx where id=@idx;";
				command = Database.AdjustSqlCommandForOracle(command, DBConnection.Connection);

				using (var cmd = Statics.GetCommand(command, DBConnection))
				{
					// The returned parameter is only reused as a variable; the id parameter is
					// added separately so the WHERE clause can find the row.
					var dbParameter = AddParameters(record, cmd);

					dbParameter = Database.GetDbParameter("idx", record.Id, DBConnection.Connection);
					cmd.Parameters.Add(dbParameter);

					cmd.ExecuteNonQuery();
				}

			}
			catch (Exception e)
			{
				_log.Error(e);
				throw;
			}
		}

		/// <summary>
		/// Returns the first row only and ignores any further rows; it returns null when the query
		/// yields nothing.
		/// </summary>
		private RechnungItem GetDocument(IDataReader reader)
		{
			while (reader.Read())
			{
				RechnungItem rec = CreateFromReader(reader);
				return rec;
			}
			return null;
		}
		private RechnungItem CreateFromReader(IDataReader reader)
		{
			var rec = new RechnungItem();

			rec.Id = reader.GetFromReader<int>("Id");
			// Betrag is read as nullable, and the other values use non-nullable types; what
			// GetFromReader does with a null column is decided by that extension.
			rec.Betrag = reader.GetFromReader<decimal?>("Betrag");
			rec.ClientId = reader.GetFromReader<int>("ClientId");
			rec.FullTextSearch = reader.GetFromReader<string>("FullTextSearch");
			rec.IsAnlage = reader.GetFromReader<bool>("IsAnlage");
			rec.IsAusgang = reader.GetFromReader<bool>("IsAusgang");
			rec.IsEingang = reader.GetFromReader<bool>("IsEingang");
			rec.IsVollständig = reader.GetFromReader<bool>("IsVollstaendig");
			rec.KredDebId = reader.GetFromReader<string>("KredebId");
			rec.KredDebName = reader.GetFromReader<string>("KredebName");
			rec.NachErf = reader.GetFromReader<bool>("NachErf");
			rec.RechnungsNr = reader.GetFromReader<string>("RechnungsNr");
			rec.Rechnungsdatum = reader.GetFromReader<DateTime>("Rechnungsdatum");
			rec.ReferenzNr = reader.GetFromReader<string>("ReferenzNr");
			rec.Währung = reader.GetFromReader<string>("Waehrung");
			rec.Buchungsdatum = reader.GetFromReader<DateTime>("Buchungsdatum");

			return rec;
		}

		/// <summary>
		/// Returns the Id of the first ClientsPortal row whose CaptureThisId matches, or -1 when
		/// none matches. The cast requires the Id column to come back as an int.
		/// </summary>
		public int GetClientId(string mandant)
		{
			string command = "Select Id from ClientsPortal where CaptureThisId=@CaptureThisIdx";
			command = Database.AdjustSqlCommandForOracle(command, DBConnection.Connection);
			using (var cmd = Statics.GetCommand(command, DBConnection))
			{
				var dbParameter = Database.GetDbParameter("CaptureThisIdx", mandant, DBConnection.Connection);
				cmd.Parameters.Add(dbParameter);

				using (IDataReader reader = cmd.ExecuteReader())
				{
					while (reader.Read())
					{
						return (int)reader["Id"];
					}
				}
			}
			return -1;
		}
		/// <summary>
		/// Returns the CaptureThisId of the row with this Id as a string, or an empty string when
		/// none matches.
		/// </summary>
		public string GetValrezaClientExternalNumber(int clientId)
		{
			string command = "Select CaptureThisId from ClientsPortal where Id=@idx";
			command = Database.AdjustSqlCommandForOracle(command, DBConnection.Connection);
			using (var cmd = Statics.GetCommand(command, DBConnection))
			{
				var dbParameter = Database.GetDbParameter("idx", clientId, DBConnection.Connection);
				cmd.Parameters.Add(dbParameter);

				using (IDataReader reader = cmd.ExecuteReader())
				{
					while (reader.Read())
					{
						return (string)reader["CaptureThisId"].ToString();
					}
				}
			}
			return "";
		}
	}

}
