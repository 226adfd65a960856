/*
 * Declares a factory that yields an IResultsToDocumentWriter bound to a given
 * RecognitionContainer.
 */
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices.OrganizationLevel
{
    public interface IResultsToDocumentWriterFactory
    {
        IResultsToDocumentWriter CreateWriter(RecognitionContainer container);
    }
}
