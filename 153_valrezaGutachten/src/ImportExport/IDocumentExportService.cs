/*
 * Declares a service that exports a file's bytes with an identifier and a barcode.
 */
namespace valreza.Gutachten.ImportExport
{
    using valreza.AF.Core.Services;

    public interface IDocumentExportService : IService
    {
        void Export(string identifier, string barcode, byte[] file);
    }
}
