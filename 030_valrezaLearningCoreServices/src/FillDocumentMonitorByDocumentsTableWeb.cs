/*
 * Serves the document monitor through WebConnection.Proxy for loading rows and counting documents.
 * Filtering an already loaded DataTable is handed to a FillDocumentMonitorByDocumentsTable
 * instead.
 */
#region Imports

using System.Collections.Generic;
using System.Data;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.DocumentMonitor;
using valreza.Completion.DocumentMonitor.Interfaces;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;

#endregion

namespace valreza.Learning.Core.Services
{
    public class FillDocumentMonitorByDocumentsTableWeb : IFillDocumentMonitor
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FillDocumentMonitorByDocumentsTableWeb));

        public DataTable FillMonitor(Profile profile, User user, List<string> currentUserFilter, DocumentMonitorFilter filter, List<int> clientIds, bool clientsActive)
        {
           return WebConnection.Proxy.FillMonitor(profile, user, currentUserFilter, filter, clientIds);
        }

        public DataTable RunFilter(DataTable toFilter, string filter, int maxRows, List<string> columnsToIgnore = null)
        {
            // A new instance is created on each call. Filtering works on the table passed in and
            // does not go through WebConnection.Proxy.
            var r = new FillDocumentMonitorByDocumentsTable();
            return r.RunFilter(toFilter, filter, maxRows, columnsToIgnore);
        }

        public int GetDocumentCount(int processingStep , List<int> clientIds)
        {
            // The count is for one processing step across the given client ids and comes from the
            // proxy.
            return WebConnection.Proxy.GetDocumentCount(processingStep, clientIds);
        }
    }
}
