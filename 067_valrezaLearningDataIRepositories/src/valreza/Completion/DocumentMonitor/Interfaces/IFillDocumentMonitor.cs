/*
 * Contract that produces document-monitor DataTables: FillMonitor builds one from profile, user,
 * filter and selected client numbers, and GetDocumentCount counts by processing step and client
 * ids.
 */
using valreza.CaptureThis.Common.DocumentMonitor;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using System.Collections.Generic;
using System.Data;

namespace valreza.Completion.DocumentMonitor.Interfaces {
    public interface IFillDocumentMonitor {
        DataTable FillMonitor(Profile profile, User user, List<string> currentUserFilter,
            DocumentMonitorFilter filter, List<string> selectedClientNumbers, bool clientsActive);
        /// <summary>
        /// RunFilter reworks a given table with maxRows and column-prefix exclusions, and also
        /// returns per-column maximum-length values through the out dictionary.
        /// </summary>
        DataTable RunFilter(DataTable toFilter, DocumentMonitorFilter filter, int maxRows, List<string> ignoreColumnsThatStartsWith, Profile profile, out Dictionary<string, string> maxColumnLengthValues, List<string> clientIdFilter);
        int GetDocumentCount(int processingStep, List<int> clientId);
    }
}
