/*
 * Builds a new MultiPageResultReader and fills it through AddPages from a file path, a byte array
 * or a stream, passing maxWords through unchanged (0 by default).
 */
using System.IO;

namespace valreza.AF.Common.PageOcr
{
    /// <summary>
    /// Erstellt einen MultiPageResultReader aus einer Datei, einem Byte-Array oder einem Stream.
    /// </summary>
    public class MultiPageResultReaderFactory
    {
        #region Methods

        public MultiPageResultReader Create(string ocrFile, int maxWords = 0)
        {
            var result = new MultiPageResultReader();
            result.AddPages(ocrFile, maxWords);

            return result;
        }

        public MultiPageResultReader Create(byte[] data, int maxWords = 0)
        {
            var result = new MultiPageResultReader();

            // The MemoryStream is disposed right after AddPages returns; a caller's stream in the
            // overload below is not disposed here.
            using (var stream = new MemoryStream(data))
            {
                result.AddPages(stream, maxWords);
            }

            return result;
        }

        public MultiPageResultReader Create(Stream stream, int maxWords = 0)
        {
            var result = new MultiPageResultReader();
            result.AddPages(stream, maxWords);

            return result;
        }

        #endregion
    }
}
