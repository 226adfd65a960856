/*
 * Exercises the learning tool's training dialogs and controls against fakes put into the shared
 * Ninject kernel instead of the real services. Each test registers fakes through Bind, which first
 * records the kernel's original bindings for that type so that Dispose can write them back into
 * the kernel when the test ends. The fakes answer by comparing their string argument to member
 * names (property getters appear as get_X) and record what the code under test passes them.
 * Dialogs that open modally are answered by a timer that is armed before the action that opens
 * them. Shared singletons such as WorkingObject.Instance, the support path and the workflow host
 * are set by the tests themselves and reset in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraTab;
using Ninject;
using Binding = Ninject.Planning.Bindings.Binding;
using Xunit;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Serialization;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Completion.DocumentMonitor.Support;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.Services.Support;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.Learning.Domain.ValueObjects.Support;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.ValueObjects.Training;
using valreza.Learning.Domain.ValueObjects.Training.FieldConflict;
using valreza.Learning.Domain.ValueObjects.Training.SenderConflict;
using valreza.LearningTool.UI.Training.FieldConflict;
using valreza.LearningTool.UI.Training.SenderConflict;
using valreza.LearningTool.UI.Training;
using valreza.Recognition;
using valreza.Translation.Service;

namespace valreza.LearningTool.Tests
{
    /// <summary>
    /// xUnit creates a new instance for every test and disposes it afterwards, so the constructor's
    /// fakes and the restoring in Dispose happen once per test.
    /// </summary>
    public class TrainingTests : IDisposable
    {
        // The kernel bindings that the tests replaced, as they were before; Dispose puts them back for the other test classes.
        private readonly Dictionary<Type, List<Binding>> _replaced = new Dictionary<Type, List<Binding>>();

        /// <summary>
        /// These services are replaced for every test; any test may add further fakes for its own
        /// needs.
        /// </summary>
        public TrainingTests()
        {
            // Texts are shown untranslated: the default text, else the key.
            Bind<ITranslationService>((m, a) => m == "Translate" ? a.OfType<string>().LastOrDefault() : null);
            // Answering null for every call leaves these services without effect; the same form is
            // used below for services whose results do not matter.
            Bind<IFileCommunication>((m, a) => null);
            Bind<ILineItemTypeService>((m, a) => null);
            // The session logs the user's activity in the database on each reload of a dialog.
            Bind<ILoginLogService>((m, a) => null);
        }

        /// <summary>
        /// Restores the recorded bindings by writing straight into the kernel's private binding
        /// table, because the kernel offers no way to replace bindings wholesale.
        /// </summary>
        public void Dispose()
        {
            // Reflection on the private field _bindings of StandardKernel; if that field is
            // renamed, this cast and the whole restore fail.
            var bindings = (IDictionary<Type, List<Binding>>)typeof(StandardKernel).GetField("_bindings", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Kernel.Instance);
            // The table is locked for the whole restore, so no other code sees a mix of fake and
            // original bindings while entries are swapped.
            lock (bindings)
            {
                foreach (var entry in _replaced)
                {
                    // A type that had no binding before the test is removed again rather than left
                    // with an empty list, so it ends up unbound exactly as it was.
                    if (entry.Value.Count == 0) bindings.Remove(entry.Key);
                    else bindings[entry.Key] = entry.Value;
                }
            }
        }

        /// <summary>
        /// Returns the fake created by Fake&lt;T&gt;.Bind, so a test can hand the same object to
        /// code or return it from other fakes, as the cache and unit-of-work tests do.
        /// </summary>
        private T Bind<T>(Func<string, object[], object> answer)
        {
            // The snapshot is taken only on the first Bind for a type within a test; binding the
            // same type again later must not overwrite the original with an earlier fake.
            if (!_replaced.ContainsKey(typeof(T))) _replaced[typeof(T)] = ((StandardKernel)Kernel.Instance).GetBindings(typeof(T)).ToList();
            return Fake<T>.Bind(answer);
        }

        [Fact]
        public void LineItemGridOutlinesTheTableWithoutTheDeliveryNoteColumn()
        {
            // Two quantity cells at y 500 and 530, each 20 high, span 100..150 by 500..550, which
            // is the rectangle expected below; the delivery-note cells at y 1500 would stretch the
            // height to 1020 if they were counted.
            var table = new LineItemDataTable("Positionen");
            table.Columns.Add("Menge", "Quantity", new[] { "Number" }, 1);
            table.Columns.Add("Lieferschein", "DeliveryNoteNumber", new[] { "Text" }, 2);
            for (var i = 0; i < 2; i++)
            {
                var row = table.CreateNewRow();
                row.AddDataCell("Menge", "5", new Rectangle(100, 500 + 30 * i, 50, 20), true, 1);
                row.AddDataCell("Lieferschein", "LS-4711", new Rectangle(100, 1500, 80, 20), true, 1);
            }
            // Stays null unless DrawRectangle is called, in which case the Single calls below fail
            // and show that nothing was drawn.
            List<HighlightRegion> drawn = null;
            var viewer = Bind<ISimpleImageviewer>((m, a) =>
            {
                // The regions are copied into a list at once, so later changes to the collection
                // passed in do not affect what the test checks.
                if (m == "DrawRectangle") drawn = ((ICollection<HighlightRegion>)a[0]).ToList();
                return null;
            });

            new TrDatagridView { Viewer = viewer }.HighlightTableOnViewer(table);

            // The delivery note column lies far off the lines and does not stretch the outline.
            Assert.Equal(new Rectangle(100, 500, 50, 50), drawn.Single().Region);
            // The cells were created with page 1, so the outline must be reported on that same
            // page.
            Assert.Equal(1, drawn.Single().Page);
        }

        [Fact]
        public void SenderConflictSolverShowsEveryConflictEntry()
        {
            // Both entries share the keyword "Köln", which is the shared keyword given to the
            // fingerprint conflict below; only the first is used for the client-data conflict.
            var own = new FingerprintConflictEntry { SenderName = "Muster GmbH", SupplierId = 1, SupplierFingerprintId = 11, Keywords = "Muster GmbH;Köln", MustMatchCount = "2" };
            var other = new FingerprintConflictEntry { SenderName = "Beispiel AG", SupplierId = 2, SupplierFingerprintId = 22, Keywords = "Köln", MustMatchCount = "1" };
            var conflict = new SenderConflictException("Absenderkonflikt", "Muster GmbH / Beispiel AG", ExceptionHandlingDefaultActions.LogAndContinue);
            conflict.ConflictEntries.Add(new SenderConflictInfoByFingerprint(own, other, "Köln"));
            conflict.ConflictEntries.Add(new SenderConflictInfoByClientData(own, "Mandant 1", 1, "DE123456789", "USt-IdNr."));

            // The dialog is looked up in Application.OpenForms afterwards, so SolveConflict is
            // expected to return while the form stays open.
            frmSenderConflictSolver.SolveConflict(conflict);
            var form = Application.OpenForms.OfType<frmSenderConflictSolver>().Single();
            try
            {
                var entries = Ui.Find<Panel>(form, "conflictEntriesPanel").Controls;
                Assert.Equal(2, entries.Count);
                var byFingerprint = entries.OfType<SenderConflictBetweenFingerprintsControl>().Single();
                // Assert.Same checks that the control holds the very conflict object from the
                // exception, not a copy of it.
                Assert.Same(conflict.ConflictEntries[0], byFingerprint.SenderConflict);
                var byCompanyData = entries.OfType<SenderConflictWithCompanyDataControl>().Single();
                Assert.Equal("DE123456789", Ui.Find<Label>(byCompanyData, "companyDataLabel").Text);

                // The same dialog shows the next conflict in place of the first.
                var next = new SenderConflictException("Absenderkonflikt", "", ExceptionHandlingDefaultActions.LogAndContinue);
                next.ConflictEntries.Add(new SenderConflictInfoByFingerprint(other, own, "Köln"));
                frmSenderConflictSolver.SolveConflict(next);
                // Single also proves that no second solver window was opened for the second
                // conflict.
                Assert.Same(form, Application.OpenForms.OfType<frmSenderConflictSolver>().Single());
                Assert.Single(Ui.Find<Panel>(form, "conflictEntriesPanel").Controls);
            }
            finally
            {
                // Closing in finally matters because the other tests use Single on
                // Application.OpenForms; a form left open after a failed assertion would break
                // them as well.
                form.Close();
            }
        }
    
        [Fact]
        public void FieldConflictSolverShowsTheConflictsOfEachFieldAndChecksThemAgain()
        {
            // Builds one field's conflicts with one RuleConflictInfo per keyword, numbering
            // LearningFieldId from 1, so "InvoiceNumber" gets two rules and "InvoiceDate" one.
            RuleConflictsForField Conflicts(string name, params string[] keywords) => new RuleConflictsForField
            {
                InternalNameOfField = name,
                Field = new Field { Name = name, InternalName = name },
                RuleConflictInfos = keywords.Select((keyword, i) => new RuleConflictInfo { Keyword = keyword, LearningFieldId = i + 1, HintForUser = "Schlüsselwort mehrdeutig", ErrorCategory = FieldConflictCategory.MultipleKeywords }).ToList(),
            };
            var conflict = new FieldTrainingConflictException("Konflikt in den Felderregeln", "", ExceptionHandlingDefaultActions.LogAndContinue);
            conflict.RuleConflictsPerInternalNameOFields["InvoiceNumber"] = Conflicts("InvoiceNumber", "Rechnung Nr.", "Rechnungsnummer");
            conflict.RuleConflictsPerInternalNameOFields["InvoiceDate"] = Conflicts("InvoiceDate", "Datum");
            // WorkingObject.Instance is shared by all tests, so this test sets the profile itself
            // instead of relying on what an earlier test left there.
            WorkingObject.Instance.ChosenProfile = new Profile { Id = 1 };
            var checkedSenders = 0;
            // The fake counts calls to CheckFieldRulesForConflicts and returns null for
            // everything, which the dialog is expected to treat as a check without conflicts.
            Bind<ITrainingService>((m, a) => { if (m == "CheckFieldRulesForConflicts") checkedSenders++; return null; });

            frmFieldConflictSolver.SolveConflict(conflict);
            var form = Application.OpenForms.OfType<frmFieldConflictSolver>().Single();
            try
            {
                // The dialog's list comes first; each field's own list of rules lies inside it.
                var list = form.Controls.Find("contentPanel", true).First();
                var fields = list.Controls.OfType<FieldConflictControl>().ToList();
                // Ordering by length fixes the comparison order whatever order the controls have:
                // "InvoiceNumber" has 13 characters and "InvoiceDate" 11, so it always comes
                // first.
                Assert.Equal(new[] { "InvoiceNumber", "InvoiceDate" }, fields.Select(f => f.RuleConflictsForField.InternalNameOfField).OrderByDescending(n => n.Length));
                var invoiceNumber = fields.Single(f => f.RuleConflictsForField.InternalNameOfField == "InvoiceNumber");
                // The field control holds its own panel named contentPanel, with one control per
                // rule; the two keywords of InvoiceNumber give two.
                Assert.Equal(2, Ui.Find<Panel>(invoiceNumber, "contentPanel").Controls.Count);
                Assert.Equal("Schlüsselwort mehrdeutig", Ui.Find<Label>(invoiceNumber, "hintLabel").Text);

                // Checking again finds no conflict any more: the list is emptied and the dialog closes.
                PressOkWhenShown(message => { });
                Ui.Find<DevExpress.XtraEditors.SimpleButton>(form, "checkButton").PerformClick();
                // One call shows that the check was run exactly once for the click.
                Assert.Equal(1, checkedSenders);
                Assert.Empty(list.Controls);
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void FieldTrainingTrainsTheFieldTheUserChanged()
        {
            var profile = new Profile { Id = 1 };
            WorkingObject.Instance.ChosenProfile = profile;
            WorkingObject.Instance.Login = new Login(new User { Id = 7 });
            // The third field has DoNotShowInTraining set, so only the first two are expected to
            // get controls.
            Bind<IProfileService>((m, a) => m == "GetRelevantFieldsForProfile"
                ? new List<Field>
                {
                    new Field { Id = 5, Name = "Bestellnummer", InternalName = "OrderNumber" },
                    new Field { Id = 6, Name = "Kostenstelle", InternalName = "CostCenter" },
                    new Field { Id = 7, Name = "Intern", InternalName = "Internal", DoNotShowInTraining = true },
                }
                : null);
            List<FieldElementData> trained = null;
            int userId = 0;
            Bind<ITrainingService>((m, a) =>
            {
                // Keeps the first argument of Train as the list of field data and its fifth
                // argument as the user id, which the test compares with the login's user 7.
                if (m == "Train") { trained = (List<FieldElementData>)a[0]; userId = (int)a[4]; }
                return null;
            });
            var errors = new List<Exception>();
            // Exceptions handed to the handler are collected instead of being shown, so the
            // assertion below can fail with their messages.
            Bind<IExceptionHandler>((m, a) => { errors.AddRange(a.OfType<Exception>()); return null; });
            var fieldTraining = new FieldTrainingControl();
            fieldTraining.Initialize();
            Assert.Equal(new[] { "OrderNumber", "CostCenter" }, fieldTraining.FieldElementControls.Select(c => c.Field.InternalName));
            // Typing a value into the first field's text box is what marks that field as changed.
            Ui.Find<TextBox>(fieldTraining.FieldElementControls[0], "txtValue").Text = "B-4711";

            try
            {
                // Forces creation of the control, which is never placed on a shown form in this
                // test, before its button is clicked.
                fieldTraining.CreateControl();
                Ui.Find<DevExpress.XtraEditors.SimpleButton>(fieldTraining, "btnTrain").PerformClick();

                // Only the changed field is trained, as the sender's fixed value, by the user logged in.
                Assert.True(errors.Count == 0, string.Join("\n", errors));
                Assert.Equal(7, userId);
                // Single also checks that the unchanged cost-center field is not marked for
                // training.
                var orderNumber = trained.Single(d => d.DoTraining);
                Assert.Equal(5, orderNumber.FieldId);
                Assert.True(orderNumber.SetFixedValue);
                Assert.Equal("B-4711", orderNumber.FixedValue);
                // The field's changed flag is expected to be reset once the training has been
                // sent.
                Assert.False(fieldTraining.FieldElementControls[0].Changed);
            }
            finally
            {
                // The login is shared state, so it is cleared here for the tests that follow.
                WorkingObject.Instance.Login = null;
                fieldTraining.Dispose();
            }
        }

        [Fact]
        public void RuleTabHasAPageForEachActiveLookupTableAndTheAutomaticExportLast()
        {
            LookupTable Table(string name, decimal prio, bool active)
            {
                // The display text is set for the current culture, because the tab captions are
                // compared with these names.
                var table = new LookupTable { Name = name, InternalName = name, Prio = prio, IsActive = active };
                table.DisplayNameTranslationContainer.TextForCurrentCulture = name;
                return table;
            }
            // Traced: "Export" is inactive and dropped; the rest sort as Freigabe 1, Absender 2,
            // Kontierung 2, Freigabe 3, and the second "Freigabe" gets no page of its own.
            var tables = new List<LookupTable> { Table("Kontierung", 2, true), Table("Freigabe", 1, true), Table("Export", 1, false), Table("Absender", 2, true), Table("Freigabe", 3, true) };
            // The cast to object gives the conditional one type, so the service can answer with a
            // list, a bool or null.
            Bind<ILookupTableService>((m, a) => m == "GetLookupTables" ? tables : m == "InitCache" ? (object)true : null);
            // The cache fake reports the current time as its last fill and null for everything
            // else; it is handed out through the entity cache below.
            var lookupTableCache = Bind<IEntityCacheContainer<LookupTable>>((m, a) => m == "get_LastFill" ? (object)DateTime.Now : null);
            Bind<IEntityCache>((m, a) => m == "get_LookupTables" ? lookupTableCache : null);
            var errors = new List<Exception>();
            Bind<IExceptionHandler>((m, a) => { errors.AddRange(a.OfType<Exception>()); return null; });

            using (var control = new RuleTrainingControl())
            {
                control.Initialize(new Profile { Id = 1 });

                // Active tables only, by priority and then by name; a name that repeats gets one page.
                var pages = Ui.Find<XtraTabControl>(control, "xtraTabControl1").TabPages.Select(p => p.Text).ToArray();
                Assert.Equal(new[] { "Freigabe", "Absender", "Kontierung", "Automatischer Export" }, pages);
                Assert.Empty(errors);
            }
        }
    
        [Fact]
        public void TrainingExportWritesTheTrainingOfTheSendersTheUserChose()
        {
            var senders = new List<Supplier>
            {
                new Supplier { Id = 1, Name = "Muster GmbH", CustomerSupplierNumber = "70001" },
                new Supplier { Id = 2, Name = "Beispiel AG", CustomerSupplierNumber = "70002" },
                new Supplier { Id = 3, Name = "Ohne Training", CustomerSupplierNumber = "70003" },
            };
            // Only suppliers 1 and 2 have a trained document, which is why the selection list is
            // expected to hold two senders and "Ohne Training" is absent.
            Bind<IDocumentService>((m, a) => m == "GetDocuments"
                ? new List<Document> { new Document { Trained = true, SupplierId = 1 }, new Document { Trained = true, SupplierId = 2 }, new Document { Trained = false, SupplierId = 3 } }
                : null);
            Bind<ISupplierService>((m, a) => null);
            Bind<IClientService>((m, a) => null);
            var exported = new List<string>();
            // The second argument of ExportSenderTraining is the supplier, whose name is recorded
            // to compare with the user's choice.
            Bind<ITrainingDataService>((m, a) => { if (m == "ExportSenderTraining") exported.Add(((Supplier)a[1]).Name); return null; });

            // The user leaves out "Beispiel AG", takes the offered folder and confirms the closing message.
            Ui.WhenShown<SenderSelectionForm>(form =>
            {
                var list = Ui.Find<CheckedListBox>(form, "lstSenders");
                Assert.Equal(2, list.Items.Count);
                // The item is found by its containing the name, so the index does not depend on
                // the list's order or on extra text in the item.
                list.SetItemChecked(list.Items.Cast<string>().ToList().FindIndex(item => item.Contains("Beispiel AG")), false);
                // Arms the answer for the folder dialog, and that answer in turn arms the one for
                // the closing message, each before the click that leads to it.
                PressOkWhenShown(folderDialog => PressOkWhenShown(message => { }));
                Ui.Find<Button>(form, "btnOk").PerformClick();
            });
            // The whole dialog chain runs inside this call; by the time it returns every dialog
            // has been answered.
            new TrainingImportExportUiHelper().ExportTrainingData(senders);

            Assert.Equal(new[] { "Muster GmbH" }, exported);
        }

        [Fact]
        public void TrainingImportImportsTheSenderFilesTheUserChose()
        {
            // A new GUID in the folder name keeps runs apart and leaves no files from a previous
            // run in the folder.
            var folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "H4Import" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(folder);
            var supportPath = SaveDocument4SupportTool.CurrentSupportPath;
            var host = WorkflowSession.Instance.WorkFlowHost;
            try
            {
                // Two training files for the import to offer; the text file beside them must not
                // appear in the list, which is expected to hold exactly two senders.
                BinarySerializer.Serialize(new SenderTrainingData { Sender = new Supplier { Id = 1, Name = "Muster GmbH", CustomerSupplierNumber = "70001" } }, System.IO.Path.Combine(folder, "70001.ct-training"));
                BinarySerializer.Serialize(new SenderTrainingData { Sender = new Supplier { Id = 2, Name = "Beispiel AG", CustomerSupplierNumber = "70002" } }, System.IO.Path.Combine(folder, "70002.ct-training"));
                System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "notiz.txt"), "kein Training");
                // The support path and workflow host are shared settings; their old values were
                // saved above and are restored in finally.
                SaveDocument4SupportTool.CurrentSupportPath = folder;
                WorkflowSession.Instance.WorkFlowHost = "localhost";
                Bind<IDocumentService>((m, a) => null);
                Bind<ISupplierService>((m, a) => null);
                Bind<IClientService>((m, a) => null);
                var imported = new List<string>();
                Bind<ITrainingDataService>((m, a) =>
                {
                    if (m != "ImportSenderTraining") return null;
                    imported.Add(((SenderTrainingData)a[0]).Sender.Name);
                    // Unlike the other fakes, the import call answers with a statistics object
                    // instead of null.
                    return new TrainingDataImportStatistics();
                });

                // The user takes the offered folder, leaves out "Beispiel AG", agrees to replace the training and confirms the closing message.
                PressOkWhenShown(folderDialog => Ui.WhenShown<SenderSelectionForm>(form =>
                {
                    var list = Ui.Find<CheckedListBox>(form, "lstSenders");
                    Assert.Equal(2, list.Items.Count);
                    list.SetItemChecked(list.Items.Cast<string>().ToList().FindIndex(item => item.Contains("Beispiel AG")), false);
                    // The question is answered with Yes, and that answer arms the OK for the
                    // closing message before the dialog's OK button is clicked.
                    PressWhenShown(DialogResult.Yes, question => PressOkWhenShown(message => { }));
                    Ui.Find<Button>(form, "btnOk").PerformClick();
                }));
                // All dialogs are answered by the armed timers inside this call, starting with the
                // folder dialog.
                new TrainingImportExportUiHelper().ImportTrainingData();

                Assert.Equal(new[] { "Muster GmbH" }, imported);
            }
            finally
            {
                SaveDocument4SupportTool.CurrentSupportPath = supportPath;
                WorkflowSession.Instance.WorkFlowHost = host;
                // Deleted recursively, since the folder still holds the two training files and the
                // text file.
                System.IO.Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TrainingOfADocumentShowsTheHeaderControlsWhoseFieldsTheProfileUses()
        {
            // The three fields get ids 20, 21 and 22 and use their names as internal names, so the
            // field service fake below can look them up by name.
            var fields = new[] { "SubDoctype", "DocumentInputType", "PersonalAccount" }.Select((name, i) => new Field(20 + i) { Name = name, InternalName = name }).ToList();
            WorkingObject.Instance.ChosenProfile = new Profile { Id = 7 };
            WorkingObject.Instance.Login = new Login(new User { Id = 7, Name = "anna" });
            // The login sets the lock time of the senders in training.
            Kernel.Instance.Get<valreza.CaptureThis.Common.Workflow.LearningSettings>().FingerprintLockTimeOut = TimeSpan.FromMinutes(10);
            // The profile uses the sub-doctype and the document direction, not the personal account; no doctype is chosen yet.
            Bind<IProfileService>((m, a) => m == "GetRelevantFieldsForProfile" ? new List<Field> { new Field(10) { IsDoctypeField = true, DoctypeId = 1 }, fields[0], fields[1] } : null);
            // Answers every call whose name starts with GetField when its first argument is a
            // string, returning the field with that internal name, or null for an unknown one.
            Bind<IFieldService>((m, a) => m.StartsWith("GetField") && a[0] is string name ? fields.FirstOrDefault(f => f.InternalName == name) : null);
            Bind<ISupplierService>((m, a) => m == "TryGetSupplier" ? new Supplier { Id = 4, Name = "Muster GmbH", CustomerSupplierNumber = "70001" } : null);
            // No active variant fingerprints but one variant with id 40 among all of them.
            Bind<valreza.Learning.Core.IServices.Fingerprints.IFingerprintService>((m, a) => m == "GetActiveVariantFingerprintsForSupplier" ? new List<valreza.CaptureThis.Common.Fingerprints.IFingerprint>()
                : m == "GetAllVariantFingerprintsForSupplier" ? new List<valreza.CaptureThis.Common.Fingerprints.IFingerprint> { new valreza.Learning.Domain.Entities.Recognition.Fingerprint { Id = 40 } } : null);
            // The OCR cache fake answers null to everything and is returned by the entity cache's
            // OcrResults getter.
            var ocrResults = Bind<ICacheContainer<string, valreza.AF.Common.PageOcr.MultiPageResultReader>>((m, a) => null);
            Bind<IEntityCache>((m, a) => m == "get_OcrResults" ? ocrResults : null);
            Bind<IClientService>((m, a) => m == "Get" ? new valreza.Learning.Domain.Entities.Addresses.Clients.Client { Id = 1 } : null);
            Bind<IStatisticService>((m, a) => null);
            Bind<IResultService>((m, a) => null);
            Bind<IFileService>((m, a) => null);
            Bind<valreza.Learning.Core.IServices.TimeLog.ITimeLogService>((m, a) => null);
            Bind<ILineItemService>((m, a) => null);
            // The training reads in a unit of work of its own; SQL Server is not here.
            valreza.AF.Data.UnitOfWork.IUnitOfWork unitOfWork = null;
            // The variable is declared first so the lambda can capture it: Begin answers with the
            // same unit of work it is called on.
            unitOfWork = Bind<valreza.AF.Data.UnitOfWork.IUnitOfWork>((m, a) => m == "Begin" ? unitOfWork : null);
            Bind<valreza.AF.Data.UnitOfWork.IUnitOfWorkFactory>((m, a) => m == "Create" ? unitOfWork : null);
            Bind<valreza.Learning.Core.IServices.Training.ITrainingUserSettingsService>((m, a) => m == "Load" ? new valreza.CaptureThis.Common.DocumentMonitor.TrainingUserSettings { ShowRuleFields = true } : null);
            var errors = new List<Exception>();
            Bind<IExceptionHandler>((m, a) => { errors.AddRange(a.OfType<Exception>()); return null; });
            // A document with one file, id 1, which SelectFile opens below.
            var document = new LearningFile { ArchiveId = "A1" };
            document.Files.Add(new valreza.Learning.Domain.Entities.Files.File { Id = 1, Filename = "A1.tif" });
            var container = new LearingFileContainer();
            container.Files.Add(document);

            using (var form = new Form())
            using (var main = new MainLearningControl { Dock = DockStyle.Fill })
            {
                // The control is placed on a shown form because the test checks Visible, which is
                // true only for controls on a shown parent.
                form.Controls.Add(main);
                form.Show();
                WorkingObject.Instance.LearningForm = main;
                try
                {
                    // Sender 70001 matches the supplier returned by TryGetSupplier; profile 7 and
                    // client 1 match the fakes above.
                    main.TrainSupplier(new StatisticMonitorResult(AddressType.Sender) { Number = "70001", ProfileId = 7, ClientId = 1 }, null, container);
                    // The document is opened in the training, as the training's go-to helper opens it.
                    main.SelectFile(1);

                    Assert.True(errors.Count == 0, string.Join("\n", errors));
                    var session = TrainingSession.Instance;
                    Assert.Same(document, session.LearningFile);
                    // Collects every control below the parent recursively, each one before its own
                    // children, so nested header controls are found.
                    IEnumerable<Control> All(Control parent) => parent.Controls.Cast<Control>().SelectMany(c => All(c).Prepend(c));
                    var shown = All(main).Where(c => c.Visible).ToList();
                    Assert.Contains(session.SubDoctypeOrTransactionTypeControl, shown);
                    Assert.Contains(session.DocumentDirectionControl, shown);
                    // The personal-account control exists in the tree but is hidden, because the
                    // profile does not use that field.
                    Assert.Contains(session.PersonalAccountControl, All(main));
                    Assert.False(session.PersonalAccountControl.Visible);
                }
                finally
                {
                    // Closed as the training's close button closes it: the lock timer stops and the sender's locks are released.
                    Bind<valreza.Learning.Core.Services.IFingerprintLockService>((m, a) => null);
                    TrainingSession.Instance.CloseTraining(false, false);
                    // Background controls are disposed explicitly before the form is disposed by
                    // the using block.
                    main.DisposeBackgroundControls();
                    // The shared form reference and login are cleared so later tests do not see
                    // this training.
                    WorkingObject.Instance.LearningForm = null;
                    WorkingObject.Instance.Login = null;
                }
            }
        }

        // Once a new dialog (other than the progress window) opens, presses its OK button.
        private static void PressOkWhenShown(Action<Form> then) => PressWhenShown(DialogResult.OK, then);

        // Once a new dialog (other than the progress window) opens, presses the button that answers with the result (the program's message box says "Ja").
        private static void PressWhenShown(DialogResult result, Action<Form> then)
        {
            // Only forms that open after this call count, so dialogs already open, such as a
            // solver window, are never pressed.
            var before = Application.OpenForms.Cast<Form>().ToList();
            var started = DateTime.Now;
            // A WinForms timer ticks on the UI thread, also inside the message loop of a modal
            // dialog, which is what lets the test answer that dialog.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                // The progress window is skipped because it offers no answer and would otherwise
                // be taken for the awaited dialog.
                var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && !before.Contains(f) && !(f is valreza.AF.Presentation.SplashScreen.frmProgressCaptureThis));
                // A button matches by its DialogResult or by its caption without the mnemonic
                // ampersand: "Ja" for Yes, otherwise the result's name, such as "OK".
                var ok = form == null ? null : AllButtons(form).FirstOrDefault(b => b.DialogResult == result || b.Text.Replace("&", "") == (result == DialogResult.Yes ? "Ja" : result.ToString()));
                if (ok == null)
                {
                    // A dialog that never offers the answer is closed after a while, so the test fails instead of hanging.
                    if (form != null && DateTime.Now - started > TimeSpan.FromSeconds(20)) { timer.Stop(); form.Close(); }
                    return;
                }
                // Stopped before the click, so the same dialog is not pressed twice on a later
                // tick.
                timer.Stop();
                timer.Dispose();
                // The callback runs before the click, so any press it arms for the next dialog is
                // ready before that dialog opens.
                then(form);
                ok.PerformClick();
            };
            timer.Start();
        }

        /// <summary>
        /// Searches depth first through nested containers, because dialog buttons often sit inside
        /// panels; only standard WinForms buttons are returned.
        /// </summary>
        private static IEnumerable<Button> AllButtons(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                if (control is Button button) yield return button;
                foreach (var inner in AllButtons(control)) yield return inner;
            }
        }
    }
}
