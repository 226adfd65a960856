/*
 * Describes where contact addresses of one kind are looked up: a database connection, a table or
 * view, the name of each address column, CSV import and export settings, a security stage, access
 * rights and settings for automatically created supplier numbers. CreateValrezaContactSettings
 * fills the table and columns with a fixed Valreza view mapping for sender, client or receiver
 * addresses. CreateSupplierConfiguration runs it first and then copies the mapping into a
 * FuzzySupplierConfiguration. Clone builds a new instance through WriteDataTo, and CompareTo
 * checks the same settings one by one. Reading AccessRights can store a default, so even
 * read-only-looking calls such as WriteDataTo and CompareTo may change an instance.
 */
using System;
using System.Security.Cryptography;
using System.Xml.Serialization;
using valreza.AF.Common;
using valreza.AF.Common.CSVImportExport;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Addresses;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;

namespace valreza.Learning.Domain.Entities.Addresses
{
	/// <summary>
	/// Serializable, so the connection, the CSV settings and every other instance field go with an
	/// instance; the static logger does not.
	/// </summary>
	[Serializable]
	public class AddressConnectionConfiguration : ICloneable, IAddressConnectionConfiguration
	{
		/// <summary>
		/// Shared by all instances; in this class it is used only to warn about unsupported address
		/// types.
		/// </summary>
		private static readonly ILog _log = LogManager.GetLogger(typeof(AddressConnectionConfiguration));

		/// <summary>
		/// Only copied and compared in this class; nothing here reads it to change behaviour.
		/// </summary>
		private bool useWithoutConnection = false;
		private bool active = true;
		/// <summary>
		/// Cached connection string; the ConnectionString getter overwrites it from dbConnection
		/// whenever a connection is set.
		/// </summary>
		private string _connectionString;
		/// <summary>
		/// Defaults to true, which makes the database writable (see DatabaseIsReadonly) and lets
		/// CreateValrezaContactSettings apply its mapping.
		/// </summary>
		private bool useValrezaConnection = true;
		private IDBConnection dbConnection;
		private string supplierTableName;
		private string supplierIdColumn;
		private string _contactNumber2Column;
		private string supplierNameColumn;
		/// <summary>
		/// Starts as a fresh instance, so every new object, and therefore every clone, has non-null
		/// settings even when the source's settings were null.
		/// </summary>
		private CSVImportExportSettings _csvImportExportSettings = new CSVImportExportSettings();
		private SecurityStage securityStage;

		/// <summary>
		/// When UseInternalConnection is set, the given connection is stored first. If
		/// UseValrezaConnection is off, the method stops there and the column mappings are left as
		/// they were.
		/// </summary>
		public void CreateValrezaContactSettings(AddressType addressType, IDBConnection connection, IDBConnection alternativeConnection = null)
		{
			// This store happens before the Valreza check, so with the default
			// UseInternalConnection the connection is kept even when the method returns early.
			if (UseInternalConnection)
			{
				dbConnection = connection;
			}

			if (!useValrezaConnection)
			{
				return;
			}

			// Only these three address types map to a view; Sender also gets organizational unit
			// column 4 here and column 2 further down.
			switch (addressType)
			{
				case AddressType.Sender:
					supplierTableName = "V_AddressesSender";
					CompanyOrganizationalUnit4Column = "CompanyOrganizationalUnit4";
					break;
				case AddressType.Client:
					supplierTableName = "V_AddressesClient";
					break;
				case AddressType.Receiver:
					supplierTableName = "V_AddressesReceiver";
					break;
				// For any other type the table name is blanked and the method returns before the
				// column names, the connection step below and AccessRights are touched, so the
				// earlier column names stay.
				default:
					supplierTableName = "";
					_log.WarnFormat("{0} is not supported!", addressType);
					return;
			}
			
			// When given, the alternative connection replaces the main one before the null check,
			// so a null connection with a non-null alternative passes. If the check throws,
			// dbConnection and the table name have already been changed.
			if (alternativeConnection != null) connection = alternativeConnection;
			dbConnection = connection;

			if (connection == null) throw new ArgumentNullException("connection");

			if (alternativeConnection != null) connection = alternativeConnection;
			dbConnection = connection;
			// These fixed view column names overwrite any configured ones; HouseNumberColumn,
			// PoBoxColumn and SupplierNameColumn2 are not set and keep their previous values.
			ContactNumberColumn = "ExternalNumber";
			ContactNumber2Column = "ExternalNumber2";
			supplierNameColumn = "Name";
			StreetColumn = "Street";
			ZipColumn = "Zip";
			CityColumn = "City";
			CountryColumn = "Country";
			PhoneColumn = "Phone";
			FaxColumn = "Fax";
			BankCodeColumn = "BankCode";
			BankCode2Column = "BankCode2";
			BankCode3Column = "BankCode3";
			BankCode4Column = "BankCode4";
			BankCode5Column = "BankCode5";
			AccountNoColumn = "AccountNo";
			AccountNo2Column = "AccountNo2";
			AccountNo3Column = "AccountNo3";
			AccountNo4Column = "AccountNo4";
			AccountNo5Column = "AccountNo5";
			VatIdColumn = "VatId";
			TaxNoColumn = "TaxNo";
			EmailColumn = "EMail";
			IbanColumn = "Iban";
			Iban2Column = "Iban2";
			Iban3Column = "Iban3";
			Iban4Column = "Iban4";
			Iban5Column = "Iban5";
			BicColumn = "BIC";
			Bic2Column = "BIC2";
			Bic3Column = "BIC3";
			Bic4Column = "BIC4";
			Bic5Column = "BIC5";

            if (addressType == AddressType.Sender)
            {
                CompanyOrganizationalUnit2Column = "CompanyOrganizationalUnit2";
            }
            // Setting All directly bypasses the getter's stored default, so every run that reaches
            // this line ends with full rights, whatever the earlier value.
            AccessRights = AccessRights.All;
		}

