using valreza.CaptureThis.Common.Enums;
using System;
using System.Xml;

namespace valreza.ElectronicDataInterchange.Validation
{
    /// <summary>
    /// Validierung eines EDI-Dokuments.
    /// </summary>
    public interface IElectronicDataInterchangeValidator
    {
        /// <summary>
        /// Führt die Validierung eines Xml Dokuments durch
        /// </summary>
        /// <param name="xmlDocument"></param>
        /// <param name="xmlFileUri"></param>
        /// <param name="fileTypeVersion"><see cref="FileTypeVersion"/></param>
        /// <returns><see cref="ValidationResult"/></returns>
        ValidationResult Validate(XmlDocument xmlDocument, Uri xmlFileUri, FileTypeVersion fileTypeVersion);
    }
}
