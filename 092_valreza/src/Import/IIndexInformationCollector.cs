/*
 * Gathers index information for a file package under an import configuration.
 */
namespace valreza.Import
{
    public interface IIndexInformationCollector
    {
        void GetIndexInformations(FilePackage package, ImportConfiguration configuration);
    }
}
