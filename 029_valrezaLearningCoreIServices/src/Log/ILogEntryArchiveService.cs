/*
 * Contract with one operation that archives old log entries.
 */
using valreza.AF.Core.Services;

namespace valreza.Learning.Core.IServices.Log
{
    public interface ILogEntryArchiveService
    {
        void ArchiveOldLogEntries();
    }
}
