/*
 * Edits the settings of a fuzzy-match normalization step: a reference word and an allowed
 * deviation kept as a percentage from 1 to 50, also shown as a character count. Every edit writes
 * the Parameters dictionary first, then RefreshUi redraws all controls from it with the event
 * controller switched off, so the redraw does not re-enter the handlers.
 * GetFinalizedNormalizationStep turns Parameters into a step only once a percentage has been
 * stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.Learning.Domain.Entities.Recognition.Normalization.Steps;
using valreza.Translation;

namespace valreza.LearningTool.LineItems.Normalization.StepControls
{
  public partial class LevenshteinNormalizationStepControl : NormalizationStepControl, INormalizationStepControl
  {
    readonly EventController _eventController;

    public LevenshteinNormalizationStepControl()
    {
      InitializeComponent();

      // In the designer the constructor stops after layout, so _eventController, Config and
      // Parameters stay null there.
      if (DesignMode || DebugTools.IsVisualStudio)
        return;

      _eventController = new EventController(this, "");

      Config = new Dictionary<string, string>
      {
        { Learning.Domain.Entities.Recognition.Normalization.Steps.NormalizationStepKeys.Priority, "0" },
        { Learning.Domain.Entities.Recognition.Normalization.Steps.NormalizationStepKeys.DisplayName, "Textunschärfe erlauben" },
        { Learning.Domain.Entities.Recognition.Normalization.Steps.NormalizationStepKeys.MultipleUsageAllowed, "false" }
      };
      NormalizationStepType = "LevenshteinNormalizationStep";

      Parameters = new Dictionary<string, string>();

      this.trbLevensteinValue.Value = 12;

      Translate();
      RefreshUi();
    }

    //--- NormalizationStepControl ---------------------------
    public void Translate()
    {
      lblStepTitle.Text = DisplayName;

      TranslationService.Translate(lblReferenceWord);
      TranslationService.Translate(lblAllowedCharDistance);
      TranslationService.Translate(lblLevenshteinValue);
    }

    public override NormalizationStep GetFinalizedNormalizationStep()
    {
      // Parameters starts empty in the constructor, so no step is produced until a handler has
      // stored a percentage; the reference word is not required here.
      if (!Parameters.ContainsKey(NormalizationStepKeys.LevenshteinPercentage) ||
         string.IsNullOrWhiteSpace(Parameters[NormalizationStepKeys.LevenshteinPercentage]))
      {
        return null;
      }

      var step = new LevenshteinNormalizationStep();

      step.Initialize(Config, Parameters);

      return step;
    }

    public override NormalizationStepControl Clone()
    {
      var clone = new LevenshteinNormalizationStepControl();
      WriteDataTo(clone);

      return clone;
    }

    public override void InitGui(INormalizationStep normalizationStep)
    {
      // The argument is not read; the view is rebuilt from the Parameters this control already
      // holds.
      try
      {
        RefreshUi();
      }
      catch (Exception ex)
      {
        HandleException(ex);
      }
    }

    private void RefreshUi()
    {
      try
      {
        // Setting the slider and text boxes below raises their change events; with events off, the
        // handlers return at once instead of writing back and refreshing again.
        _eventController.DisableEvents();

        string referenceWord = "";
        if (Parameters.ContainsKey(NormalizationStepKeys.LevenshteinReference))
        {
          referenceWord = Parameters[NormalizationStepKeys.LevenshteinReference];
        }

        tbLevenshteinReference.Text = referenceWord;

        var value = 12;
        if (Parameters.ContainsKey(NormalizationStepKeys.LevenshteinPercentage))
          value = Int32.Parse(Parameters[NormalizationStepKeys.LevenshteinPercentage]);

        value = Math.Min(Math.Max(value, trbLevensteinValue.Properties.Minimum), trbLevensteinValue.Properties.Maximum);
        trbLevensteinValue.Value = value;

        tlblLevenshteinValue.Text = value.ToString() + " %";
        // Convert.ToInt32 on a decimal rounds to the nearest integer, with ties going to the even
        // one: an 8-character reference at 12% gives 0.96, shown as 1; a 25-character one at 10%
        // gives 2.5, shown as 2.
        allowedCharDistance.Text = Convert.ToInt32(tbLevenshteinReference.Text.Length * (value / 100M)).ToString() ?? "";
      }
      finally
      {
        _eventController.EnableEvents();
      }
    }

    private void trbLevensteinValue_ValueChanged(object sender, EventArgs e)
    {
      if (!_eventController.AreEventsEnabled)
        return;

      try
      {
        var value = Math.Min(Math.Max(trbLevensteinValue.Value, trbLevensteinValue.Properties.Minimum), trbLevensteinValue.Properties.Maximum);

        Parameters[NormalizationStepKeys.LevenshteinPercentage] = value.ToString() ?? "";
        RefreshUi();
      }
      catch (Exception ex)
      {
        HandleException(ex);
      }
    }

    private void tbLevenshteinReference_TextChanged(object sender, EventArgs e)
    {
      if (!_eventController.AreEventsEnabled)
        return;

      try
      {
        Parameters[NormalizationStepKeys.LevenshteinReference] = tbLevenshteinReference.Text;
        // Seeds the percentage from the slider when none is stored yet, so typing a reference word
        // alone is enough for GetFinalizedNormalizationStep to return a step.
        if (!Parameters.ContainsKey(NormalizationStepKeys.LevenshteinPercentage))
          Parameters[NormalizationStepKeys.LevenshteinPercentage] = trbLevensteinValue.Value.ToString();
        RefreshUi();
      }
      catch (Exception ex)
      {
        HandleException(ex);
      }
    }

    private void allowedCharDistance_TextChanged(object sender, EventArgs e)
    {
      if (!_eventController.AreEventsEnabled)
        return;

      try
      {
        // Non-numeric text, or an empty reference word through division by zero, throws here and
        // goes to HandleException with Parameters left unchanged.
        var charDistance = Int32.Parse(allowedCharDistance.Text);
        // The stored percentage is clamped to the track bar range, matching what RefreshUi shows.
        var newValue = Convert.ToInt32((charDistance / (decimal)tbLevenshteinReference.Text.Length) * 100);
        newValue = Math.Min(Math.Max(newValue, trbLevensteinValue.Properties.Minimum), trbLevensteinValue.Properties.Maximum);

        Parameters[NormalizationStepKeys.LevenshteinPercentage] = newValue.ToString() ?? "";
        RefreshUi();
      }
      catch (Exception ex)
      {
        HandleException(ex);
      }
    }
  }
}
