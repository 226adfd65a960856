using valreza.Learning.Domain.ValueObjects.Anonymization;
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices.Anonymization
{
    /// <summary>
    /// Converts image element lists to XML and back. Anonymization reads its plate coordinates from
    /// this XML.
    /// </summary>
    public interface IImageElementImportExport
    {
        /// <summary>
        /// Erzeugt eine XML anhand einer Liste, die ImageElement enthält
        /// </summary>
        /// <param name="liste">eine Liste mit ImageElement</param>
        /// <returns>XML des ImageElement</returns>
        string ConvertToXml(IList<ImageElement> liste);

        /// <summary>
        /// Erzeugt eine Liste anhand eines XML-Files, die ImageElement enthält.
        /// </summary>
        /// <param name="xmlFile">das XML-File, das ImageElements enthält</param>
        /// <returns>Liste mit ImageElement</returns>
        IList<ImageElement> ConvertFromXml(string xmlFile);
    }
}
