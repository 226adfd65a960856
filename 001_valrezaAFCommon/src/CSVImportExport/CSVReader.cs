/*
 * Reads line-based CSV text into a DataTable whose columns and types come from
 * CSVImportExportSettings rather than from the data. An initialize call stores the lines and
 * settings and must come before ReadIntoDataTable, which otherwise throws; each initialize first
 * calls Reset. Reading builds name-to-index and index-to-name maps from the header line and
 * creates one table column per configured field. It then maps every further line field by field,
 * by header name first and configured index second, converting the text to DateTime, decimal or
 * Boolean where the field type asks for it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;

using valreza.AF.Common.Converter;

using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;

namespace valreza.AF.Common.CSVImportExport
{
	public class CSVReader
	{
		#region Constructor
		public CSVReader()
		{
			_csvContent = new List<string>();
			_columnsByName = new Dictionary<string, int>();
			_columnsByIndex = new Dictionary<int, string>();

		}
		#endregion


		#region Methods
		/// <summary>
		/// Because the obsolete error flag is true, any call to this method fails to compile; it
		/// forwards to InitializeFromFile.
		/// </summary>
		[Obsolete("Use InitializeFromFile", true)]
		public void Initialize(string filePath, CSVImportExportSettings settings)
		{
			InitializeFromFile(filePath, settings);
		}

		public void InitializeFromFile(string filePath, CSVImportExportSettings settings)
		{
			this.Reset();

			if (settings == null) throw new ArgumentNullException("settings");

			Encoding encoding = settings.StructureSettings.CharEncoding;
			string[] csvContent = File.ReadAllLines(filePath, encoding);

			this.InitializeWithContent(csvContent, settings);

			if (string.IsNullOrEmpty(filePath))
				throw new ArgumentNullException("filePath");

			if (System.IO.File.Exists(filePath) == false)
				throw new FileNotFoundException("Datei nicht gefunden", filePath);
		}

		public void InitializeWithContent(string content, CSVImportExportSettings settings)
		{
			// "\r\n" is listed first so a CRLF pair counts as one break instead of leaving an
			// empty line between CR and LF. StringSplitOptions.None keeps blank lines, which
			// FillRowInTable later skips.
			this.InitializeWithContent(content.Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.None), settings);
		}

		public void InitializeWithContent(string[] content, CSVImportExportSettings settings)
		{
			this.Reset();

			if (settings == null) throw new ArgumentNullException("settings");

			// Without a header, columns can only be found by index, so at least one field must
			// have a FieldIndex above zero.
			if (!settings.StructureSettings.HasFieldHeader)
			{
				//es muss zumindest der Feldindex definiert worden sein.
				if (!settings.FieldSettings.Fields.Any(v => v.FieldIndex > 0))
					throw new CSVConfigurationException("Entweder die Einstellungen müssen Indexdefinitionen besitzen oder die Importdatei muss die Feldnamen enthalten");
			}

			this._settings = settings;
			this._csvContent.AddRange(content);
			// An empty file read by ReadAllLines gives no lines and is rejected, while empty
			// string content splits into one empty line and passes.
			if (this._csvContent.Count <= 0)
				throw new InvalidOperationException("Datei ist leer");

			this._initialized = true;
		}

		public DataTable ReadIntoDataTable()
		{

			if (this._initialized == false) throw new InvalidOperationException("Reader muss erst initialisiert werden");

			DataTable table = new DataTable();

			// This removes a line from the stored content itself, so each further call without
			// re-initializing removes one more line.
			this.RemoveUnnecessaryHeaderLines();


			this.FillCsvColumns();
			this.CreateTableColumns(table);
			for (int i = 0; i < this._csvContent.Count; i++)
			{
				// Index 0 is the header line after the optional extra line has been removed; the i
				// in error messages counts from this point.
				if (i == 0 && this._settings.StructureSettings.HasFieldHeader) continue; //erste Zeile ist Kopfzeile
				string line = this._csvContent[i];

				try
				{
					this.FillRowInTable(table, line);
				}
				catch (Exception ex)
				{
					string msg = String.Format("Error at Line {0} ({1}): {2}", i, line, ex.Message);
					_log.ErrorFormat(msg);
					// Every failure is rethrown as an OperationCanceledException carrying the line
					// index and text, with the original exception kept as the inner exception.
					throw new System.OperationCanceledException(msg, ex);
				}
			}

			return table;
		}
		#endregion

		#region Fields
		private readonly Dictionary<string, int> _columnsByName;
		private readonly Dictionary<int, string> _columnsByIndex;
		private CSVImportExportSettings _settings;
		private readonly List<string> _csvContent;
		private bool _initialized;

		private static readonly ILog _log = LogManager.GetLogger(typeof(CSVReader));
		#endregion


		#region private methods

		private void RemoveUnnecessaryHeaderLines()
		{
			if (_settings.StructureSettings.HasTorderelImportHeader)
			{
				this._csvContent.RemoveAt(0);
			}
		}

		private void CreateTableColumns(DataTable table)
		{
			foreach (CSVImportExportField field in this._settings.FieldSettings.Fields)
			{

				if (field.FieldType != null)
				{
					// Columns are named by DestinationFieldname; without a FieldType they default
					// to string.
					table.Columns.Add(field.DestinationFieldname, field.FieldType);
				}
				else
				{
					table.Columns.Add(field.DestinationFieldname);
				}

			}
		}

		private void FillRowInTable(DataTable table, string line)
		{
			try
			{
				// Blank lines give no row.
				if (string.IsNullOrWhiteSpace(line)) return;

				// The line is split on every separator before quotes are looked at, so a quoted
				// value containing the separator arrives in several pieces.
				string[] csvFields = line.Split(this._settings.StructureSettings.FieldSeparator);

				DataRow row = table.NewRow();

				string strTextFieldChar = this._settings.StructureSettings.TextFieldChar.ToString() ?? "";

				foreach (CSVImportExportField field in this._settings.FieldSettings.Fields)
				{
					//Mapping über Feldnamen bzw. wenn nicht vorhanden über den Index der Felder
					int idx;
					// The lookup tries the header name first. FieldIndex is used only when the
					// name is absent, and only if it is a valid zero-based position in this line.
					// For example, header Id;Qty with source name Qty gives 1.
					if (this._columnsByName.TryGetValue(field.SourceFieldname, out idx) == false)
					{
						if ((0 <= field.FieldIndex) && (field.FieldIndex < csvFields.Length))
						{
							idx = field.FieldIndex;
						}
						else
						{
							idx = -1;
						}
					}

					//den Inhalt des CSV-Felds in das Feld der Tabelle schreiben
					if (idx >= 0)
					{
						//Prüfung, ob der passende Tabellenfeld zum Index verwendet wird.
						if (this._columnsByIndex.ContainsKey(idx))
						{
							// Warns when an index-resolved position belongs to a header column
							// with another name; the value is still used.
							var curFieldname = this._columnsByIndex[idx];
							if (curFieldname != field.SourceFieldname)
							{
								_log.WarnFormat("Es wird versucht die Spalte {0} anstelle von {1} zu verwenden!", curFieldname, field.SourceFieldname);
							}
						}

						string strValue = csvFields[idx];

						// A value starting with the text character loses its first and last
						// character, and doubled text characters are reduced, so "a""b" becomes
						// a"b.
						if (!string.IsNullOrWhiteSpace(strTextFieldChar) && strValue.StartsWith(strTextFieldChar))
						{
							strValue = strValue.Substring(1, strValue.Length - 2).Replace(strTextFieldChar + strTextFieldChar, strTextFieldChar);
						}

						if (string.IsNullOrEmpty(strValue))
						{
							// Empty text falls back to the field default, which may itself be null
							// or whitespace.
							strValue = field.DefaultValue;
						}

						//prüfen, ob der bestellte Data Typ mit wem von der CSV übereinstimmt
						var destField = table.Columns[field.DestinationFieldname];
						if (destField.DataType != field.FieldType)
						{
							_log.WarnFormat("Datentyp ist unterschiedlich!");
						}

						object value;
						// Whitespace becomes DBNull only for nullable columns; otherwise it goes
						// on to the type conversion.
						if (string.IsNullOrWhiteSpace(strValue) && destField.AllowDBNull == true)
						{
							value = DBNull.Value;
						}
						else if (field.FieldType == typeof(DateTime))
						{
							value = CSV_Helper.ParseDateTime(strValue, field);
						}
						else if (field.FieldType == typeof(decimal))
						{
							value = CSV_Helper.ParseDecimal(field, strValue);
						}
						else if (field.FieldType == typeof(Boolean))
						{
							value = BooleanConverter.ToBoolean(strValue, false);
						}
						else
						{
							value = strValue;
						}
						row[field.DestinationFieldname] = value;
					}
					else
					{
						// Feld nicht gefunden, d.h. Fehler in der Schnittstellenkonfiguration...
						if (field.DefaultValue == null && !field.Optional)
						{
							// A column found neither in the header nor at a valid index is an
							// error, unless the field has a default or is optional.
							throw new OperationCanceledException("Spalte " + field.SourceFieldname + " nicht gefunden");
						}
						row[field.DestinationFieldname] = field.DefaultValue;
					}
				}

				table.Rows.Add(row);
			}
			catch (OperationCanceledException)
			{
				// These exceptions pass through without being logged here; ReadIntoDataTable logs
				// and wraps them.
				throw; //zum Vermeiden das Abfangen der Exceptions im ELSE-Path
			}
			catch (ArgumentException)
			{
				throw;
			}
			catch (Exception ex)
			{
				_log.Error(ex);
				throw;
			}
		}

		private void FillCsvColumns()
		{
			this._columnsByName.Clear();
			this._columnsByIndex.Clear();

			if (this._settings.StructureSettings.HasFieldHeader)
			{
				//Spaltennamen in das Dictionary laden
				string headerLine = this._csvContent[0];
				if (!string.IsNullOrEmpty(headerLine))
				{
					string[] columnNames = headerLine.Split(this._settings.StructureSettings.FieldSeparator);
					for (int i = 0; i < columnNames.Length; i++)
					{
						string colName = columnNames[i];

						if (!string.IsNullOrEmpty(colName))
						{
							// Quotes are trimmed only when the name starts with '"' and has
							// another '"' later.
							if (colName[0] == '"' && colName.LastIndexOf('"') > 0)
							{
								colName = colName.Trim('"');
							}

							if (!string.IsNullOrEmpty(colName))
							{
								// For duplicate names, the first position stays in the name map
								// while the index map records every position. A;B;A gives names
								// A:0 and B:1, and indices 0:A, 1:B and 2:A.
								if (this._columnsByName.ContainsKey(colName))
								{
									string msg = string.Format("Die Spalte {0} ist bereits enthalten!", colName);
									_log.WarnFormat(msg);
								}
								else
								{
									this._columnsByName.Add(colName, i);
								}
								this._columnsByIndex.Add(i, colName);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Public, and also called by each initialize; the read-only collections are cleared rather
		/// than replaced.
		/// </summary>
		public void Reset()
		{
			this._csvContent.Clear();
			this._columnsByIndex.Clear();
			this._columnsByName.Clear();
			this._settings = null;
			this._initialized = false;
		}



		#endregion

	}



}
