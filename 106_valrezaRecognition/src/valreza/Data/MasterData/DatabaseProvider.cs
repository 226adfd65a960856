namespace valreza.Data.MasterData
{
	using System;

	/// <summary>
	/// Enum of tyes of providers to access the database.
	/// </summary>
	public enum DatabaseProvider
	{
		/// <summary>
		/// Access SQL Compact Edition
		/// </summary>
		SqlCompactEdition,
		/// <summary>
		/// Access VistaDB >= V3.32
		/// </summary>
		VistaDB
	}
}
