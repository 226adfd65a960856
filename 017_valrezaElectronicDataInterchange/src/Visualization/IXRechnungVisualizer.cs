using valreza.CaptureThis.Common.Enums;

namespace valreza.ElectronicDataInterchange.Visualization
{
    /// <summary>
    /// Interface for generating a PDF file from an xRechnung Xml.
    /// </summary>
    public interface IXRechnungVisualizer
    {
        /// <summary>
        /// Converts a Xml to a PDF (primarily XRechnung Xml).
        /// </summary>
        /// <param name="xmlFileContent"></param>
        /// <param name="fileTypeVersion"><see cref="FileTypeVersion"/></param>
        /// <returns>PDF file as byte[].</returns>
        byte[] ConvertXmlToPdf(byte[] xmlFileContent, FileTypeVersion fileTypeVersion);

        /// <summary>
        /// Converts a Xml to an Html (primarily XRechnung Xml).
        /// </summary>
        /// <param name="xmlFullPath"></param>
        /// <param name="fileTypeVersion"><see cref="FileTypeVersion"/></param>
        /// <param name="outputFile"></param>
        void ConvertXmlToHtml(string xmlFullPath, FileTypeVersion fileTypeVersion, string outputFile);
    }
}
