/*
 * Runs an import as described by the given import configuration.
 */
namespace valreza.Import.Programmability
{
    public interface IExecuteImportConfiguration
    {
        void Execute(ImportConfiguration configuration);
    }
}
