/*
 * Exports a document container into a SQL Server table instead of a CSV file, for subclasses that
 * name the base table. Process checks the doctype and skips the export when the profile disables
 * it for that doctype. It then writes the document files to the output directory as the CSV export
 * does and calls ExportToDatabase. That method builds data tables from the configuration and
 * resolves the table name. It deletes aged rows and this document's earlier rows, creates the
 * table or adds missing columns and widens decimal columns, and stamps every row with DocumentId
 * and ExportDate. All of this runs in one unit of work that is committed at the end.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition.LineItems;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Ninject;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Translation;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Util;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
	public abstract class StandardDatabaseExportBase : StandardExportBase
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(StandardDatabaseExportBase));

		/// <summary>
		/// Base name of the target table. GetTableName collapses names that start with
		/// StandardExport or Quanetro.
		/// </summary>
		protected abstract string TableName { get; }

		public void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport)
		{
			// skipNormalExport is true on every path, including unsupported doctypes and failures.
			skipNormalExport = true;
			var documentContainerBase = documentContainer as DocumentContainer;
			if (documentContainerBase == null)
				throw new ArgumentException("Parameter documentContainer is no DocumentContainer");
			try
			{
				if (!IsDocumentDoctypeSupportedByThisExport(documentContainerBase))
					return;

				var sw = Stopwatch.StartNew();
				Setup(documentContainerBase, "Standard SQL Export");
				var doctypeId = documentContainerBase.GetDoctypeId();
				// A doctype id of 0 or less skips the per-doctype disable check. The setting key
				// is the constant followed by the doctype's Name, while GetTableName uses
				// InternalName.
				if (doctypeId > 0)
				{
					var doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
					var currentDoctype = doctypeService.GetDoctype(doctypeId);
					var currentDoctypeInternalName = currentDoctype.Name;
					// Kann durch eine profilsetting für einen doctyp deaktiviert werden.
					if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.SQL_EXPORT_DISABLE_FOR_DOCTYPE_ + currentDoctypeInternalName, false))
					{
						WriteLog($"SQL-Export deaktiviert für {doctypeId}", "Info");
						return;
					}
				}
				directoryName = PrepareOutputDirectory(directoryName, profile, documentContainerBase);
				PrepareContainer(documentContainerBase, profile);

				var documentFileExportHelper = new DocumentFileExportHelper(profile, documentContainerBase);
				string firstFileName = string.Empty;

				ResetFieldNames(documentContainerBase);
				foreach (var documentContainerFile in documentContainerBase.DocumentFiles)
				{
					if (documentContainerFile.IgnoreInExport())
					{
						WriteLog("Ignore: " + documentContainerFile.FullDetails + " in Export", "Debug");
						continue;
					}

					var fileName = documentFileExportHelper.WriteDocument(directoryName, WriteLog, documentContainerFile, false);
					SetFileNameByFileType(documentContainerBase, fileName, documentContainerFile.GetFileType());
					if (string.IsNullOrEmpty(firstFileName))
					{
						SetFileName(documentContainerBase, fileName);
						firstFileName = fileName;
					}
				}

				ExportToDatabase(profile, documentContainerBase);

				var localization = IoC_Kernel.Kernel.Instance.Get<ISystemLogTranslationHelper>();
				var resultMessage = localization.Translate(documentContainerBase
					, TranslationKeys.Export_Save_Document_To_Database_Successful
					, TranslationKeys.Export_Save_Document_To_Database_Successful);

				WriteLog(resultMessage, "Info");

				sw.Stop();
				WriteLog("DataBase-Export in " + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed), "Debug");
			}
			catch (IOException ex)
			{
				var resultMessage = ex.Message;
				_log.Error(resultMessage);
				WriteLog(resultMessage, "Error");
				SendMail(resultMessage);
				throw;
			}
			catch (Exception ex)
			{
				_log.Error(ex);
				WriteLog(ex.Message, "Error");
				SendMail(ex.ToString());
				throw;
			}
			finally
			{
			}
		}

		/// <summary>
		/// Writes the container's data into the resolved table inside one unit of work. If all the
		/// tables together hold no rows, it throws OperationCanceledException before a unit of work
		/// is created. When the table already exists, index creation and the age cleanup are best
		/// effort: errors from the index checks are logged and ignored, and a SqlException from the
		/// cleanup is logged as a warning.
		/// </summary>
		private void ExportToDatabase(Profile profile, DocumentContainer documentContainer)
		{
			IDataTableImportExportCreator dataTableCreator = new DataTableForDatabaseImportExportCreator();
			var dataTables = GetDataTablesByConfig(profile, documentContainer, dataTableCreator);

			if (dataTables.Sum(x => x.DataTable.Rows.Count) <= 0)
			{
				throw new OperationCanceledException("Keine Daten für den Export vorhanden!");
			}

			var whitespaceReplaceString = profile.GetCustomSettingValue(ProfileCustomSettingConstants.EXPORT_SQL_WHITESPACE_REPLACE_STRING, "_");

			string tableName = GetTableName(profile, documentContainer);

			string connectionString = profile.GetCustomSettingValue(ProfileCustomSettingConstants.EXPORT_CONNECTION_STRING, "");
			// The default of -1, or any value of 0 or less, turns deleting old rows off. A value
			// of 30, for example, deletes rows whose ExportDate is more than 30 days before now.
			var dataXDaysToHoldInternalDb = profile.GetCustomSettingValue(ProfileCustomSettingConstants.EXPORT_TO_INTERNALDB_MAXDAYS_TO_HOLD, -1);
			UnitOfWorkHelper unitOfWorkHelper = new UnitOfWorkHelper();
			using (var unitOfWork = CreateUnitOfWork(unitOfWorkHelper, connectionString))
			{
				using (var sqlTableRepository = new DataTableRepository(unitOfWork))
				{
					if (sqlTableRepository.SqlTableExists(tableName))
					{
						try
						{
							try
							{
								sqlTableRepository.CheckForIndexCreation(tableName, "DocumentId");
								sqlTableRepository.CheckForIndexCreation(tableName, "Barcode");
								sqlTableRepository.CheckForIndexCreation(tableName, "ExternalArchiveKey");
							}
							catch (Exception e)
							{
								_log.Error(e);
							}
							if (dataXDaysToHoldInternalDb > 0)
							{
								var dateBefore = DateTime.Now.Subtract(TimeSpan.FromDays(dataXDaysToHoldInternalDb));
								sqlTableRepository.DeleteByColumnValue(tableName, "ExportDate", dateBefore, "<");
							}
						}
						catch (SqlException e)
						{
							_log.Warn(e);
						}
						// Deleting this DocumentId's rows first makes a repeated export
						// replace the rows instead of adding duplicates; a failure here fails the export.
						sqlTableRepository.DeleteByColumnValue(tableName, "DocumentId", documentContainer.Header.DocumentId, "=");

					}
					// One timestamp is taken for all tables, so every row written by this export
					// carries the same ExportDate.
					var now = DateTime.Now;
					foreach (var dataTablePair in dataTables)
					{
						// Every data table goes to the same SQL table, so the column sets of
						// different configurations are merged into it through the missing-column
						// update.
						dataTablePair.DataTable.TableName = tableName;

						var sqlColumns = GetSqlColumns(dataTablePair, documentContainer, profile, whitespaceReplaceString);
						AddColumWithValue(dataTablePair.DataTable, sqlColumns, "DocumentId", typeof(Guid)
							, documentContainer.Header.DocumentId, whitespaceReplaceString);
						AddColumWithValue(dataTablePair.DataTable, sqlColumns, "ExportDate", typeof(DateTime)
							, now, whitespaceReplaceString);

						// The existence check is repeated for each table because the first table
						// may have created it. Later tables then only add missing columns and
						// widen decimals.
						if (!sqlTableRepository.SqlTableExists(tableName))
						{
							sqlTableRepository.CreateTable(tableName, sqlColumns);
						}
						else
						{
							var missingColumns = sqlTableRepository.GetMissingColumns(tableName, sqlColumns);
							if (missingColumns.Count > 0)
							{
								sqlTableRepository.UpdateSqlTableColumns(tableName, missingColumns);
							}

							var decimalColumnsForUpdate = sqlTableRepository.GetDecimalColumnsForUpdate(tableName, sqlColumns);
							if (decimalColumnsForUpdate.Count > 0)
							{
								// tableName, columns, increaseDecimalDigitsIfValuesAlreadyExists
								sqlTableRepository.UpdateSqlTableDecimalPrecision(tableName, decimalColumnsForUpdate, true);
							}
						}
						
						sqlTableRepository.WriteToSqlTable(dataTablePair.DataTable);
					}
				}
				// Commit is reached only after every table has been written. An exception in any
				// table leaves the using block without calling it.
				unitOfWork.Commit();
			}
		}

		/// <summary>
		/// Table names starting with "StandardExport" or "Quanetro" collapse to "StandardExport". A
		/// per-doctype setting "&lt;name&gt;_&lt;InternalName&gt;" wins, then the general setting,
		/// then that default.
		/// </summary>
		private string GetTableName(Profile profile, DocumentContainer documentContainer)
		{

			var tableName = TableName;
			string vtableName;
			if (tableName.StartsWith("StandardExport") || tableName.StartsWith("Quanetro"))
			{
				vtableName = "StandardExport";
			}
			else
			{
				vtableName = tableName;
			}

			string tableNameCustomSetting = string.Empty;
			string doctypeInternalName = string.Empty;

			// Doctype
			var doctypeId = documentContainer.GetDoctypeId();
			if (doctypeId > 0)
			{
				var doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
				var doctype = doctypeService.GetDoctype(doctypeId);
				doctypeInternalName = doctype.InternalName;
				tableNameCustomSetting = profile.GetCustomSettingValue(ProfileCustomSettingConstants.EXPORT_TO_INTERNALDB_NAME + "_" + doctypeInternalName, vtableName);
			}

			// The per-doctype lookup defaults to vtableName, so this general setting applies when
			// no doctype is known or when the per-doctype lookup returns a blank value.
			if (string.IsNullOrWhiteSpace(tableNameCustomSetting))
			{
				tableNameCustomSetting = profile.GetCustomSettingValue(ProfileCustomSettingConstants.EXPORT_TO_INTERNALDB_NAME, vtableName);
			}

			// For example, TableName StandardExportX collapses to StandardExport. A setting value
			// of Invoices then differs from it, so the override is logged and Invoices is
			// returned.
			if (vtableName != tableNameCustomSetting)
			{
				_log.Info("Use Table: " + tableNameCustomSetting + " for Export by " + ProfileCustomSettingConstants.EXPORT_TO_INTERNALDB_NAME);
				vtableName = tableNameCustomSetting;
			}

			return vtableName;
		}

		/// <summary>
		/// Uses the connection string from the profile when it is set. A blank or whitespace value
		/// falls back to the helper's default SQL Server unit of work.
		/// </summary>
		private static IUnitOfWork CreateUnitOfWork(UnitOfWorkHelper unitOfWorkHelper, string connectionString)
		{
			IUnitOfWork unitOfWork;
			if (!string.IsNullOrWhiteSpace(connectionString))
			{
				unitOfWork = unitOfWorkHelper.CreateUnitOfWork(UnitOfWorkType.SqlServer, connectionString);
			}
			else
			{
				unitOfWork = unitOfWorkHelper.CreateUnitOfWork(UnitOfWorkType.SqlServer);
			}

			return unitOfWork;
		}

		/// <summary>
		/// Adds a column holding one fixed value to both the SQL column list and the data table,
		/// skipping either add when a column of that name already exists, and then overwrites that
		/// column in every row. A DocumentId or ExportDate column that comes from the configuration
		/// therefore keeps its SQL definition but receives the container's id or the export time.
		/// </summary>
		private void AddColumWithValue(DataTable dataTable, List<SqlColumn> sqlColumns, string columnName, Type type, object value, string whitespaceReplaceString)
		{
			var sqlColumn = new SqlColumn(columnName, type, whitespaceReplaceString);
			if (!sqlColumns.Any(x => x.ColumnName == columnName))
				sqlColumns.Add(sqlColumn);

			if (!dataTable.Columns.Cast<DataColumn>().Any(x => x.ColumnName == columnName))
			{
				var newColumn = dataTable.Columns.Add(columnName, type);
			}

			foreach (DataRow dataTableRow in dataTable.Rows)
			{
				dataTableRow[columnName] = value;
			}
		}

		/// <summary>
		/// Builds one SqlColumn for each configured field from its destination name, type, length
		/// and decimal digits. When the container has no doctype, the profile's default doctype is
		/// used, and an OperationCanceledException is thrown if none is found. For amount or number
		/// format fields that use an export format, the decimal digits come from that doctype's
		/// amount format provider instead of the configuration, so a configured 2 becomes 4 if the
		/// provider specifies 4.
		/// </summary>
		private static List<SqlColumn> GetSqlColumns(ImportExportSettingsDataTablePair valuePair, DocumentContainer documentContainer, Profile currentProfile, string whiteSpaceReplaceString)
		{
			var doctypeId = documentContainer.GetDoctypeId();

			// Ist kein anzulegenden Dokumenttypen bekannt, soll der Default Doctype verwendet werden
			if (doctypeId <= 0)
			{
				var doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
				Doctype defaultDoctype = doctypeService.GetDefaultDoctype(currentProfile);
				if (defaultDoctype != null)
					doctypeId = defaultDoctype.Id;

				if (doctypeId <= 0)
					throw new OperationCanceledException("Dokumenttyp konnte nicht ermittelt werden");
			}

			var sqlColumns = new List<SqlColumn>();
			var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
			var completionFieldBehaviorService = IoC_Kernel.Kernel.Instance.Get<ICompletionFieldBehaviorService>();
			foreach (var csvField in valuePair.CSVImportExportSettings.FieldSettings.Fields)
			{
				int? decimalDigits = (csvField.DecimalDigits);

				if (ImportExportFieldFormatterService.UseExportFormat(csvField))
				{
					var sourceField = fieldService.GetFieldByInternalName(csvField.SourceFieldname);
					if (sourceField != null && sourceField.IsFormatField() && sourceField.IsAmountOrNumberType())
					{
						DoctypeDisplaySettingContainer settingContainer = completionFieldBehaviorService.GetSettingContainer(sourceField.Id, null);
						// Null-conditional access leaves the configured digits unchanged when
						// there is no setting container, no entry for the doctype or no export
						// format.
						var exportFormat = settingContainer?[doctypeId]?.ExportFormat;
						if (exportFormat?.FormatProvider is valreza.CaptureIntelligence.Services.FormatProvider.AmountFormatProviderBase amountFormatProvider)
						{
							decimalDigits = amountFormatProvider.DecimalDigits;
						}
					}
				}
				SqlColumn sqlColumn = new SqlColumn(csvField.DestinationFieldname, csvField.FieldType, whiteSpaceReplaceString, csvField.Length, decimalDigits);
				sqlColumns.Add(sqlColumn);
			}

			return sqlColumns;
		}
	}
}
