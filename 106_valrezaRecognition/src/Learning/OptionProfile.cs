/*
 * Stores a named, binary-serializable set of learning options: folder paths, identifier and script
 * switches, a page string, a per-field page map and two database connections. Serialization goes
 * through ISerializable. GetObjectData writes each field under a string key and the protected
 * constructor reads the same keys back, so a key renamed in one must be renamed in the other.
 * Saved data may hold each connection as a string dictionary instead of a DBConnection. In that
 * case the constructor keeps those dictionaries, and the ConnectionData and ConnectionDataSupplier
 * getters turn them into DBConnection objects on first access and then drop them.
 */
using valreza.AF.Common.Logging;

using valreza.Data;

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace valreza.Recognition.Learning
{
	[Serializable]
	public class OptionProfile : ISerializable
	{
		/// <summary>
		/// Maps a field name to a page string, with the default case-sensitive string comparison of
		/// Dictionary. Being [Serializable] without custom logic, it is stored field by field with
		/// the profile.
		/// </summary>
		[Serializable]
		public class FieldPageMap
		{
			private Dictionary<string, string> pageMap;

			/// <summary>
			/// Lookups never throw for a bad key. The getter returns null for a null, empty or
			/// unknown field. The setter silently ignores a null or empty field, and otherwise adds
			/// the entry or overwrites an existing one. The indexer is internal, so only this
			/// assembly can read or write entries.
			/// </summary>
			internal string this[string field]
			{
				get
				{
					string result;
					if (!string.IsNullOrEmpty(field) && this.pageMap.ContainsKey(field))
					{
						result = this.pageMap[field];
					}
					else
					{
						result = null;
					}
					return result;
				}
				set
				{
					if (!string.IsNullOrEmpty(field))
					{
						if (!this.pageMap.ContainsKey(field))
						{
							this.pageMap.Add(field, value);
						}
						else
						{
							this.pageMap[field] = value;
						}
					}
				}
			}

			public FieldPageMap()
			{
				this.pageMap = new Dictionary<string, string>();
			}
		}

		private static readonly ILog _log = LogManager.GetLogger(typeof(OptionProfile));

		private string name;

		private string inputFolder;

		private string testFolder;

		private bool forceIdentifier;

		private bool useSubFolders;

		private bool subFolderIdentify;

		private bool differentFolders;

		private string scriptFolder;

		private bool testScript;

		private string specifiedIdentifier;

		private bool showAllFields;

		private bool useInternalDB;

		private string pages;

		private FieldPageMap fieldPages;

		private DBConnection connectionData;

		private DBConnection connectionDataSupplier;

		/// <summary>
		/// Filled only by the deserializing constructor when the saved connection was a string
		/// dictionary. ConnectionData reads it once, then clears it and sets it to null.
		/// </summary>
		private Dictionary<string, string> _connectionDataDictionary;

		/// <summary>
		/// Same role as _connectionDataDictionary, for ConnectionDataSupplier.
		/// </summary>
		private Dictionary<string, string> _connectionDataSupplierDictionary;

		public DBConnection ConnectionData
		{
			// Builds the connection lazily when none is held. Each recognised key (Server,
			// Database Type, Database, Integrated Security, Password, User) is copied if present,
			// with Database going to Catalog; missing keys leave the DBConnection defaults. For
			// example, a dictionary with only Server and Database yields a connection with just
			// those two set. An empty or absent dictionary yields a new default DBConnection.
			get
			{
				if (this.connectionData == null)
				{
					this.connectionData = new DBConnection();
					if (this._connectionDataDictionary != null && this._connectionDataDictionary.Keys.Count > 0)
					{
						if (this._connectionDataDictionary.ContainsKey("Server"))
						{
							this.connectionData.Server = this._connectionDataDictionary["Server"];
						}
						if (this._connectionDataDictionary.ContainsKey("Database Type"))
						{
							this.connectionData.DatabaseType = this._connectionDataDictionary["Database Type"];
						}
						if (this._connectionDataDictionary.ContainsKey("Database"))
						{
							this.connectionData.Catalog = this._connectionDataDictionary["Database"];
						}
						if (this._connectionDataDictionary.ContainsKey("Integrated Security"))
						{
							// Convert.ToBoolean accepts "True" or "False" in any letter case,
							// gives false for null, and throws FormatException for any other text.
							this.connectionData.IntegratedSecurity = Convert.ToBoolean(this._connectionDataDictionary["Integrated Security"]);
						}
						if (this._connectionDataDictionary.ContainsKey("Password"))
						{
							this.connectionData.Password = this._connectionDataDictionary["Password"];
						}
						if (this._connectionDataDictionary.ContainsKey("User"))
						{
							this.connectionData.User = this._connectionDataDictionary["User"];
						}
						// Clearing and nulling the dictionary means that a later null assigned
						// through the setter produces a default connection rather than re-reading
						// the old values.
						this._connectionDataDictionary.Clear();
						this._connectionDataDictionary = null;
					}
				}
				return this.connectionData;
			}
			set
			{
				this.connectionData = value;
			}
		}

		public DBConnection ConnectionDataSupplier
		{
			// Mirrors ConnectionData for the supplier connection, using
			// _connectionDataSupplierDictionary and the same key names.
			get
			{
				if (this.connectionDataSupplier == null)
				{
					this.connectionDataSupplier = new DBConnection();
					if (this._connectionDataSupplierDictionary != null && this._connectionDataSupplierDictionary.Keys.Count > 0)
					{
						if (this._connectionDataSupplierDictionary.ContainsKey("Server"))
						{
							this.connectionDataSupplier.Server = this._connectionDataSupplierDictionary["Server"];
						}
						if (this._connectionDataSupplierDictionary.ContainsKey("Database Type"))
						{
							this.connectionDataSupplier.DatabaseType = this._connectionDataSupplierDictionary["Database Type"];
						}
						if (this._connectionDataSupplierDictionary.ContainsKey("Database"))
						{
							this.connectionDataSupplier.Catalog = this._connectionDataSupplierDictionary["Database"];
						}
						if (this._connectionDataSupplierDictionary.ContainsKey("Integrated Security"))
						{
							this.connectionDataSupplier.IntegratedSecurity = Convert.ToBoolean(this._connectionDataSupplierDictionary["Integrated Security"]);
						}
						if (this._connectionDataSupplierDictionary.ContainsKey("Password"))
						{
							this.connectionDataSupplier.Password = this._connectionDataSupplierDictionary["Password"];
						}
						if (this._connectionDataSupplierDictionary.ContainsKey("User"))
						{
							this.connectionDataSupplier.User = this._connectionDataSupplierDictionary["User"];
						}
						this._connectionDataSupplierDictionary.Clear();
						this._connectionDataSupplierDictionary = null;
					}
				}
				return this.connectionDataSupplier;
			}
			set
			{
				this.connectionDataSupplier = value;
			}
		}

		/// <summary>
		/// The public constructor creates an empty map; the setter and deserialization can leave it
		/// null.
		/// </summary>
		public FieldPageMap FieldPages
		{
			get
			{
				return this.fieldPages;
			}
			set
			{
				this.fieldPages = value;
			}
		}

		public string Pages
		{
			get
			{
				return this.pages;
			}
			set
			{
				this.pages = value;
			}
		}

		public bool UseInternalDB
		{
			get
			{
				return this.useInternalDB;
			}
			set
			{
				this.useInternalDB = value;
			}
		}

		public bool ShowAllFields
		{
			get
			{
				return this.showAllFields;
			}
			set
			{
				this.showAllFields = value;
			}
		}

		public bool TestScript
		{
			get
			{
				return this.testScript;
			}
			set
			{
				this.testScript = value;
			}
		}

		public string SpecifiedIdentifier
		{
			get
			{
				return this.specifiedIdentifier;
			}
			set
			{
				this.specifiedIdentifier = value;
			}
		}

		public string ScriptFolder
		{
			get
			{
				return this.scriptFolder;
			}
			set
			{
				this.scriptFolder = value;
			}
		}

		public bool DifferentFolders
		{
			get
			{
				return this.differentFolders;
			}
			set
			{
				this.differentFolders = value;
			}
		}

		public bool SubFolderIdentify
		{
			get
			{
				return this.subFolderIdentify;
			}
			set
			{
				this.subFolderIdentify = value;
			}
		}

		public bool UseSubFolders
		{
			get
			{
				return this.useSubFolders;
			}
			set
			{
				this.useSubFolders = value;
			}
		}

		public string InputFolder
		{
			get
			{
				return this.inputFolder;
			}
			set
			{
				this.inputFolder = value;
			}
		}

		public string TestFolder
		{
			get
			{
				return this.testFolder;
			}
			set
			{
				this.testFolder = value;
			}
		}

		public bool ForceIdentifier
		{
			get
			{
				return this.forceIdentifier;
			}
			set
			{
				this.forceIdentifier = value;
			}
		}

		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		/// <summary>
		/// Gives every string an empty value and gives both connections and the page map fresh
		/// instances, so the properties of a new profile start non-null.
		/// </summary>
		public OptionProfile(string name)
		{
			connectionData = new DBConnection();
			forceIdentifier = false;
			inputFolder = "";
			this.name = name;
			testFolder = "";
			useSubFolders = false;
			subFolderIdentify = false;
			differentFolders = false;
			scriptFolder = "";
			testScript = false;
			showAllFields = false;
			specifiedIdentifier = "";
			useInternalDB = false;
			fieldPages = new FieldPageMap();
			connectionDataSupplier = new DBConnection();
			pages = "";
		}

		public override string ToString()
		{
			return this.name;
		}

		/// <summary>
		/// Deserialization constructor. Both connections are first read as DBConnection. If that
		/// read throws InvalidCastException, both entries are re-read as string dictionaries and
		/// the exception is logged as a warning. The connection fields then stay null, so the
		/// getters build them from the dictionaries.
		/// </summary>
		protected OptionProfile(SerializationInfo info, StreamingContext context)
		{
			try
			{
				connectionData = ((DBConnection)info.GetValue("connectionData", typeof(DBConnection)));
				connectionDataSupplier = ((DBConnection)info.GetValue("connectionDataSupplier", typeof(DBConnection)));
			}
			catch (InvalidCastException e)
			{
				_connectionDataDictionary = ((Dictionary<string, string>)info.GetValue("connectionData", typeof(Dictionary<string, string>)));
				_connectionDataSupplierDictionary = ((Dictionary<string, string>)info.GetValue("connectionDataSupplier", typeof(Dictionary<string, string>)));
				_log.Warn("OptionProfile", e);
			}
			// Covers a stored null connection when there is no dictionary to rebuild from.
			if (connectionData == null && _connectionDataDictionary == null)
			{
				connectionData = new DBConnection();
			}
			// Every remaining key must exist in the stream, because GetValue throws
			// SerializationException for a missing name. Data saved without pages, for example,
			// cannot be loaded.
			forceIdentifier = ((bool)info.GetValue("forceIdentifier", typeof(bool)));
			inputFolder = ((string)info.GetValue("inputFolder", typeof(string)));
			name = ((string)info.GetValue("name", typeof(string)));
			testFolder = ((string)info.GetValue("testFolder", typeof(string)));
			useSubFolders = ((bool)info.GetValue("useSubFolders", typeof(bool)));
			differentFolders = ((bool)info.GetValue("differentFolders", typeof(bool)));
			subFolderIdentify = ((bool)info.GetValue("subFolderIdentify", typeof(bool)));
			scriptFolder = ((string)info.GetValue("scriptFolder", typeof(string)));
			testScript = ((bool)info.GetValue("testScript", typeof(bool)));
			showAllFields = ((bool)info.GetValue("showAllFields", typeof(bool)));
			specifiedIdentifier = ((string)info.GetValue("specifiedIdentifier", typeof(string)));
			useInternalDB = ((bool)info.GetValue("useInternalDB", typeof(bool)));
			fieldPages = ((FieldPageMap)info.GetValue("fieldPages", typeof(FieldPageMap)));
			pages = ((string)info.GetValue("pages", typeof(string)));
		}

		/// <summary>
		/// Key names here must match those in the deserializing constructor; write order does not
		/// matter because values are looked up by name. The SecurityPermission demand requires
		/// callers to hold serialization-formatter permission.
		/// </summary>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("connectionData", this.connectionData);
			info.AddValue("connectionDataSupplier", this.connectionDataSupplier);
			info.AddValue("name", this.name);
			info.AddValue("testFolder", this.testFolder);
			info.AddValue("useSubFolders", this.useSubFolders);
			info.AddValue("subFolderIdentify", this.subFolderIdentify);
			info.AddValue("differentFolders", this.differentFolders);
			info.AddValue("scriptFolder", this.scriptFolder);
			info.AddValue("testScript", this.testScript);
			info.AddValue("showAllFields", this.showAllFields);
			info.AddValue("specifiedIdentifier", this.specifiedIdentifier);
			info.AddValue("useInternalDB", this.useInternalDB);
			info.AddValue("fieldPages", this.fieldPages);
			info.AddValue("pages", this.pages);
			info.AddValue("inputFolder", this.inputFolder);
			info.AddValue("forceIdentifier", this.forceIdentifier);
		}
	}
}
