/*
 * Tests for the normalisation editor's save flow, the parameter panels of single steps, and the
 * duplicate name check of the table admin, all driven through their controls. The constructor
 * fakes only translation and file communication and sets the profile, and each test binds the
 * further services it needs and records their calls in local lists. Edit hosts a step panel in a
 * throwaway form, applies input, and returns whatever the panel finalizes. That result can be
 * null, and the clearing test relies on this. Message boxes are intercepted with Ui.WhenShown,
 * which records the text of each box and closes it so the test does not block.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition.Normalization;
using valreza.Learning.Domain.Entities.Recognition.Normalization.Steps;
using valreza.LearningTool.LineItems.Normalization;
using valreza.LearningTool.LineItems.Normalization.StepControls;
using valreza.LearningTool.UI.Admin.Controls.LineItemEditingControls;
using valreza.Translation.Service;
using Xunit;

namespace valreza.LearningTool.Tests
{
    /// <summary>The normalisation editor (LineItems/Normalization) with its step panels, and the table admin (UI/Admin/Controls/LineItemEditingControls).</summary>
    public class NormalisationAndTableAdminTests
    {
        /// <summary>
        /// No normalisation or line item service is bound here; tests that open the editor or the
        /// admin control bind them themselves.
        /// </summary>
        public NormalisationAndTableAdminTests()
        {
            // Texts are shown untranslated: the default text, else the key.
            Fake<ITranslationService>.Bind((m, a) => m == "Translate" ? a.OfType<string>().LastOrDefault() : null);
            Fake<IFileCommunication>.Bind((m, a) => null);
            WorkingObject.Instance.ChosenProfile = new Profile { Id = 7, Name = "Eingangsrechnungen", DisplayName = "Eingangsrechnungen" };
        }

        // Shows the panel in a form, runs the user's input on it, then finalizes the step as the editor does.
        private static NormalizationStep Edit(NormalizationStepControl panel, System.Action<NormalizationStepControl> input)
        {
            // Disposing the form also disposes the panel added to it, so each panel instance is
            // used for one edit only.
            using (var form = new Form())
            {
                form.Controls.Add(panel);
                form.Show();
                input(panel);
                return panel.GetFinalizedNormalizationStep();
            }
        }

        [Fact]
        public void ApplyAfterASaveStoresTheNameChangedSinceThatSave()
        {
            // Records every Create and Update call in order, together with the container name
            // passed at that moment.
            var stored = new List<string>();
            Fake<INormalizationService>.Bind((m, a) =>
            {
                // Create returns 12 as the new id, and Update reports success with true.
                if (m == "Create") { stored.Add("create " + ((NormalizationContainer)a[0]).Name); return 12; }
                if (m == "Update") { stored.Add("update " + ((NormalizationContainer)a[0]).Name); return true; }
                return null;
            });
            using (var form = new FrmNormalisationEdit("ab-12", 0, new List<string> { "Rechnung" }))
            {
                form.Show();
                var palette = Ui.Find<ListBoxControl>(form, "lstAllNormalizationSteps");
                palette.SelectedItem = palette.Items.Cast<object>().Single(x => x.ToString() == "Großbuchstaben");
                Ui.Find<SimpleButton>(form, "btnAddNormalizationStep").PerformClick();
                var name = Ui.Find<TextBox>(form, "tbNormalizationContainerName");
                name.Text = "Auftrag";
                // The first save creates the container under the name "Auftrag".
                Ui.Find<Button>(Ui.Find<ContentManagementControl>(form, "contentManagementControlNormalizations"), "btnSave").PerformClick();

                // The name is changed after the save, so applying must update the already created
                // container with the new name, neither creating it again nor storing "Auftrag".
                name.Text = "Auftragsnummer";
                Ui.Find<SimpleButton>(form, "btnApplyAndClose").PerformClick();
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }
            // Exactly one create followed by one update.
            Assert.Equal(new[] { "create Auftrag", "update Auftragsnummer" }, stored);
        }

        [Fact]
        public void RemovingARuleAfterAnEarlierRemovalAndAnAddRemovesTheSelectedRule()
        {
            // Rules a, b, c; b is removed, d added; then the second row (c) is removed.
            void Rules(Control panel, string target, string replacement, string add, string remove)
            {
                var list = Ui.Find<ListBox>(panel, "lstReplaceExplicit");
                // Each entry other than "-1" adds the rule x → X. "-1" instead selects row index 1
                // and removes it.
                foreach (var rule in new[] { "a", "b", "c", "-1", "d", "-1" })
                {
                    if (rule == "-1") { list.SelectedIndex = 1; Ui.Find<SimpleButton>(panel, remove).PerformClick(); continue; }
                    Ui.Find<TextBox>(panel, target).Text = rule;
                    Ui.Find<TextBox>(panel, replacement).Text = rule.ToUpper();
                    Ui.Find<SimpleButton>(panel, add).PerformClick();
                }
            }

            // The same input sequence runs on both the char replacement panel and the text
            // replacement panel, with their own control names.
            var chars = (ReplaceCharsNormalizationStep)Edit(new ReplaceCharsNormalizationStepControl(),
                p => Rules(p, "tbCharTarget", "tbCharReplacement", "btnAddCharReplacement", "btnRemoveCharReplacement"));
            var texts = (ReplaceTextNormalizationStep)Edit(new ReplaceTextNormalizationStepControl(),
                p => Rules(p, "tbTextTarget", "tbTextReplacement", "btnAddTextReplacement", "btnRemoveTextReplacement"));

            // The keys are sorted and joined so that dictionary order does not matter. Both panels
            // must end up with exactly "a" and "d".
            Assert.Equal(new[] { "a d", "a d" }, new[] { chars.CharsToReplace.Keys, texts.TextsToReplace.Keys }.Select(k => string.Join(" ", k.OrderBy(x => x))));
        }

        [Fact]
        public void TextUnsharpnessKeepsTheShownDefaultAndStoresTheDistanceWithinTheTrackBarRange()
        {
            using (var form = new Form())
            {
                var panel = new LevenshteinNormalizationStepControl();
                form.Controls.Add(panel);
                form.Show();
                // The null-conditional yields null when the panel finalizes no step.
                decimal? Percentage() => ((LevenshteinNormalizationStep)panel.GetFinalizedNormalizationStep())?.LevenshteinPercentage;
                Ui.Find<TextBox>(panel, "tbLevenshteinReference").Text = "Rechnung";
                // With only the reference text set, the percentage is the default the panel shows,
                // expected to be 12.
                var shown = Percentage();
                // No distance at all is the track bar's lowest value, 1 percent.
                Ui.Find<TextBox>(panel, "allowedCharDistance").Text = "0";
                Assert.Equal(new decimal?[] { 12, 1 }, new[] { shown, Percentage() });
            }
        }

        [Fact]
        public void ClearingTheBoxOfAStepLeavesNoStep()
        {
            // A value is typed and then the box is emptied. The panel must then finalize no step
            // instead of one carrying the earlier value.
            NormalizationStep Cleared(NormalizationStepControl panel, string box, string value) =>
                Edit(panel, p => { Ui.Find<TextBox>(p, box).Text = value; Ui.Find<TextBox>(p, box).Text = ""; });

            // The regex, format and first/last char panels must each return null after clearing.
            Assert.All(new[]
            {
                Cleared(new RegexNormalizationStepControl(), "tbRegexToMatch", "(BE)([0-9]{7})"),
                Cleared(new ToFormatNomasizationStepControl(), "tbFormatToMatch", "0000"),
                Cleared(new UseFirstCharsNormalizationStepControl(), "tbUseFirstChar", "3"),
                Cleared(new UseLastCharsNormalizationStepControl(), "tbUseLastChar", "3"),
            }, Assert.Null);
        }
    
        [Fact]
        public void TableRenamedToAnotherTablesNameWithATrailingSpaceIsRefused()
        {
            // Names passed to Update. The test expects none at all.
            var updated = new List<string>();
            var shown = new List<string>();
            Fake<IExceptionHandler>.Bind((m, a) => null);
            Fake<ITablesStatisticConfigurationService>.Bind((m, a) => null);
            Fake<IProfileService>.Bind((m, a) => null);
            Fake<ILineItemService>.Bind((m, a) =>
            {
                // Two existing tables, Id 5 "Positionen" and Id 6 "Kosten".
                if (m == "GetTables") return new List<LineItemTable> { new LineItemTable { Id = 5, TableName = "Positionen" }, new LineItemTable { Id = 6, TableName = "Kosten" } };
                if (m == "Update") updated.Add(((LineItemTable)a[0]).TableName);
                // GetLineItemTypes gets an empty list, and every other member returns null.
                return m == "GetLineItemTypes" ? new List<LineItemType>() : null;
            });
            // The admin control is run under a login that has the Admin permission.
            WorkingObject.Instance.Login = new Login(new User { Name = "admin", Permissions = new List<Permissions> { Permissions.Admin } });
            using (var form = new Form())
            using (var control = new TablesControl { Dock = DockStyle.Fill })
            using (Ui.WhenShown<frmMessageBox>(box => { shown.Add(Ui.Find<Label>(box, "messageLabel").Text); box.Close(); }))
            {
                form.Controls.Add(control);
                form.Show();
                control.Initialize(WorkingObject.Instance);

                // The sorted list selects "Kosten" first.
                Ui.Find<TextBox>(control, "txtTableName").Text = "Positionen ";
                // Saving renames "Kosten" to "Positionen " with a trailing space. This must count
                // as a duplicate of table 5.
                Ui.Find<Button>(Ui.Find<ContentManagementControl>(control, "contentManagementControl1"), "btnSave").PerformClick();
            }
            Assert.Empty(updated);
            // Exactly one message box was shown, and it carries the duplicate name text.
            Assert.StartsWith("Der Name, den Sie speichern möchten, existiert bereits.", Assert.Single(shown));
        }
    }
}
