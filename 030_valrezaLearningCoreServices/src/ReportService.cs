/*
 * Reads, saves and deletes report definitions, and turns a report's query into an XLSX or CSV
 * file. Each public method opens its own unit of work, gets the report repository from it, does
 * one operation, commits and disposes it. The read, save and delete methods log any exception and
 * rethrow it unchanged. CreateReportResult runs the report's query and may call LoadTemplateFile
 * first to fetch a template workbook stored with the report.
 */
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Data.UnitOfWork;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Recognition;
using System;
using System.Collections.Generic;

namespace valreza.Learning.Core.Services
{
	public class ReportService : ServiceBase.ServiceBase, IReportService
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(ReportService));
		/// <summary>
		/// The repository's list is returned as it comes; withFile is only passed through.
		/// </summary>
		public List<Report> GetAll(bool withFile)
		{
			try
			{
				using (IUnitOfWork unitOfWork = CreateUnitOfWork())
				{
					IReportRepository repository = RepositoryFactory.Get<IReportRepository>(unitOfWork);
					var result = repository.GetAll(withFile);
					unitOfWork.Commit();
					return result;
				}
			}
			catch (Exception ex)
			{
                _log.Error(ex);
				throw;
			}
		}
		public void LoadTemplateFile(Report selectedReport)
		{
			if (selectedReport == null)
			{
				throw new ArgumentNullException(nameof(selectedReport));
			}
			// An Id of 0 marks a report that was never saved, so there is no stored row to read a
			// template from.
			if (selectedReport.Id == 0)
				throw new ArgumentOutOfRangeException(nameof(selectedReport.Id), 
					selectedReport.Id, "Report musst be saved!");
            try
            {
				using (IUnitOfWork unitOfWork = CreateUnitOfWork())
				{
					IReportRepository repository = RepositoryFactory.Get<IReportRepository>(unitOfWork);
					var report = repository.Get(selectedReport.Id, true);
					// Only TemplateFile is copied onto the caller's object. If no row matches the
					// Id, selectedReport stays unchanged and no error is raised.
					if (report != null)
                    {
						selectedReport.TemplateFile = report.TemplateFile;
                    }
					unitOfWork.Commit();
				}
			}
			catch (Exception ex)
			{
                _log.Error(ex);
				throw;
			}
		}
		public void InsertOrUpdate(Report report)
		{
			// An Id above 0 updates the existing row; 0 or a negative Id inserts a new one.
			if (report.Id > 0)
			{
				Update(report);
			}
			else
			{
				Insert(report);
			}
		}
		private void Insert(Report report)
		{
			if (report == null) throw new ArgumentNullException(nameof(report));
			try
			{
				using (IUnitOfWork unitOfWork = CreateUnitOfWork())
				{
					IReportRepository repository = RepositoryFactory.Get<IReportRepository>(unitOfWork);
					repository.Insert(report);
					unitOfWork.Commit();
				}
			}
			catch (Exception ex)
			{
                _log.Error(ex);
				throw;
			}
		}
		private void Update(Report report)
		{
			if (report == null) throw new ArgumentNullException(nameof(report));
			try
			{
				using (IUnitOfWork unitOfWork = CreateUnitOfWork())
				{
					IReportRepository repository = RepositoryFactory.Get<IReportRepository>(unitOfWork);
					repository.Update(report);
					unitOfWork.Commit();
				}
			}
			catch (Exception ex)
			{
                _log.Error(ex);
				throw;
			}
		}
		public void Delete(Report report)
		{
			if (report == null) throw new ArgumentNullException(nameof(report));
			try
			{
				using (IUnitOfWork unitOfWork = CreateUnitOfWork())
				{
					IReportRepository repository = RepositoryFactory.Get<IReportRepository>(unitOfWork);
					repository.Delete(report);
					unitOfWork.Commit();
				}
			}
			catch (Exception ex)
			{
                _log.Error(ex);
				throw;
			}
		}
		public void CreateReportResult(
			Report report,
			string targetFileName)
		{
			if (report == null)
			{
				throw new ArgumentNullException(nameof(report));
			}
			if (string.IsNullOrWhiteSpace(targetFileName))
			{
				throw new ArgumentNullException(nameof(targetFileName));
			}
			// These checks run before any unit of work is opened, so bad input touches nothing.
			if (string.IsNullOrWhiteSpace(report.Query))
			{
				throw new SimpleMessageException("Query is empty");
			}
			// Unlike the save and delete methods, this method does not log exceptions before they
			// reach the caller.
			using (IUnitOfWork unitOfWork = CreateUnitOfWork())
			{
				IReportRepository repository = RepositoryFactory.Get<IReportRepository>(unitOfWork);

				var dataTable = repository.GetDataTable(report.Query);
				// The extension check ignores case: "Out.xlsx" and "OUT.XLSX" both give a
				// workbook, while "out.csv" or any other ending gives CSV.
				if(targetFileName.ToUpper().EndsWith("XLSX"))
                {
					// The template is fetched only when the report has none loaded.
					// LoadTemplateFile opens a second unit of work while this one is still open,
					// and it throws if the report was never saved.
					if (report.TemplateFile == null)
					{
						LoadTemplateFile(report);
					}
					// An empty byte array counts as no template, so the export takes the plain
					// branch below.
					if (report.TemplateFile != null && report.TemplateFile.Length != 0)
					{
						// The template bytes go to a file with a random name and the .xlsx
						// extension, because the export helper reads the template from a path.
						var templateFilePath = 
							CaptureThis.Common.CaptureThisPathHelper.GetRandomFileName()
							+ ".xlsx";
						System.IO.File.WriteAllBytes(templateFilePath, report.TemplateFile);
						CaptureThis.Common.Tools.DataTableToXLSXHelper.ExportToXLSX(
							dataTable,
							targetFileName,
							templateFilePath,
							showHiddenColumns: true
							);
					}else
                    {
						CaptureThis.Common.Tools.DataTableToXLSXHelper.ExportToXLSX(
							dataTable,
							targetFileName,
							null,
							showHiddenColumns: true
							);

					}
                }else
                {
					CaptureThis.Common.DataTableToCSVHelper.ExportToCSV(dataTable, targetFileName, true);
                }
				unitOfWork.Commit();
			}
		}
		/// <summary>
		/// The caller's SQL text is passed to the repository unchanged, and the resulting table is
		/// returned after the commit.
		/// </summary>
		public System.Data.DataTable GetDataTableFromSqlQuery(string sqlQuery)
		{
			using (IUnitOfWork unitOfWork = CreateUnitOfWork())
			{
				IReportRepository repository = RepositoryFactory.Get<IReportRepository>(unitOfWork);
				var dataTable = repository.GetDataTable(sqlQuery);
				unitOfWork.Commit();
				return dataTable;
			}
		}
		public bool TableExists(string tableName)
		{
			using (IUnitOfWork unitOfWork = CreateUnitOfWork())
			{
				IReportRepository repository = RepositoryFactory.Get<IReportRepository>(unitOfWork);
				// The table name is passed through as given; the answer comes from the repository
				// alone.
				var result = repository.TableExists(tableName);
				unitOfWork.Commit();
				return result;
			}
		}
	}

}
