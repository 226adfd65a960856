/*
 * Rebuilds a top-down, scrolling list of labels from a document's rule-engine results. For each
 * category from Categories, the status fields with a non-blank result get a header and one label
 * each, marked ✓, ✗ or ? by InternalNameCheckStatusMapper. As an ICanValidateInput the control
 * takes part in validation only to refresh itself: ValidateInput reads the completion session's
 * current document and rebuilds. Its validation state members are fixed or do nothing.
 * FormalCheckContainerControl overrides Categories to show only the formal check.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.Services;
using valreza.Translation;
using valreza.Workflow.Core;

namespace valreza.Learning.WinForms.CaptureIntelligence.Rules
{
    /// <summary>
    /// The rule-engine results of the completion screen: under a header per category, one row a
    /// check status field of the current document (its text and whether the check passed).
    /// </summary>
    public class RuleEngineResultContainerControl : UserControl, ICanValidateInput
    {
        private readonly FlowLayoutPanel pnlResults = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };

        public RuleEngineResultContainerControl()
        {
            Controls.Add(pnlResults);
        }

        /// <summary>The categories shown, each with its status fields.</summary>
        protected virtual IDictionary<string, List<string>> Categories => new Dictionary<string, List<string>>
        {
            { TranslationKeys.Formale_Pruefung, InternalNameFieldMapper.GetFormalCheckFields() },
            { TranslationKeys.Betrag, new List<string> { InternalNameFieldMapper.AmountCheckDocumentStatus, InternalNameFieldMapper.AmountCheckHeadStatus,
                InternalNameFieldMapper.AmountCheckAccountingTableStatus, InternalNameFieldMapper.AmountCheckPositionTableStatus } },
        };

        public void UpdateControls(DocumentContainer document)
        {
            // Layout is suspended while the old controls are removed and the new ones are added,
            // so the panel lays out once at ResumeLayout.
            pnlResults.SuspendLayout();
            pnlResults.Controls.Clear();
            foreach (var category in Categories)
            {
                // With a null document every result is null and all rows are dropped, leaving the
                // panel empty. The later call on document without a null check is only reached
                // when a row exists.
                var rows = category.Value.Select(statusField => new { statusField, result = document?.GetResultByInternalName(statusField) })
                    .Where(r => r.result != null && !string.IsNullOrWhiteSpace(r.result.Text)).ToList();
                // Categories without any shown result get no header.
                if (rows.Count == 0) continue;
                // The header width is taken from the panel's client width at the moment the rows
                // are built.
                pnlResults.Controls.Add(new RuleEngineCategoryResultHeader(category.Key) { Width = pnlResults.ClientSize.Width - 4 });
                foreach (var row in rows)
                {
                    var textField = InternalNameFieldMapper.GetTextFieldForStatusField(row.statusField);
                    var ok = InternalNameCheckStatusMapper.IsOK(row.result.Text);
                    pnlResults.Controls.Add(new Label
                    {
                        AutoSize = true,
                        Name = row.statusField,
                        Text = (ok == true ? "✓ " : ok == false ? "✗ " : "? ") + (document.GetResultByInternalName(textField ?? "")?.Text ?? row.statusField),
                        ForeColor = ok == false ? Color.DarkRed : ok == true ? Color.DarkGreen : ForeColor,
                    });
                }
            }
            pnlResults.ResumeLayout();
        }

        public string Context => Name;
        public bool NeedsValidation { get; set; }
        public ValidityContainer Validity { get; set; } = ValidityContainer.SafeByCompletion;
        public bool MustBeSafe => false;
        /// <summary>
        /// Subscriptions are accepted and ignored, so these events are never raised.
        /// </summary>
        public event NeedsValidationChangedEventHandler NeedsValidationChanged { add { } remove { } }
        public event ValidityChangedEventHandler ValidityChanged { add { } remove { } }
        public void PostValidation() { }

        /// <summary>Shows the results of the document loaded in the completion.</summary>
        public void ValidateInput(bool force = false)
        {
            // The force flag is not used; every call rebuilds from the current document.
            UpdateControls(CompletionSession.Instance.CurrentDocument);
        }
    }

    /// <summary>The formal check results alone (layout type "FormalCheckControl").</summary>
    public class FormalCheckContainerControl : RuleEngineResultContainerControl
    {
        protected override IDictionary<string, List<string>> Categories => new Dictionary<string, List<string>>
        {
            { TranslationKeys.Formale_Pruefung, InternalNameFieldMapper.GetFormalCheckFields() },
        };
    }
}
