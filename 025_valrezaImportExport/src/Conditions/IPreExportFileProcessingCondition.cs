using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;

namespace valreza.ImportExport.Conditions
{
    /// <summary>
    /// Implementations decide, per document and export type, whether the export is suppressed.
    /// </summary>
    public interface IPreExportFileProcessingCondition
    {
        /// <summary>
        /// Result ist true wenn der Export nicht ausgeführt werden soll.
        /// </summary>
        bool MustSkipExport(Profile profile, DocumentContainer container, IPreExportFileProcessing exportFileProcessing, WriteLog writeLog);
    }
}
