/*
 * Contract for converters that take a ConversionSettings, report progress, and state which
 * document types they read and create.
 */
using valreza.AF.Common.ProcessStatus;
using valreza.Imaging.Common;

namespace valreza.Imaging.ImageConverter
{
    public interface IImageConverter : IHasProcessPercentStatusEvent
    {
        void Convert(ConversionSettings settings);
        bool CanRead(DocumentType documentType);
        bool CanCreate(DocumentType documentType);
    }
}
