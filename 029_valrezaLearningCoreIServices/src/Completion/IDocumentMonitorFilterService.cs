/*
 * Loads and saves the document monitor filter as one object through the service framework.
 */
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.DocumentMonitor;

namespace valreza.Learning.Core.IServices.Completion
{
    public interface IDocumentMonitorFilterService : IService
    {
        DocumentMonitorFilter Load();

        void Save(DocumentMonitorFilter documentMonitorFilter);
    }
}
