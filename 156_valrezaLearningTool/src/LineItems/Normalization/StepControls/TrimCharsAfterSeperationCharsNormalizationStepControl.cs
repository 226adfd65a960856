/*
 * Provides the editor panel for a step that removes given characters after separator characters.
 * The user enters both character sets in two text boxes, optionally separated by commas. InitGui
 * takes a step's two char arrays and shows them joined with commas. GetFinalizedNormalizationStep
 * strips every comma, puts the result both on the new step's arrays and in Parameters, and then
 * calls Initialize. The two fields hold the text last processed by either method. Clone copies the
 * text boxes directly instead of using WriteDataTo.
 */
using System.Collections.Generic;
using System.Linq;

using valreza.AF.Common.Extensions;
using valreza.Learning.Domain.Entities.Recognition.Normalization.Steps;

namespace valreza.LearningTool.LineItems.Normalization.StepControls
{
    public partial class TrimCharsAfterSeperationCharsNormalizationStepControl : NormalizationStepControl, INormalizationStepControl
    {
        /// <summary>
        /// Overwritten by InitGui and GetFinalizedNormalizationStep, so their values come from
        /// whichever of the two ran last.
        /// </summary>
        private string _seperationChars;
        private string _charsToTrim;

        public TrimCharsAfterSeperationCharsNormalizationStepControl()
        {
            InitializeComponent();

            // In the designer this returns early, leaving Config, Parameters and both fields
            // unset.
            if (DesignMode || valreza.AF.Common.Tools.DebugTools.IsVisualStudio) return;

            Config = new Dictionary<string, string>
                     {
                         { NormalizationStepKeys.Priority, "0" },
                         { NormalizationStepKeys.DisplayName, "Führende Zeichen nach Trennzeichen entfernen" },
                         { NormalizationStepKeys.MultipleUsageAllowed, "false" }
                     };
            NormalizationStepType = "TrimCharsAfterSeperationCharsNormalizationStep";
            Parameters = new Dictionary<string, string>();
            _seperationChars = "";
            _charsToTrim = "";

            Translate();
        }

        public void Translate()
        {
            lblStepTitle.Text = DisplayName;
            lblCharsToTrim.Text = TranslationService.Translate(lblCharsToTrim.Text) + ":";
            lblSeperationChars.Text = TranslationService.Translate(lblSeperationChars.Text) + ":";
        }

        public override void InitGui(INormalizationStep normalizationStep)
        {
            // A direct cast, so passing any other step type throws InvalidCastException.
            var seperationCharsToTrimNormalizationStep =
                (TrimCharsAfterSeperationCharsNormalizationStep)normalizationStep;

            // string.Join over a char array puts a comma between characters; for example, ['-',
            // '/'] becomes "-,/".
            _charsToTrim = string.Join(",", seperationCharsToTrimNormalizationStep.CharsToTrim);
            _seperationChars = string.Join(",", seperationCharsToTrimNormalizationStep.SeperationChars);
            // Text anzeigen
            tbCharsToTrim.Text = _charsToTrim;
            tbSeperationChars.Text = _seperationChars;
        }

        public override NormalizationStep GetFinalizedNormalizationStep()
        {
            _charsToTrim = tbCharsToTrim.Text;
            _seperationChars = tbSeperationChars.Text;

            // The blank check runs before commas are removed, so an input of "," passes here and
            // becomes an empty string below.
            if (string.IsNullOrWhiteSpace(_charsToTrim) || string.IsNullOrWhiteSpace(_seperationChars))
                return null;

            char[] tempCharsToTrimArr = _charsToTrim.ToCharArray();
            // Every comma is dropped, so a comma cannot itself be a character to trim; for
            // example, "-,/" becomes "-/". Spaces are kept.
            string tempCharsToTrim = tempCharsToTrimArr.Where(ch => ch != ',').Aggregate("", (current, ch) => current + ch);
            _charsToTrim = tempCharsToTrim;

            char[] tempSeperationCharsArr = _seperationChars.ToCharArray();
            string tempSeperationChars = tempSeperationCharsArr.Where(ch => ch != ',').Aggregate("", (current, ch) => current + ch);
            _seperationChars = tempSeperationChars;

            var normalizationStep = new TrimCharsAfterSeperationCharsNormalizationStep();
            // The same characters reach the step twice: as arrays here, and as strings in
            // Parameters passed to Initialize.
            normalizationStep.CharsToTrim = _charsToTrim.ToCharArray();
            normalizationStep.SeperationChars = _seperationChars.ToCharArray();

            // The indexer overwrites existing entries, so calling this method repeatedly does not
            // throw.
            Parameters[NormalizationStepKeys.Charstotrim] = _charsToTrim;
            Parameters[NormalizationStepKeys.SeperationChar] = _seperationChars;

            normalizationStep.Initialize(Config, Parameters);

            return normalizationStep;
        }

        public override NormalizationStepControl Clone()
        {
            // Priority, a copy of Parameters and the text box contents carry over. The object
            // initializer runs after the constructor, so these values replace
            // the empty dictionary it created.
            var priority = Priority;
            var parameters = Parameters.Clone();

            var newNormalizationStepControl = new TrimCharsAfterSeperationCharsNormalizationStepControl
                                              {
                                                  Priority = priority,
                                                  Parameters = parameters
                                              };
            // The text boxes are copied so the clone's GetFinalizedNormalizationStep reads the
            // same input; the private fields are not copied and are refilled from these boxes.
            newNormalizationStepControl.tbCharsToTrim.Text = tbCharsToTrim.Text;
            newNormalizationStepControl.tbSeperationChars.Text = tbSeperationChars.Text;
            return newNormalizationStepControl;
        }
    }
}
