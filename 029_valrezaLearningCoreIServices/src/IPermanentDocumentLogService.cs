/*
 * Declares inserting or updating one PermanentDocumentLog entry, without extending IService.
 */
using valreza.Learning.Domain;

namespace valreza.Learning.Core.IServices
{
    public interface IPermanentDocumentLogService
    {
        void InsertOrUpdate(PermanentDocumentLog entry);
    }
}
