using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using valreza.Imaging.ImageRecognition;
using valreza.Learning.Core.IServices.Anonymization;
using valreza.Learning.Domain.ValueObjects.Anonymization;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.Services.Anonymization
{
    /// <summary>
    /// Finds licence plates (long, thin four-cornered shapes) in the photos of a document through
    /// the contour recognition of the imaging part, and blacks them out.
    /// </summary>
    public class AnonymizationService : IAnonymizationService
    {
        // Edge thresholds, the smallest area and the shape limits of a plate: plates are far wider
        // than high (at least 2.5 times) and lie nearly level.
        private static readonly ContourRecognitionSettings PlateSettings = new ContourRecognitionSettings
        {
            Obergrenze = 180,
            Untergrenze = 120,
            MinSizeForAreaInPx = 250,
            MaximumAngle = 30,
            Ratio = 2.5,
            MaxDif = 10
        };

        /// <summary>
        /// Records each plate found in the bitmap on the image element (its corners relative to the
        /// bitmap) with the recognition variant that found it.
        /// </summary>
        public void RecognizeLicensePlates(Bitmap file, ImageElement imageElement)
        {
            ContourContainer contours = new ContourRecognizer().RecognizeRectangles(file, PlateSettings);
            foreach (var contour in contours)
            {
                imageElement.ElementsToHide[contour.Name] = contour.Points.ToList();
                imageElement.MatchedRecognitionVariant |= contour.RecognitionVariant;
            }
        }

        /// <summary>
        /// One image element per page of the image file, each with the plates found on it.
        /// </summary>
        public List<ImageElement> RecognizeLicensePlates(string imageFile)
        {
            var result = new List<ImageElement>();
            using (var image = Image.FromFile(imageFile))
            {
                int pageCount = image.GetFrameCount(FrameDimension.Page);
                for (int page = 0; page < pageCount; page++)
                {
                    image.SelectActiveFrame(FrameDimension.Page, page);
                    using (var bitmap = new Bitmap(image))
                    {
                        var imageElement = new ImageElement
                        {
                            Page = page + 1,
                            FileName = imageFile,
                            ImageScaling = 1,
                            ImageRegionInPixel = new Rectangle(0, 0, bitmap.Width, bitmap.Height)
                        };
                        RecognizeLicensePlates(bitmap, imageElement);
                        result.Add(imageElement);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Writes each image region of the XML (ImageElementImportExport) into the target folder,
        /// with its shapes to hide filled black.
        /// </summary>
        public void LicensePlateAnonymization(string xmlString, string zielordner, ImageFormat format)
        {
            Directory.CreateDirectory(zielordner);
            int number = 0;
            foreach (var imageElement in new ImageElementImportExport().ConvertFromXml(xmlString))
            {
                using (var image = Image.FromFile(imageElement.FileName))
                {
                    image.SelectActiveFrame(FrameDimension.Page, Math.Max(0, imageElement.Page - 1));
                    var region = imageElement.ImageRegionInPixel.IsEmpty ? new Rectangle(0, 0, image.Width, image.Height) : imageElement.ImageRegionInPixel;
                    using (var bitmap = new Bitmap(region.Width, region.Height))
                    using (var graphics = Graphics.FromImage(bitmap))
                    {
                        graphics.DrawImage(image, new Rectangle(0, 0, region.Width, region.Height), region, GraphicsUnit.Pixel);
                        foreach (List<Point> shape in imageElement.ElementsToHide.Values.Where(s => s.Count > 2))
                        {
                            graphics.FillPolygon(Brushes.Black, shape.ToArray());
                        }
                        number++;
                        string name = Path.GetFileNameWithoutExtension(imageElement.FileName) + "_" + imageElement.Page + "_" + number + "." + format.ToString().ToLowerInvariant();
                        bitmap.Save(Path.Combine(zielordner, name), format);
                    }
                }
            }
        }

        /// <summary>
        /// The anonymization during recognition (recognition setting UseAnonymization) needs the
        /// photo regions of the document, which no part finds yet.
        /// </summary>
        public void RecognizeImages(RecognitionContainer container, bool recognizeLicensePlates)
        {
            throw new NotSupportedException("The photo regions of a recognized document are not found.");
        }
    }
}
