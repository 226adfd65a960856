/*
 * Declares a disposable contract that returns import data as DataTable objects, chosen either by a
 * datasource row model or by context, client external number and last-run time, and that also
 * lists source names and client key values.
 */
using valreza.ImportExport.ExternalDataImport.Model;
using System;
using System.Collections.Generic;
using System.Data;

namespace valreza.ImportExport.RemoteObjectRepository
{
    public interface IRemoteObjectRepository : IDisposable
    {
        DataTable GetData(BaseDatasourceRowImportModel baseDatasourceRow);

        DataTable GetData(string context, string clientExternalNumber, DateTime dateTimeFromLastRun, bool isGlobal = false);

        /// <summary>
        /// The ref parameter lets an implementation hand a possibly null DateTime back to the
        /// caller through the argument.
        /// </summary>
        DataTable GetData(
            string context,
            string clientExternalNumber,
            DateTime dateTimeFromLastRun,
            bool isGlobal,
            ref DateTime? lastChangeOnValueInDataSource);

        string SourcePrefix { get; set; }  

        string SourcePostfix { get; set; }

        string MappingFileExtension { get; set; }

        bool EnableDifferenceSync { get; set; }

        List<string> GetKeysForClient(string sourceName, string clientExternalNumber, bool isGlobal, params string[] keyColumnNames);

        List<string> GetAllImportSourceNames();
    }
}
