/*
 * Derives a storage directory path string from a document container.
 */
namespace valreza.Workflow.Core.Storage.StorageLocationBuilder
{
    public interface IStorageLocationBuilder
    {
        string CreateStoragePathDirectory(DocumentContainer doc);
    }
}
