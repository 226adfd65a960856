/*
 * Manages Report entities: loads them with or without their file, saves and deletes them, loads a
 * template, writes a result to a target file, and runs SQL queries into DataTables.
 */
using System.Collections.Generic;
using System.Data;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Core.IServices
{
    public interface IReportService : IService
    {
        List<Report> GetAll(bool withFile);
        void InsertOrUpdate(Report report);
        void Delete(Report report);
        void CreateReportResult(Report report, string targetFileName);
        void LoadTemplateFile(Report selectedReport);
        DataTable GetDataTableFromSqlQuery(string sqlQuery);
        bool TableExists(string tableName);
    }
}
