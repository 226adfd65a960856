/*
 * Builds the visual marker for a recognized value: an icon for where the value came from, a
 * background color for its validity, and a two-line translated message. Translation templates come
 * from the translation service in the IoC kernel, and colors come from the current layout
 * container.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Translation;
using valreza.AF.Common;
using System.Drawing;
using Ninject;

namespace valreza.LearningTool
{
    using Resources = valreza.LearningTool.Properties.Resources;

    public static class RecognitionSourceHelper
    {
        /// <summary>
        /// Every out parameter is assigned on every path. The image stays null when no source check
        /// matches, and the color stays the layout's ColorsForTraining_None when no validity check
        /// matches.
        /// </summary>
        public static void GetColorIconAndText(this RecognitionResult result, out Color color, out Image image, out string message)
        {
            var strings = IoC_Kernel.Kernel.Instance.TryGet<Translation.Service.ITranslationService>();
            var strTranslationSourceOfValue = strings.Translate(TranslationKeys.Wert_aus_Datenquelle_p0);
            var strTranslationValidationStatusOfValue = strings.Translate(TranslationKeys.Wert_Validierungsstatus_p0);
            var layout = CaptureThis.Common.Presentation.LayoutContainer.CurrentLayoutContainer;

            image = null;
            message = "";
            //Standardfarbe
            color = color = layout.ColorsForTraining_None;
            var source = result.RecognitionSource;
            var val = result.Validity;
            // The checks run in order and the first match wins, so a source that satisfies several
            // predicates gets the earliest icon.
            if (source.IsScriptOrCustomCode())
            {
                image = Resources.icon_FF;
            }
            else if (source.IsDatabase())
            {
                image = Resources.icon_Data;
            }
            else if (source.IsValidation() || source == RecognitionSource.Validation)
            {
                image = Resources.icon_R;
            }
            else if (source.IsImport())
            {
                image = Resources.icon_Import;
            }
            else if (source.IsLearning())
            {
                image = Resources.icon_T;
            }

            // The color is chosen independently of the icon. IsWrong takes precedence, and the
            // IsUnsafe branch uses plain white instead of a layout color.
            if (val.IsWrong())
            {
                color = layout.ColorsForTraining_Wrong;
            }
            else if (val.IsUnsafe())
            {
                color = Color.White;
            }
            else if (val.IsSafe() || val.IsUser())
            {
                color = layout.ColorsForTraining_Green;
            }
            
            // Each template receives a display name as its first placeholder, and the two
            // formatted lines are joined with the platform newline.
            message = string.Format(strTranslationSourceOfValue, source.GetDisplayName()) + System.Environment.NewLine + string.Format(strTranslationValidationStatusOfValue, val.GetDisplayName());
        }
    }
}
