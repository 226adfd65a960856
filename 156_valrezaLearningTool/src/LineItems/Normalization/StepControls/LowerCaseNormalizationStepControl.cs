/*
 * Supplies the settings control for a lower-case normalization step, which has no user-editable
 * settings: the constructor fills Config and an empty Parameters, and
 * GetFinalizedNormalizationStep builds the step from them.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using valreza.AF.Common.Tools;
using valreza.Learning.Domain.Entities.Recognition.Normalization.Steps;
using valreza.Translation;

namespace valreza.LearningTool.LineItems.Normalization.StepControls
{
  public partial class LowerCaseNormalizationStepControl : NormalizationStepControl, INormalizationStepControl
  {
    public LowerCaseNormalizationStepControl()
    {
      InitializeComponent();

      // In the designer only the layout is built; Config and Parameters are left unset.
      if (DesignMode || DebugTools.IsVisualStudio)
        return;

      Config = new Dictionary<string, string>
      {
        { Learning.Domain.Entities.Recognition.Normalization.Steps.NormalizationStepKeys.Priority, "0" },
        { Learning.Domain.Entities.Recognition.Normalization.Steps.NormalizationStepKeys.DisplayName, "Kleinbuchstaben" },
        { Learning.Domain.Entities.Recognition.Normalization.Steps.NormalizationStepKeys.MultipleUsageAllowed, "false" }
      };
      NormalizationStepType = "LowerCaseNormalizationStep";

      Parameters = new Dictionary<string, string>();

      Translate();
    }

    // Implementation
    public void Translate()
    {
      TranslationService.Translate(lblLowerCase);
    }

    // Implementation
    public override NormalizationStep GetFinalizedNormalizationStep()
    {
      // No parameters are needed, so this returns a new step on every call and never null.
      var step = new LowerCaseNormalizationStep();
      step.Initialize(Config, Parameters);
      return step;
    }

    // Implementation
    public override NormalizationStepControl Clone()
    {
      // The clone gets its default Config and empty Parameters from its constructor before
      // WriteDataTo is applied to it.
      var clone = new LowerCaseNormalizationStepControl();
      WriteDataTo(clone);

      return clone;
    }
  }
}