		public bool UseWithoutConnection
		{
			get => useWithoutConnection;
			set => useWithoutConnection = value;
		}

        public bool Active
		{
			get => active;
			set => active = value;
		}

		public bool UseValrezaConnection
		{
			get => useValrezaConnection;
			set => useValrezaConnection = value;
		}

		/// <summary>
		/// An external (non-Valreza) database is treated as read-only.
		/// </summary>
		public bool DatabaseIsReadonly
		{
			get { return !useValrezaConnection; }
		}

		public string ConnectionString
		{
			get
			{
				// While a connection is present, the returned value always comes from it and
				// replaces the cached one, so a value set through the setter is visible only while
				// DBConnection is null.
				if (dbConnection != null) _connectionString = dbConnection.GetConnectionString();

				return _connectionString;
			}
			set { _connectionString = value; }
		}

		public IDBConnection DBConnection
		{
			get { return dbConnection; }
			set { dbConnection = value; }
		}

		public string ContactTableName
		{
			get => supplierTableName;
			set => supplierTableName = value;
		}

		public string ContactNumberColumn
		{
			get => supplierIdColumn;
			set => supplierIdColumn = value;
		}

		public string ContactNumber2Column
		{
			get { return _contactNumber2Column; }
			set { _contactNumber2Column = value; }
		}

		public string ContactNameColumn
		{
			get => supplierNameColumn;
			set => supplierNameColumn = value;
		}

		public CSVImportExportSettings CsvImportExportSettings
		{
			get { return _csvImportExportSettings; }
			set { _csvImportExportSettings = value; }
		}
		
		#region description...

		/// <summary>
		/// The new instance starts from field defaults, including a new CSV settings object and
		/// UseInternalConnection true, before WriteDataTo overwrites what it copies.
		/// </summary>
		public object Clone()
		{
			AddressConnectionConfiguration ret = 
			    new AddressConnectionConfiguration();
			
			WriteDataTo(ret);

			return ret;
		}

