using valreza.CaptureThis.Common.Enums;
using System;
using System.Xml;

namespace valreza.ElectronicDataInterchange.Validation
{
    /// <summary>
    /// Schematron-Validierung.
    /// </summary>
    public interface ISchematronValidator
    {
        /// <summary>
        /// Führt die Schematron-Validierung eines Xml Dokuments durch
        /// </summary>
        /// <param name="xmlDocument"></param>
        /// <param name="xmlFileUri"></param>
        /// <param name="fileTypeVersion"><see cref="FileTypeVersion"/></param>
        /// <returns><see cref="ValidationResult"/></returns>
        ValidationResult ValidateSchematron(XmlDocument xmlDocument, Uri xmlFileUri, FileTypeVersion fileTypeVersion);
    }
}
