/*
 * Edits one UseFirstChars normalization step. The TextChanged handler validates the typed count
 * and keeps it in Parameters under Firstcharcount. GetFinalizedNormalizationStep turns Config plus
 * Parameters into a UseFirstCharsNormalizationStep, or null when no count is stored.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Tools;
using valreza.Learning.Domain.Entities.Recognition.Normalization.Steps;
using valreza.Translation;

namespace valreza.LearningTool.LineItems.Normalization.StepControls
{
	public partial class UseFirstCharsNormalizationStepControl : NormalizationStepControl, INormalizationStepControl
	{
		#region Public Constructors

		public UseFirstCharsNormalizationStepControl()
		{
			InitializeComponent();
			// In the designer the constructor stops here, leaving Config, Parameters and
			// Conditions null.
			if (DesignMode || DebugTools.IsVisualStudio)
				return;
			Config = new Dictionary<string, string>
			{
				{NormalizationStepKeys.Priority, "0"},
				{NormalizationStepKeys.DisplayName, "Erste Zeichen verwenden"},
				{NormalizationStepKeys.MultipleUsageAllowed, "true"}
			};
			NormalizationStepType = typeof(UseFirstCharsNormalizationStep).Name;
			Parameters = new Dictionary<string, string>();
			Conditions = new Dictionary<string, string>();
			// Translate runs last because it reads DisplayName and fills _eingabeUngueltig, which
			// the handler needs for its message.
			Translate();
		}
		#endregion Public Constructors

		#region Public Fields

		/// <summary>
		/// Dictionary mit Conditions der ausgewählten Steps
		/// </summary>
		public IDictionary<string, string> Conditions;

		public Control NormalizationStepConditionsControl;

		#endregion Public Fields
		
		#region Public Methods

		public void Translate()
		{
			lblStepTitle.Text = DisplayName;
			TranslationService.Translate(lblKeepChars);
			TranslationService.Translate(lblUseFirstChar);

			string eingabe = TranslationService.Translate(TranslationKeys.Eingabe_0_ungueltig);
			string text = TranslationService.Translate(TranslationKeys.Bitte_geben_Sie_einen_gueltigen_numerischen_Wert_ein);

			// The handler passes this string to string.Format with the typed text as argument 0.
			_eingabeUngueltig = eingabe + " " + text;
		}

		public override void InitGui(INormalizationStep normalizationStep)
		{
			// The indexer lookup needs Firstcharcount already in Parameters. Setting a different
			// Text raises TextChanged, which validates the value and writes it back.
			tbUseFirstChar.Text = Parameters[NormalizationStepKeys.Firstcharcount];
		}
		#endregion Public Methods

		#region Private Fields

		private string _eingabeUngueltig;
		#endregion Private Fields

		#region Private Methods

		/// <summary>
		/// Ereignisbehandler für das Validieren der Eingabe des Anzahl der zu verwendtenden Zeichen
		/// </summary>
		private void tbUseFirstChar_TextChanged(object sender, System.EventArgs e)
		{


			// An empty box shows no message and clears the stored count.
			if (string.IsNullOrEmpty(tbUseFirstChar.Text))
			{
				Parameters[NormalizationStepKeys.Firstcharcount] = string.Empty;
				return;
			}

			int value = -1;
			// Zero and positive whole numbers are stored as typed, so " 3" parses to 3 and is kept
			// as " 3". For "1a" or "-2" a message appears and the last valid count stays in
			// Parameters.
			if (!int.TryParse(tbUseFirstChar.Text, out value) || value < 0)
			{
				var error = string.Format(_eingabeUngueltig, tbUseFirstChar.Text);
				MessageBox.Show(error);
			}
			else
			{
				Parameters[NormalizationStepKeys.Firstcharcount] = tbUseFirstChar.Text;
			}
		}
		#endregion Private Methods

		#region Public Methods

		public override NormalizationStep GetFinalizedNormalizationStep()
		{
			// A missing or empty count yields null, so a cleared box produces no step.
			if (!Parameters.ContainsKey(NormalizationStepKeys.Firstcharcount)
				|| string.IsNullOrEmpty(Parameters[NormalizationStepKeys.Firstcharcount]))
				return null;

			var finalStep = new UseFirstCharsNormalizationStep();
			finalStep.Initialize(Config, Parameters);
			return finalStep;
		}

		public override NormalizationStepControl Clone()
		{
			var newPriority = Priority;
			var clonedParameters = Parameters.Clone();

			// Priority is copied and Parameters is replaced by Parameters.Clone(). Config, the
			// step type and an empty Conditions come from the new control's own constructor, so
			// conditions are not carried over.
			return new UseFirstCharsNormalizationStepControl
			{
				Priority = newPriority,
				Parameters = clonedParameters,
			};
		}

		#endregion Public Methods
	}
}
