namespace valreza.Data.MasterData
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data.SqlServerCe;

	/// <summary>
	/// The LINQ to SQL context of the SQL Server Compact master-data file; the string is its connection string.
	/// </summary>
	[Database(Name="valreza_Invoice_masterdata")]
	public class Valreza_Invoice_masterdata : DataContext
	{
		private static MappingSource mappingSource = new AttributeMappingSource();

		public Valreza_Invoice_masterdata(string connection) :
				base(new SqlCeConnection(connection), mappingSource)
		{
		}

		public Table<Supplier> Suppliers
		{
			get { return this.GetTable<Supplier>(); }
		}

		public Table<Client> Clients
		{
			get { return this.GetTable<Client>(); }
		}

		public Table<SupplierNumber> SupplierNumbers
		{
			get { return this.GetTable<SupplierNumber>(); }
		}

		public Table<Validation> Validations
		{
			get { return this.GetTable<Validation>(); }
		}
	}

	[Table(Name="Suppliers")]
	public class Supplier
	{
		[Column(DbType="NVarChar(100) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
		public string SupplierRefId { get; set; }
		[Column(DbType="NVarChar(500)")]
		public string Name { get; set; }
		[Column(DbType="NVarChar(500)")]
		public string Street { get; set; }
		[Column(DbType="NVarChar(50)")]
		public string Zip { get; set; }
		[Column(DbType="NVarChar(500)")]
		public string City { get; set; }
		[Column(DbType="NVarChar(100)")]
		public string Country { get; set; }
		[Column(DbType="NVarChar(100)")]
		public string Phone { get; set; }
		[Column(DbType="NVarChar(100)")]
		public string Fax { get; set; }
		[Column(DbType="NVarChar(500)")]
		public string EMail { get; set; }
		[Column(DbType="NVarChar(500)")]
		public string Website { get; set; }
		[Column(DbType="NVarChar(100)")]
		public string VatId { get; set; }
		[Column(DbType="NVarChar(100)")]
		public string TaxNo { get; set; }
		[Column(DbType="NVarChar(100)")]
		public string BankCode1 { get; set; }
		[Column(DbType="NVarChar(100)")]
		public string AccountNo1 { get; set; }
	}

	[Table(Name="Clients")]
	public class Client
	{
		[Column(DbType="NVarChar(100) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
		public string ClientId { get; set; }
		[Column(DbType="NVarChar(500)")]
		public string Name { get; set; }
		[Column(DbType="NVarChar(500)")]
		public string Street { get; set; }
		[Column(DbType="NVarChar(50)")]
		public string Zip { get; set; }
		[Column(DbType="NVarChar(500)")]
		public string City { get; set; }
		[Column(DbType="NVarChar(100)")]
		public string Country { get; set; }
	}

	[Table(Name="SupplierNumbers")]
	public class SupplierNumber
	{
		[Column(DbType="NVarChar(100) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
		public string ClientId { get; set; }
		[Column(DbType="NVarChar(100) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
		public string SupplierId { get; set; }
		[Column(DbType="NVarChar(100)")]
		public string SupplierRefId { get; set; }
	}

	[Table(Name="Validations")]
	public class Validation
	{
		[Column(DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true, AutoSync=AutoSync.OnInsert)]
		public int ValidationId { get; set; }
		[Column(DbType="NVarChar(100)")]
		public string SupplierRefId { get; set; }
		[Column(DbType="NVarChar(100)")]
		public string Fieldname { get; set; }
		[Column(DbType="Int")]
		public int? Type { get; set; }
		[Column(DbType="NVarChar(1000)")]
		public string Value { get; set; }
	}
}
