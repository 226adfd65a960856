using valreza.CaptureThis.Common.Enums;
using valreza.ElectronicDataInterchange.SchemaMapper.Model;
using System.Xml;

namespace valreza.ElectronicDataInterchange.Validation
{
    /// <summary>
    /// XSD-Validierung.
    /// </summary>
    public interface ISchemaValidator
    {
        /// <summary>
        /// Validiert ein Xml Dokument bezüglich des Schemas zur <see cref="FileTypeVersion"/>.
        /// </summary>
        /// <param name="xmlDocument">Ein XmlDocument, das gegen das Schema geprüft werden soll.</param>
        /// <param name="fileTypeVersion"><see cref="FileTypeVersion"/></param>
        /// <returns><see cref="ValidationResult"/></returns>
        ValidationResult ValidateSchema(XmlDocument xmlDocument, FileTypeVersion fileTypeVersion);
    }
}
