/*
 * Drives dialogs and controls of the learning tool inside a test process, with services replaced
 * by Fake<T> bindings whose lambda receives a member name and its arguments and returns the
 * answer. The constructor installs shared fakes and a chosen profile, and Dispose resets
 * FakeMainManager, the training session and login data after each test. Message boxes raised by
 * the code under test are closed by a polling timer that records their texts. Results are observed
 * through lists the fakes fill, such as inserted records or requested table ids.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.PageOcr;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Training;
using valreza.Learning;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.LearningTool.Fingerprint;
using valreza.LearningTool.LineItemSelection;
using valreza.LearningTool.UI.Admin.Controls.FieldEditingControls;
using valreza.Recognition;
using valreza.Translation.Service;
using Ninject;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace valreza.LearningTool.Tests
{
    /// <summary>Creating a DMS fingerprint from the file's variant, and the selection controls of the line-item training.</summary>
    public class FingerprintAndLineItemSelectionTests : IDisposable
    {
        /// <summary>
        /// Collects every exception passed to the faked exception handler; the last test asserts it
        /// is empty, because errors reported this way would not otherwise fail a test.
        /// </summary>
        private readonly List<Exception> _errors = new List<Exception>();

        public FingerprintAndLineItemSelectionTests()
        {
            // Translate returns the last string argument it receives, and every other member
            // returns null.
            Fake<ITranslationService>.Bind((m, a) => m == "Translate" ? a.OfType<string>().LastOrDefault() : null);
            // The handler only records the exceptions and returns null.
            Fake<IExceptionHandler>.Bind((m, a) => { _errors.AddRange(a.OfType<Exception>()); return null; });
            WorkingObject.Instance.ChosenProfile = new Profile { Id = 7, Name = "Eingangsrechnungen" };
        }

        public void Dispose()
        {
            // Passing null removes the service mapping that a test installed through
            // FakeMainManager.Use.
            FakeMainManager.Use(null);
            TrainingSession.Instance.VariantFingerprintId = 0;
            TrainingSession.Instance.ChosenDoctype = null;
            WorkingObject.Instance.ClearLoginRelatedData();
        }

        // Answers the program's message boxes with the given button ("button2" = No) and keeps their texts.
        private static Timer CloseMessageBoxes(List<string> shown, string button = "button1")
        {
            // A Windows Forms timer ticks on the UI thread, even while a modal message box runs
            // its own message loop. This lets it close boxes opened synchronously by a button
            // click.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                // ToList takes a snapshot, because clicking a button closes the box and changes
                // Application.OpenForms during enumeration.
                foreach (var box in Application.OpenForms.OfType<frmMessageBox>().Where(f => f.Visible).ToList())
                {
                    shown.Add(Ui.Find<Label>(box, "messageLabel").Text);
                    Ui.Find<SimpleButton>(box, button).PerformClick();
                }
            };
            timer.Start();
            // The caller owns the running timer and must dispose it to stop the polling.
            return timer;
        }

        [Fact]
        public void CreatingADmsFingerprintCopiesTheVariantOfTheFileWithItsLineItems()
        {
            var inserted = new List<object>();
            // Every Insert on the three services appends its argument to inserted, so the test can
            // see which records were created and in what form.
            var dmsService = Fake<IDmsFingerprintService>.Bind((m, a) =>
            {
                if (m == "Insert") inserted.Add(a[0]);
                return m == "GetDmsFingerprints" ? new List<DmsFingerprint>() : null;
            });
            var fingerprintService = Fake<IFingerprintService>.Bind((m, a) =>
            {
                // Only the variant id 11 is known; any other id yields null.
                if (m == "GetFingerprint" && (int)a[0] == 11) return new Learning.Domain.Entities.Recognition.Fingerprint { Id = 11, Name = "Variante" };
                // Insert assigns Id 20 to the new fingerprint. Later assertions expect 20 on the
                // DMS record and on the copied row, so both must be written after this insert and
                // carry the new id. For example, variant 11 is read and inserted as 20, and its
                // row 3 is saved with FingerprintId 20.
                if (m == "Insert") { ((Learning.Domain.Entities.Recognition.Fingerprint)a[0]).Id = 20; inserted.Add(a[0]); }
                return null;
            });
            var learningFieldService = Fake<ILearningFieldService>.Bind((m, a) => m == "GetAllLearningFields" ? new List<LearningField>() : null);
            // The layout has a trained row but no saved format data.
            var lineItemService = Fake<ILineItemService>.Bind((m, a) =>
            {
                if (m == "Insert") inserted.Add(a[0]);
                return m == "GetTrainedLineItemsForFingerprint" && (int)a[0] == 11 ? new List<TrainedLineItem> { new TrainedLineItem { Id = 3, FingerprintId = 11 } } : null;
            });
            // Service properties are requested through their getter names; any other member gets
            // null.
            FakeMainManager.Use(m => m == "get_DmsFingerprintService" ? dmsService : m == "get_FingerprintService" ? fingerprintService
                : m == "get_LearningFieldService" ? learningFieldService : m == "get_LineItemService" ? (object)lineItemService : null);
            // Selects the variant that the form copies.
            TrainingSession.Instance.VariantFingerprintId = 11;

            var shown = new List<string>();
            // The timer starts before the form, so any box raised by btnCreate is answered and
            // recorded instead of blocking the test.
            using (var timer = CloseMessageBoxes(shown))
            using (var form = new frmCreateDmsFingerprint())
            {
                form.Initialize(WorkingObject.Instance);
                form.Show();
                Ui.Find<TextBox>(form, "txtDmsName").Text = "Rechnung Muster";
                Ui.Find<SimpleButton>(form, "btnCreate").PerformClick();
                // Processes pending messages before the form is disposed.
                Application.DoEvents();
            }

            // No message box means the creation ran without a warning or an error text.
            Assert.Empty(shown);
            var dms = inserted.OfType<DmsFingerprint>().Single();
            Assert.Equal(new object[] { "Rechnung Muster", 20 }, new object[] { dms.DmsName, dms.FingerprintId });
            var row = inserted.OfType<TrainedLineItem>().Single();
            // The copied row has Id -1 instead of the original 3 and points at the new fingerprint
            // 20.
            Assert.Equal(new[] { -1, 20 }, new[] { row.Id, row.FingerprintId });
        }

        [Fact]
        public void AbortedColumnSelectionKeepsTheTextOfTheOcrItem()
        {
            var item = new OcrItem { Text = "4711", Region = new Rectangle(10, 10, 40, 12) };
            using (var form = new Form())
            using (var column = new ColumnControl())
            {
                form.Controls.Add(column);
                form.Show();
                // Every selection is aborted through the event arguments.
                column.OcrItemSelected += (sender, e) => e.AbortSelection = true;
                column.Initialize("Artikelnummer", new[] { item });

                // With its only item rejected, the column selects nothing, and the item's text
                // stays as it was.
                Assert.Null(column.SelectedItem);
                Assert.Equal("4711", item.Text);
            }
        }

        [Fact]
        public void NewLineItemRowOffersTheTrainingFieldsOfItsType()
        {
            var field = new Field(31) { Name = "Artikelnummer", InternalName = "Artikelnummer" };
            var type = new LineItemType { Id = 2, Name = "Daten", InternalName = "Data" };
            // Fields are keyed by their Id, here 31.
            type.Fields[field.Id] = field;
            var table = new LineItemTable { Id = 5, TableName = "Positionen" };
            table.Types.Add(type);
            var askedTables = new List<int>();
            Fake<ILineItemService>.Bind((m, a) => null);
            Fake<IFieldTypeService>.Bind((m, a) => m == "GetFieldtypes" ? new List<FieldType>() : null);
            // Records the second argument of GetSettingContainer, which the assertion compares
            // with the table id.
            Fake<ICompletionFieldBehaviorService>.Bind((m, a) => { if (m == "GetSettingContainer") askedTables.Add((int)a[1]); return null; });
            TrainingSession.Instance.ChosenDoctype = new Doctype { Id = 1 };

            using (var form = new Form())
            using (var row = new LineItemObjectControl())
            {
                form.Controls.Add(row);
                form.Show();
                // An empty region, null arguments and false; only the table carries data.
                row.Initialize(Rectangle.Empty, table, null, null, false);

                // The menu is read through reflection because it is a private instance field.
                var menu = (ContextMenuStrip)typeof(LineItemObjectControl).GetField("contextMenuStrip", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(row);
                Assert.Contains("Artikelnummer", menu.Items.Cast<ToolStripItem>().Select(i => i.Text));
                // Distinct checks that the container was requested at least once and only ever for
                // table 5.
                Assert.Equal(new[] { 5 }, askedTables.Distinct());
            }
        }

        [Fact]
        public void KeepingATableFieldAfterTheSwitchToSimpleShowsTableAgain()
        {
            var stored = new Field(40) { Name = "Kostenstelle", InternalName = "Kostenstelle", ValueType = FieldValueType.GetValueType(FieldValueType.Value.ValueList) };
            Fake<IFieldTypeService>.Bind((m, a) => m == "GetFieldtypes" ? new List<FieldType>() : null);
            // GetFields returns the ValueList field, so the control starts on that type;
            // GetFieldByInternalName answers with field 41.
            Fake<IFieldService>.Bind((m, a) => m == "GetFields" ? new List<Field> { stored } : m == "GetFieldByInternalName" ? new Field(41) : null);
            Fake<IProfileService>.Bind((m, a) => m == "GetRelevantFieldsAndColumnsForProfile" ? new List<Field> { stored } : null);
            Fake<ICompletionFieldBehaviorService>.Bind((m, a) => null);
            // IUserSession resolved from the kernel becomes the same WorkingObject whose admin
            // login is set next.
            Kernel.Instance.Rebind<IUserSession>().ToConstant(WorkingObject.Instance);
            WorkingObject.Instance.Login = new Login(new User { Name = "root", Permissions = new List<Permissions> { Permissions.Admin } });

            var shown = new List<string>();
            using (var form = new Form())
            using (var config = new UcFieldConfig { Dock = DockStyle.Fill })
            {
                form.Controls.Add(config);
                form.Show();
                var types = Ui.Find<ComboBox>(config, "_cbType");
                // The control has loaded the stored field and shows its ValueList type.
                Assert.Equal(FieldValueType.Value.ValueList, ((FieldValueType)types.SelectedItem).ValueType);

                // Switching to SimpleField raises a box that is answered with No; disposing the
                // timer afterwards stops the polling.
                using (CloseMessageBoxes(shown, "button2"))
                    types.SelectedItem = types.Items.Cast<FieldValueType>().Single(t => t.ValueType == FieldValueType.Value.SimpleField);

                // Exactly one message box was shown for the switch.
                Assert.Single(shown);
                // Answering No leaves the field's type at ValueList and resets the combo box to
                // it.
                Assert.Equal(FieldValueType.Value.ValueList, config.SelectedField.ValueType.ValueType);
                Assert.Equal(FieldValueType.Value.ValueList, (types.SelectedItem as FieldValueType)?.ValueType);
            }
            // The joined exception texts become the failure message if anything was reported.
            Assert.True(_errors.Count == 0, string.Join("\n", _errors));
        }
    }
}
