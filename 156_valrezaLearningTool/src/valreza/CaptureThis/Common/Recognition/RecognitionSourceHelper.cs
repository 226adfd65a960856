/*
 * Turns a RecognitionResult into what the UI shows for it: a colour, a 16 or 24 pixel source icon,
 * and a multi-line translated message. All colours and icons come from
 * LayoutContainer.CurrentLayoutContainer, so a layout must already be set up. A null result, or
 * one whose Text is empty or whitespace, is treated as source None with default validity, gets no
 * icon, and gets a "no value" line in its message. The private helpers map a source to an icon by
 * testing its categories in a fixed order, and the first match wins.
 */
using System;
using System.Drawing;
using System.Text;
using valreza.AF.Common;
using valreza.CaptureThis.Common.Presentation;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;

namespace valreza.CaptureThis.Common.Recognition
{
    /// <summary>
    /// Dient zum ermitteln der Farben/Icons des jeweiligen RecognitionSource.
    /// </summary>
    public static class RecognitionSourceHelper
    {
        /// <summary>
        /// Gets the color, icon and text.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="color">The color.</param>
        /// <param name="image">The image.</param>
        /// <param name="message">The message.</param>
        /// <param name="imageSize">Size of the image.</param>
        public static void GetColorIconAndText(this RecognitionResult result, out Color color, out Image image, out string message, LayoutContainer.ImageSize imageSize = LayoutContainer.ImageSize.S16X16)
        {
            LayoutContainerBase _layoutContainer = LayoutContainer.CurrentLayoutContainer;

            image = null;
            message = "";

            // This starting colour stays in place when the validity is none of wrong, unsafe, safe
            // or user.
            color = _layoutContainer.ColorsForTraining_None;

            RecognitionSource recognitionSource;
            ValidityContainer validity;
            if (result == null || string.IsNullOrWhiteSpace(result.Text))
            {
                recognitionSource = RecognitionSource.None;
                validity = ValidityContainer.Default;
            }
            else
            {
                recognitionSource = result.RecognitionSource;
                validity = result.Validity;
            }

            // Any size other than these two values throws, even for empty results, before any text
            // is built.
            switch (imageSize)
            {
                case LayoutContainer.ImageSize.S16X16:
                    image = GetS16X16Images(recognitionSource);
                    break;
                case LayoutContainer.ImageSize.S24X24:
                    image = GetS24X24Images(recognitionSource);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("imageSize", imageSize, null);
            }

            // The checks run in this order, so a validity that reports both wrong and safe is
            // coloured as wrong. Unsafe values get plain white rather than a layout colour.
            if (validity.IsWrong())
            {
                color = _layoutContainer.ColorsForTraining_Wrong;
            }
            else if (validity.IsUnsafe())
            {
                color = Color.White;
            }
            else if (validity.IsSafe() || validity.IsUser())
            {
                color = _layoutContainer.ColorsForTraining_RecognizedByTraining;
            }

            ITranslationService translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

            StringBuilder sb = new StringBuilder();

            if (result == null || string.IsNullOrWhiteSpace(result.Text))
            {
                string msg1 = translationService.Translate("Kein Wert vorhanden.");
                sb.AppendLine(msg1);
                // Clears the icon chosen by the switch above, so an empty result never carries an
                // icon.
                image = null;
            }
            else
            {
                string msgPart1 = translationService.Translate(TranslationKeys.Ermittelter_Wert);
                sb.AppendLine(msgPart1 + ": " + result.GetRecognizedValueAsText());
            }

            // The source line is skipped for None and Unknown, and an empty result always has
            // source None. Example: a result with text, a database source and safe validity
            // produces three lines: the value, the source name, the status. An empty result
            // produces only the no-value line and the status line.
            if (recognitionSource != RecognitionSource.None && recognitionSource != RecognitionSource.Unknown)
            {
                string msgPart2 = translationService.Translate(TranslationKeys.Wert_aus_Datenquelle_p0);
                string source = recognitionSource.GetDisplayName();
                sb.AppendLine(string.Format(msgPart2, source));
            }
            string msgPart3 = translationService.Translate(TranslationKeys.Wert_Validierungsstatus_p0);
            string status = validity.GetDisplayName();
            sb.AppendLine(string.Format(msgPart3, status));

            message = sb.ToString();
        }

        /// <summary>
        /// Gets the s16 X16 images.
        /// </summary>
        /// <param name="recognitionSource">The recognition source.</param>
        /// <returns>Image.</returns>
        private static Image GetS16X16Images(RecognitionSource recognitionSource)
        {
            // In the 16 pixel set the two XML sources get different icons. The 24 pixel set uses
            // one XML icon for every source that IsXmlRecognitionSource accepts.
            if (recognitionSource == RecognitionSource.WithXmlTemplateField)
                return LayoutContainer.CurrentLayoutContainer.XML_FF_Source_16;

            if (recognitionSource == RecognitionSource.WithXmlTemplate)
                return LayoutContainer.CurrentLayoutContainer.XML_T_Source_16;

            if (recognitionSource.IsScriptOrCustomCode())
                return LayoutContainer.CurrentLayoutContainer.FF_Source_16;

            // Database, validation, user-fixed, user-selection and import sources all share the R
            // icon, and learning sources get the T icon. A source no check matches returns null.
            if (recognitionSource.IsDatabase())
                return LayoutContainer.CurrentLayoutContainer.R_Source_16;

            if (recognitionSource.IsValidation() || recognitionSource == RecognitionSource.UserFixed || recognitionSource == RecognitionSource.UserSelection)
                return LayoutContainer.CurrentLayoutContainer.R_Source_16;

            if (recognitionSource.IsImport())
                return LayoutContainer.CurrentLayoutContainer.R_Source_16;

            if (recognitionSource.IsLearning())
                return LayoutContainer.CurrentLayoutContainer.T_Source_16;

            return null;
        }

        /// <summary>
        /// Gets the s24 X24 images.
        /// </summary>
        /// <param name="recognitionSource">The recognition source.</param>
        /// <returns>Image.</returns>
        private static Image GetS24X24Images(RecognitionSource recognitionSource)
        {
            if (recognitionSource.IsXmlRecognitionSource())
                return LayoutContainer.CurrentLayoutContainer.XML_FF_Source_24;

            if (recognitionSource.IsScriptOrCustomCode())
                return LayoutContainer.CurrentLayoutContainer.FF_Source_24;

            if (recognitionSource.IsDatabase())
                return LayoutContainer.CurrentLayoutContainer.R_Source_24;

            if (recognitionSource.IsValidation() || recognitionSource == RecognitionSource.UserFixed || recognitionSource == RecognitionSource.UserSelection)
                return LayoutContainer.CurrentLayoutContainer.R_Source_24;

            if (recognitionSource.IsImport())
                return LayoutContainer.CurrentLayoutContainer.R_Source_24;

            if (recognitionSource.IsLearning())
                return LayoutContainer.CurrentLayoutContainer.T_Source_24;

            return null;
        }
    }
}
