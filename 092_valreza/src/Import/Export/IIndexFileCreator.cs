/*
 * Writes an index file for a FilePackage to the destination filename.
 */
namespace valreza.Import.Export
{
    public interface IIndexFileCreator
    {
        void CreateIndexFile(FilePackage package, string destinationFilename);
    }
}
