/*
 * Builds CSV import/export settings from a configuration file whose first line is a header row and
 * whose other lines each describe one field. The file is looked up as given, then relative to the
 * application base directory. Defaults are filled in before reading, so a file with an empty
 * header still returns usable settings that hold no fields.
 */
using valreza.AF.Common.CSVImportExport;
using System;
using System.IO;
using System.Text;
using valreza.AF.Common.Logging;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
	public class CsvImportExportSettingsCreator
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(CsvImportExportSettingsCreator));

		public CSVImportExportSettings CreateFromConfigurationFile(string fileName)
		{
			if (!File.Exists(fileName))
			{
				// A relative name, such as one below ExportConfigurationFiles, resolves here
				// against the application base directory and not the current working directory.
				fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
				if (!File.Exists(fileName))
				{
					throw new FileNotFoundException(fileName);
				}
			}

			var settings = CreateDefaultSettings(fileName);

			using (var streamReader = new StreamReader(fileName, Encoding.Default))
			{
				// Header
				var headerString = streamReader.ReadLine();
				if (string.IsNullOrWhiteSpace(headerString))
				{
					_log.FatalFormat("ERROR: CSV configuration '{0}' has no header row.", fileName);
					return settings;
				}

				var headerExtractor = new CsvConfigurationRowExtractor(headerString);
				// The index i counts only added fields, so a row that yields null or throws leaves
				// no gap in the field positions.
				var i = 0;

				string rowString;
				while ((rowString = streamReader.ReadLine()) != null)
				{
					try
					{
						var csvField = headerExtractor.ExtractField(rowString, i);
						if (csvField == null) continue;

						settings.FieldSettings.AddField(csvField);
						i++;
					}
					catch (Exception e)
					{
						_log.FatalFormat("ERROR on line {0} ({1})", rowString, e);
					}
				}
			}
			return settings;
		}

		private static CSVImportExportSettings CreateDefaultSettings(string fileName)
		{
			var settings = new CSVImportExportSettings
			{
				Description = fileName,
				FileSettingsForExport = { AppendContent = true },
				StructureSettings =
				{
					TextFieldChar = '"',
					HasFieldHeader = true
				}
			};

			return settings;
		}
	}
}
