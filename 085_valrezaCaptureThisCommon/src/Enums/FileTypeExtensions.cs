/*
 * Extension methods on FileType that sort file types into groups for the viewer, for export and
 * for XML handling, and that map a type to a translated tab label. CanBeShownInViewer and
 * GetViewerFileType both work from the same six types that IsHumanReadable accepts, and every
 * other type falls through to a default. GetTabNameByFileType resolves its translation service
 * from the global Ninject kernel, so that kernel has to be set up before any label is requested.
 */
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.IoC_Kernel;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;

namespace valreza.CaptureThis.Common.Enums
{
    public static class FileTypeExtensions
    {
        /// <summary>
        /// Delegates to IsHumanReadable, so viewer eligibility and the human-readable list stay the
        /// same set; editing that list changes both answers.
        /// </summary>
        public static bool CanBeShownInViewer(this FileType fileType)
        {
            return fileType.IsHumanReadable();
        }

        /// <summary>
        /// The two case groups together cover the six types that IsHumanReadable accepts. Any other
        /// value, including Welvorio, Eml, Csv and undefined numeric values, falls through to Xml.
        /// </summary>
        public static ViewerFileType GetViewerFileType(this FileType fileType)
        {
            switch (fileType)
            {
                case FileType.Pdf:
                case FileType.TIFF:
                case FileType.ZugferdPdf:
                    return ViewerFileType.SinglePage;

                case FileType.HumanReadableRepresentationPdf:
                case FileType.ZugferdHumanReadableRepresentation:
                case FileType.CompactHumanReadableRepresentation:
                    return ViewerFileType.TextRepresentation;
            }

            return ViewerFileType.Xml;
        }

        public static bool IsHumanReadable(this FileType fileType)
        {
            return fileType == FileType.Pdf
                   || fileType == FileType.ZugferdPdf
                   || fileType == FileType.TIFF
                   || fileType == FileType.ZugferdHumanReadableRepresentation
                   || fileType == FileType.HumanReadableRepresentationPdf
                   || fileType == FileType.CompactHumanReadableRepresentation;
        }

        /// <summary>
        /// This viewer exclusion covers more types than IgnoreInExport, which drops only Welvorio.
        /// </summary>
        public static bool IgnoreInViewer(this FileType fileType)
        {
            return fileType == FileType.Welvorio
                   || fileType == FileType.Eml
                   || fileType == FileType.Csv;
        }

        /// <summary>
        /// This set shares no member with IsHumanReadable, so a type cannot be both XML and
        /// human-readable.
        /// </summary>
        public static bool IsXmlFileType(this FileType fileType)
        {
            return fileType == FileType.Xml
                   || fileType == FileType.CorruptedXml
                   || fileType == FileType.UnspecifiedElectronicInvoiceXml
                   || fileType == FileType.XrechnungXml
                   || fileType == FileType.ZugferdXml
                   || fileType == FileType.Ksef
                   || fileType == FileType.EbInterface;
        }

        /// <summary>
        /// Welvorio is the only type skipped on export, while Eml and Csv are still exported.
        /// </summary>
        public static bool IgnoreInExport(this FileType fileType)
        {
            return fileType == FileType.Welvorio;
        }

        public static string GetTabNameByFileType(this FileType fileType)
        {
            // The service is fetched from the kernel on every call, and the kernel needs an
            // ITranslationService binding to supply it.
            var ts = Kernel.Instance.Get<ITranslationService>();

            switch (fileType)
            {
                case FileType.Pdf:
                    return ts.Translate(TranslationKeys.SonstigePdf);

                case FileType.TIFF:
                    return ts.Translate(TranslationKeys.Tiff);

                case FileType.Xml:
                    return ts.Translate(TranslationKeys.SonstigeXml);

                case FileType.ZugferdPdf:
                    return ts.Translate(TranslationKeys.ZugferdPdf);

                case FileType.ZugferdXml:
                    return ts.Translate(TranslationKeys.ZugferdXml);

                case FileType.XrechnungXml:
                    return ts.Translate(TranslationKeys.XrechnungXml);

                case FileType.Ksef:
                    return ts.Translate(TranslationKeys.KSeFXml);

                case FileType.EbInterface:
                    return ts.Translate(TranslationKeys.EbInterfaceXml);

                // Both representation types share one label, so two tabs of these types show the
                // same name.
                case FileType.HumanReadableRepresentationPdf:
                case FileType.ZugferdHumanReadableRepresentation:
                    return ts.Translate(TranslationKeys.HumanReadableRepresentation);

                case FileType.CompactHumanReadableRepresentation:
                    return ts.Translate(TranslationKeys.CompactRepresentation);

                case FileType.UnspecifiedElectronicInvoiceXml:
                    return ts.Translate(TranslationKeys.UnspecifiedElectronicInvoice);

                case FileType.CorruptedXml:
                    return ts.Translate(TranslationKeys.CorruptedXml);
            }

            // Types with no case here, such as Welvorio, Eml and Csv, get their enum member name
            // without translation.
            return fileType.ToString();
        }
    }
}
