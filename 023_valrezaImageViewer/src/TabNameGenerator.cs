/*
 * Turns a FileType into a tab caption. Nine listed values each map to one translation key resolved
 * by the translation service, and any other value falls back to its enum name, untranslated. The
 * service is fetched from the shared Kernel as each instance is constructed, so
 * ITranslationService must be resolvable by then.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common;
using valreza.CaptureThis.Common.Enums;
using valreza.Translation.Service;
using valreza.Translation;
using Ninject;

namespace valreza.ImageViewer
{
    public class TabNameGenerator
    {
        private readonly ITranslationService
            _translationService =
                Kernel.Instance.Get<ITranslationService>();

        public string GetTabNameByFileType(FileType fileType)
        {
            switch (fileType)
            {
                case FileType.PdfAny:
                    return _translationService.Translate(TranslationKeys.SonstigePdf);

                case FileType.Tiff:
                    return _translationService.Translate(TranslationKeys.Tiff);

                case FileType.XmlAny:
                    return _translationService.Translate(TranslationKeys.SonstigeXml);

                // The Valid values use the Pdf keys, while the Xml values use the Xml keys.
                case FileType.ZugferdValid:
                    return _translationService.Translate(TranslationKeys.ZugferdPdf);

                case FileType.ZugferdXml:
                    return _translationService.Translate(TranslationKeys.ZugferdXml);

                case FileType.XrechnungXml:
                    return _translationService.Translate(TranslationKeys.XrechnungXml);

                case FileType.XrechnungValid:
                    return _translationService.Translate(TranslationKeys.XrechnungPdf);

                case FileType.ElectronicInvoice:
                    return _translationService.Translate(TranslationKeys.UnspecifiedElectronicInvoice);

                case FileType.CorruptedXml:
                    return _translationService.Translate(TranslationKeys.CorruptedXml);

                // Untranslated fallback: ToString() gives the member name, or digits for a cast
                // value with no named member.
                default:
                    return fileType.ToString();
            }
        }
    }
}
