/*
 * Reads supplier master data and per-supplier validation entries from SQL Server through the
 * shared static connection. GetData turns each row of the configured supplier table into a Sender,
 * using the column names held in SupplierSetting. The GetValidation overloads read FF_Validations
 * rows for one supplier, optionally narrowed by type and field name. Each method wraps the shared
 * connection in a using block and collects all results into a list before returning.
 */
using valreza.CaptureThis.Common.Addresses;
using valreza.Data.MasterData;
using valreza.Data.MasterData.Contracts;
using System;
using System.Collections.Generic;
using System.Data;

namespace valreza.Core.DataConnection
{
	public class SqlSupplierDataProvider : IMasterDataProvider<Sender>
	{
		public string ScriptPath { get => scriptPath; set => scriptPath = value; }
		private string scriptPath;
		private Data.SqlServerConnection factory = null;
		private ConnectionSetting setting;

		/// <summary>
		/// Doubles single quotes so a value can sit inside a quoted SQL literal; for example,
		/// O'Neil becomes O''Neil. Null stays null.
		/// </summary>
		private static string EscapeSqlValue(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		#region IMasterDataProvider<Sender> Members

		public IEnumerable<Sender> GetData()
		{
			List<Sender> senders = new List<Sender>();
			// DBConnection must be read before SupplierSetting, because that getter is what loads
			// the supplier mapping on first use.
			using (var con = DataConnection.DBConnection)
			{
				ConnectionSetting setting = DataConnection.SupplierSetting;
				string sqlcmd = "Select * from " + setting.Table;
				if (!string.IsNullOrEmpty(setting.Status))
				{
					// With Status set to Active and StatusValue set to Y, the command becomes
					// Select * from <table> where Active='Y'. An empty Status reads every row.
					sqlcmd = sqlcmd + " where " + setting.Status + "='" + EscapeSqlValue(setting.StatusValue) + "'";
				}
				using (IDataReader reader = con.ExecuteReader(sqlcmd))
				{
					object obj = null;
					while (reader.Read())
					{
						var s = new Sender();
						// Kdnr is read without an empty check. The other mappings are read only
						// when set, and unmapped Sender fields keep their defaults.
						obj = reader[setting.Kdnr];
						// Null and DBNull both become an empty string, so mapped fields read as
						// empty text rather than as DBNull.
						s.SupplierRefId = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";
						if (!string.IsNullOrEmpty(setting.Name))
						{
							obj = reader[setting.Name];
							s.Name = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";
						}
						if (!string.IsNullOrEmpty(setting.Strasse))
						{
							obj = reader[setting.Strasse];
							s.Street = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";
						}
						if (!string.IsNullOrEmpty(setting.Plz))
						{
							obj = reader[setting.Plz];
							s.Zip = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";
						}
						if (!string.IsNullOrEmpty(setting.Ort))
						{
							obj = reader[setting.Ort];
							s.City = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";
						}
						if (!string.IsNullOrEmpty(setting.Country))
						{
							obj = reader[setting.Country];
							s.Country = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";
						}
						if (!string.IsNullOrEmpty(setting.Tel))
						{
							obj = reader[setting.Tel];
							s.Phone = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";
						}
						if (!string.IsNullOrEmpty(setting.Fax))
						{
							obj = reader[setting.Fax];
							s.Fax = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";
						}
						if (!string.IsNullOrEmpty(setting.Email))
						{
							obj = reader[setting.Email];
							s.Email = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";
						}
						if (!string.IsNullOrEmpty(setting.Inet))
						{
							obj = reader[setting.Inet];
							s.Website = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";
						}
						if (!string.IsNullOrEmpty(setting.UstId))
						{
							obj = reader[setting.UstId];
							s.VatId = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";
						}
						if (!string.IsNullOrEmpty(setting.Steuernr))
						{
							obj = reader[setting.Steuernr];
							s.TaxNo = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";
						}
						if (!string.IsNullOrEmpty(setting.Blz))
						{
							obj = reader[setting.Blz];
							s.BankCode = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";
						}
						if (!string.IsNullOrEmpty(setting.KontoNr))
						{
							obj = reader[setting.KontoNr];
							s.AccountNo = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";
						}
						senders.Add(s);
					}
				}
			}
			return senders;
		}

		/// <summary>
		/// The narrowest of the three lookups: supplier, validation type and field name must all
		/// match.
		/// </summary>
		public IEnumerable<ValidationData> GetValidation(Sender data, int type, string fieldName)
		{
			List<ValidationData> vds = new List<ValidationData>();
			// The using block disposes the shared static connection. DataConnection.DBConnection
			// reconnects on the next access when its state is not Open.
			using (var con = DataConnection.DBConnection)
			{
				// type is an int, so it goes into the command as digits inside quotes, and the
				// database compares that text with the Type column.
				using (IDataReader reader = con.ExecuteReader("Select * from FF_Validations where Fieldname ='" + EscapeSqlValue(fieldName) + "' and Type='" + type + "' and SupplierRefId = '" + EscapeSqlValue(data.SupplierRefId) + "'"))
				{
					object obj = null;
					while (reader.Read())
					{
						ValidationData vd = new ValidationData();
						obj = reader["Fieldname"];
						vd.FieldName = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";
						obj = reader["Value"];
						vd.Value = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";
						obj = reader["Type"];
						// The hard cast requires the Type column to come back as a boxed int; a
						// null or DBNull value gives 0.
						vd.ValidationType = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? (int)obj : 0;
						vds.Add(vd);
					}
				}
			}
			return vds;
		}

		/// <summary>
		/// Same read as the field-name overload but without the field filter, so it returns every
		/// entry of that type for the supplier.
		/// </summary>
		public IEnumerable<ValidationData> GetValidation(Sender data, int type)
		{
			List<ValidationData> vds = new List<ValidationData>();
			using (var con = DataConnection.DBConnection)
			{
				using (IDataReader reader = con.ExecuteReader("Select * from FF_Validations where Type='" + type + "' and SupplierRefId = '" + EscapeSqlValue(data.SupplierRefId) + "'"))
				{
					object obj = null;
					while (reader.Read())
					{
						ValidationData vd = new ValidationData();
						obj = reader["Fieldname"];
						vd.FieldName = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";
						obj = reader["Value"];
						vd.Value = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";
						obj = reader["Type"];
						vd.ValidationType = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? (int)obj : 0;
						vds.Add(vd);
					}
				}
			}
			return vds;
		}

		/// <summary>
		/// Returns all validation entries for the supplier, of any type and field.
		/// </summary>
		public IEnumerable<ValidationData> GetValidation(Sender data)
		{
			List<ValidationData> vds = new List<ValidationData>();
			using (var con = DataConnection.DBConnection)
			{
				using (IDataReader reader = con.ExecuteReader("Select * from FF_Validations where SupplierRefId = '" + EscapeSqlValue(data.SupplierRefId) + "'"))
				{
					object obj = null;
					while (reader.Read())
					{
						ValidationData vd = new ValidationData();
						obj = reader["Fieldname"];
						vd.FieldName = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";
						obj = reader["Value"];
						vd.Value = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";
						obj = reader["Type"];
						vd.ValidationType = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? (int)obj : 0;
						vds.Add(vd);
					}
				}
			}
			return vds;
		}

		public event UpdateMasterDataEventHandler<Sender> UpdateSupplierData;

		public event RefreshMasterDataEventHandler RefreshSupplierData;

		#endregion IMasterDataProvider<Sender> Members
	}
}
