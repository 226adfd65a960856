/*
 * Drives the learning tool's training and overview controls inside real, shown forms, while every
 * service they call is a Fake bound in the kernel. Each test then checks labels, recorded service
 * calls and session state. The constructor binds the translation and exception-handler fakes and
 * puts profile 7 and a WriteRules login into WorkingObject.Instance. Each test binds its own fakes
 * and sets TrainingSession.Instance as its case needs. Private designer fields are read by
 * reflection through Field<T>, message boxes are answered by the AnswerYes timer, and every test
 * ends by asserting that the exception handler received nothing.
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
using valreza.CaptureThis.Common.Fingerprints;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Training;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Events;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Core.IServices.TimeLog;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.ValueObjects.UIClasses;
using valreza.LearningTool.UI;
using valreza.LearningTool.UI.ToolControls.HeaderControls;
using valreza.LearningTool.UI.ToolControls.HeaderControls.DoctypeControls;
using valreza.LearningTool.UI.ToolControls.HeaderControls.SupplierControls;
using valreza.LearningTool.UI.ToolControls.OverviewControlsNew;
using valreza.LearningTool.UI.Training;
using valreza.Translation.Service;
using Xunit;
using File = valreza.Learning.Domain.Entities.Files.File;

namespace valreza.LearningTool.Tests
{
    public class ToolControlsTests : IDisposable
    {
        /// <summary>
        /// Exceptions handed to the exception-handler fake. Each test asserts the list is empty and
        /// joins its entries into the failure message.
        /// </summary>
        private readonly List<Exception> _errors = new List<Exception>();

        public ToolControlsTests()
        {
            // Texts are shown untranslated: the default text, else the key.
            Fake<ITranslationService>.Bind((m, a) => m == "Translate" ? a.OfType<string>().LastOrDefault() : null);
            // Records every exception argument of any handler call and returns null.
            Fake<IExceptionHandler>.Bind((m, a) => { _errors.AddRange(a.OfType<Exception>()); return null; });
            var session = WorkingObject.Instance;
            session.ChosenProfile = new Profile { Id = 7, Name = "Eingangsrechnungen" };
            // The login holds only WriteRules, so tests that need other rights bind
            // IUserLoginService themselves.
            session.Login = new Login(new User { Name = "admin", Permissions = new List<Permissions> { Permissions.WriteRules } });
        }

        // The training the tests put in the session (sender, document, chosen doctype) ends as the training's close ends it.
        public void Dispose() => TrainingSession.Instance.CloseTraining(false, false);

        /// <summary>
        /// Reads a private instance field, such as a designer's control field, by name. A wrong
        /// name makes GetField return null, and the call then throws a NullReferenceException.
        /// </summary>
        private static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        /// <summary>
        /// Returns the texts of the row's named label fields, in the order given.
        /// </summary>
        private static string[] Texts(Control row, params string[] labels) => labels.Select(l => Field<Label>(row, l).Text).ToArray();

        // The rule overview of field 5 as MainLearningControl shows it: rules 1 and 2 on file 10, rule 3 (without value) on file 20.
        private RuleOverviewControl ShowRuleOverview(Form form, Field field, List<int> deletedRules = null)
        {
            Fake<IFieldService>.Bind((m, a) => m == "GetField" ? field : null);
            // Every rule belongs to field 5 and fingerprint 99; the caller picks the file.
            LearningField Rule(int id, int fileId) => new LearningField(id) { FieldId = 5, FileId = fileId, FingerprintId = 99 };
            Fake<ILearningFieldService>.Bind((m, a) =>
            {
                // Delete is recorded by rule id when the caller passed a list, and is then
                // answered with null like any other unmatched call.
                if (m == "Delete") deletedRules?.Add(((LearningField)a[0]).Id);
                // Rule 3 lies on file 20 and rules 1 and 2 on file 10. A missing value echoes
                // field, file and keyword joined by slashes.
                return m == "GetLearningField" ? Rule((int)a[0], (int)a[0] == 3 ? 20 : 10) : m == "GetMissingFieldValue" ? $"{a[0]}/{a[1]}/{a[2]}" : null;
            });
            // Fingerprint 99 leads to supplier 4, which is Muster GmbH with number 70001; every
            // other id gives 0 or null.
            Fake<IFingerprintService>.Bind((m, a) => m == "GetSupplierIdByFingerprintId" && (int)a[0] == 99 ? 4 : 0);
            Fake<ISupplierService>.Bind((m, a) => m == "GetSupplier" && (int)a[0] == 4 ? new Supplier { CustomerSupplierNumber = "70001", Name = "Muster GmbH" } : null);
            // File id n gives archive id An and original file name Bn.tif.
            Fake<IFileService>.Bind((m, a) => m == "GetFile" ? new File { ArchiveId = "A" + a[0], Originalfilename = "B" + a[0] + ".tif" } : null);
            var data = new StatisticOverviewData { FieldId = 5, DisplayName = "Rechnungsnummer" };
            // The rules arrive in the order 2, 3, 1; only rule 1 has its file id preset, and rule
            // 3 has no value.
            data.RuleDatas.Add(new OverviewRuleData("Rechnung Nr.", "R-2", 2));
            data.RuleDatas.Add(new OverviewRuleData("Beleg", "", 3));
            data.RuleDatas.Add(new OverviewRuleData("Rechnung Nr.", "R-1", 1) { FileId = 10 });
            var overview = new RuleOverviewControl { Dock = DockStyle.Fill };
            form.Controls.Add(overview);
            // The form is shown before Initialize, so the overview loads inside a visible form.
            form.Show();
            overview.Initialize(data);
            return overview;
        }

        /// <summary>
        /// Only the rule rows of the elements panel, in panel order.
        /// </summary>
        private static List<RuleOverviewElementControl> Rows(RuleOverviewControl overview) =>
            Ui.Find<Panel>(overview, "pElements").Controls.OfType<RuleOverviewElementControl>().ToList();

        [Fact]
        public void RuleOverviewOfAFieldListsItsRulesNumberedByFileWithValueSenderAndBarcodeAndDropsADeletedRule()
        {
            var field = new Field(5) { Name = "Rechnungsnummer", InternalName = "InvoiceNumber" };
            // HasPermission is true only when its second argument is WriteRules.
            Fake<IUserLoginService>.Bind((m, a) => m == "HasPermission" && (Permissions)a[1] == Permissions.WriteRules);
            WorkingObject.Instance.LearningToolAction = LearningToolAction.Start;

            using (var form = new Form())
            using (var overview = ShowRuleOverview(form, field))
            {
                // The navigation line names the range the overview switched to and the field.
                Assert.Equal("LearningMoveInRange > Rechnungsnummer", Field<Label>(Field<Control>(overview, "navigationPanel1"), "lblNavigation").Text);
                var rows = Rows(overview);

                // One number per file, in the order the files come; inside a file by rule id.
                Assert.Equal(new[] { 1, 2, 3 }, rows.Select(r => r.RuleData.LearningFieldId));
                // Rules 1 and 2 share file 10, so both show #1. The sender is built from
                // fingerprint 99 through supplier 4 as number plus name.
                Assert.Equal(new[] { "#1", "Rechnung Nr.", "R-1", "70001 Muster GmbH" }, Texts(rows[0], "lblNumber", "lblKeyword", "lblValue", "lblSender"));
                Assert.Equal(new[] { "#1", "R-2" }, Texts(rows[1], "lblNumber", "lblValue"));
                // The value a rule lacks is read for its field, file and keyword.
                Assert.Equal(new[] { "#2", "5/20/Beleg" }, Texts(rows[2], "lblNumber", "lblValue"));
                // The expected barcode is the file's original name without its .tif extension.
                // Rule 3 on file 20 therefore gets B20 and archive id A20.
                Assert.Equal(new[] { "B10", "B10", "B20" }, rows.Select(r => r.RuleData.Barcode));
                Assert.Equal("A20", rows[2].RuleData.ArchiveId);
                Assert.Equal("Wert", Field<Label>(overview, "lblValueFormat").Text);
                // Delete-all is expected to be enabled because the login holds WriteRules.
                Assert.True(Field<ToolStripMenuItem>(overview, "alleRegelnLöschenToolStripMenuItem").Enabled);

                var header = Field<Control>(overview, "fieldOverviewElementControl1");
                // The header counts the three rules of the data.
                Assert.Equal("3", Field<Label>(header, "lblCountRules").Text);

                // A rule deleted elsewhere leaves the list, and the field's header reloads its count.
                Fake<IFieldStatisticService>.Bind((m, a) => m == "GetOverviewDatas" ? new List<StatisticOverviewData> { new StatisticOverviewData { FieldId = 5, RuleCount = 2 } } : null);
                // Only the id of the deleted rule matters: a new LearningField with id 2 removes
                // rule 2's row. The header reloads through GetOverviewDatas, bound just before the
                // event, and shows RuleCount 2.
                Kernel.Instance.Get<IEventManager>().OnLearningRuleDeleted(new LearningField(2));
                Assert.Equal(new[] { 1, 3 }, Rows(overview).Select(r => r.RuleData.LearningFieldId));
                Assert.Equal("2", Field<Label>(header, "lblCountRules").Text);
                Assert.True(_errors.Count == 0, string.Join("\n", _errors));
            }
        }

        [Fact]
        public void SenderRowOfTheRuleOverviewCountsTheSendersFingerprintsAndOpensTheSenderRuleOverview()
        {
            // Every call on the login service answers true, so every permission check passes.
            Fake<IUserLoginService>.Bind((m, a) => true);
            Fake<IFieldService>.Bind((m, a) => m == "GetField" ? new Field(3) { Name = "Absender", InternalName = "SupplierRefId" } : null);
            // These services answer null, or a value type's default, for every call.
            Fake<IStatisticService>.Bind((m, a) => null);
            Fake<IFingerprintService>.Bind((m, a) => null);
            Fake<ILoginLogService>.Bind((m, a) => null);
            // The sender field, id 3, has two fingerprint rules (11 and 12) and a rule count of 2.
            var sender = new StatisticOverviewData { FieldId = 3, DisplayName = "Absender", RuleCount = 2 };
            sender.RuleDatas.Add(new OverviewRuleData(FieldtableType.Text) { SupplierFingerprintId = 11, FingerprintValues = new List<string> { "Muster GmbH" } });
            sender.RuleDatas.Add(new OverviewRuleData(FieldtableType.Text) { SupplierFingerprintId = 12, FingerprintValues = new List<string> { "Köln" } });
            // Only GetOverviewDatasForSupplier answers, with this sender data; the test later
            // checks that this same instance reaches the sender overview.
            Fake<IFieldStatisticService>.Bind((m, a) => m == "GetOverviewDatasForSupplier" ? new List<StatisticOverviewData> { sender } : null);
            TrainingSession.Instance.CurrentSupplierInTraining = new Supplier { Id = 4 };
            var main = new MainLearningControl { Dock = DockStyle.Fill };
            // The main control is registered as the learning form, and the sender overview is
            // expected to open in its content control.
            WorkingObject.Instance.LearningForm = main;

            try
            {
                using (var form = new Form())
                using (var overview = new MainOverviewControl { SenderVisible = true, Dock = DockStyle.Left })
                {
                    form.Controls.Add(overview);
                    // Added after the left-docked overview, the fill-docked main control takes the
                    // space that remains.
                    form.Controls.Add(main);
                    form.Show();
                    overview.Initialize(WorkingObject.Instance);
                    // Walks to the single field row: the overview's first child, its single
                    // headered elements control, and the single field element in that control's
                    // panel.
                    var row = overview.Controls[0].Controls.OfType<MainOverviewHeaderedElementsControl>().Single().ElementsPanel.Controls.OfType<FieldOverviewElementControl>().Single();
                    Assert.Equal("2", Field<Label>(row, "lblCountRules").Text);

                    // OnClick is protected on Control, so it is invoked by reflection to raise
                    // Click as a user's click would.
                    typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(row, new object[] { EventArgs.Empty });

                    // The sender overview must sit in the main control's content control, hold the
                    // sender data instance itself, and show one row per fingerprint rule.
                    var senderOverview = main.Controls.Find("content", true).Single().Controls.OfType<SenderRuleOverviewControl>().Single();
                    Assert.Same(sender, senderOverview.Data);
                    Assert.Equal(2, Field<Panel>(senderOverview, "pnlRuleOverview").Controls.OfType<RuleOverviewElementControl>().Count());
                    Assert.Equal(LearningToolAction.LearningToolPageRulesOverviewByField, WorkingObject.Instance.LearningToolAction);
                    Assert.True(_errors.Count == 0, string.Join("\n", _errors));
                }
            }
            finally
            {
                // The learning form is cleared and main is disposed even when an assertion failed,
                // since main is created outside the using blocks.
                WorkingObject.Instance.LearningForm = null;
                main.Dispose();
            }
        }

        [Fact]
        public void SenderGroupElementShowsTheGroupsSendersWithClientAndSecondNumberAndMarksTheDocumentsSenderAsMember()
        {
            // Group 50, number G1, is the supplier in training.
            var group = new Supplier { Id = 50, Name = "Gruppe Müller", CustomerSupplierNumber = "G1", IsSenderGroup = true };
            TrainingSession.Instance.CurrentSupplierInTraining = group;
            // Turns on the second external number, so each sender line carries that number, or --
            // when it has none.
            WorkingObject.Instance.ChosenProfile.SetCustomSettingValue(ProfileCustomSettingConstants.AddressesShowExternalNumber2, true);
            // The group holds 4711 and 4713 at client 3, and 4712 without a client.
            Fake<ISupplierService>.Bind((m, a) => m == "GetSuppliersInGroup" && (int)a[0] == 50
                ? new List<Supplier> { new Supplier { Id = 1, CustomerSupplierNumber = "4711", ClientId = 3 }, new Supplier { Id = 2, CustomerSupplierNumber = "4712" }, new Supplier { Id = 3, CustomerSupplierNumber = "4713", ClientId = 3 } }
                : null);
            // Client 3 belongs to profile 7, the session's profile, and has external number 100.
            Fake<IClientService>.Bind((m, a) => m == "Get" && (int)a[0] == 3 ? new Client { Id = 3, ProfileId = 7, ExternalNumber = "100" } : null);
            // Client 3 with profile 7 maps to address config 8, and only 4711 has an address
            // mapping there. Its second number is padded with spaces that the expected line lacks.
            Fake<IAddressService>.Bind((m, a) =>
                m == "GetAddressConfigMapping" && (int)a[0] == 3 && (int)a[1] == 7 ? new AddressConfigMapping { Id = 8 }
                : m == "GetAddressMapping" && (string)a[0] == "4711" && (int)a[1] == 8 ? new AddressMapping { ExternalNumber2 = " K-4711 " } : null);

            using (var form = new Form())
            using (var element = new SupplierFieldElementControl { Dock = DockStyle.Fill })
            {
                form.Controls.Add(element);
                form.Show();
                // The document's sender is 4713, whose parent sender group is 50, the group in
                // training.
                element.Initialize(new LearningFile { Supplier = new Supplier { Id = 3, CustomerSupplierNumber = "4713", Name = "Müller Süd", ParentSendergroupId = 50 } }, TrainControlMode.SupplierTraining);

                // Both boxes show number and name separated by a space.
                Assert.Equal("G1 Gruppe Müller", Field<TextBox>(element, "txtSenderGroup").Text);
                Assert.Equal("4713 Müller Süd", Field<TextBox>(element, "txtDocumentSender").Text);
                // A sender without client shows its number alone; one without second number shows "--".
                var assigned = Field<Control>(element, "assignedSenderControl");
                // 4711 shows its trimmed second number and its client's number. 4712 has no client
                // and shows only its number. 4713 has no mapping and shows --. Bei_Mandant is the
                // untranslated key.
                Assert.Equal(new[] { "4711/K-4711 (Bei_Mandant 100)", "4712", "4713/-- (Bei_Mandant 100)" }, Field<RichTextBox>(assigned, "richTextBox1").Lines);
                Assert.False(Field<RichTextBox>(assigned, "richTextBox1").ReadOnly);
                // The document's sender is a member of the group in training, so its box takes the
                // color for recognized by training.
                Assert.Equal(LayoutContainer.CurrentLayoutContainer.ColorsForTraining_RecognizedByTraining, Field<TextBox>(element, "txtDocumentSender").BackColor);

                Assert.True(_errors.Count == 0, string.Join("\n", _errors));
            }
        }

        [Fact]
        public void StatisticButtonOpensTheSendersStatisticWithItsQuotesAndRefreshesItAfterTraining()
        {
            var sender = new Supplier { Id = 60, Name = "Muster GmbH", CustomerSupplierNumber = "4711" };
            var session = TrainingSession.Instance;
            session.CurrentSupplierInTraining = sender;
            // Two files are in training, with archive ids A1 and A2.
            session.LearningFileContainer.Files = new List<LearningFile> { new LearningFile { ArchiveId = "A1" }, new LearningFile { ArchiveId = "A2" } };
            // Captured by the statistic fake, so changing it later changes the figures of the next
            // reload.
            var recognized = 3;
            var activities = 0;
            // Counts the LogActivity calls.
            Fake<ILoginLogService>.Bind((m, a) => { if (m == "LogActivity") activities++; return null; });
            List<string> askedArchiveIds = null;
            Fake<IStatisticService>.Bind((m, a) =>
            {
                // Counts how many of the given archive ids are A2, which is one of the two.
                if (m == "GetProcessedDark") return ((List<string>)a[0]).Count(id => id == "A2");
                if (m != "GetStatisticOverviewDataForLearningTool") return null;
                // Records the fifth argument, the archive ids the statistic is asked for.
                askedArchiveIds = (List<string>)a[4];
                // Field 5 is recognized on 3 of 4 documents, which gives 75 percent; once
                // recognized is 4 it becomes 100 percent.
                var fields = new List<StatisticOverviewData> { new StatisticOverviewData { FieldId = 5, DisplayName = "Rechnungsnummer", DocumentCount = 4, RecognizedCount = recognized } };
                var container = new StatisticOverviewDataContainer { Fields = fields };
                // The split data recognizes 1 of 2 documents.
                container.FillSplittedFieldOverviewData(fields, new List<StatisticOverviewData> { new StatisticOverviewData { DocumentCount = 2, RecognizedCount = 1 } });
                return container;
            });

            using (var buttons = new TrainingActionButtonsControl())
            {
                // Creates the control's handle without placing the control on a form.
                buttons.CreateControl();
                buttons.BtnShowDecisionStates.PerformClick();
                // The click opens the statistic window without blocking, so the window is found
                // among the open forms.
                var form = Application.OpenForms.OfType<StatisticForm>().Single();
                try
                {
                    // The translation key followed by the name of the sender in training.
                    Assert.Equal("Auswertungsergebnisse_für: Muster GmbH", form.Text);
                    // The statistic is asked for the archive ids of the files in training, in
                    // their order.
                    Assert.Equal(new[] { "A1", "A2" }, askedArchiveIds);
                    Assert.True(_errors.Count == 0, string.Join("\n", _errors));
                    // Looking at the statistic counts as activity of the user in training.
                    Assert.Equal(1, activities);
                    // Built with string.Format and N2 in the current culture, which is the
                    // two-decimal text the label must show.
                    Assert.Equal(string.Format("DF-Quote: {0:N2}%", 75.0), Field<Label>(form, "dfQuote").Text);
                    // The two 50.0 quotes are the halves the fakes produce: 1 of 2 documents in
                    // the split data and 1 of 2 archive ids processed dark.
                    Assert.Equal(string.Format("RF-Quote: {0:N2}%", 50.0), Field<Label>(form, "rfQuote").Text);
                    Assert.Equal(string.Format("AE-Quote: {0:N2}%", 50.0), Field<Label>(form, "aeQuote").Text);
                    var fieldRows = Field<StatisticControl>(form, "statisticControl").Controls.OfType<FieldStatisticControl>().ToList();
                    Assert.Equal(new[] { "Rechnungsnummer" }, fieldRows.Select(c => Field<Label>(c, "lblFieldName").Text));

                    // A training run of another sender leaves the figures; one of the sender in training reloads them.
                    recognized = 4;
                    var events = Kernel.Instance.Get<IEventManager>();
                    // Supplier 61 is not the one in training, so DF stays at 75.0 even though
                    // recognized is now 4.
                    events.OnStatisticRefreshNeeded(new Supplier { Id = 61 }, 1, AddressType.Sender);
                    Assert.Equal(string.Format("DF-Quote: {0:N2}%", 75.0), Field<Label>(form, "dfQuote").Text);
                    // For the sender in training the statistic reloads, and DF becomes 4 of 4.
                    events.OnStatisticRefreshNeeded(sender, 1, AddressType.Sender);
                    Assert.Equal(string.Format("DF-Quote: {0:N2}%", 100.0), Field<Label>(form, "dfQuote").Text);

                    // A second click brings the same window back.
                    buttons.BtnShowDecisionStates.PerformClick();
                    // There is still exactly one StatisticForm, and it is the same instance.
                    Assert.Same(form, Application.OpenForms.OfType<StatisticForm>().Single());
                    Assert.True(_errors.Count == 0, string.Join("\n", _errors));
                }
                finally
                {
                    // Closed in finally because the window is not owned by the using block.
                    form.Close();
                }
            }
        }

        [Fact]
        public void ReceiverRegionOfANewDocumentTrainsTheRegionSelectedOnTheViewerWithItsKeyword()
        {
            var regionField = new Field(30) { Name = "ReceiverRegion", InternalName = "ReceiverRegion" };
            // Field 30 is found by its internal name, ReceiverRegion.
            Fake<IFieldService>.Bind((m, a) => m == "GetFieldByInternalName" && (string)a[0] == "ReceiverRegion" ? regionField : null);
            // Statistics are enabled only for field 30 and supplier 60. The bool is boxed so that
            // both branches of the conditional are object.
            Fake<IStatisticService>.Bind((m, a) => m == "IsEnabledForStatistic" ? (object)((int)a[0] == 30 && (int)a[1] == 60) : null);
            // The file has no trained rules, so the control starts without regions.
            Fake<ILearningFieldService>.Bind((m, a) => m == "GetLearningFieldsByFile" ? new List<LearningField>() : null);
            Fake<IUserLoginService>.Bind((m, a) => true);
            Fake<ILoginLogService>.Bind((m, a) => null);
            TrainingSession.Instance.CurrentSupplierInTraining = new Supplier { Id = 60, Name = "Muster GmbH" };
            TrainingSession.Instance.TrainControlMode = TrainControlMode.Normal;
            // A three-line address and, just above it, its keyword, both as OCR items.
            var address = new OcrItem { Text = "Beispiel AG\r\nHauptstr. 1\r\n50667 Köln", Region = new Rectangle(100, 300, 400, 90) };
            var keyword = new OcrItem { Text = "Rechnungsempfänger", Region = new Rectangle(100, 270, 200, 20) };

            using (var form = new Form())
            using (var training = new AddressRegionTrainingControl { RegionFieldName = "ReceiverRegion", Dock = DockStyle.Fill })
            {
                form.Controls.Add(training);
                form.Show();
                training.Initialize(new LearningFile { Files = new List<File> { new File { Id = 10 } } }, TrainControlMode.Normal);

                // The headline is the untranslated key the control shows for ReceiverRegion.
                Assert.Equal("Dokumentenempfaengerregion", Field<Label>(training, "lblHeadline").Text);
                Assert.Equal(30, training.FieldId);
                // Nothing has been selected yet, so the control reports no change.
                Assert.False(training.Changed);
                // A document without trained or recognized regions offers one empty row: nothing to train yet.
                Assert.Empty(training.CreateFieldElementData());

                // The first selection on the viewer is the region (with the drawn rectangle), the next one its keyword.
                training.LoadItems(new[] { address }, new Rectangle(90, 290, 420, 110));
                training.LoadItems(new[] { keyword }, null);

                // Two selections on the viewer mark the control as changed and produce a single
                // data entry.
                Assert.True(training.Changed);
                var data = Assert.Single(training.CreateFieldElementData());
                Assert.Equal("ReceiverRegion", data.Fieldname);
                Assert.Equal(30, data.FieldId);
                Assert.Equal(address.Text, data.ValueItem.Text);
                // The value's region is the rectangle drawn on the viewer, not the OCR item's own
                // region of 100, 300, 400, 90.
                Assert.Equal(new Rectangle(90, 290, 420, 110), data.ValueItem.Region);
                Assert.Same(keyword, data.KeywordItem);
                Assert.True(data.DoTraining);
                // The document had no learning fields, so the region counts as not yet trained on
                // it, while DoTraining is set.
                Assert.False(data.TrainedOnDocument);
                Assert.True(_errors.Count == 0, string.Join("\n", _errors));
            }
        }

        [Fact]
        public void DoctypeChosenInTheTrainingIsStoredForTheDocumentAndItsKeywordsBecomeTheFingerprintToTrain()
        {
            // Adds doctypes 1 and 2 to the profile created in the constructor.
            WorkingObject.Instance.ChosenProfile.DoctypeIds.AddRange(new[] { 1, 2 });
            // Doctype 1 is Rechnung, and any other id is Gutschrift.
            Fake<IDoctypeService>.Bind((m, a) => m == "GetDoctype" ? new Doctype { Id = (int)a[0], Name = (int)a[0] == 1 ? "Rechnung" : "Gutschrift" } : null);
            var stored = new List<object[]>();
            // Records the arguments of every SetDoctype call.
            Fake<IResultService>.Bind((m, a) => { if (m == "SetDoctype") stored.Add(a); return null; });
            Fake<IFileService>.Bind((m, a) => null);
            Fake<IFingerprintService>.Bind((m, a) => null);
            Fake<ILearningFieldService>.Bind((m, a) => null);
            Fake<ITimeLogService>.Bind((m, a) => null);
            Fake<IStatisticService>.Bind((m, a) => null);
            // Any doctype has the single field 40.
            Fake<IFieldService>.Bind((m, a) => m == "GetDoctypeFields" ? new List<Field> { new Field(40) } : null);
            Fake<IUserLoginService>.Bind((m, a) => true);
            TrainingSession.Instance.TrainControlMode = TrainControlMode.None;
            TrainingSession.Instance.CurrentSupplierInTraining = new Supplier { Id = 60 };
            var file = new LearningFile { ArchiveId = "A1" };
            // The file is placed in the training session before the element loads it.
            TrainingSession.Instance.SetLearningFile(file);
            // Field 41 belongs to doctype 2 and is expected as the file's field for its doctype
            // once doctype 2 is chosen.
            var creditNoteField = new Field(41) { Name = "Gutschrift", DoctypeId = 2 };

            using (var form = new Form())
            using (var element = DoctypeFieldElementControl.CreateDoctypeFieldElementControl(new List<Field> { new Field(40) { DoctypeId = 1 }, creditNoteField }, WorkingObject.Instance))
            {
                form.Controls.Add(element);
                form.Show();
                element.Initialize(file, TrainControlMode.None);
                DoctypeChangedEventArgs changed = null;
                // Subscribed after Initialize, so only the user's later choice is caught.
                element.DoctypeChanged += (sender, e) => changed = e;
                var doctypes = Field<ComboBoxEdit>(element, "cbRecognizedDoctype");
                // The combo box lists the profile's doctypes in profile order.
                Assert.Equal(new[] { "Rechnung", "Gutschrift" }, doctypes.Properties.Items.Cast<Doctype>().Select(d => d.Name));

                // The user's choice is stored as the document's doctype, chosen by the user.
                doctypes.SelectedItem = doctypes.Properties.Items.Cast<Doctype>().Last();
                // The stored arguments are the archive id, the doctype id, and true for a choice
                // made by the user.
                Assert.Equal(new object[] { "A1", 2, true }, stored.Single());
                Assert.Same(creditNoteField, file.FieldForDoctype);
                Assert.Equal(2, TrainingSession.Instance.ChosenDoctype.Id);
                // The event reports the chosen doctype, the same one the session now holds.
                Assert.Equal(2, changed.NewDoctype.Id);

                // The keyword selected on the viewer is the fingerprint that identifies the doctype.
                element.LoadItems(new[] { new OcrItem { Text = "Gutschrift", Region = new Rectangle(100, 80, 150, 20), Page = 1 } }, null);
                // One selected keyword yields exactly one data entry to train.
                var data = Assert.Single(element.CreateFieldElementData());
                Assert.Equal(2, data.DoctypeId);
                // The fixed value is the doctype id as text.
                Assert.Equal("2", data.FixedValue);
                var fingerprint = Assert.IsType<valreza.Learning.Domain.Entities.Recognition.Fingerprint>(data.Fingerprint);
                Assert.Equal(new[] { "Gutschrift" }, fingerprint.Combinations.Select(c => c.Keyword));
                // The fingerprint holds the single keyword, and that keyword must match.
                Assert.Equal(1, fingerprint.MustMatchCount);
                Assert.True(data.DoTraining);
                Assert.True(_errors.Count == 0, string.Join("\n", _errors));
            }
        }

        [Fact]
        public void DeleteOnARuleRowDeletesTheRulesOfItsDocumentWithTheirCacheFieldsOnlyForAdministratorsAfterConfirmation()
        {
            var admin = false;
            // Every permission check passes except AdministratorView, which follows admin.
            Fake<IUserLoginService>.Bind((m, a) => m == "HasPermission" && ((Permissions)a[1] != Permissions.AdministratorView || admin));
            var deletedRules = new List<int>();
            var deletedCacheFields = new List<int>();
            // Records the id of each deleted cache field.
            Fake<ICacheFieldService>.Bind((m, a) => { if (m == "Delete") deletedCacheFields.Add(((CacheField)a[0]).Id); return null; });
            Fake<IFieldStatisticService>.Bind((m, a) =>
            {
                // Gives each rule data filled with file infos the cache field 100 plus its rule
                // id, which is 101 and 102 for rules 1 and 2.
                if (m == "FillFileInfos") ((OverviewRuleData)a[0]).CacheField = new CacheField(100 + ((OverviewRuleData)a[0]).LearningFieldId);
                return null;
            });
            var session = TrainingSession.Instance;
            // The setting is saved here and restored in finally, since TrainingSession.Instance
            // outlives the test.
            var disableRecognition = session.DisableRecognitionOnTrainingAction;
            session.DisableRecognitionOnTrainingAction = true;
            // A learning form is registered for the delete and cleared again in finally.
            WorkingObject.Instance.LearningForm = new MainLearningControl();
            var questions = new List<string>();

            try
            {
                // Disposing the AnswerYes timer at the end of the block stops it from answering
                // boxes.
                using (var form = new Form())
                using (var overview = ShowRuleOverview(form, new Field(5) { Name = "Rechnungsnummer", InternalName = "InvoiceNumber" }, deletedRules))
                using (AnswerYes(questions))
                {
                    // Invokes the row's private delete handler by reflection, with a null sender.
                    void ClickDelete(Control row) => row.GetType().GetMethod("lblDelete_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(row, new object[] { null, EventArgs.Empty });

                    // Rows[1] is rule 2 on file 10. Without AdministratorView nothing is asked and
                    // nothing is deleted.
                    ClickDelete(Rows(overview)[1]);
                    Assert.Empty(questions);
                    Assert.Empty(deletedRules);

                    admin = true;
                    // Cleared first, so the later true shows that the delete set it.
                    WorkingObject.Instance.MustLoadFieldOverview = false;
                    ClickDelete(Rows(overview)[1]);
                    Assert.Equal(new[] { "Frage_trainierte_Regel_Löschen" }, questions);
                    // Both rules of file 10 are deleted and rule 3 on file 20 stays. The ids are
                    // sorted because the delete order is not part of the expectation.
                    Assert.Equal(new[] { 1, 2 }, deletedRules.OrderBy(id => id));
                    Assert.Equal(new[] { 101, 102 }, deletedCacheFields.OrderBy(id => id));
                    // A delete marks the field overview to be loaded again.
                    Assert.True(WorkingObject.Instance.MustLoadFieldOverview);
                    Assert.True(_errors.Count == 0, string.Join("\n", _errors));
                }
            }
            finally
            {
                session.DisableRecognitionOnTrainingAction = disableRecognition;
                WorkingObject.Instance.LearningForm = null;
            }
        }

        [Fact]
        public void SavingTheSenderGroupDetachesRemovedSendersAttachesNewOnesAndMovesTheirRulesToTheGroup()
        {
            var group = new Supplier { Id = 50, Name = "Gruppe Müller", IsSenderGroup = true };
            TrainingSession.Instance.CurrentSupplierInTraining = group;
            // No files are in training.
            TrainingSession.Instance.LearningFileContainer = null;
            // Sender id n has number 47n and belongs to the given group.
            Supplier Sender(int id, int parent) => new Supplier { Id = id, CustomerSupplierNumber = "47" + id, ParentSendergroupId = parent };
            var updated = new List<string>();
            Fake<ISupplierService>.Bind((m, a) =>
            {
                // Records each updated supplier as id->group.
                if (m == "UpdateSupplier") updated.Add($"{((Supplier)a[0]).Id}->{((Supplier)a[0]).ParentSendergroupId}");
                // Group 50 holds senders 1 and 2, and group 70 holds sender 5.
                return m == "GetSuppliersInGroup" ? new List<Supplier> { Sender(1, 50), Sender(2, 50) }
                    : m == "GetSuppliersBySenderGroup" && (int)a[0] == 70 ? new List<Supplier> { Sender(5, 70) } : null;
            });
            // Each sender has one fingerprint that holds its rules: 100 times its id.
            var moved = new List<string>();
            // Each supplier's single fingerprint has id 100 times its own id: sender 4 gets 400
            // and group 50 gets 5000.
            Fake<IFingerprintService>.Bind((m, a) => m == "GetAllVariantFingerprintsForSupplier"
                ? new List<IFingerprint> { new valreza.Learning.Domain.Entities.Recognition.Fingerprint { Id = 100 * (int)a[0] } } : null);
            Fake<ILearningFieldService>.Bind((m, a) => { if (m == "MoveFingerprintIdOnLearningFields") moved.Add($"{a[0]}->{a[1]}"); return null; });
            Fake<ILineItemService>.Bind((m, a) => null);
            var unloaded = new List<int>();
            // Records the ids in the third argument, the suppliers whose files are unloaded from
            // training.
            Fake<IFileService>.Bind((m, a) => { if (m == "UnloadFilesFromTrainingForSuppliers") unloaded.AddRange(((List<Supplier>)a[2]).Select(x => x.Id)); return null; });
            var rerun = new List<int>();
            Fake<IStatisticService>.Bind((m, a) => { if (m == "RerunStatisticAndTrainingRecognitionForSupplier") rerun.Add(((Supplier)a[0]).Id); return null; });
            WorkingObject.Instance.LearningForm = new MainLearningControl();

            try
            {
                using (var form = new Form())
                using (var element = new SupplierFieldElementControl { Dock = DockStyle.Fill })
                {
                    form.Controls.Add(element);
                    form.Show();
                    element.Initialize(new LearningFile(), TrainControlMode.SupplierTraining);
                    // The user keeps sender 1, drops sender 2 and takes sender 4 over from group 70.
                    Field<AssignedSenderControlV2>(element, "assignedSenderControl").Suppliers = new List<Supplier> { Sender(1, 50), Sender(4, 70) };

                    // The assigned list now holds senders 1 and 4, while the group service still
                    // returns 1 and 2.
                    element.SaveSendergroups();

                    // Sender 2 leaves the group with parent 0 and sender 4 joins group 50; sender
                    // 1 is not updated.
                    Assert.Equal(new[] { "2->0", "4->50" }, updated);
                    // The new sender's rules go to the group; the dropped sender keeps its own.
                    Assert.Equal(new[] { "400->5000" }, moved);
                    // The statistic reruns first for the group, then for the dropped sender.
                    Assert.Equal(new[] { 50, 2 }, rerun);
                    // Only the dropped sender's files are unloaded from training.
                    Assert.Equal(new[] { 2 }, unloaded);
                    Assert.True(_errors.Count == 0, string.Join("\n", _errors));
                }
            }
            finally
            {
                WorkingObject.Instance.LearningForm = null;
            }
        }

        // Answers every custom message box with its first button (Ja) and keeps its text.
        private static System.Windows.Forms.Timer AnswerYes(List<string> shown)
        {
            // A Windows Forms timer ticks whenever a message loop runs, including a message box's
            // modal loop, so it can answer boxes opened inside a click handler.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                // Copied with ToList because clicking closes the box and changes OpenForms while
                // the loop walks it.
                foreach (var box in Application.OpenForms.OfType<valreza.AF.Presentation.Forms.frmMessageBox>().Where(f => f.Visible).ToList())
                {
                    shown.Add(Ui.Find<Label>(box, "messageLabel").Text);
                    // The text is saved before the click closes the box.
                    Ui.Find<SimpleButton>(box, "button1").PerformClick();
                }
            };
            timer.Start();
            // The timer is never stopped here; the caller disposes it, as the using block in the
            // delete test does.
            return timer;
        }
    }
}
