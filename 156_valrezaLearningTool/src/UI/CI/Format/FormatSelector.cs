using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Translation;

namespace valreza.LearningTool.UI.CI.Format
{
    /// <summary>
    /// Lets the user choose the format of a value whose formats are in conflict: lists the format
    /// results of the match (or, without any, every format of the field that reads the text) and
    /// hands the chosen one back through ChosenFormat. Shown in frmConfig, which closes on the
    /// FormatButtonClicked event.
    /// </summary>
    public class FormatSelector : ControlBaseWithServices, CaptureThis.Common.CaptureIntelligence.ICiControl
    {
        private readonly Label _lblInputText;
        private readonly ListBox _lstFormats;
        private readonly Button _btnApply;
        private readonly Button _btnCancel;
        private List<FormatResult> _formatResults = new List<FormatResult>();

        public event FormatButtonClickedEventHandler FormatButtonClicked;

        public FormatSelector()
        {
            _lblInputText = new Label { AutoSize = false, Dock = DockStyle.Top, Height = 24, Name = "lblInputText" };
            _lstFormats = new ListBox { Dock = DockStyle.Fill, Name = "lstFormats" };
            _lstFormats.DoubleClick += (sender, e) => Apply();
            _btnApply = new Button { Text = "Übernehmen", Anchor = AnchorStyles.Right | AnchorStyles.Bottom, Name = "btnApply", Width = 100 };
            _btnApply.Click += (sender, e) => Apply();
            _btnCancel = new Button { Text = "Abbrechen", Anchor = AnchorStyles.Right | AnchorStyles.Bottom, Name = "btnCancel", Width = 100 };
            _btnCancel.Click += (sender, e) => OnFormatButtonClicked(false);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(_btnCancel);
            buttons.Controls.Add(_btnApply);
            Controls.Add(_lstFormats);
            Controls.Add(buttons);
            Controls.Add(_lblInputText);
            Name = "FormatSelector";
            Size = new System.Drawing.Size(400, 250);

            if (!DesignMode && !DebugTools.IsVisualStudio && TranslationService != null)
            {
                _btnApply.Text = TranslationService.Translate(TranslationKeys.Übernehmen);
                _btnCancel.Text = TranslationService.Translate(TranslationKeys.Abbrechen);
            }
        }

        /// <summary>
        /// The format result the user chose; null until a choice was applied.
        /// </summary>
        public FormatResult ChosenFormat { get; private set; }

        /// <summary>
        /// Fills the list for the text of the match result. The current internal value selects its
        /// result; the containers name where the caller keeps the chosen format.
        /// </summary>
        public void Initialize(FormatMatchResult formatMatchResult, object completionInternalValue, string inputText, string defaultText,
            CiDbContentContainer fieldTypeContainer, CiDbContentContainer fieldContainer, Field field)
        {
            ChosenFormat = null;
            _lblInputText.Text = string.IsNullOrEmpty(inputText) ? defaultText : inputText;

            var standardFormatMatchResult = formatMatchResult as StandardFormatMatchResult;
            _formatResults = standardFormatMatchResult != null
                ? standardFormatMatchResult.FormatResults.Where(c => c != null && c.Success).ToList()
                : new List<FormatResult>();

            if (!_formatResults.Any() && field != null && !string.IsNullOrEmpty(inputText))
            {
                foreach (var format in field.GetFormats().Where(c => c?.FormatProvider != null).Distinct())
                {
                    var result = format.NormalizeAndCheckForMatch(inputText);
                    if (result != null && result.Success)
                        _formatResults.Add(new FormatResult(true, result.InternalResult, format));
                }
            }

            _lstFormats.Items.Clear();
            foreach (var formatResult in _formatResults)
            {
                _lstFormats.Items.Add(formatResult.FormattedText + " (" + formatResult.Format?.DisplayName + ")");
            }
            var current = _formatResults.FindIndex(c => Equals(c.InternalResult, completionInternalValue));
            _lstFormats.SelectedIndex = current >= 0 ? current : (_formatResults.Any() ? 0 : -1);
        }

        private void Apply()
        {
            if (_lstFormats.SelectedIndex < 0) return;
            ChosenFormat = _formatResults[_lstFormats.SelectedIndex];
            OnFormatButtonClicked(true);
        }

        private void OnFormatButtonClicked(bool save)
        {
            FormatButtonClicked?.Invoke(this, new FormatButtonClickedEventArgs(save));
        }
    }
}
