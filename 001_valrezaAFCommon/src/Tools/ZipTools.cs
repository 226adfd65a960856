using System.IO;
using valreza.AF.Common.Extensions;

namespace valreza.AF.Common.Tools
{
    /// <summary>
    /// Zip-Archive auf der Platte.
    /// </summary>
    public static class ZipTools
    {
        /// <summary>Entpackt das Archiv in das Verzeichnis; Dateien gleichen Namens werden ersetzt.</summary>
        public static void Decompress(string zipFileName, string directoryName)
        {
            File.ReadAllBytes(zipFileName).UnzipToFolder(directoryName);
        }
    }
}
