using System.Collections.Generic;
using System.IO;

namespace valreza.AF.Common.PageOcr
{
    /// <summary>
    /// Implementierung für die Erkennung von OcrTexten bei mehrseitigen Dokumente
    /// </summary>
    public interface IMultiPageResultReader
    {
        /// <summary>
        /// Erstellt ein OcrObjekt für die angegebene page.
        /// </summary>
        /// <param name="ocrFile">Xml.ocr File, dass es auslesen soll</param>
        /// <param name="page">page - beginnend bei 0</param>
        /// <param name="maxWords">Gibt an, ab wievielen Worten wir wieder auseinandersplittern sollten</param>
        /// <returns>Liste von SinglePageResultReader</returns>
        List<SinglePageResultReader> CreateOcr(string ocrFile, int page, int maxWords);

        /// <summary>
        /// Erstellt ein Ocr- Objekt für die angegebene Page
        /// </summary>
        /// <param name="stream">Stream um es Reinzuladen</param>
        /// <param name="page">page - beginnend bei 0</param>
        /// <param name="maxWords">Gibt an, ab wievielen Worten wir wieder auseinandersplittern sollten</param>
        /// <returns>Liste von SinglePageResultReader</returns>
        List<SinglePageResultReader> CreateOcr(Stream stream, int page, int maxWords);
    }
}
