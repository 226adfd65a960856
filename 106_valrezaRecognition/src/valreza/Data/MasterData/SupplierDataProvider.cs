/*
 * Loads supplier master data and per-supplier field validation rules from the invoice database
 * named by a script path. The ScriptConfiguration selects SQL Server Compact, read through a LINQ
 * to SQL context, or Access, read through DatabaseFactory with SQL text built by string
 * concatenation; other providers give empty lists. GetData maps Suppliers rows to Sender objects.
 * The three GetValidation overloads narrow Validations rows by the supplier's SupplierRefId, then
 * optionally by type and by field name. Text values placed into the Access queries pass through
 * EscapeSqlValue first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Addresses;
using valreza.Data.Logging;
using valreza.Data.MasterData.Contracts;
using valreza.Recognition.Configuration;
using ScriptConfiguration = valreza.Recognition.Configuration.ScriptConfiguration;
using valreza.Recognition.Exceptions;

namespace valreza.Data.MasterData
{
	[Serializable]
    public class SupplierDataProvider : IMasterDataProvider<Sender>
    {
		#region Private members
		
		/// <summary>
		/// Holds the Provider that every public method branches on.
		/// </summary>
		private ScriptConfiguration configuration;
		private string scriptPath;

		#endregion

		#region Constructor

		public SupplierDataProvider(string scriptPath, ScriptConfiguration configuration)
		{
			this.configuration = configuration;
			this.scriptPath = scriptPath;
		}

		#endregion

		#region Properties

		internal ScriptConfiguration Configuration
		{
			get { return configuration; }
			set { configuration = value; }
		}

		public string ScriptPath
		{
			get
			{
				return scriptPath;
			}
			set
			{
				scriptPath = value;
			}
		}
	
		#endregion

		#region Public functions

        /// <summary>
        /// Creates a new list per call, so suppliers are not cached between calls.
        /// </summary>
        public IEnumerable<Sender> GetData()
        {
            List<Sender> suppliers = new List<Sender>();

			// Checked before Provider is read. A missing configuration then surfaces as an
			// InitializeScriptException with the cancel default action rather than as a null
			// dereference.
			if(configuration == null)
				throw new InitializeScriptException("Configuration ist null", null, valreza.AF.Common.Exceptionhandling.ExceptionHandlers.ExceptionHandlingDefaultActions.Cancel);

			if (Configuration.Provider == DatabaseProvider.SqlServerCeDotNet35)
			{
				using (Valreza_Invoice_masterdata sql = new Valreza_Invoice_masterdata(MasterdataSqlCe.CreateConnectionString(ScriptPath, "invoice")))
				{
					// A missing SQL Server Compact database is created with the context's schema,
					// so a first call returns an empty list.
					if (!sql.DatabaseExists())
						sql.CreateDatabase();

					IQueryable<valreza.Data.MasterData.Supplier> elements = from v in sql.Suppliers select v;
					foreach (valreza.Data.MasterData.Supplier item in elements)
					{
						Sender supplier = new Sender();
						// Values are copied as the context returns them, without the empty-string
						// defaults that the Access branch applies, so the two providers can differ
						// for missing columns. The columns suffixed 1 feed AccountNo and BankCode.
						supplier.AccountNo = item.AccountNo1;
						supplier.BankCode = item.BankCode1;
						supplier.City = item.City;
						supplier.Country = item.Country;
						supplier.Email = item.EMail;
						supplier.Fax = item.Fax;
						supplier.Name = item.Name;
						supplier.Phone = item.Phone;
						supplier.Street = item.Street;
						supplier.TaxNo = item.TaxNo;
						supplier.VatId = item.VatId;
						supplier.Website = item.Website;
						supplier.Zip = item.Zip;
						supplier.SupplierRefId = item.SupplierRefId;

						suppliers.Add(supplier);
					}
				}
			}
			else if (Configuration.Provider == DatabaseProvider.MsAccess)
			{
				using (Database db = DatabaseFactory.CreateDatabase("invoice", ScriptPath, DatabaseType.Generic, DatabaseProvider.MsAccess))
				{
					using (IDataReader recSuppliers = db.ExecuteReader("Select * from Suppliers"))
					{
						object obj = null;
						while (recSuppliers.Read())
						{
							Sender supplier = new Sender();

							obj = recSuppliers["SupplierRefId"];
							// Every Access column is read by name. A null or DBNull value becomes
							// an empty string, so each Sender text field is set even for sparse
							// rows.
							supplier.SupplierRefId = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";

							obj = recSuppliers["Name"];
							supplier.Name = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";

							obj = recSuppliers["Street"];
							supplier.Street = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";

							obj = recSuppliers["Zip"];
							supplier.Zip = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";

							obj = recSuppliers["City"];
							supplier.City = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";

							obj = recSuppliers["Country"];
							supplier.Country = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";

							obj = recSuppliers["Phone"];
							supplier.Phone = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";

							obj = recSuppliers["Fax"];
							supplier.Fax = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";

							obj = recSuppliers["EMail"];
							supplier.Email = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";

							obj = recSuppliers["Website"];
							supplier.Website = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";

							obj = recSuppliers["VatId"];
							supplier.VatId = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";

							obj = recSuppliers["TaxNo"];
							supplier.TaxNo = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";

							obj = recSuppliers["BankCode1"];
							supplier.BankCode = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";

							obj = recSuppliers["AccountNo1"];
							supplier.AccountNo = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";

							suppliers.Add(supplier);
						}
					}
				}
			}


            // An unknown provider leaves the list empty rather than returning null.
            IEnumerable<Sender> retVal = suppliers;
            return retVal;
        }

        /// <summary>
        /// Narrowest lookup: rows must match the supplier's SupplierRefId, the type and the field
        /// name. Returns an empty list, not null, when nothing matches.
        /// </summary>
        public IEnumerable<ValidationData> GetValidation(Sender data,int type, string fieldName)
        {
            List<ValidationData> validations = new List<ValidationData>();

			if (this.Configuration.Provider == DatabaseProvider.SqlServerCeDotNet35)
			{
				using (Valreza_Invoice_masterdata sql = new Valreza_Invoice_masterdata(MasterdataSqlCe.CreateConnectionString(ScriptPath, "invoice")))
				{
					// The where clause is part of an IQueryable from the context, so LINQ to SQL
					// runs all three filters in the database rather than in memory.
					IQueryable<valreza.Data.MasterData.Validation> elements =
						from v in sql.Validations
						where v.Type == type && v.Fieldname == fieldName && v.SupplierRefId == data.SupplierRefId
						select v;
					foreach (valreza.Data.MasterData.Validation item in elements)
					{
						// Type is nullable. Rows without a type are dropped, and only those whose
						// value equals type are mapped.
						if (item.Type != null && item.Type.Value == type)
						{
							ValidationData valdata = new ValidationData();
							valdata.ValidationType = item.Type.Value;
							valdata.FieldName = item.Fieldname;
							valdata.Value = item.Value;
							validations.Add(valdata);
						}
					}
				}
			}
			else if (configuration.Provider == DatabaseProvider.MsAccess)
			{
				using (Database db = DatabaseFactory.CreateDatabase("invoice", ScriptPath, DatabaseType.Generic, DatabaseProvider.MsAccess))
				{
					// Type is compared as quoted text. For fieldName Amount, type 2 and
					// SupplierRefId S'1 the statement ends with Fieldname ='Amount' and Type='2'
					// and SupplierRefId = 'S''1'. A null fieldName or SupplierRefId becomes an
					// empty string here.
					using (IDataReader recValidations = db.ExecuteReader("Select * from Validations where Fieldname ='" + EscapeSqlValue(fieldName) + "' and Type='" + type.ToString() + "' and SupplierRefId = '" + EscapeSqlValue(data.SupplierRefId) + "'"))
					{
						object obj = null;
						while (recValidations.Read())
						{
							ValidationData valdata = new ValidationData();

							obj = recValidations["Fieldname"];
							valdata.FieldName = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";

							obj = recValidations["Value"];
							valdata.Value = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";

							obj = recValidations["Type"];
							// The value is unboxed with a cast to int, which needs the column to
							// come back as a boxed Int32. Null or DBNull gives 0.
							valdata.ValidationType = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? (int)obj : 0;

							validations.Add(valdata);
						}
					}
				}
			}

            IEnumerable<ValidationData> retVal = validations;
            return retVal;

        }

		/// <summary>
		/// Works like the field-name overload but without the Fieldname filter, so it returns rules
		/// for every field of the given type.
		/// </summary>
		public IEnumerable<ValidationData> GetValidation(Sender data, int type)
		{
			List<ValidationData> validations = new List<ValidationData>();

			if (this.Configuration.Provider == DatabaseProvider.SqlServerCeDotNet35)
			{
				using (Valreza_Invoice_masterdata sql = new Valreza_Invoice_masterdata(MasterdataSqlCe.CreateConnectionString(ScriptPath, "invoice")))
				{
					IQueryable<valreza.Data.MasterData.Validation> elements =
						from v in sql.Validations
						where v.Type == type && v.SupplierRefId == data.SupplierRefId
						select v;
					foreach (valreza.Data.MasterData.Validation item in elements)
					{
						if (item.Type != null && item.Type.Value == type)
						{
							ValidationData valdata = new ValidationData();
							valdata.ValidationType = item.Type.Value;
							valdata.FieldName = item.Fieldname;
							valdata.Value = item.Value;
							validations.Add(valdata);
						}
					}
				}
			}
			else if (configuration.Provider == DatabaseProvider.MsAccess)
			{
				using (Database db = DatabaseFactory.CreateDatabase("invoice", ScriptPath, DatabaseType.Generic, DatabaseProvider.MsAccess))
				{
					// Same string building as above without the Fieldname condition, for example
					// Type='2' and SupplierRefId = 'S''1'.
					using (IDataReader recValidations = db.ExecuteReader("Select * from Validations where Type='" + type.ToString() + "' and SupplierRefId = '" + EscapeSqlValue(data.SupplierRefId) + "'"))
					{
						object obj = null;
						while (recValidations.Read())
						{
							ValidationData valdata = new ValidationData();

							obj = recValidations["Fieldname"];
							valdata.FieldName = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";

							obj = recValidations["Value"];
							valdata.Value = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";

							obj = recValidations["Type"];
							valdata.ValidationType = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? (int)obj : 0;

							validations.Add(valdata);
						}
					}
				}
			}

			IEnumerable<ValidationData> retVal = validations;
			return retVal;
		}

		/// <summary>
		/// Broadest lookup: every rule stored for the supplier, whatever its type or field.
		/// </summary>
		public IEnumerable<ValidationData> GetValidation(Sender data)
		{
			List<ValidationData> validations = new List<ValidationData>();

			if (this.Configuration.Provider == DatabaseProvider.SqlServerCeDotNet35)
			{
				using (Valreza_Invoice_masterdata sql = new Valreza_Invoice_masterdata(MasterdataSqlCe.CreateConnectionString(ScriptPath, "invoice")))
				{
					IQueryable<valreza.Data.MasterData.Validation> elements =
						from v in sql.Validations
						where v.SupplierRefId == data.SupplierRefId
						select v;
					foreach (valreza.Data.MasterData.Validation item in elements)
					{
						// Only the null check remains here. On SQL Server Compact untyped rows are
						// dropped, whereas the Access branch below keeps them with ValidationType
						// 0.
						if (item.Type != null)
						{
							ValidationData valdata = new ValidationData();
							valdata.ValidationType = item.Type.Value;
							valdata.FieldName = item.Fieldname;
							valdata.Value = item.Value;
							validations.Add(valdata);
						}
					}
				}
			}
			else if (configuration.Provider == DatabaseProvider.MsAccess)
			{
				using (Database db = DatabaseFactory.CreateDatabase("invoice", ScriptPath, DatabaseType.Generic, DatabaseProvider.MsAccess))
				{
					using (IDataReader recValidations = db.ExecuteReader("Select * from Validations where SupplierRefId = '" + EscapeSqlValue(data.SupplierRefId) + "'"))
					{
						object obj = null;
						while (recValidations.Read())
						{
							ValidationData valdata = new ValidationData();

							obj = recValidations["Fieldname"];
							valdata.FieldName = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";

							obj = recValidations["Value"];
							valdata.Value = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? obj.ToString() : "";

							obj = recValidations["Type"];
							valdata.ValidationType = ((obj != null) && (obj.GetType() != typeof(DBNull))) ? (int)obj : 0;

							validations.Add(valdata);
						}
					}
				}
			}

			IEnumerable<ValidationData> retVal = validations;
			return retVal;
		}

		
	    #endregion

		#region Private functions

		/// <summary>
		/// Doubles each single quote so the value can sit inside a quoted SQL literal; for example,
		/// O'Brien becomes O''Brien. Null becomes an empty string.
		/// </summary>
		private static string EscapeSqlValue(string value)
		{
			return value == null ? "" : value.Replace("'", "''");
		}

		#endregion

        #region Events

        public event UpdateMasterDataEventHandler<Sender> UpdateSupplierData;
        public event RefreshMasterDataEventHandler RefreshSupplierData;
		#endregion
	}
}
