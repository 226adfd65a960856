using valreza.CaptureThis.Common.Enums;
using System.Collections.Generic;
using System.Xml;

namespace valreza.ElectronicDataInterchange.SchemaMapper
{
    /// <summary>
    /// Performs freeform recognition by an XML document.
    /// </summary>
    public interface IXmlFreeformRecognition
    {
        /// <summary>
        /// Performs the freeform recognition on a byte array
        /// and deactivate lineitems if demanded.
        /// </summary>
        /// <param name="xmlFile">XML file as byte array.</param>
        /// <param name="fileTypeVersion"><see cref="FileTypeVersion"/></param>
        /// <param name="deactivateLineItems">Deactivate lineitem recognition for performance reasons.</param>
        /// <returns><see cref="SchemaMapperResultsPerFieldInternalName"/></returns>
        SchemaMapperResultsPerFieldInternalName GetValuesFromXmlFile(byte[] xmlFile, FileTypeVersion fileTypeVersion, bool deactivateLineItems);

        /// <summary>
        /// Performs the freeform recognition on an xml document
        /// and deactivate lineitems if demanded.
        /// </summary>
        /// <param name="xmlDocument">XML document as an object.</param>
        /// <param name="fileTypeVersion"><see cref="FileTypeVersion"/></param>
        /// <param name="deactivateLineItems">Deactivate lineitem recognition for performance reasons.</param>
        /// <returns><see cref="SchemaMapperResultsPerFieldInternalName"/></returns>
        SchemaMapperResultsPerFieldInternalName GetValuesFromXmlFile(XmlDocument xmlDocument, FileTypeVersion fileTypeVersion, bool deactivateLineItems);

        /// <summary>
        /// Gets the full text from a document.
        /// </summary>
        /// <param name="xmlFile">The XML file as byte array.</param>
        /// <returns>Concatenated text (with spaces) from the XML document.</returns>
        string GetFulltext(byte[] xmlFile);

        /// <summary>
        /// Gets the full text from a document.
        /// </summary>
        /// <param name="xmlDocument"></param>
        /// <returns>Concatenated text (with spaces) from the XML document.</returns>
        string GetFulltext(XmlDocument xmlDocument);

        /// <summary>
        /// Collect all values from an XML document.
        /// </summary>
        /// <param name="xmlDocument">XML document as an object.</param>
        /// <returns>List of values.</returns>
        IList<string> GetAllXmlValues(XmlDocument xmlDocument);
    }
}
