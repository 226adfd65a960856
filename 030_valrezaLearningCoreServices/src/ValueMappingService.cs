/*
 * Loads value-mapping entries, either from the repository or from UTF-8 CSV files with Context,
 * InputValue and OutputValue columns, and resolves an input value to its output value. The
 * file-based loaders derive a file name ending in .mapping from the context. They fall back
 * through several locations and finally Global.mapping. The two-argument loader keeps only entries
 * for the given context or with a blank context, and GetMappedValue then picks one entry from such
 * a list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text;
using valreza.AF.Common.CSV;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.ValueMapping;

namespace valreza.Learning.Core.Services
{
	public class ValueMappingService : valreza.Learning.Core.ServiceBase.ServiceBase, IValueMappingService
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(ValueMappingService));
		public List<ValueMappingEntry> GetAll()
		{
			try
			{
				// A write unit of work is opened even for this read; any failure is logged and
				// rethrown.
				using (var unitOfWork = CreateUnitOfWork(AF.Data.UnitOfWork.UnitOfWorkType.Write))
				{
					var repository = RepositoryFactory.Get<IValueMappingRepository>(unitOfWork);

					var valueMappingEntries = repository.GetAll();

					unitOfWork.Commit();

					return valueMappingEntries;
				}
			}
			catch (Exception e)
			{
				_log.Error(e);
				throw;
			}
		}

		/// <summary>
		/// Appends .mapping unless the text already ends with it (case-sensitive), e.g. Invoice
		/// becomes Invoice.mapping while Invoice.mapping stays unchanged. A relative result is
		/// resolved against the current directory.
		/// </summary>
		public string GetMappingFile(string context)
		{
			var mappingFile = context;
			var extension = ".mapping";
			if (!mappingFile.EndsWith(extension))
			{
				mappingFile += extension;
			}
			return mappingFile;
		}

		/// <summary>
		/// Returns every entry in the file without filtering by context, and an empty list when the
		/// file does not exist.
		/// </summary>
		public List<ValueMappingEntry> GetAllForContext(string context)
		{
			string mappingFile = GetMappingFile(context);

			List<ValueMappingEntry> valueMappingEntries;
			if (File.Exists(mappingFile))
			{
				valueMappingEntries = GetAllFromCSVFile(mappingFile);
			}
			else
			{
				valueMappingEntries = new List<ValueMappingEntry>();
				_log.WarnFormat("Keine Mapping Datei vorhanden!");
			}

			return valueMappingEntries;
		}

		public List<ValueMappingEntry> GetAllForContext(string mappingFile, string context)
		{
			if (string.IsNullOrWhiteSpace(mappingFile))
			{
				mappingFile = GetMappingFile(context);
			}

			// Fallback order: the given or derived file, then <context>.mapping in the folder
			// found by the marker-file search, then <context>.mapping beside the given file, then
			// Global.mapping in the current directory. If none exists the result is an empty list.
			if (!File.Exists(mappingFile))
			{
				var fileName = context + ".mapping";
				var projectPath = DebugCTTools.GetPathByMarkerFile(fileName);
				if (projectPath != null)
				{
					projectPath = Path.Combine(projectPath, fileName);
				}

				// File.Exists returns false for null, so a failed marker search simply falls
				// through to the next location.
				if (File.Exists(projectPath))
				{
					mappingFile = projectPath;
				}
				else
				{
					var path = new FileInfo(mappingFile).Directory.FullName;
					if (path != null)
					{
						var projectPath2 = Path.Combine(path, fileName);

						if (File.Exists(projectPath2))
						{
							mappingFile = projectPath2;
						}
					}
				}
			}

			if (!File.Exists(mappingFile))
			{
				var text = string.Format("Mappingdatei '{0}' nicht vorhanden!", mappingFile);
				_log.InfoFormat(text);

				if (File.Exists("Global.mapping"))
				{
					text = string.Format("Verwendet Global.mapping!");
					mappingFile = "Global.mapping";
					_log.InfoFormat(text);
				}
				else
				{
					mappingFile = string.Empty;
				}
			}

			// Example: for context Invoice, entries with Context invoice or a blank Context are
			// kept, while entries with Context Order are dropped.
			var valueMappingEntries = !string.IsNullOrWhiteSpace(mappingFile) ? GetAllFromCSVFile(mappingFile) : new List<ValueMappingEntry>();

			//Gibt current Context und globale Eintragungen zurück
			var valueMappingEntriesForContext = valueMappingEntries.Where(x => (string.IsNullOrWhiteSpace(x.Context)) || string.Equals(x.Context, context, StringComparison.InvariantCultureIgnoreCase)).ToList();

			return valueMappingEntriesForContext;
		}

		public List<ValueMappingEntry> GetAllFromCSVFile(string fileName)
		{
			try
			{
				var valueMappingEntries = new List<ValueMappingEntry>();

				var csvConfig = new CSVConfig();
				csvConfig.Encoding = Encoding.UTF8;

				var converter = new CSVtoDataTableConverter();

				var dataTable = converter.ReadFromFile(fileName, csvConfig);

				// Each of the three columns must exist, or the DataRow indexer throws and the
				// exception is logged and rethrown. Empty cells (DBNull) become empty strings, and
				// IsGlobal is not set from the file.
				foreach (DataRow row in dataTable.Rows)
				{
					var valueMappingEntry = new ValueMappingEntry();

					valueMappingEntry.Context = row["Context"]?.ToString() ?? "";
					valueMappingEntry.InputValue = row["InputValue"]?.ToString() ?? "";
					valueMappingEntry.OutputValue = row["OutputValue"]?.ToString() ?? "";

					valueMappingEntries.Add(valueMappingEntry);
				}
				return valueMappingEntries;
			}
			catch (Exception e)
			{
				_log.Error(e);
				throw;
			}
		}

		/// <summary>
		/// Sucht zuerst nach ValueMappingEntry eines bestimmten Kontexts (Jobtype)
		/// danach nach einem globalen ValueMappingEntry und gibt den entsprechenden OutputValue zurück
		/// </summary>
		/// <param name="valueMappingEntries"></param>
		/// <param name="context"></param>
		/// <param name="inputValue"></param>
		/// <returns>OutputValue</returns>
		public string GetMappedValue(IList<ValueMappingEntry> valueMappingEntries, string context, string inputValue)
		{
			// Returns an empty string when neither pass matches. Example: with entries (A, x, 1)
			// and (blank, x, 2), context a and input X give 1, while context B gives 2 with a
			// warning.
			var mappedValue = "";
			// The first pass requires the context to match and prefers non-global entries; the
			// second accepts global ones, flagged or with an empty context, for any context, and
			// the first match in list order wins.
			var miEntry = valueMappingEntries.FirstOrDefault(x => string.Equals(x.Context, context, StringComparison.InvariantCultureIgnoreCase)
																&& string.Equals(x.InputValue, inputValue, StringComparison.InvariantCultureIgnoreCase)
																&& !x.IsGlobal);
			if (miEntry == null)
			{
				miEntry = valueMappingEntries.FirstOrDefault(x => string.Equals(x.InputValue, inputValue, StringComparison.InvariantCultureIgnoreCase)
																&& (x.IsGlobal || string.IsNullOrWhiteSpace(x.Context)));
				if (miEntry != null)
				{
					_log.WarnFormat("Kein Mapping für {0} vorhanden! Verwende globalen Eintrag!", inputValue);
				}
			}

			if (miEntry != null)
			{
				mappedValue = miEntry.OutputValue;
				_log.InfoFormat("Mapping für {0} auf {1}!", inputValue, miEntry.OutputValue);
			}
			else
			{
				_log.WarnFormat("Kein Mapping für {0} vorhanden!", inputValue);
			}

			return mappedValue;
		}
	}
}
