/*
 * Reads a standard file either into an existing document container or, through Load, into a new
 * one that is returned.
 */
using valreza.AF.Core.Services;
using valreza.Workflow.Core;

namespace valreza.Learning.Core.IServices.Converter
{
    public interface ICaptureThisStandardFileImporter : IService
    {
        void Import(DocumentContainer existingDocumentContainer, string welvorioFile);

        DocumentContainer Load(string welvorioFile);
    }
}
