/*
 * Writes a DataTable to a CSV file laid out by CSVImportExportSettings. Initialize stores the
 * settings and must come before WriteTableToFile. That method builds an optional header line and
 * one line per row into a list, then hands the list to WriteFile. Header and data both use
 * FieldIndex order when every field has a FieldIndex above zero, and the settings order otherwise.
 * Values are read from each row by DestinationFieldname, then formatted, escaped and quoted per
 * field.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;

using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;

namespace valreza.AF.Common.CSVImportExport
{
	public class CSVWriter
	{
		#region methods
		public CSVWriter()
		{
		}

		public void Reset()
		{
			this._settings = null;
			this._initialized = false;
		}

		public void Initialize(CSVImportExportSettings settings)
		{
			this.Reset();
			if (settings == null) throw new ArgumentNullException("settings");

			if (settings.FieldSettings.Fields.Count < 0) throw new ArgumentNullException("settings", "Die Einstellungen enthalten keine Felddefinitionen");

			this._settings = settings;
			this._initialized = true;
		}

		public void WriteTableToFile(DataTable table, string filePath, bool appendFile)
		{
			if (this._initialized == false) throw new InvalidOperationException("Der Writer wurde nicht korrekt initialisiert");
			if (table == null) throw new ArgumentNullException("table");
			if (string.IsNullOrEmpty(filePath)) throw new ArgumentNullException("filePath");

			List<string> stringLines = new List<string>();


			if (this._settings.StructureSettings.HasFieldHeader)
			{
				// Header and data lines are built in memory first, so a failing row throws before
				// the file is opened.
				string headerLine = this.CreateHeaderLine();
				if (string.IsNullOrEmpty(headerLine))
				{
					throw new CSVConfigurationException("Die Exporteinstellungen sind falsch konfiguriert. Es konnte keine Kopfzeile mit Feldnamen generiert werden.");
				}
				stringLines.Add(headerLine);
			}

			foreach (DataRow row in table.Rows)
			{
				string dataLine = this.CreateDataLine(row, this._settings.StructureSettings);
				if (string.IsNullOrEmpty(dataLine))
				{
					throw new CSVDataExportException("Fehler beim Verarbeiten der Datensätze");
				}

				stringLines.Add(dataLine);
			}

			// Only the last line gets the extra separator, and only if any line exists.
			if (this._settings.StructureSettings.EndsWithSeparator && (stringLines.Count > 0))
			{
				stringLines[stringLines.Count - 1] = stringLines[stringLines.Count - 1] + this._settings.StructureSettings.FieldSeparator;
			}

			this.WriteFile(filePath, stringLines, appendFile);
		}
		#endregion

		private string CreateHeaderLine()
		{
			string result = string.Empty;

			if (this._settings.FieldSettings.Fields.Count > 0)
			{
				IEnumerable<CSVImportExportField> orderedFields;

				//ohne Indexdefinitionen wird die Sortierung der Felder in der Einstellung als Index für das Schema verwendet
				if (this._settings.FieldSettings.Fields.All(v => v.FieldIndex > 0))
				{
					// OrderBy is stable, so fields with equal FieldIndex keep their settings
					// order.
					orderedFields = this._settings.FieldSettings.Fields.OrderBy(v => v.FieldIndex);
				}
				else
				{
					orderedFields = this._settings.FieldSettings.Fields;
				}
				var sb = new StringBuilder();

				foreach (CSVImportExportField field in orderedFields)
				{
					// Header names are written unquoted and unescaped.
					sb.Append(field.DestinationFieldname);
					sb.Append(this._settings.StructureSettings.FieldSeparator);
				}

				// Drops the separator after the last name.
				sb.Remove(sb.Length - 1, 1);

				result = sb.ToString();
			}

			return result;
		}

		private string CreateDataLine(DataRow row, CSVImportExportStructureSettings structure)
		{
			IEnumerable<CSVImportExportField> orderedFields;

			//ohne Indexdefinitionen wird die Sortierung der Felder in der Einstellung als Index für das Schema verwendet
			if (this._settings.FieldSettings.Fields.All(v => v.FieldIndex > 0))
			{
				orderedFields = this._settings.FieldSettings.Fields.OrderBy(v => v.FieldIndex);
			}
			else
			{
				orderedFields = this._settings.FieldSettings.Fields;
			}

			var sb = new StringBuilder();

			// Queried once per line; it only decides whether the formatting problems below are
			// logged.
			bool isDeveloperPC = DebugTools.IsDeveloperPC(null);
			foreach (var field in orderedFields)
			{
				// A DBNull value is treated like null, so the default is applied to it.
				object value = (row[field.DestinationFieldname] is DBNull ? null : row[field.DestinationFieldname]) ?? field.DefaultValue;

				// A null value with no default is written as empty text.
				string orgStrValue = "";
				if (value != null)
				{

					if (!string.IsNullOrWhiteSpace(field.Format))
					{
						if (field.FieldType == typeof(DateTime))
						{
							try
							{
								// The format is applied only to DateTime values of DateTime
								// fields; other values and other field types use ToString.
								if (value is DateTime)
								{
									orgStrValue = ((DateTime)value).ToString(field.Format);
								}
								else
								{
									orgStrValue = value.ToString();
									if (!string.IsNullOrWhiteSpace(orgStrValue))
									{
										if (isDeveloperPC)
										{
											_log.ErrorFormat("ERR: '{0}' is no DateTime", value);
										}
									}
								}
							}
							catch (Exception ex)
							{
								// A format error falls back to plain ToString.
								orgStrValue = value.ToString();
								if (!string.IsNullOrWhiteSpace(orgStrValue))
								{
									if (isDeveloperPC)
									{
										_log.ErrorFormat("ERR: '{0}' at '{1}' with Format '{2}' for Value '{3}'",
											ex.Message, field.DestinationFieldname, field.Format, value);
									}
								}
							}
						}
						else
						{
							if (isDeveloperPC)
							{
								_log.ErrorFormat("No Impl for {0} at {1} with Format {2} for Value {3}",
									field.FieldType, field.DestinationFieldname, field.Format, value);
							}

							orgStrValue = value.ToString();
						}
					}
					else
					{
						orgStrValue = value.ToString();
					}
				}

				var strValue = orgStrValue;
				// Starts from the configured MustQuote; the checks below can only switch quoting
				// on, never off.
				bool mustQuote = structure.MustQuote;
				var textFieldChar = structure.TextFieldChar.ToString() ?? "";

				var columnSeparator = this._settings.StructureSettings.FieldSeparator.ToString() ?? "";

				//Prüfung nach Texttrenner Zeichen
				if (!string.IsNullOrWhiteSpace(textFieldChar) && strValue.Contains(textFieldChar))
				{
					//wenn der Wert Texttrennerzeichen gefunden worden ist, müssen diese im String verdoppelt werden.
					strValue = strValue.Replace(textFieldChar, (textFieldChar + textFieldChar));
					// With '"' as text character, ab"c becomes ab""c and is quoted.
					mustQuote = true;
				}

				//Prüfung nach Separator-Charzurodnung
				if (string.IsNullOrEmpty(columnSeparator))
				{
					string exStr = "No FieldSeparator is set!";
					_log.Error(exStr);
					// An empty separator aborts the whole write.
					throw new Exception(exStr);
				}

				if (strValue.Contains(columnSeparator))
				{
					//wenn der Wert das Trennzeichen enthält, müssen diese im String verdoppelt werden.
					strValue = strValue.Replace(columnSeparator, (columnSeparator + columnSeparator));
					// A separator inside a value is doubled as well, so with ';' and '"' the value
					// a;b is written as "a;;b".
					mustQuote = true;
				}
				// Sonderfall für den Fall, dass im Text ein \r bzw. \n ist. Dann müssen ebenfalls Anführungsstriche gesetzt werden.
				else if (strValue.Contains('\r') || strValue.Contains('\n'))
				{
					mustQuote = true;
				}

				//wenn der Quote-Character gesetzt wird, muss der Wert heran- und abgeschlossen werden.
				if (mustQuote == true)
				{
					if (!string.IsNullOrWhiteSpace(textFieldChar))
					{
						strValue = textFieldChar + strValue + textFieldChar;
					}
					else
					{
						// Without a text character the value is written unquoted, and only the
						// error is logged.
						_log.Error("No QuoteChar / TextFieldChar is set!");
					}
				}

				//den Wert an den Inhalt mit schreiben
				sb.Append(strValue);

				//den Trenner am Ende einfügen
				sb.Append(columnSeparator);
			}

			//letztes Zeichen entfernen, da es ein Trennzeichen ist
			sb = sb.Remove(sb.Length - 1, 1);

			return sb.ToString();
		}

		private void WriteFile(string filePath, List<string> content, bool append)
		{
			if (append)
			{
				// When appending to an existing file, the header line, which is always first in
				// the list, is dropped so the header appears only once.
				if (File.Exists(filePath) && this._settings.StructureSettings.HasFieldHeader)
				{
					content.RemoveAt(0);
				}
			}

			// The StreamWriter appends or overwrites according to the flag and writes each line
			// followed by the writer's line terminator.
			using (var csvFile = new StreamWriter(filePath, append, this._settings.StructureSettings.CharEncoding))
			{
				foreach (string line in content)
				{
					csvFile.WriteLine(line);
				}
				csvFile.Flush();
			}
		}

		#region fields
		private CSVImportExportSettings _settings;
		private bool _initialized;

		private static readonly ILog _log = LogManager.GetLogger(typeof(CSVWriter));
		#endregion

	}

}
