/*
 * Provides the editor panel for a fill-characters normalization step, where the user sets a target
 * length, one fill character and a left or right direction. The constructor sets Config, the step
 * type and an empty Parameters, translates the labels and fills the direction combo box.
 * GetFinalizedNormalizationStep checks the three inputs, writes them into Parameters and builds a
 * FillCharsNormalizationStep from them. InitGui reads the same three parameters back, mapping the
 * stored direction to a combo index. Clone relies on WriteDataTo from the base class.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using valreza.AF.Common.Extensions;
using valreza.Learning.Domain.Entities.Recognition.Normalization.Steps;
using valreza.Translation;

namespace valreza.LearningTool.LineItems.Normalization.StepControls
{
    public partial class FillCharsNormalizationStepControl : NormalizationStepControl, INormalizationStepControl
    {
        private string[] _paddingDirections;

        public FillCharsNormalizationStepControl()
        {
            InitializeComponent();

            // In the designer this returns early, so Config and Parameters stay unset, Translate
            // does not run and the combo box stays empty.
            if (DesignMode || valreza.AF.Common.Tools.DebugTools.IsVisualStudio) return;

            Config = new Dictionary<string, string>
                     {
                         { NormalizationStepKeys.Priority, "0" },
                         { NormalizationStepKeys.DisplayName, "Zeichen auffüllen" },
                         { NormalizationStepKeys.MultipleUsageAllowed, "true" }
                     };
            NormalizationStepType = "FillCharsNormalizationStep";
            Parameters = new Dictionary<string, string>();

            // Translate creates _paddingDirections, so it must run before AddRange below; with the
            // order reversed, AddRange would receive a null array.
            Translate();

            // The item order fixes what the indices mean: 0 is left and 1 is right, and both
            // GetFinalizedNormalizationStep and InitGui depend on that.
            cbPaddingDirection.Items.AddRange(_paddingDirections);
        }

        private void Translate()
        {
            lblStepTitle.Text = DisplayName;
            _paddingDirections = new[] { TranslationService.Translate(TranslationKeys.Links), TranslationService.Translate(TranslationKeys.Rechts) };
            // The label's designer text is the translation key, so calling Translate a second time
            // would look up the already translated, colon-suffixed text.
            lblTextLength.Text = TranslationService.Translate(lblTextLength.Text) + ":";
            lblFillChar.Text = TranslationService.Translate(lblFillChar.Text) + ":";
            lblPaddingDirection.Text = TranslationService.Translate(lblPaddingDirection.Text) + ":";
        }

        public override NormalizationStep GetFinalizedNormalizationStep()
        {

            String length = tbTextLength.Text;
            String fillchar = tbFillChar.Text;
            // padding stays empty when nothing is selected (SelectedIndex -1), and that makes the
            // check below return null.
            String padding = "";
            if (cbPaddingDirection.SelectedIndex == 0)
            {
                padding = NormalizationStepKeys.Left;
            }
            else if (cbPaddingDirection.SelectedIndex == 1)
            {
                padding = NormalizationStepKeys.Right;
            }
            // Returns null instead of throwing. A space is whitespace, so it cannot be the fill
            // character, and length is not checked to be numeric here. Example: "8", "0" and index
            // 0 give TargetLength "8", FillChar "0" and PaddingDirection Left.
            if ((String.IsNullOrWhiteSpace(length) || String.IsNullOrWhiteSpace(fillchar) || fillchar.Length > 1) || String.IsNullOrWhiteSpace(padding))
            {
                return null;
            }
            // Clearing first keeps Add from throwing on duplicate keys when this method runs
            // again.
            Parameters.Clear();
            Parameters.Add(NormalizationStepKeys.TargetLength, length);
            Parameters.Add(NormalizationStepKeys.FillChar, fillchar);
            Parameters.Add(NormalizationStepKeys.PaddingDirection, padding);

            FillCharsNormalizationStep newStep = new FillCharsNormalizationStep();
            newStep.Initialize(Config, Parameters);

            return newStep;
        }

        public override NormalizationStepControl Clone()
        {
            FillCharsNormalizationStepControl newFillCharsNormalizationStepControl = new FillCharsNormalizationStepControl();

            WriteDataTo(newFillCharsNormalizationStepControl);

            return newFillCharsNormalizationStepControl;
        }

        public override void InitGui(INormalizationStep normalizationStep)
        {  
            tbTextLength.Text = normalizationStep.Parameters[NormalizationStepKeys.TargetLength];
            tbFillChar.Text = normalizationStep.Parameters[NormalizationStepKeys.FillChar];
            String paddingdir = normalizationStep.Parameters[NormalizationStepKeys.PaddingDirection];
            
            // An unknown direction yields -1, which clears the selection, so
            // GetFinalizedNormalizationStep returns null until the user picks a direction.
            cbPaddingDirection.SelectedIndex = paddingdir.Equals(NormalizationStepKeys.Left) ? 0 : paddingdir.Equals(NormalizationStepKeys.Right) ? 1 : -1;

        }
    }
}
