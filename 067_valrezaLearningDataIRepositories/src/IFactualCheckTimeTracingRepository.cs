using System;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories {
    /// <summary>
    /// Repository for archiving the time it takes for factual checks on documents.
    /// </summary>
    public interface IFactualCheckTimeTracingRepository : IRepository, IDisposable {
        /// <summary>
        /// Returns null when the document has no factual check recorded yet. Insert starts tracing
        /// for a document and Update completes it.
        /// </summary>
        DateTime? GetLastFactualCheckForDocument(string archiveId);
        void InsertFactualCheckTimeTracing(string archiveId);
        void UpdateFactualCheckTimeTracing(string archiveId);
    }
}
