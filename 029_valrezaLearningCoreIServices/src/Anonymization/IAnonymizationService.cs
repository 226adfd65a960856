using valreza.Learning.Domain.ValueObjects.Anonymization;
using valreza.Learning.Domain.ValueObjects.Recognition;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace valreza.Learning.Core.IServices.Anonymization
{
    /// <summary>
    /// Recognizes licence plates in images, stores their coordinates, and writes anonymized copies
    /// based on those coordinates.
    /// </summary>
    public interface IAnonymizationService
    {
        /// <summary>
        /// Erkennt alle Lkw-Kennzeichen in einem Bild und speichert die Koordinaten ab.
        /// </summary>
        /// <param name="file">Das Bild als Bitmap</param>
        /// <param name="imageElement">Analyse </param>
        void RecognizeLicensePlates(Bitmap file, ImageElement imageElement);

        /// <summary>
        /// Erkennt alle Lkw-Kennzeichen in einem Bild und speichert die Koordinaten ab.
        /// </summary>
        /// <param name="imageFile">Pfad des Bildes</param>
        /// <returns>erkannte Kennzeichen</returns>
        List<ImageElement> RecognizeLicensePlates(string imageFile);

        /// <summary>
        /// Anonymisiert die Lkw-Kennzeichen in einem Bild und speichert es ab.
        /// </summary>
        /// <param name="xmlString">Bild-XML-File</param>
        /// <param name="zielordner">Bildordner des anonymisierten Bildes</param>
        /// <param name="format">Bildformat</param>
        void LicensePlateAnonymization(string xmlString, string zielordner, ImageFormat format);

        /// <summary>
        /// Recognize documents for rotation, sink and checkedImage.
        /// </summary>
        /// <param name="container">The <see cref="RecognitionContainer"/> to recognize images for.</param>
        /// <param name="recognizeLicensePlates">Should documents' license plates be recognized at this point?</param>
        void RecognizeImages(RecognitionContainer container, bool recognizeLicensePlates);
    }
}
