/*
 * Creates one new T per DataTable row by reflection and copies each column whose name exactly
 * matches a public property of T into that property; columns without a matching property are
 * skipped.
 */
namespace valreza.CaptureThis.Common.Tools
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;
	using System.Reflection;

	public class DataTableToObjectWriter
	{
		public List<T> WriteToObjectList<T>(DataTable dt)
		{
			var items = new List<T>(dt.Rows.Count);
			Type objectType = typeof(T);
			PropertyInfo[] mappingProperties = objectType.GetProperties();

			foreach (DataRow row in dt.Rows)
			{
				// Activator.CreateInstance(Type) needs T to have a public parameterless
				// constructor or to be a value type.
				T item = (T)System.Activator.CreateInstance(typeof(T));

				foreach (DataColumn column in dt.Columns)
				{
					PropertyInfo property = mappingProperties.FirstOrDefault(x => x.Name == column.ColumnName);

					if (property != null)
					{
						var columnValue = row[property.Name];
						property.SetValue(item, columnValue);
					}
				}
				items.Add(item);
			}
			return items;
		}
	}
}
