/*
 * Builds a FilePackageCollection from an import configuration.
 */
namespace valreza.Import.Programmability
{
    public interface IFilePackageCollector
    {
        FilePackageCollection Collect(ImportConfiguration configuration);
    }
}
