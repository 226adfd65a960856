/*
 * Tests that drive the normalisation editor form and the line-item overview control through their
 * real controls, with service interfaces replaced by fakes that answer by member name and
 * arguments. The constructor fakes the normalisation service so that applying steps runs the real
 * NormalizationService. GetById hands back _stored, and Create records its container in _saved. A
 * test that reloads sets _stored before it builds the form, and a test that saves reads _saved
 * after the form is disposed. The overview test changes the shared TrainingSession singleton and
 * restores it in a finally block, so that later tests do not see supplier training mode.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using valreza.CaptureThis.Common.Training;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition.Normalization;
using valreza.Learning.Domain.Entities.Recognition.Normalization.Steps;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.LearningTool.LineItems;
using valreza.LearningTool.LineItems.Normalization;
using valreza.Translation.Service;
using Xunit;

namespace valreza.LearningTool.Tests
{
    public class LineItemTests
    {
        /// <summary>
        /// The container that the faked GetById returns. It is null unless a test sets it before
        /// constructing the form, since xUnit builds a new instance of the class for each test.
        /// </summary>
        private NormalizationContainer _stored;
        /// <summary>
        /// The container the form passed to Create. Assertions read it only after the using block
        /// has disposed the form.
        /// </summary>
        private NormalizationContainer _saved;

        public LineItemTests()
        {
            // Texts are shown untranslated: the default text, else the key.
            Fake<ITranslationService>.Bind((m, a) => m == "Translate" ? a.OfType<string>().LastOrDefault() : null);
            // Every file communication call returns null.
            Fake<IFileCommunication>.Bind((m, a) => null);
            // WorkingObject.Instance is shared by all tests, so each constructor sets the chosen
            // profile again.
            WorkingObject.Instance.ChosenProfile = new Profile { Id = 7, Name = "Eingangsrechnungen", DisplayName = "Eingangsrechnungen" };
            // Storing goes to the database; applying the steps is the service's own logic.
            Fake<INormalizationService>.Bind((m, a) =>
            {
                // Running the real service means the expected outputs below come from the actual
                // step logic and not from canned values.
                if (m == "ApplyNormalizationSteps") return new NormalizationService().ApplyNormalizationSteps((NormalizationContainer)a[0]);
                if (m == "GetById") return _stored;
                // Create answers with 12 as the new id.
                if (m == "Create") { _saved = (NormalizationContainer)a[0]; return 12; }
                return null;
            });
        }

        /// <summary>
        /// Reads a private instance field by reflection. A wrong name makes GetField return null,
        /// so the call fails with a NullReferenceException instead of an assertion message.
        /// </summary>
        private static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(owner);

        /// <summary>
        /// Builds a step whose priority is passed in one dictionary and its single optional
        /// parameter in a second. With key null the parameter dictionary stays empty. For example,
        /// (RemoveChars, 0, Charstoremove, "-") gives priority "0" and {Charstoremove: "-"}.
        /// </summary>
        private static NormalizationStep Step(NormalizationStep step, int priority, string key = null, string value = null)
        {
            var parameters = new Dictionary<string, string>();
            if (key != null) parameters[key] = value;
            step.Initialize(new Dictionary<string, string> { { NormalizationStepKeys.Priority, priority.ToString() } }, parameters);
            return step;
        }

        [Fact]
        public void NormalisationEditorBuildsTestsAndSavesAStepChain()
        {
            // The cell value is the normalisation input, and the second argument is the container
            // id. Id 0 is expected to end in a Create, while the reload test below passes the
            // stored Id 5.
            using (var form = new FrmNormalisationEdit("order:ab-12-cd", 0, new List<string> { "Rechnung" }))
            {
                form.Show();
                var palette = Field<ListBoxControl>(form, "lstAllNormalizationSteps");
                // "Ab Trennzeichen lesen" with ':' first, then "Großbuchstaben".
                palette.SelectedItem = palette.Items.Cast<object>().Single(x => x.ToString() == "Ab Trennzeichen lesen");
                Ui.Find<SimpleButton>(form, "btnAddNormalizationStep").PerformClick();
                // The ':' entered here is asserted at the end to belong to the first step, so it
                // is typed before the second step is added.
                Ui.Find<TextBox>(form, "tbParameter").Text = ":";
                palette.SelectedItem = palette.Items.Cast<object>().Single(x => x.ToString() == "Großbuchstaben");
                Ui.Find<SimpleButton>(form, "btnAddNormalizationStep").PerformClick();

                Ui.Find<SimpleButton>(form, "btnTestNormalisation").PerformClick();
                // Trace: "order:ab-12-cd" is read from after ':' to give "ab-12-cd", and
                // upper-casing that gives "AB-12-CD".
                Assert.Equal("AB-12-CD", Ui.Find<TextBox>(form, "tbNormalisedCellValue").Text);

                Ui.Find<TextBox>(form, "tbNormalizationContainerName").Text = "Auftragsnummer";
                Ui.Find<SimpleButton>(form, "btnApplyAndClose").PerformClick();
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }
            Assert.Equal("Auftragsnummer", _saved.Name);
            // Type name plus priority checks both the order and that priorities follow the add
            // order, 0 then 1.
            Assert.Equal(new[] { "ReadFromSeperationCharNormalizationStep:0", "UpperCaseNormalizationStep:1" },
                _saved.Steps.Select(s => s.GetType().Name + ":" + s.Priority));
            Assert.Equal(":", _saved.Steps[0].Parameters[NormalizationStepKeys.SeperationChar]);
        }

        [Fact]
        public void NormalisationEditorReloadsEveryStoredStepInPriorityOrder()
        {
            // The steps are added out of priority order (Trim with 1 first, RemoveChars with 0
            // second), so the form has to sort them itself.
            _stored = new NormalizationContainer { Id = 5, Name = "Artikel", TestValue = "  a-b  " };
            _stored.Steps.Add(Step(new TrimWhitespacesNormalizationStep(), 1));
            _stored.Steps.Add(Step(new RemoveCharsNormalizationStep(), 0, NormalizationStepKeys.Charstoremove, "-"));

            // The cell value is empty, so the tested value must come from the stored container's
            // TestValue.
            using (var form = new FrmNormalisationEdit("", 5, new List<string> { "Artikel" }))
            {
                form.Show();
                Assert.Equal(new[] { "Zeichen entfernen", "Leerzeichen abschneiden" },
                    Field<ListBoxControl>(form, "lstSelectedNormalizationSteps").Items.Cast<object>().Select(x => x.ToString()));
                Ui.Find<SimpleButton>(form, "btnTestNormalisation").PerformClick();
                // Trace in priority order: "  a-b  " loses '-' to give "  ab  ", and trimming that
                // gives "ab".
                Assert.Equal("ab", Ui.Find<TextBox>(form, "tbNormalisedCellValue").Text);
            }
        }

        [Fact]
        public void LineItemOverviewListsTheRulesOfTheTrainedFingerprintNewestFirst()
        {
            // Two rules belong to fingerprint 11 (Id 1 active, Id 3 inactive). The rule of
            // fingerprint 12 must not appear.
            var rules = new List<TrainedLineItem>
            {
                new TrainedLineItem { Id = 1, FingerprintId = 11, Active = true },
                new TrainedLineItem { Id = 2, FingerprintId = 12, Active = true },
                new TrainedLineItem { Id = 3, FingerprintId = 11, Active = false },
            };
            // Holds the supplier id passed to GetTrainedLineItemsForSupplier, which is expected to
            // be the one in training.
            int askedSupplier = 0;
            Fake<ILineItemService>.Bind((m, a) =>
            {
                if (m == "GetTrainedLineItemsForSupplier") { askedSupplier = (int)a[0]; return rules; }
                if (m == "GetLineItemType") return new LineItemType { Name = "Daten" };
                return null;
            });
            var session = TrainingSession.Instance;
            session.TrainControlMode = TrainControlMode.SupplierTraining;
            session.CurrentSupplierInTraining = new Supplier { Id = 4 };
            // Only rules carrying this fingerprint id are expected in the overview.
            session.VariantFingerprintId = 11;
            try
            {
                using (var form = new Form())
                using (var overview = new LineItemOverviewControl())
                {
                    form.Controls.Add(overview);
                    form.Show();
                    overview.Initialize();

                    var rows = Ui.Find<Panel>(overview, "lineItemOverviewPanel").Controls.OfType<LineItemOverviewElementControl>().ToList();
                    Assert.Equal(4, askedSupplier);
                    // Newest first means descending Id, giving rule 3 then rule 1, while rule 2 is
                    // filtered out by its fingerprint.
                    Assert.Equal(new[] { "#3= ", "#1= " }, rows.Select(r => Ui.Find<Label>(r, "trainedCellsLabel").Text));
                    // An inactive rule is greyed out.
                    Assert.False(Ui.Find<Label>(rows[0], "trainedCellsLabel").Enabled);
                }
            }
            finally
            {
                // These resets mirror the three settings above so that the singleton is left as
                // other tests expect.
                session.TrainControlMode = TrainControlMode.None;
                session.CurrentSupplierInTraining = null;
                session.VariantFingerprintId = 0;
            }
        }
    }
}