		public void WriteDataTo(AddressConnectionConfiguration target)
		{
			// ContactNumber2Column and CompanyOrganizationalUnit4Column are not copied here, so a
			// clone leaves them at their defaults.
			target.active = active;
			target._connectionString = _connectionString;
			
			// The target does not share this instance's connection object; it gets the result of
			// the connection's ICloneable.Clone, cast to DBConnection.
			if (this.dbConnection == null) target.dbConnection = null; 
			else target.dbConnection = (DBConnection)((ICloneable)DBConnection).Clone();

			target.supplierIdColumn = supplierIdColumn;
			target.supplierNameColumn = supplierNameColumn;
			target.supplierTableName = supplierTableName;
			target.useValrezaConnection = useValrezaConnection;

			target.PoBoxColumn = this.PoBoxColumn;
			target.StreetColumn = this.StreetColumn;
			target.HouseNumberColumn = this.HouseNumberColumn;
			target.PhoneColumn = this.PhoneColumn;
			target.FaxColumn = this.FaxColumn;

			target.BankCodeColumn = this.BankCodeColumn;
			target.BankCode2Column = this.BankCode2Column;
			target.BankCode3Column = this.BankCode3Column;
			target.BankCode4Column = this.BankCode4Column;
			target.BankCode5Column = this.BankCode5Column;

			target.AccountNoColumn = this.AccountNoColumn;
			target.AccountNo2Column = this.AccountNo2Column;
			target.AccountNo3Column = this.AccountNo3Column;
			target.AccountNo4Column = this.AccountNo4Column;
			target.AccountNo5Column = this.AccountNo5Column;

			target.VatIdColumn = this.VatIdColumn;
			target.TaxNoColumn = this.TaxNoColumn;

			target.CityColumn = this.CityColumn;
			target.CountryColumn = this.CountryColumn;

			target.ZipColumn = this.ZipColumn;
			target.SupplierNameColumn2 = this.SupplierNameColumn2;

			target.securityStage = this.securityStage;
			target.EmailColumn = EmailColumn;
			target.useValrezaConnection = useValrezaConnection;
            target.useWithoutConnection = UseWithoutConnection;

			target.AutomaticlyCreateSupplierNumber = AutomaticlyCreateSupplierNumber;
			target.FillCreateSupplierFromFreeform = FillCreateSupplierFromFreeform;
			target.UseFreeformCorrection = UseFreeformCorrection;

			// A null source leaves the target's own settings in place rather than nulling them;
			// for a fresh clone that is a new default instance.
			if(_csvImportExportSettings != null)
			{
				target._csvImportExportSettings = (CSVImportExportSettings)_csvImportExportSettings.Clone();
			}

			target.AutoCreatedSupplierNumberLength = AutoCreatedSupplierNumberLength;
			target.AutoSupplierStart = AutoSupplierStart;
			target.AutoSupplierEnd = AutoSupplierEnd;

			target.IbanColumn = IbanColumn;
			target.Iban2Column = Iban2Column;
			target.Iban3Column = Iban3Column;
			target.Iban4Column = Iban4Column;
			target.Iban5Column = Iban5Column;
			
			target.BicColumn = BicColumn;
			target.Bic2Column = Bic2Column;
			target.Bic3Column = Bic3Column;
			target.Bic4Column = Bic4Column;
			target.Bic5Column = Bic5Column;

			target.CompanyOrganizationalUnit2Column = CompanyOrganizationalUnit2Column;
			// Reading AccessRights here turns a None value into All or Read on this instance, and
			// the target receives the resolved value.
			target.AccessRights = AccessRights;
			target.UseInternalConnection = this.UseInternalConnection;
		}

