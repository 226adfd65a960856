/*
 * Describes the public static fields of ProfileCustomSettingConstants as a table and writes that
 * table as CSV, as a LaTeX tabular or as an HTML page. GetEntries reads each field's name, value,
 * ProfileCustomSettingAttribute and ObsoleteAttribute into a private row class. CreateDataTable
 * turns those rows into a DataTable through ObjectToDataTableWriter, which takes the column
 * captions from the DisplayName attributes. Every export calls CreateDataTable again, so each file
 * is built freshly from reflection.
 */
namespace valreza.CaptureThis.Common.Tools
{
	using Presentation;
	using Profiles;
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Text;

	public class ProfileCustomSettingsExport
	{
		/// <summary>
		/// Each DisplayName becomes a column caption, while the property name stays as the column
		/// name that the Tex export prints.
		/// </summary>
		private class ProfileCustomSettingWithAllDetails
		{
			[DisplayName("Schluessel im Code")]
			public string KeyName { get; set; }

			[DisplayName("Schluessel")]
			public string ValueName { get; set; }

			[DisplayName("Kategorie")]
			public string Category { get; set; }

			[DisplayName("Pro Mandant konfigurierbar")]
			public bool SupportsConfigurationPerClient { get; set; }

			[DisplayName("Beschreibung")]
			public string Description { get; set; }

			[DisplayName("Veraltet")]
			public bool IsObsolete { get; set; }

			[DisplayName("Veraltet-Kommentar")]
			public string ObsoleteComment { get; set; }
		}

		public void CreateCSV(string fileName)
		{
			DataTable table = CreateDataTable();

			DataTableToCSVHelper.ExportToCSV(table, fileName, false, null);
		}

		public void CreateTex(string fileName)
		{
			DataTable dataTable = CreateDataTable();

			DataTableToTex(dataTable, fileName);
		}

		/// <summary>
		/// Writes a LaTeX tabular with one column spec entry per exported column.
		/// </summary>
		private void DataTableToTex(DataTable dataTable, string fileName, params string[] columnsToUse)
		{
			var sb = new StringBuilder();
			// TableName is the full name of the row class
			// (ProfileCustomSettingsExport+ProfileCustomSettingWithAllDetails) and is written as a
			// plain line before the tabular.
			sb.AppendLine(dataTable.TableName ?? "");

			// CreateTex passes no column names, so all columns are written.
			List<DataColumn> columns = dataTable.Columns.Cast<DataColumn>()
				.ToList();

			if (columnsToUse.Length > 0)
			{
				columns = columns
					.Where(x => columnsToUse.Contains(x.ColumnName))
					.ToList();
			}

			// One left-aligned l is written per column; for example, three columns give
			// \begin{tabular}{l l l}.
			sb.AppendLine(@"\begin{tabular}{" + string.Join(" ", Enumerable.Repeat("l", columns.Count)) + "}");

			for (var index = 0; index < columns.Count; index++)
			{
				var column = columns[index];
				// Header cells are the column names, not the captions.
				sb.Append(column.ColumnName);

				if (index < columns.Count - 1)
				{
					sb.Append(" & ");
				}
			}

			sb.AppendLine(@"\\ \hline ");

			foreach (DataRow row in dataTable.Rows)
			{
				for (var index = 0; index < columns.Count; index++)
				{
					var column = columns[index];
					// Convert.ToString turns null and DBNull into an empty string and bools into
					// True or False.
					object data = row[column];
					// Cell values are written with LaTeX special characters such as & or _ escaped.
					sb.Append(EscapeTex(Convert.ToString(data)));

					if (index < columns.Count - 1)
					{
						sb.Append(" & ");
					}
				}

				sb.AppendLine(@"\\");
			}

			sb.AppendLine(@"\end{tabular}");

			var data2 = sb.ToString();
			File.WriteAllText(fileName, data2);
		}

		/// <summary>
		/// Backslash, tilde and caret are replaced by text commands, because a backslash placed in
		/// front of them does not print them literally. The other seven special characters only get
		/// a backslash in front, so a_b becomes a\_b.
		/// </summary>
		private static string EscapeTex(string text)
		{
			var sb = new StringBuilder();

			// A null input gives an empty string.
			foreach (char c in text ?? "")
			{
				switch (c)
				{
					case '\\': sb.Append(@"\textbackslash{}"); break;
					case '~': sb.Append(@"\textasciitilde{}"); break;
					case '^': sb.Append(@"\textasciicircum{}"); break;
					case '&':
					case '%':
					case '$':
					case '#':
					case '_':
					case '{':
					case '}': sb.Append('\\').Append(c); break;
					default: sb.Append(c); break;
				}
			}

			return sb.ToString();
		}

		public void CreateHtml(string fileName)
		{
			DataTable dataTable = CreateDataTable();

			var sb = new StringBuilder();
			sb.AppendLine("<!DOCTYPE html><html>");
			sb.AppendLine("<head></head>");
			sb.AppendLine("<body>");

			// The h1 heading is the table name, so it shows the full name of the row class.
			var exporter = new DataTableToHtml();
			var dataText = exporter.PrintDataTable(dataTable);

			sb.AppendLine("<h1>" + dataTable.TableName + "</h1>");

			sb.AppendLine(dataText);

			sb.AppendLine("</body>");
			sb.AppendLine("</html>");

			var data = sb.ToString();
			File.WriteAllText(fileName, data);
		}

		public DataTable CreateDataTable()
		{
			List<ProfileCustomSettingWithAllDetails> data = GetEntries();

			var objectToDataTable = new ObjectToDataTableWriter();
			DataTable dataSourceTable = objectToDataTable.WriteToDataTable(data);

			return dataSourceTable;
		}

		private List<ProfileCustomSettingWithAllDetails> GetEntries()
		{
			Type type = typeof(ProfileCustomSettingConstants);
			var result = new List<ProfileCustomSettingWithAllDetails>();

			// Both const and static readonly fields are read; GetValue ignores its argument for
			// static fields, and a null value becomes an empty string.
			FieldInfo[] infos = type.GetFields(BindingFlags.Public | BindingFlags.Static);

			foreach (FieldInfo info in infos)
			{
				var singleResult = new ProfileCustomSettingWithAllDetails();
				singleResult.KeyName = info.Name;
				singleResult.ValueName = info.GetValue(type)?.ToString() ?? "";

				object[] customAttributes = info.GetCustomAttributes(typeof(ProfileCustomSettingAttribute), inherit: false);

				// Only the first attribute is used. A field without ProfileCustomSettingAttribute
				// keeps a null category and description and false for per-client support.
				if (customAttributes.Any())
				{
					var attribute = customAttributes[0] as ProfileCustomSettingAttribute;

					if (attribute != null)
					{
						singleResult.Category = attribute.SubCategory;
						singleResult.Description = attribute.Description;
						singleResult.SupportsConfigurationPerClient = attribute.SupportsConfigurationPerClient;
					}
				}

				object[] obsoleteAttribute = info.GetCustomAttributes(typeof(ObsoleteAttribute), inherit: false);

				// IsObsolete is set whenever the attribute exists, even when its message, and so
				// ObsoleteComment, is null.
				if (obsoleteAttribute.Any())
				{
					var attribute = obsoleteAttribute[0] as ObsoleteAttribute;

					if (attribute != null)
					{
						singleResult.ObsoleteComment = attribute.Message;
						singleResult.IsObsolete = true;
					}
				}

				result.Add(singleResult);
			}

			return result;
		}
	}
}
