/*
 * Declares two void operations on a Bitmap paired with an ImageElement; ExportImage also takes a
 * target path and an ImageFormat.
 */
using System.Drawing;
using System.Drawing.Imaging;
using valreza.Learning.Domain.ValueObjects.Anonymization;

namespace valreza.Learning.Core.Services.Anonymization
{
    public interface ILicensePlateRecognition
    {
        void ExportImage(Bitmap image, ImageElement imageElement, string path, ImageFormat imageFormat);

        void RecognizeLicensePlates(Bitmap bitmap, ImageElement imageElement);
    }
}
