/*
 * Edits one UseLastChars normalization step in the same way as the first-characters control, but
 * without a Conditions dictionary. The typed count is validated and kept in Parameters under
 * Lastcharcount. GetFinalizedNormalizationStep builds a UseLastCharsNormalizationStep from Config
 * and Parameters, or returns null when no count is stored.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Tools;
using valreza.Learning.Domain.Entities.Recognition.Normalization.Steps;
using valreza.Translation;

namespace valreza.LearningTool.LineItems.Normalization.StepControls
{
	public partial class UseLastCharsNormalizationStepControl : NormalizationStepControl, INormalizationStepControl
	{
		#region Public Constructors

		public UseLastCharsNormalizationStepControl()
		{
			InitializeComponent();
			// In the designer the constructor stops here, leaving Config and Parameters null.
			if (DesignMode || DebugTools.IsVisualStudio)
				return;


			Config = new Dictionary<string, string>
			{
				{NormalizationStepKeys.Priority, "0"},
				{NormalizationStepKeys.DisplayName, "Letzte Zeichen verwenden"},
				{NormalizationStepKeys.MultipleUsageAllowed, "true"}
			};
			NormalizationStepType = typeof(UseLastCharsNormalizationStep).Name;
			Parameters = new Dictionary<string, string>();
			// Translate comes last because it reads DisplayName and builds the error message
			// format the handler uses.
			Translate();
		}
		#endregion Public Constructors

		#region Public Methods

		public void Translate()
		{
			lblSteptitle.Text = DisplayName;
			TranslationService.Translate(lblKeepChars);
			TranslationService.Translate(lblUseLastChar);

			string eingabe = TranslationService.Translate(TranslationKeys.Eingabe_0_ungueltig);
			string text = TranslationService.Translate(TranslationKeys.Bitte_geben_Sie_einen_gueltigen_numerischen_Wert_ein);

			_eingabeUngueltig = eingabe + " " + text;
		}

		public override void InitGui(INormalizationStep normalizationStep)
		{
			// The indexer lookup requires Lastcharcount to be present. Assigning a different Text
			// raises TextChanged, which validates the value and stores it again.
			tbUseLastChar.Text = Parameters[NormalizationStepKeys.Lastcharcount];
		}
		#endregion Public Methods

		#region Private Fields

		private string _eingabeUngueltig;
		#endregion Private Fields

		#region Private Methods

		/// <summary>
		/// Ereignisbehandler für das Validieren der Eingabe des Anzahl der zu verwendtenden Zeichen
		/// </summary>
		private void tbUseLastChar_TextChanged(object sender, System.EventArgs e)
		{
			// An empty box clears the stored count.
			if (string.IsNullOrEmpty(tbUseLastChar.Text))
			{
				Parameters[NormalizationStepKeys.Lastcharcount] = string.Empty;
				return;
			}

			int value = -1;
			// Zero counts as valid. "007" parses to 7 but is stored as "007". For "x" or "-1" only
			// the message appears, and any earlier count in Parameters is kept.
			if (!int.TryParse(tbUseLastChar.Text, out value) || value < 0)
			{
				var error = string.Format(_eingabeUngueltig, tbUseLastChar.Text);
				MessageBox.Show(error);
			}
				
			else
			{   // Der alte Wert wird gelöscht, wenn der neue eingeht:
				if (Parameters.ContainsKey(NormalizationStepKeys.Lastcharcount))
				{
					Parameters.Remove(NormalizationStepKeys.Lastcharcount);
				}
				// und durch den neuen ersetzt.
				Parameters.Add(NormalizationStepKeys.Lastcharcount, tbUseLastChar.Text);
			}
		}
		#endregion Private Methods

		#region Public Methods

		public override NormalizationStep GetFinalizedNormalizationStep()
		{
			// A missing or empty count yields null, so a cleared box produces no step.
			if (!Parameters.ContainsKey(NormalizationStepKeys.Lastcharcount)
				|| string.IsNullOrEmpty(Parameters[NormalizationStepKeys.Lastcharcount]))
				return null;

			var finalStep = new UseLastCharsNormalizationStep();
			finalStep.Initialize(Config, Parameters);
			return finalStep;
		}

		public override NormalizationStepControl Clone()
		{
			var newPriority = Priority;
			var clonedParameters = Parameters.Clone();

			// Only Priority and the result of Parameters.Clone() are carried over. Config and the
			// step type come from the new control's own constructor.
			return new UseLastCharsNormalizationStepControl
			{
				Priority = newPriority,
				Parameters = clonedParameters,
			};
		}
		#endregion Public Methods
	}
}
