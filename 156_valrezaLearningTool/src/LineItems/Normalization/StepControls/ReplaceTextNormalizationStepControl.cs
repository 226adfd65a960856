/*
 * Edits a list of text replacement rules, each mapping a text to find to its replacement, plus a
 * flag to stop after the first match. _textsToReplace holds the rules in the same order as the
 * rows of lstReplaceExplicit, so a list index picks the matching rule; the add and remove handlers
 * change both together. InitGui fills both from an existing step, and
 * GetFinalizedNormalizationStep writes the rules and the flag into Parameters before building the
 * step.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using valreza.Learning.Domain.Entities.Recognition.Normalization.Steps;
using valreza.Translation;

namespace valreza.LearningTool.LineItems.Normalization.StepControls
{
  public partial class ReplaceTextNormalizationStepControl : NormalizationStepControl, INormalizationStepControl
  {
    /// <summary>
    /// The key is the text to replace and the value is its replacement; keys are unique, which is
    /// why duplicate targets are refused on add.
    /// </summary>
    Dictionary<string, string> _textsToReplace;
    /// <summary>
    /// Translated format string for list rows, filled with the target as argument 0 and the
    /// replacement as argument 1; it is set in Translate, which the constructor runs before any row
    /// is built.
    /// </summary>
    string _replacementText;
    bool _abortAfterFirstMatch;

    public ReplaceTextNormalizationStepControl()
    {
      InitializeComponent();

      if (DesignMode || DebugTools.IsVisualStudio)
        return;

      Config = new Dictionary<string, string>
      {
        { Learning.Domain.Entities.Recognition.Normalization.Steps.NormalizationStepKeys.Priority, "0" },
        { Learning.Domain.Entities.Recognition.Normalization.Steps.NormalizationStepKeys.DisplayName, "Text ersetzen" },
        { Learning.Domain.Entities.Recognition.Normalization.Steps.NormalizationStepKeys.MultipleUsageAllowed, "false" }
      };
      NormalizationStepType = "ReplaceTextNormalizationStep";

      Parameters = new Dictionary<string, string>();
      _textsToReplace = new Dictionary<string, string>();
      _abortAfterFirstMatch = false;

      Translate();
    }

    // Implementation
    public void Translate()
    {
      lblStepTitle.Text = DisplayName;

      _replacementText = TranslationService.Translate(TranslationKeys.Ersetzen_durch);

      lblTextToReplace.Text = TranslationService.Translate(lblTextToReplace.Text) + ":";
      lblReplacementText.Text = TranslationService.Translate(lblReplacementText.Text) + ":";
      cbAbortAfterFirstMatch.Text = TranslationService.Translate(TranslationKeys.Nach_erstem_Treffer_abbrechen);
    }

    // Implementation
    public override void InitGui(INormalizationStep normalizationStep)
    {
      // The cast throws InvalidCastException for any other step type.
      var replaceTextNormalizationStep = (ReplaceTextNormalizationStep)normalizationStep;
      foreach (var charPair in replaceTextNormalizationStep.TextsToReplace)
      {
        var item = string.Format(_replacementText, charPair.Key, charPair.Value);
        lstReplaceExplicit.Items.Add(item);

        // Dictionary.Add throws if the key is already held, so this expects a control whose rule
        // list is still empty.
        _textsToReplace.Add(charPair.Key, charPair.Value);
      }

      // Select first item
      lstReplaceExplicit.SelectedIndex = 0;

      // Update gui
      ShowSelectedReplacement();

      _abortAfterFirstMatch = false;
      if (normalizationStep.Parameters.ContainsKey(NormalizationStepKeys.AbortAfterFirstMatch))
      {
        var rawValue = normalizationStep.Parameters[NormalizationStepKeys.AbortAfterFirstMatch];
        // TryParse leaves the flag false on text it cannot read, and it accepts the "True" or
        // "False" written by GetFinalizedNormalizationStep in any letter case.
        bool.TryParse(rawValue, out _abortAfterFirstMatch);
      }

      cbAbortAfterFirstMatch.Checked = _abortAfterFirstMatch;
    }

    private void lstReplaceExplicit_MouseClick(object sender, MouseEventArgs e)
    {
      ShowSelectedReplacement();
    }

    private void ShowSelectedReplacement()
    {
      var selectedIndex = lstReplaceExplicit.SelectedIndex;
      if (selectedIndex >= 0)
      {
        // ElementAt relies on the dictionary enumerating in insertion order to match the list
        // rows; removals rebuild the dictionary to keep that match.
        var selectedItem = _textsToReplace.ElementAt(selectedIndex);
        tbTextTarget.Text = selectedItem.Key;
        tbTextReplacement.Text = selectedItem.Value;
      }
      else
      {
        tbTextTarget.Text = tbTextReplacement.Text = "";
      }
    }

    private void btnAddCharReplacement_Click(object sender, System.EventArgs e)
    {
      var oldValue = tbTextTarget.Text;
      var newValue = tbTextReplacement.Text;

      // Targets are matched by exact, case-sensitive key, and an empty target box is accepted as a
      // key like any other. The new row is appended at the end, in step with the dictionary's new
      // last entry.
      if (!_textsToReplace.ContainsKey(oldValue))
      {
        _textsToReplace.Add(oldValue, newValue);
        var item = string.Format(_replacementText, oldValue, newValue);
        lstReplaceExplicit.Items.Add(item);
        lstReplaceExplicit.Refresh();
      }
      else
      {
        string message = TranslationService.Translate(TranslationKeys.Normalization_Ersetzungsregel_duplikat_Text);
        string caption = TranslationService.Translate(TranslationKeys.Hinweis);

        MessageBoxAdapter.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
      }
    }

    private void btnRemoveCharReplacement_Click(object sender, System.EventArgs e)
    {
      var selectedIndex = lstReplaceExplicit.SelectedIndex;
      if (selectedIndex >= 0)
      {
        var selectedItem = _textsToReplace.ElementAt(selectedIndex);
        // Where keeps the remaining rules in their order and drops only the selected key.
        _textsToReplace = _textsToReplace.Where(p => p.Key != selectedItem.Key).ToDictionary(p => p.Key, p => p.Value);
        lstReplaceExplicit.Items.RemoveAt(selectedIndex);

        // Selects the row above the removed one; removing row 0 sets -1, which clears the
        // selection. The text boxes keep their contents, because ShowSelectedReplacement is not
        // called here.
        lstReplaceExplicit.SelectedIndex = selectedIndex - 1;
        lstReplaceExplicit.Refresh();
      }
    }

    private void cbAbortAfterFirstMatch_CheckedChanged(object sender, System.EventArgs e)
    {
      _abortAfterFirstMatch = cbAbortAfterFirstMatch.Checked;
    }

    // Implementation
    public override NormalizationStep GetFinalizedNormalizationStep()
    {
      // An empty rule list yields null, even when the abort flag is set.
      if ((_textsToReplace == null) || (_textsToReplace.Count <= 0))
        return null;

      var step = new ReplaceTextNormalizationStep();
      step.TextsToReplace = _textsToReplace;
      // The rules are set on the step, and its serialized form is stored in Parameters,
      // overwriting any earlier value, before Initialize reads Parameters.
      var textsToMapSerialized = step.SerializeParameters();
      Parameters[NormalizationStepKeys.TextsToReplace] = textsToMapSerialized;
      Parameters[NormalizationStepKeys.AbortAfterFirstMatch] = _abortAfterFirstMatch ? "True" : "False";

      step.Initialize(Config, Parameters);

      return step;
    }

    // Implementation
    public override NormalizationStepControl Clone()
    {
      // Copies only Priority and a clone of Parameters onto a new control. The object initializer
      // runs after the constructor, so it replaces the constructor's empty Parameters, while the
      // clone's _textsToReplace and abort flag keep their constructor defaults.
      var priority = Priority;
      var clonedParams = Parameters.Clone();
      return new ReplaceTextNormalizationStepControl { Priority = priority, Parameters = clonedParams };
    }
  }
}
