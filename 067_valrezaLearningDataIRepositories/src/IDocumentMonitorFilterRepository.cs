/*
 * Load takes no key, so a single DocumentMonitorFilter is read and later written back through
 * Save.
 */
using valreza.CaptureThis.Common.DocumentMonitor;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories {
    public interface IDocumentMonitorFilterRepository : IRepository {
        DocumentMonitorFilter Load();
        void Save(DocumentMonitorFilter documentMonitorFilter);
    }
}
