/*
 * Shows an icon on a label that marks where a field's value came from, with a tooltip naming that
 * source and optionally its validation. The current source is kept in a field. Setting
 * RecognitionSource redraws only when the value changes, while SetValues always redraws and also
 * adds validity to the tooltip. SetRecognitionSourceIcon maps each source to an icon from the
 * current layout container and a translated category, or hides the label for invalid and unlisted
 * sources. Reset hides the icon and restores the stored source to its default without redrawing.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Tools;

using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;

using valreza.Translation;
using valreza.Translation.Service;

using Ninject;

namespace valreza.CompletionV2.WinForm.BaseControls
{
    using LayoutContainer = valreza.CaptureThis.Common.Presentation.LayoutContainer;
    public class RecognitionSourceIcon : System.Windows.Forms.Label
    {
        #region fields

        /// <summary>
        /// Stays null when the control is constructed in the Visual Studio designer; ClearImage and
        /// the final tooltip step check for that.
        /// </summary>
        private readonly ToolTip _recognitionSourceToolTip;
        private readonly Boolean _showPrototypeIcons;

        private ITranslationService translationService = null;

        /// <summary>
        /// INVALID_Conflict is both the starting value and the reset value. Assigning it through
        /// RecognitionSource on a fresh or reset control therefore does not redraw anything.
        /// </summary>
        private RecognitionSource _recognitionSource = RecognitionSource.INVALID_Conflict;

        #endregion fields

        #region Construction/Destruction

        public RecognitionSourceIcon()
        {
            // In the designer neither the translation service nor the tooltip is created.
            if (!DebugTools.IsVisualStudio)
            {
                translationService = Kernel.Instance.Get<ITranslationService>();
                _recognitionSourceToolTip = new System.Windows.Forms.ToolTip();
                // Stays inactive until a valid source is displayed.
                _recognitionSourceToolTip.Active = false;
            }
        }

        #endregion Construction/Destruction

        #region Properties

        /// <summary>
        /// Hidden from designer serialization, so the designer does not write this value into form
        /// code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RecognitionSource RecognitionSource
        {
            get { return _recognitionSource; }
            set
            {
                // An equal value is ignored, so repeated assignments do not rebuild the tooltip.
                if (_recognitionSource != value)
                {
                    _recognitionSource = value;
                    this.SetRecognitionSourceIcon(_recognitionSource);
                }
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Unlike the property setter, this stores and redraws even when the source is unchanged,
        /// so new validity always reaches the tooltip.
        /// </summary>
        public void SetValues(RecognitionSource recognitionSource, ValidityContainer validity)
        {
            _recognitionSource = recognitionSource;
            SetRecognitionSourceIcon(recognitionSource, validity);
        }

        private void SetRecognitionSourceIcon(RecognitionSource recognitionSource, ValidityContainer validity = null)
        {
            RecognitionSourceIcon recognitionSourceIcon = this;

            string tooltipText;
            // Invalid sources hide the label. Each valid group activates the tooltip, stores a
            // translated category in its Tag, assigns an icon from the current layout container
            // and makes the label visible.
            switch (recognitionSource)
            {
                case RecognitionSource.INVALID_Conflict:
                case RecognitionSource.INVALID_NotFound:
                case RecognitionSource.INVALID_SetFromForm:
                    ClearImage(recognitionSourceIcon);
                    break;
                case RecognitionSource.VALID_Training_manual:
                case RecognitionSource.VALID_Training_automatic:
                    _recognitionSourceToolTip.Active = true;
                    _recognitionSourceToolTip.Tag = translationService.Translate(TranslationKeys.Training);
                    recognitionSourceIcon.Image = LayoutContainer.CurrentLayoutContainer.T_Source_16;
                    recognitionSourceIcon.Visible = true;
                    break;
                case RecognitionSource.VALID_Freeform_PU3:
                    _recognitionSourceToolTip.Active = true;
                    _recognitionSourceToolTip.Tag = translationService.Translate(TranslationKeys.Freiform);
                    recognitionSourceIcon.Image = LayoutContainer.CurrentLayoutContainer.FF_Source_16;
                    recognitionSourceIcon.Visible = true;
                    break;
                case RecognitionSource.VALID_Form:
                    _recognitionSourceToolTip.Active = true;
                    _recognitionSourceToolTip.Tag = translationService.Translate(TranslationKeys.Erfassung);
                    recognitionSourceIcon.Image = LayoutContainer.CurrentLayoutContainer.M_Source_16;
                    recognitionSourceIcon.Visible = true;
                    break;
                // Automatic if-then rules, manual or internal rules, and both calculation kinds
                // all use R_Source_16. Only the translated category in Tag differs between them.
                case RecognitionSource.VALID_IfThenLookupRule_Automatic:
                    _recognitionSourceToolTip.Active = true;
                    _recognitionSourceToolTip.Tag = translationService.Translate(TranslationKeys.Wenn_Dann_Regel);
                    recognitionSourceIcon.Image = LayoutContainer.CurrentLayoutContainer.R_Source_16;
                    recognitionSourceIcon.Visible = true;
                    break;
                case RecognitionSource.VALID_IfThenLookupRule_Manual:
                case RecognitionSource.VALID_IfThenLookupRule_Internal:
                    _recognitionSourceToolTip.Active = true;
                    _recognitionSourceToolTip.Tag = translationService.Translate(TranslationKeys.Regelwerk);
                    recognitionSourceIcon.Image = LayoutContainer.CurrentLayoutContainer.R_Source_16;
                    recognitionSourceIcon.Visible = true;
                    break;
                case RecognitionSource.VALID_Calculation_Required:
                case RecognitionSource.VALID_Calculation_Additional:
                    _recognitionSourceToolTip.Active = true;
                    _recognitionSourceToolTip.Tag = translationService.Translate(TranslationKeys.Berechnung);
                    recognitionSourceIcon.Image = LayoutContainer.CurrentLayoutContainer.R_Source_16;
                    recognitionSourceIcon.Visible = true;
                    break;
                case RecognitionSource.VALID_XmlFreeform:
                    _recognitionSourceToolTip.Active = true;
                    _recognitionSourceToolTip.Tag = translationService.Translate(TranslationKeys.XmlFreiform);
                    recognitionSourceIcon.Image = LayoutContainer.CurrentLayoutContainer.XML_FF_Source_16;
                    recognitionSourceIcon.Visible = true;
                    break;
                case RecognitionSource.VALID_XmlTraining:
                    _recognitionSourceToolTip.Active = true;
                    _recognitionSourceToolTip.Tag = translationService.Translate(TranslationKeys.XmlTraining);
                    recognitionSourceIcon.Image = LayoutContainer.CurrentLayoutContainer.XML_T_Source_16; ;
                    recognitionSourceIcon.Visible = true;
                    break;
                // Sources not listed above are written to the debug output only on a developer PC,
                // and are then hidden like invalid ones.
                default:
                    Boolean isDebugModus = DebugTools.IsDeveloperPC();
                    if (isDebugModus)
                    {
                        DebugCTTools.WriteLine4Debug(string.Format("Unsupported RecognitionSource: {0}", recognitionSource));
                    }
                    ClearImage(recognitionSourceIcon);
                    break;
            }

            // Built for every source, including hidden ones. For VALID_Form it is the translated
            // recognition-source label, then ": ", then the display name of VALID_Form.
            tooltipText = translationService.Translate(TranslationKeys.Erkennungsquelle) + ": " + recognitionSource.GetDisplayName();

            if (_recognitionSourceToolTip != null)
            {
                // When validity is given, its formatted text is added after a line break, so the
                // tooltip has at least two lines. The property setter never passes validity.
                if (validity != null)
                {
                    tooltipText += System.Environment.NewLine + validity.FormatAsTooltipString(translationService);
                }

                // This also runs after ClearImage has deactivated the tooltip; the text is
                // registered, but an inactive ToolTip does not show it.
                _recognitionSourceToolTip.SetToolTip(recognitionSourceIcon, tooltipText);
            }
        }

        private String GetValidityTextForTooltip(ValidityContainer validity)
        {
            return translationService.Translate(TranslationKeys.Validierungsquelle) + ": " +
                validity.Source.GetDisplayName() + System.Environment.NewLine +
                translationService.Translate(TranslationKeys.Validierungsstatus) + ": " + validity.State.GetDisplayName();
        }

        private void ClearImage(RecognitionSourceIcon recognitionSourceIcon)
        {
            // The tooltip is touched only when it exists, so clearing also works for a control
            // created in the designer.
            if (_recognitionSourceToolTip != null)
            {
                _recognitionSourceToolTip.Active = false;
                _recognitionSourceToolTip.Tag = string.Empty;
            }
            recognitionSourceIcon.Image = null;
            recognitionSourceIcon.Visible = false;
        }

        /// <summary>
        /// Clears first, then sets the default directly. Bypassing the property means no redraw
        /// happens.
        /// </summary>
        public void Reset()
        {
            this.ClearImage(this);
            _recognitionSource = RecognitionSource.INVALID_Conflict;
        }

        #endregion Methods
    }
}
