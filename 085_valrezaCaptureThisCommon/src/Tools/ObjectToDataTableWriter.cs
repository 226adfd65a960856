/*
 * Builds a DataTable named after T's full type name, with one column per selected public property
 * and one row per item in values. The columns are created first, each taking its caption from a
 * DisplayNameAttribute when one is present. The rows are then filled from the same property list,
 * but only into columns that were actually added. When creating a column or a row throws, the
 * exception is logged and only that column or row is left out.
 */
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Presentation;

namespace valreza.CaptureThis.Common.Tools
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Reflection;

	/// <summary>
	/// Convertor for writing a Object to a DataTable.
	/// </summary>
	public class ObjectToDataTableWriter
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(ObjectToDataTableWriter));

		public DataTable WriteToDataTable<T>(IList<T> values, params string[] properties)
		{
			var type = typeof(T);
			var result = new DataTable(type.FullName);

			// An empty list returns a table with no columns, not just a table with no rows.
			if (values.Any())
			{
				PropertyInfo[] pis = type.GetProperties();

				if (pis.Any())
				{
					var selectedColumns = new List<PropertyInfo>();
					// With no names passed, every public property is used; names that match no
					// property are ignored.
					selectedColumns.AddRange(properties.Length == 0 ? pis : pis.Where(x => properties.Contains(x.Name)));

					foreach (var selectedColumn in selectedColumns)
					{
						try
						{
							var column = new DataColumn();
							column.ColumnName = selectedColumn.Name;
							column.DataType = selectedColumn.PropertyType;

							object[] attributes = selectedColumn.GetCustomAttributes(typeof(DisplayNameAttribute), false);

							if (attributes.Any())
							{
								var displayNameAttribute = attributes[0] as DisplayNameAttribute;

								if (displayNameAttribute != null)
								{
									column.Caption = displayNameAttribute.DisplayName;
								}
							}

							result.Columns.Add(column);
						}
						catch (Exception ex)
						{
							_log.Error(ex);
						}
					}

					foreach (T value in values)
					{
						try
						{
							DataRow row = result.NewRow();

							foreach (PropertyInfo info in selectedColumns)
							{
								if (result.Columns.Contains(info.Name))
								{
									object data = info.GetValue(value);
									row[info.Name] = data;
								}
							}

							result.Rows.Add(row);
						}
						catch (Exception ex)
						{
							_log.Error(ex);
						}
					}
				}
			}

			return result;
		}
	}
}
