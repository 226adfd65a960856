/*
 * Spreads documents over 256 by 256 folders using the low two bytes of the document id string's
 * hash.
 */
using System.IO;

namespace valreza.Workflow.Core.Storage.StorageLocationBuilder
{
    /// <summary>
    /// Structure for data
    /// \Archive\{00 .. FF}\{00 .. FF}\...
    /// </summary>
    public class StorageLocationBuilderByDocumentId : IStorageLocationBuilder
    {
        public string CreateStoragePathDirectory(DocumentContainer doc)
        {
            int hash = doc.Header.DocumentId.ToString().GetHashCode();
            int mask = 0xFF;
            // For example, hash 0x1234ABCD gives part1 0xCD and part2 0xAB, so the path is
            // "CD\\AB". Masking keeps negative hashes in the range 0 to 255.
            int part1 = hash & mask;
            int part2 = (hash >> 8) & mask;
            var result = Path.Combine(string.Format("{0:X2}", part1), string.Format("{0:X2}", part2));
            return result;
        }
    }
}
