using System.Collections.Generic;

namespace valreza.Import
{
    /// <summary>
    /// Besorgt die Sortierreihenfolge für Importfiles
    /// </summary>
    public interface IFileOrder
    {
        /// <summary>
        /// Liefert wie weit vorne die Datei sortiert sein muss
        /// </summary>
        /// <param name="fileName">Name der zu sortierenden Datei</param>
        /// <param name="allFilenames">Namen aller zu sortierenden Dateien</param>
        /// <returns>-1 wenn nicht sortiert werden soll, 0 ganz vorne und immer größer</returns>
        int GetOrderIndex(string fileName, List<string> allFilenames);

        // Soll die Sortierung auf- oder absteigend ausgeführt werden
        bool Descending { get; set; }
    }
}
