namespace valreza.Core.DataConnection
{
	using System.Collections.Generic;

	using valreza.Data.MasterData;
	using valreza.Recognition.Configuration;
	using valreza.Recognition.ScriptDataConnection;
	using valreza.Recognition.Static;

	/// <summary>
	/// Script-configurable link to master data for validation and lookups. Initialize is expected
	/// before queries; Initialized and Enabled tell callers whether it is ready or in use.
	/// </summary>
	public interface IScriptDataConnection
	{
		System.Guid Identifier { get; set; }

		/// <summary>
		/// Maps a provider type to its instance, so consumers look providers up by type.
		/// </summary>
		Dictionary<System.Type, object> DataProvider { get; set; }

		ExceptionDelegate ExceptionDelegate { get; set; }
		ScriptConfiguration Configuration { get; set; }

		/// <summary>
		/// Validation rows for one supplier reference; type selects which kind.
		/// </summary>
		IEnumerable<ValidationData> GetValidation(string supplierRefId, int type);

		IDataOutput Validate(IDataInput DataInput);

		IDataOutput QueryResults(IDataInput DataInput);

		IDataOutput QueryResults(string query);

		/// <summary>
		/// Tells whether a value occurs in a column of a table.
		/// </summary>
		bool ValueExist(string Value, string Column, string table);

		Dictionary<string, string[]> QueryResult { get; set; }

		void Initialize();

		string ScriptPath { get; set; }
		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		string Name { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether this connection is initialized.
		/// </summary>
		/// <value><c>true</c> if initialized; otherwise, <c>false</c>.</value>
		bool Initialized { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether this connection is enabled.
		/// </summary>
		/// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
		bool Enabled { get; set; }

		bool Validate();

		object[] Dataconnections { get; set; }
	}
}
