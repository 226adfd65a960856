/*
 * Turns a list of ImageElements into one XML string and back. Every element keeps its page, file
 * name, scaling, recognition variant, pixel region and named point lists. ConvertFromXml reads the
 * same element and attribute names that ConvertToXml writes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using valreza.Imaging.ImageRecognition;
using valreza.Learning.Core.IServices.Anonymization;
using valreza.Learning.Domain.ValueObjects.Anonymization;

namespace valreza.Learning.Core.Services.Anonymization
{
    /// <summary>
    /// Writes the image regions of a document (page, region in pixels, the shapes to hide) as the
    /// XML text that the image list field keeps, and reads them back.
    /// </summary>
    public class ImageElementImportExport : IImageElementImportExport
    {
        public string ConvertToXml(IList<ImageElement> liste)
        {
            // Layout: root ImageElements, one ImageElement per item with attributes Page,
            // FileName, ImageScaling and Variant, a Region child, and one Hide per dictionary
            // entry holding its Point children in list order.
            var root = new XElement("ImageElements",
                liste.Select(element => new XElement("ImageElement",
                    new XAttribute("Page", element.Page),
                    new XAttribute("FileName", element.FileName ?? ""),
                    new XAttribute("ImageScaling", element.ImageScaling.ToString(CultureInfo.InvariantCulture)),
                    new XAttribute("Variant", element.MatchedRecognitionVariant),
                    ToXml("Region", element.ImageRegionInPixel),
                    element.ElementsToHide.Select(hide => new XElement("Hide",
                        new XAttribute("Name", hide.Key),
                        hide.Value.Select(p => new XElement("Point", new XAttribute("X", p.X), new XAttribute("Y", p.Y))))))));
            return root.ToString();
        }

        /// <summary>
        /// Takes the XML text (as ConvertToXml writes it).
        /// </summary>
        public IList<ImageElement> ConvertFromXml(string xmlFile)
        {
            var result = new List<ImageElement>();
            // Throws on text that is not well-formed XML. Elements other than ImageElement under
            // the root are ignored.
            foreach (var element in XElement.Parse(xmlFile).Elements("ImageElement"))
            {
                var imageElement = new ImageElement
                {
                    Page = (int)element.Attribute("Page"),
                    FileName = (string)element.Attribute("FileName"),
                    ImageScaling = float.Parse((string)element.Attribute("ImageScaling"), CultureInfo.InvariantCulture),
                    MatchedRecognitionVariant = (ContourRecognitionVariant)Enum.Parse(typeof(ContourRecognitionVariant), (string)element.Attribute("Variant")),
                    ImageRegionInPixel = FromXml(element.Element("Region"))
                };
                foreach (var hide in element.Elements("Hide"))
                {
                    // The indexer is used, so if two Hide elements share a name, the later one
                    // replaces the earlier one.
                    imageElement.ElementsToHide[(string)hide.Attribute("Name")] =
                        hide.Elements("Point").Select(p => new Point((int)p.Attribute("X"), (int)p.Attribute("Y"))).ToList();
                }
                result.Add(imageElement);
            }
            return result;
        }

        private static XElement ToXml(string name, Rectangle rectangle)
        {
            return new XElement(name, new XAttribute("X", rectangle.X), new XAttribute("Y", rectangle.Y),
                new XAttribute("Width", rectangle.Width), new XAttribute("Height", rectangle.Height));
        }

        private static Rectangle FromXml(XElement element)
        {
            // A missing Region element becomes Rectangle.Empty; a Region missing one of its four
            // attributes throws.
            return element == null ? Rectangle.Empty
                : new Rectangle((int)element.Attribute("X"), (int)element.Attribute("Y"), (int)element.Attribute("Width"), (int)element.Attribute("Height"));
        }
    }
}
