/*
 * Defines the LINQ to SQL context for the logging database. It maps entity classes by their
 * attributes and exposes one Table property per entity for DataLogger's queries and its
 * InsertOnSubmit and DeleteOnSubmit calls. Each constructor hands a connection and a mapping
 * source to DataContext; the parameterless one reads the connection string from application
 * settings.
 */
namespace valreza.Data.Logging {
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;

	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="valreza_invoice_logging")]
	public class LoggingDataContext : System.Data.Linq.DataContext {
		
		/// <summary>
		/// Shared by every instance built with a constructor that takes no explicit mapping source.
		/// </summary>
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();

        public LoggingDataContext() : 
			base(global::valreza.Data.Logging.Properties.Settings.Default.valreza_invoice_loggingConnectionString, mappingSource) {
		}
		
		public LoggingDataContext(string connection) : 
				base(connection, mappingSource) {
		}
		
		public LoggingDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource) {
		}
		
		/// <summary>
		/// These overloads let a caller supply another mapping source in place of the shared
		/// attribute one.
		/// </summary>
		public LoggingDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource) {
		}
		
		public LoggingDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource) {
		}

        /// <summary>
        /// Each Table property calls GetTable, which returns this context's table for that entity
        /// type, so queries and queued changes through it share the context's tracking.
        /// </summary>
        public System.Data.Linq.Table<Batchdetail> Batchdetail
        {
			get {
				return this.GetTable<Batchdetail>();
			}
		}
		
		public System.Data.Linq.Table<BatchdetailTypes> BatchdetailTypes
        {
			get {
				return this.GetTable<BatchdetailTypes>();
			}
		}
		
		public System.Data.Linq.Table<Batch> Batch
        {
			get {
				return this.GetTable<Batch>();
			}
		}

        public System.Data.Linq.Table<Fieldresult> Fieldresult
        {
            get
            {
                return this.GetTable<Fieldresult>();
            }
        }

        public System.Data.Linq.Table<Field> Field
        {
			get {
				return this.GetTable<Field>();
			}
		}
		
		public System.Data.Linq.Table<FileDirectory> FileDirectory
        {
			get {
				return this.GetTable<FileDirectory>();
			}
		}
		
		public System.Data.Linq.Table<Ignoringfield> Ignoringfield
        {
			get {
				return this.GetTable<Ignoringfield>();
			}
		}

        public System.Data.Linq.Table<ScriptConfiguration> ScriptConfiguration
        {
			get {
				return this.GetTable<ScriptConfiguration>();
			}
		}
		
		public System.Data.Linq.Table<Scriptfield> Scriptfield
        {
			get {
				return this.GetTable<Scriptfield>();
			}
		}
		
		public System.Data.Linq.Table<Script> Script
        {
			get {
				return this.GetTable<Script>();
			}
		}

		public System.Data.Linq.Table<Testsetbatch> Testsetbatch
        {
			get {
				return this.GetTable<Testsetbatch>();
			}
		}
		
		public System.Data.Linq.Table<Testset> Testset
        {
			get {
				return this.GetTable<Testset>();
			}
		}
	}
}