		/// <summary>
		/// Returns false at the first difference. The connection string, ContactNumber2Column and
		/// CompanyOrganizationalUnit4Column are not compared.
		/// </summary>
		internal bool CompareTo(AddressConnectionConfiguration other)
		{
			if(other == null) return false;

			if(!(active == other.active)) return false;
			// The XOR is true when exactly one side has a connection. For example, a connection
			// here and null on other gives true, so the result is false. When both are null, the
			// connection check is skipped.
			if(((dbConnection == null) ^ (other.dbConnection == null)) != false) return false;
			if(dbConnection != null)
			{
				if(!dbConnection.CompareTo(other.dbConnection)) return false;
			}

			if(supplierIdColumn != other.supplierIdColumn) return false;
			if(supplierNameColumn != other.supplierNameColumn) return false;
			if(supplierTableName != other.supplierTableName) return false;

			if(StreetColumn != other.StreetColumn) return false;
			if(HouseNumberColumn != other.HouseNumberColumn) return false;
			if(PhoneColumn != other.PhoneColumn) return false;
			if(FaxColumn != other.FaxColumn) return false;

			if(BankCodeColumn != other.BankCodeColumn) return false;
			if(BankCode2Column != other.BankCode2Column) return false;
			if(BankCode3Column != other.BankCode3Column) return false;
			if(BankCode4Column != other.BankCode4Column) return false;
			if(BankCode5Column != other.BankCode5Column) return false;

			if(AccountNoColumn != other.AccountNoColumn) return false;
			if(AccountNo2Column != other.AccountNo2Column) return false;
			if(AccountNo3Column != other.AccountNo3Column) return false;
			if(AccountNo4Column != other.AccountNo4Column) return false;
			if(AccountNo5Column != other.AccountNo5Column) return false;
			if(VatIdColumn != other.VatIdColumn) return false;
			if(TaxNoColumn != other.TaxNoColumn) return false;

			if(CityColumn != other.CityColumn) return false;
			if(CountryColumn != other.CountryColumn) return false;

			if(ZipColumn != other.ZipColumn) return false;
			if(PoBoxColumn != other.PoBoxColumn) return false;
			if(SupplierNameColumn2 != other.SupplierNameColumn2) return false;

			if(securityStage != other.securityStage) return false;
			if(useValrezaConnection != other.useValrezaConnection) return false;
            if(UseWithoutConnection != other.UseWithoutConnection) return false;
            if(UseFreeformCorrection != other.UseFreeformCorrection) return false;
			if(FillCreateSupplierFromFreeform != other.FillCreateSupplierFromFreeform) return false;
			if(AutomaticlyCreateSupplierNumber != other.AutomaticlyCreateSupplierNumber) return false;

			// The CSV settings use the same null pairing: both null counts as equal, one null
			// counts as a difference, and otherwise the settings compare themselves.
			if(_csvImportExportSettings == null && other._csvImportExportSettings != null) return false;
			if(_csvImportExportSettings != null && other._csvImportExportSettings == null)  return false;
			if(_csvImportExportSettings != null)
			{
				if(!_csvImportExportSettings.CompareTo(other._csvImportExportSettings))
				{
					return false;
				}
			}

			if(AutoSupplierEnd != other.AutoSupplierEnd) return false;
			if(AutoSupplierStart != other.AutoSupplierStart) return false;
			if(AutoCreatedSupplierNumberLength != other.AutoCreatedSupplierNumberLength) return false;

            if(EmailColumn != other.EmailColumn) return false;

			if(IbanColumn != other.IbanColumn) return false;
			if(Iban2Column != other.Iban2Column) return false;
			if(Iban3Column != other.Iban3Column) return false;
			if(Iban4Column != other.Iban4Column) return false;
			if(Iban5Column != other.Iban5Column) return false;
			
			if(BicColumn != other.BicColumn) return false;
			if(Bic2Column != other.Bic2Column) return false;
			if(Bic3Column != other.Bic3Column) return false;
			if(Bic4Column != other.Bic4Column) return false;
			if(Bic5Column != other.Bic5Column) return false;

			if(CompanyOrganizationalUnit2Column != other.CompanyOrganizationalUnit2Column) return false;

			// Both getters turn None into a default and store it, so comparing can change the
			// AccessRights of either object.
			if(AccessRights != other.AccessRights) return false;

			if(UseInternalConnection != other.UseInternalConnection) return false;

			return true;
		}

		public string PoBoxColumn { get; set; }

		public string StreetColumn { get; set; }

		public string HouseNumberColumn { get; set; }

		public string PhoneColumn { get; set; }

		public string FaxColumn { get; set; }

		public string BankCodeColumn { get; set; }

		public string BankCode2Column { get; set; }

		public string BankCode3Column { get; set; }

		public string BankCode4Column { get; set; }

		public string BankCode5Column { get; set; }

		public string AccountNoColumn { get; set; }

		public string AccountNo2Column { get; set; }

		public string AccountNo3Column { get; set; }

		public string AccountNo4Column { get; set; }

		public string AccountNo5Column { get; set; }

		public string VatIdColumn { get; set; }

		public string TaxNoColumn { get; set; }

		public string CityColumn { get; set; }

		public string CountryColumn { get; set; }

		public string ZipColumn { get; set; }

		public string SupplierNameColumn2 { get; set; }

		public string EmailColumn { get; set; }

		public string IbanColumn { get; set; }

		public string Iban2Column { get; set; }

		public string Iban3Column { get; set; }

		public string Iban4Column { get; set; }

		public string Iban5Column { get; set; }

		public string BicColumn { get; set; }

		public string Bic2Column { get; set; }

		public string Bic3Column { get; set; }

		public string Bic4Column { get; set; }

		public string Bic5Column { get; set; }

        public string CompanyOrganizationalUnit4Column { get; set; }

        public string CompanyOrganizationalUnit2Column { get; set; }

		public SecurityStage SecurityStage
		{
			get { return securityStage; }
			set { securityStage = value; }
		}

		/// <summary>
		/// The settings for automatically created supplier numbers are only stored, copied and
		/// compared in this class.
		/// </summary>
		public bool AutomaticlyCreateSupplierNumber { get; set; }

		public bool FillCreateSupplierFromFreeform { get; set; }

		public bool UseFreeformCorrection { get; set; }

		public int AutoCreatedSupplierNumberLength { get; set; }

