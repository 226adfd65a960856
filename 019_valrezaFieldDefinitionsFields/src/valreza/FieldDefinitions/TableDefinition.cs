using System.Collections.Generic;

namespace valreza.FieldDefinitions
{
	/// <summary>
	/// Base for every line-item table. Subclasses must sit under valreza.FieldDefinitions.Tables
	/// with a parameterless constructor to be found by reflection.
	/// </summary>
	public abstract class TableDefinition
	{
		#region public Properties

		public abstract string InternalName { get; }
		public abstract string DisplayNameKey { get; }
		public abstract bool IsTrainable { get; }
		public abstract List<string> Doctypes { get; }
		public abstract List<TableLineType> TableLineTypes { get; }

		#endregion
	}
}
