/*
 * Builds one DataSet from several external data sources and offers a dry-run check of the same
 * sources. For each datasource row, a repository is created and disposed within the loop
 * iteration. Its table is manipulated against the DataSet built so far and then merged into it,
 * and progress is reported at 10, 15 and 20 along the way. GetTestResult instead counts the rows
 * and the non-empty values per column for each source.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using valreza.AF.Common;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.ImportExport.ExternalDataImport.DataManipulation;
using valreza.ImportExport.ExternalDataImport.Model;
using valreza.ImportExport.RemoteObjectRepository;

namespace valreza.ImportExport.ExternalDataImport
{
	public class DataLoader : IDataLoader
	{
		public const string ClientObjectColumnName = "ClientObject";
		private readonly IDataTableMerger _dataTableMerger;
		private readonly RemoteObjectRepositoryFactory _remoteObjectRepositoryFactory;
		private readonly IDataTableManipulator _dataTableManipulator;
		private readonly IExternalDataImportProgressService _externalDataImportProgressService;

		public DataLoader(IDataTableMerger dataTableMerger, RemoteObjectRepositoryFactory remoteObjectRepositoryFactory, IDataTableManipulator dataTableManipulator, IExternalDataImportProgressService externalDataImportProgressService)
		{
			_dataTableMerger = dataTableMerger;
			_remoteObjectRepositoryFactory = remoteObjectRepositoryFactory;
			_dataTableManipulator = dataTableManipulator;
			_externalDataImportProgressService = externalDataImportProgressService;
		}
		public DataSet LoadData(IEnumerable<BaseDatasourceRowImportModel> datasourceRows)
		{
			DataSet output = new DataSet();
			foreach (var datasourceRow in datasourceRows)
			{
				// A source whose GetData returns null reports only 10. The continue below also
				// skips the 15 and the 20.
				_externalDataImportProgressService.SendProgress(datasourceRow.ObjectId, 10);
				using (IRemoteObjectRepository remoteObjectRepository = _remoteObjectRepositoryFactory.CreateRemoteObjectRepository(datasourceRow))
				{
					var remoteTable = remoteObjectRepository.GetData(datasourceRow);

					if(remoteTable == null)
					{
						continue;
					}

					_externalDataImportProgressService.SendProgress(datasourceRow.ObjectId, 15);
					// Manipulations receive the accumulated output before this table is merged, so
					// they can refer to tables merged from earlier sources.
					_dataTableManipulator.PerformManipulations(output, remoteTable, datasourceRow);
					_dataTableMerger.MergeTableWithDataset(output, remoteTable);
				}
				_externalDataImportProgressService.SendProgress(datasourceRow.ObjectId, 20);
			}
			return output;
		}

		public IList<ExternalDataImportTestResult> GetTestResult(IEnumerable<BaseDatasourceRowImportModel> datasourceRows)
		{
			var output = new List<ExternalDataImportTestResult>();

			foreach (var datasourceRow in datasourceRows)
			{
				using (IRemoteObjectRepository remoteObjectRepository = _remoteObjectRepositoryFactory.CreateRemoteObjectRepository(datasourceRow))
				{
					// Each entry in the output list matches an input row by position, and a null
					// entry means that source returned no table.
					var remoteTable = remoteObjectRepository.GetData(datasourceRow);
					ExternalDataImportTestResult result = null;
					if (remoteTable != null)
					{
						result = new ExternalDataImportTestResult()
						{
							RowsCount = remoteTable.Rows.Count,
						};

						foreach(DataColumn dataTableColumn in remoteTable.Columns)
						{
							// Appending string.Empty turns null and DBNull into "", so only cells
							// with text count. For example, the values "A", DBNull and "" give a
							// count of 1.
							int nonEmptyValueCount = remoteTable.AsEnumerable().Count(dataRow => string.IsNullOrEmpty(dataRow[dataTableColumn] + string.Empty) == false);
							result.TestDetails.Add(dataTableColumn.ColumnName, nonEmptyValueCount);
						}

						var basicDatasourceRowImportModel = datasourceRow as BasicDatasourceRowImportModel;
						if(basicDatasourceRowImportModel != null)
						{
							// Only BasicDatasourceRowImportModel sources fill these fields. For
							// other sources, the properties keep their "" defaults.
							result.CompanyOrganizationalUnits2 = string.Join(", ", basicDatasourceRowImportModel.CompanyOrganizationalUnits2);
							result.CompanyOrganizationalUnits3 = string.Join(", ", basicDatasourceRowImportModel.CompanyOrganizationalUnits3);
						}
					}
					output.Add(result);
				}
			}

			return output;
		}
	}

}
