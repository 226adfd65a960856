/*
 * Builds a registry of table definitions once by scanning the executing assembly for classes under
 * valreza.FieldDefinitions.Tables, and hands it out as a whole.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.FieldDefinitions
{
	public static class TableDefinitionHelper
	{
		private static readonly List<TableDefinition> _allTableDefinitions;

		static TableDefinitionHelper()
		{
			_allTableDefinitions = null;
			var tableDefinitionTypes = System.Reflection.Assembly.GetExecutingAssembly().GetTypes().Where(type => type.IsClass && type.Namespace != null && type.Namespace.StartsWith("valreza.FieldDefinitions.Tables"));
			_allTableDefinitions = new List<TableDefinition>();
			foreach (Type tableDefinitionType in tableDefinitionTypes)
			{
				if (Activator.CreateInstance(tableDefinitionType) is TableDefinition tableDefinitionInstance)
				{
					_allTableDefinitions.Add(tableDefinitionInstance);
				}
			}
		}

		public static List<TableDefinition> GetAllTableDefinitions()
		{
			// Returns the registry list itself, not a copy, so a change made by one caller is seen
			// by every later caller.
			return _allTableDefinitions;
		}
	}
}