		public int AutoSupplierStart { get; set; }

		public int AutoSupplierEnd { get; set; }

		private AccessRights _accessRights;
		/// <summary>
		/// While the rights are None, reading this property works out a default and stores it: All
		/// when using the Valreza connection, Read otherwise. Because it is stored, a later change
		/// to UseValrezaConnection does not update it.
		/// </summary>
		public AccessRights AccessRights
		{
			get
			{
				if(_accessRights == AccessRights.None)
				{
					if(UseValrezaConnection)
					{
						_accessRights = AccessRights.All;
					}
					else
					{
						_accessRights = AccessRights.Read;
					}
				}
				return _accessRights;
			}
			set { _accessRights = value; }
		}

		/// <summary>
		/// Defaults to true, so the connection passed to CreateValrezaContactSettings is stored
		/// even when UseValrezaConnection is off.
		/// </summary>
		public bool UseInternalConnection { get; set; } = true;

		#endregion

		/// <summary>
		/// First applies the Valreza view mapping, which may change this object's own columns and
		/// connection, and then copies the columns into a new fuzzy-matching configuration.
		/// </summary>
		public FuzzySupplierConfiguration CreateSupplierConfiguration(
			AddressType addressType,
			IDBConnection connection,
		    int clientId,
		    IDBConnection alternativeConnection)
		{
			// A fresh fuzzy configuration; any property not set below keeps its default.
			var ret = new FuzzySupplierConfiguration();

			// Runs first, so the mapping read below is the one just written. For an unsupported
			// type, or when UseValrezaConnection is off, the earlier column names are used, and
			// for an unsupported type the table name is empty.
			CreateValrezaContactSettings(addressType, connection, alternativeConnection);

		    // Results are filtered by ClientId only for a positive client id on the Valreza or
		    // internal connection. Otherwise the argument column is left empty and no filter is
		    // applied.
		    if((UseValrezaConnection || UseInternalConnection) && clientId > 0)
		    {
		        ret.ArgumentColumn = "ClientId";
		    }
		    else
		    {
		        ret.ArgumentColumn = "";
		    }

		    // Only part of the mapping is passed on: the first slot's account number and bank
		    // code, and no IBAN, BIC, e-mail or ContactNumber2 columns.
		    ret.AccountNoColumn = AccountNoColumn;
		    ret.BankCodeColumn = BankCodeColumn;
		    ret.CityColumn = CityColumn;
		    ret.CountryColumn = CountryColumn;
		    ret.CompanyColumn = supplierNameColumn;
		    ret.SalesTaxNoColumn = VatIdColumn;
		    ret.StreetColumn = StreetColumn;
		    ret.SupplierRefIdColumn = ContactNumberColumn;
		    ret.TableName = supplierTableName;
		    ret.ZipColumn = ZipColumn;

		    if (!string.IsNullOrEmpty(SupplierNameColumn2))
		    {
		        // The second name column is attached as the alternative of the BillCompany column
		        // entry, and only when one is configured.
		        ret.Columns["BillCompany"].AlternativeColumn = SupplierNameColumn2;
		    }

		    ret.FaxNoColumn = FaxColumn;

		    // House number and PO box are copied only when configured, so an empty mapping does
		    // not overwrite the target's defaults.
		    if (!string.IsNullOrEmpty(HouseNumberColumn))
		    {
		        ret.HouseNumberColumn = HouseNumberColumn;
		    }

		    ret.PhoneNoColumn = PhoneColumn;
		    if (!string.IsNullOrEmpty(PoBoxColumn))
		    {
		        ret.PoBoxColumn = PoBoxColumn;
		    }

		    // The valid and recognition lists receive the same five stages, added in a different
		    // order.
		    ret.ValidStages.Add(SecurityStageType.Stage1);
		    ret.ValidStages.Add(SecurityStageType.Stage2);
		    ret.ValidStages.Add(SecurityStageType.EditorView);
		    ret.ValidStages.Add(SecurityStageType.EditUrgent);
		    ret.ValidStages.Add(SecurityStageType.EditRevision);

		    ret.RecognitionStages.Add(SecurityStageType.EditorView);
		    ret.RecognitionStages.Add(SecurityStageType.Stage1);
		    ret.RecognitionStages.Add(SecurityStageType.Stage2);
		    ret.RecognitionStages.Add(SecurityStageType.EditUrgent);
		    ret.RecognitionStages.Add(SecurityStageType.EditRevision);

			return ret;
		}
	}
}
