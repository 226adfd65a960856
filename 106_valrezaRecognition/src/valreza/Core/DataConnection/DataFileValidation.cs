/*
 * Loads a delimited text file into in-memory lookup columns and answers whether query values occur
 * in it. Initialize must run first: it reads the file, keeps the selected fields of each line as a
 * row, and builds a sorted, de-duplicated ColumnContainer for each configured column name, with an
 * optional extra LookEx column. Validate then binary-searches one column. For several columns it
 * first confirms that the first value exists, then scans the stored rows for a line that matches
 * every value. Upper-casing is applied both at load time and at query time, so the two sides
 * compare alike.
 */
using valreza.CaptureThis.Common.ObjectBuilder;
using valreza.Core.Exceptionhandling.Exceptions;
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.Extensions;
using valreza.Recognition;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.Recognition.ScriptDataConnection;
using valreza.Recognition.ScriptDataConnection;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace valreza.Core.DataConnection
{
	[Serializable]
	public class DataFileValidation : ScriptDataConnectionBase
	{
		#region Methods

		public override string ToString()
		{
			return "Datafile " + Name;
		}
		#endregion Methods

		#region Properties

		[SerializeToScript]
		[ShowConfiguration(typeof(BooleanConfiguration), "", "", "Use upper case values?", 0)]
		public bool UpperCase
		{
			get { return upperCase; }
			set { upperCase = value; }
		}

		#endregion Properties

		public override IDataOutput QueryResults(IDataInput DataInput)
		{
			throw new NotImplementedException("QueryResults");
		}

		/// <summary>
		/// Binary-searches the already sorted column, so Value must match the stored form: it is
		/// not upper-cased here, and the table argument is not used. ColumnContainer drops null,
		/// one-character and duplicate values, so those never match.
		/// </summary>
		public override bool ValueExist(string Value, string Column, string table)
		{
			// When a value is absent, BinarySearch returns the negative complement of its
			// insertion point, so any index of zero or more means the value was found.
			if ((Array.BinarySearch(columns[Column].SortedColumn, Value)) > -1)
			{
				return true;
			}
			return false;
		}

		public override IDataOutput Validate(IDataInput DataInput)
		{
			if (DataInput == null) throw new ArgumentNullException("DataInput");
			if (DataInput.ColumnDefinition == null) throw new ArgumentException(valreza_Recognition.DataFileValidationInputColumnException);

			// This changes the caller's column definitions in place, so their query text matches
			// the upper-cased values that Initialize stored.
			if (upperCase)
			{
				foreach (var c in DataInput.ColumnDefinition)
				{
					c.QueryText = c.QueryText.ToUpper();
				}
			}

			if (DataInput.ColumnDefinition.Length == 1)
			{
				if (columns[DataInput.ColumnDefinition[0].ColumnName] == null)throw new ArgumentException(string.Format(valreza_Recognition.DataFileValidationColumnException, DataInput.ColumnDefinition[0].ColumnName));

				if (SingleColumnSearch(DataInput.ColumnDefinition[0], 0) > -1) return new DataOutput(true);
			}
			else
			{
				if (MultiColumnSearch(DataInput.ColumnDefinition) > -1) return new DataOutput(true);
			}
			return new DataOutput(false);
		}

		/// <summary>
		/// Searches the first column for its query text, then compares all columns within the
		/// same file row.
		/// </summary>
		private int MultiColumnSearch(DataValidationColumnDefinition[] ColumnDefinition)
		{
			// The sorted-column check turns most misses away quickly; the linear scan over all
			// rows runs only when the first value exists.
			if (SingleColumnSearch(ColumnDefinition[0], 0) < 0) return -1;
			int[] rowColumnIndicies = new int[ColumnDefinition.Length];
			for (int i = 0; i < ColumnDefinition.Length; i++)
			{
				// Maps each requested column name to its position in a stored row. Row slot i
				// holds the value read from file field textfileColumnIndicies[i], which is filed
				// under columnNames[i].
				rowColumnIndicies[i] = Array.IndexOf(columnNames, ColumnDefinition[i].ColumnName);
			}
			for (int startIndex = 0; startIndex < rows.Count; startIndex++)
			{
				bool goOn = true;
				for (int i = 0; i < ColumnDefinition.Length; i++)
				{
					// String inequality compares values, so a row matches only when every
					// requested column equals its query text exactly; the index of the first
					// matching row is returned.
					if (rows[startIndex][rowColumnIndicies[i]] != ColumnDefinition[i].QueryText)
					{
						goOn = false;
						break;
					}
				}
				if (goOn) return startIndex;
			}
			return -1;
		}

		private int SingleColumnSearch(string column, string query, int startIndex)
		{
			return Array.BinarySearch(columns[column].SortedColumn, startIndex, columns[column].SortedColumn.Length - startIndex, query);
		}

		private int SingleColumnSearch(DataValidationColumnDefinition ColumnDefinition, int startIndex)
		{
			return Array.BinarySearch(columns[ColumnDefinition.ColumnName].SortedColumn, startIndex, columns[ColumnDefinition.ColumnName].SortedColumn.Length - startIndex, ColumnDefinition.QueryText);
		}

		#region Private Felder

		/// <summary>
		/// Defaults to true, so loaded values and query text are upper-cased unless configured
		/// otherwise.
		/// </summary>
		private bool upperCase = true;
		private string path = string.Empty;
		private string columnDelimiter = "\t";
		private bool containsLineBreaks = true;
		private bool createSoundex = false;
		private Dictionary<string, ColumnContainer> columns = new Dictionary<string, ColumnContainer>();
		private bool firstColumnContainsDescription = false;
		private string[] columnNames;
		private int[] textfileColumnIndicies;
		private bool createLookex = false;
		/// <summary>
		/// Excluded from binary serialization, so a deserialized instance has no rows until
		/// Initialize runs again.
		/// </summary>
		[NonSerialized]
		private List<string[]> rows;

		#endregion Private Felder
		[SerializeToScript]
		[ShowConfiguration(typeof(StringConfiguration), "", "", "Geben Sie den Pfad zur Datei an:", 0)]
		public string Path
		{
			get { return path; }
			set
			{
				if (value == "") value = Application.StartupPath;
				path = value;
			}
		}

		[SerializeToScript]
		[Browsable(true)]
		public bool FirstColumnContainsDescription
		{
			get
			{
				return firstColumnContainsDescription;
			}
			set
			{
				firstColumnContainsDescription = value;
			}
		}

		[SerializeToScript]
		[Browsable(true)]
		public string ColumnDelimiter
		{
			get
			{
				return columnDelimiter;
			}
			set
			{
				columnDelimiter = value;
			}
		}

		[SerializeToScript]
		[Browsable(true)]
		public bool ContainsLineBreaks
		{
			get
			{
				return containsLineBreaks;
			}
			set
			{
				containsLineBreaks = value;
			}
		}

		[Browsable(true)]
		public bool CreateSoundex
		{
			get
			{
				return createSoundex;
			}
			set { createSoundex = value; }
		}

		[SerializeToScript]
		[Browsable(true)]
		public string[] ColumnNames { get => columnNames; set => columnNames = value; }

		[SerializeToScript]
		public int[] TextFileColumnIndicies
		{
			get
			{
				return textfileColumnIndicies;
			}
			set
			{
				textfileColumnIndicies = value;
			}
		}

		[SerializeToScript]
		[ShowConfiguration(typeof(BooleanConfiguration), "", "", "Create lookex", 3)]
		public bool CreateLookEx
		{
			get
			{
				return createLookex;
			}
			set
			{
				createLookex = value;
			}
		}

		public String[] this[string ColumnName]
		{
			get
			{
				return columns[ColumnName].SortedColumn;
			}
		}

		/// <summary>
		/// The file is resolved as ScriptPath plus a backslash plus Path. The checks before the try
		/// throw their own exceptions. Anything that fails inside the try is wrapped in a
		/// DataConnectionWrongConfigurationException logged to the database, and Initialized is
		/// left false.
		/// </summary>
		public override void Initialize()
		{
			if (string.IsNullOrEmpty(path)) throw new ArgumentException("path");
			if (!File.Exists((ScriptPath + "\\" + path))) throw new FileNotFoundException(string.Format(valreza_Recognition.FileNotFoundException, path), path);
			if (string.IsNullOrEmpty(columnDelimiter)) throw new DataConnectionWrongConfigurationException(valreza_Recognition.DelimiterNotConfiguredException, null, ExceptionHandlingDefaultActions.LogToDb);

			try
			{
				rows = new List<string[]>();
				char delimiter;
				// The literal {TAB} selects a tab. Any other setting must be exactly one
				// character, so a value such as ;; is rejected.
				if (columnDelimiter == "{TAB}")
				{
					delimiter = '\t';
				}
				else
				{
					if (!char.TryParse(columnDelimiter, out delimiter)) throw new DataConnectionWrongConfigurationException(valreza_Recognition.DelimiterNotConfiguredException, null, ExceptionHandlingDefaultActions.LogToDb);
				}
				using (StreamReader sr = new StreamReader((ScriptPath + "\\" + path)))
				{
					// Without line breaks, the whole file is one list of values split on the
					// delimiter and stored as a single sorted column named columnNames[0]; no rows
					// are kept in this mode.
					if (!containsLineBreaks)
					{
						string file = sr.ReadToEnd();
						string[] lines = file.Split(delimiter);
						if (columnNames == null || columnNames.Length < 1) throw new DataConnectionWrongConfigurationException("Columnnames not configured", null, ExceptionHandlingDefaultActions.LogToDb);
						columns.Add(columnNames[0], new ColumnContainer(lines, true));
					}
					else
					{
						if (textfileColumnIndicies == null || textfileColumnIndicies.Length == 0)
						{
							throw new DataConnectionWrongConfigurationException(String.Format(valreza_Recognition.ColumnIndicesNotConfiguredExceptions, Name), null, ExceptionHandlingDefaultActions.LogToDb);
						}
						string line;
						List<string>[] columnValues = new List<string>[textfileColumnIndicies.Length];

						// Line numbers are one-based, so the header skip and the row error message
						// can use them directly.
						int lineIndex = 1;
						while ((line = sr.ReadLine()) != null)
						{
							if (!firstColumnContainsDescription || lineIndex > 1)
							{
								var cols = line.Split(delimiter);
								// Each line needs at least as many fields as there are configured
								// column names; otherwise loading stops and reports the line
								// number.
								if (cols.Length < columnNames.Length)
								{
									throw new DataConnectionWrongConfigurationException(string.Format(valreza_Recognition.DataFileRowException, path, lineIndex), null, ExceptionHandlingDefaultActions.LogToDb);
								}

								int columnIndex = 0;
								string[] row = new string[textfileColumnIndicies.Length];
								// For indices [3, 0] and the line a<TAB>b<TAB>c<TAB>d with
								// upper-casing on, the row becomes [D, A], and each value is also
								// appended to its column's list.
								foreach (var index in textfileColumnIndicies)
								{
									if (columnValues[columnIndex] == null) columnValues[columnIndex] = new List<string>();
									if (upperCase)
									{
										columnValues[columnIndex].Add(cols[index].ToUpper());
									}
									else
									{
										columnValues[columnIndex].Add(cols[index]);
									}
									row[columnIndex] = columnValues[columnIndex][columnValues[columnIndex].Count - 1];

									columnIndex++;
								}
								rows.Add(row);
							}
							lineIndex++;
						}
						//Createlookex

						lineIndex = 0;
						// lineIndex is reused here as the column position, pairing each value list
						// with the column name at the same index.
						foreach (var lst in columnValues)
						{
							if (createLookex)
							{
								List<string> lookex = new List<string>();
								foreach (var str in lst)
								{
									var l = str.ToLookEx();
									if (!string.IsNullOrEmpty(l))
									{
										lookex.Add(l);
									}
								}
								if (lookex.Count > 0)
								{
									// Only the first value list that yields any LookEx values
									// creates the shared LookEx column; later lists are skipped
									// for it.
									if (!columns.ContainsKey("LookEx"))
									{
										columns.Add("LookEx", new ColumnContainer(lookex.ToArray(), true));
									}
								}
							}

							// The columns dictionary is not cleared here. A column name that is
							// already present, whether from a repeated Initialize or from
							// duplicate configured names, throws and is wrapped by the catch
							// below.
							columns.Add(columnNames[lineIndex], new ColumnContainer(lst, true));
							lineIndex++;
						}
					}
				}
				Initialized = true;
			}
			catch (Exception ex)
			{
				Initialized = false;
				throw new DataConnectionWrongConfigurationException(valreza_Recognition.CreateScriptDataConnection, ex, ExceptionHandlingDefaultActions.LogToDb);
			}
			finally
			{
				// Runs whether loading succeeded or failed.
				valreza.CaptureThis.Common.Tools.GarbageCollectorHelper.Collect(false);
			}
		}
	}
}
