/*
 * Turns e-invoice XML into HTML with an XSLT stylesheet embedded in the assembly. For the PDF path
 * it passes the HTML bytes on to HtmlToPdfConverter. Both public methods share Transform, which
 * compiles the stylesheet anew on every call and reads the input with DTDs ignored and no
 * resolver.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Enums;

namespace valreza.ElectronicDataInterchange.Visualization
{
    /// <summary>
    /// Renders an e-invoice XML with the stylesheet Visualization/Resources/XmlToHtml.xsl to HTML, and
    /// that to PDF with <see cref="HtmlToPdfConverter"/>.
    /// </summary>
    public class XRechnungVisualizer : IXRechnungVisualizer
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(XRechnungVisualizer));

        /// <summary>
        /// Returns an empty array when the XML cannot be rendered.
        /// </summary>
        public byte[] ConvertXmlToPdf(byte[] xmlFileContent, FileTypeVersion fileTypeVersion)
        {
            // Any failure, from XML parsing to PDF conversion, is logged and turned into an empty
            // array, so callers check Length rather than catch.
            try
            {
                using (var input = new MemoryStream(xmlFileContent))
                using (var html = new MemoryStream())
                {
                    Transform(input, html);
                    return new HtmlToPdfConverter().ConvertHtmlToPdf(html.ToArray());
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                return Array.Empty<byte>();
            }
        }

        /// <summary>
        /// No catch here: errors reach the caller. File.Create overwrites an existing output, and a
        /// failed transform can leave a partly written file.
        /// </summary>
        public void ConvertXmlToHtml(string xmlFullPath, FileTypeVersion fileTypeVersion, string outputFile)
        {
            using (var input = File.OpenRead(xmlFullPath))
            using (var output = File.Create(outputFile))
            {
                Transform(input, output);
            }
        }

        private static void Transform(Stream xml, Stream html)
        {
            // A fresh XslCompiledTransform is built and compiled for each document.
            var transform = new XslCompiledTransform();
            using (var stylesheet = typeof(XRechnungVisualizer).Assembly.GetManifestResourceStream("valreza.ElectronicDataInterchange.Visualization.Resources.XmlToHtml.xsl"))
            using (var reader = XmlReader.Create(stylesheet))
            {
                transform.Load(reader);
            }

            // DTDs are skipped rather than rejected, and with no resolver no external entity or
            // document is fetched.
            using (var reader = XmlReader.Create(xml, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
            {
                // Null argument list: the stylesheet gets no XSLT parameters.
                transform.Transform(reader, null, html);
            }
        }
    }
}
