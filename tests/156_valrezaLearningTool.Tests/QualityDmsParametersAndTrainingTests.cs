/*
 * Exercises four learning-tool screens with real WinForms controls: the QA level editor, the DMS
 * parameter editor, the train button of a training list entry, and the training screen's handler
 * for a saved viewer page. Each test rebinds the kernel services it needs with Fake<T> proxies
 * that answer by method name. It then drives the control through its private fields, reflection or
 * Ui helpers and checks both the data and the calls the fakes recorded. Message boxes are answered
 * by Ui.WhenShown timers, which tick inside the box's modal loop. The tests also share state
 * through singletons (WorkingObject, TrainingSession, WorkflowSession), so values they change are
 * put back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.CaptureThis.Common.Training;
using valreza.ImageViewer;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.TimeLog;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.QA;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.Learning.Domain.ValueObjects.Support;
using valreza.LearningTool.UI;
using valreza.LearningTool.UI.AdminControls;
using valreza.LearningTool.UI.Classification;
using valreza.LearningTool.UI.Training;
using valreza.Recognition;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.Workflow.Admin;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Domain;
using Ninject;
using Xunit;

namespace valreza.LearningTool.Tests
{
    /// <summary>Edits of the QA level and the DMS parameters, and the train button of the training list.</summary>
    public class QualityDmsParametersAndTrainingTests
    {
        /// <summary>
        /// Gathers every Exception argument that reaches the faked exception handler. A test that
        /// asserts this list is empty fails with the texts of exceptions the UI would otherwise
        /// only report.
        /// </summary>
        private readonly List<Exception> _errors = new List<Exception>();

        public QualityDmsParametersAndTrainingTests()
        {
            // Translate answers with its last string argument, or null when there is none, so the
            // assertions can compare shown texts with keys or defaults. Every other method of the
            // service answers null.
            Fake<ITranslationService>.Bind((m, a) => m == "Translate" ? a.OfType<string>().LastOrDefault() : null);
            Fake<IExceptionHandler>.Bind((m, a) => { _errors.AddRange(a.OfType<Exception>()); return null; });
        }

        /// <summary>
        /// Reads a private instance field by name. A wrong name makes GetField return null, and the
        /// call then throws a NullReferenceException.
        /// </summary>
        private static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        [Fact]
        public void QaLevelInPercentModeKeepsTheEditedSafeRuleCount()
        {
            // The test expects that after SetGUI, editing the level-2 count changes only
            // QACountLvl2 on this same object, and that MinPercent keeps its value of 95.
            var level = new QALevel { Level = 3, MinPercent = 95, QACountLvl2 = 30 };
            using (var control = new QualityEditingControl2())
            {
                control.SetGUI(level);
                // The assertions follow the assignment without pumping messages, so the control
                // must write the value back while the Text setter raises its change event.
                Field<TextBox>(control, "txtQaCountLvl2").Text = "40";
                Assert.Equal(40, level.QACountLvl2);
                Assert.Equal(95, level.MinPercent);
            }
        }

        [Fact]
        public void DmsPresetPickedAndConfirmedIsShownAndReported()
        {
            var created = new List<DmsParamChangedEventArgs>();
            using (var form = new Form())
            using (var editor = new DmsParameterConfigControl { Dock = DockStyle.Fill })
            {
                form.Controls.Add(editor);
                // Showing the form creates the window handles before Initialize and the combo box
                // selection run.
                form.Show();
                editor.Initialize(new DmsParametersV2());
                // Subscribed after Initialize, so only events caused by the preset choice are
                // counted. Single() below then also proves exactly one event was raised.
                editor.DmsParamChanged += (sender, e) => created.Add(e);
                // The prompt to load the preset is answered "Ja".
                using (Ui.WhenShown<frmMessageBox>(box => Ui.Find<SimpleButton>(box, "button1").PerformClick()))
                    Ui.Find<ComboBox>(editor, "cmbDefaultParam").SelectedIndex = 1;

                // Preset index 1 is expected to put 500 both into the text box and into the
                // MaxDistance of the reported parameters.
                Assert.Equal("500", Ui.Find<TextBox>(editor, "txtMaxDifferenceVectors").Text);
                Assert.Equal(500, created.Single().param.MaxDistance);
                Assert.True(created.Single().save);
            }
        }

        [Fact]
        public void LeftClickOnTheTrainButtonTrainsOnce()
        {
            var trainings = 0;
            // The training stops at its first service call, which counts it.
            Fake<IProfileService>.Bind((m, a) => { if (m == "GetRelevantFieldsForProfile") trainings++; return null; });
            // Id 7 matches the ProfileId of the statistic entry initialised below.
            WorkingObject.Instance.ChosenProfile = new Profile { Id = 7 };
            TrainingSession.Instance.DoctypeFieldElementControl = null;
            using (var form = new Form())
            using (var main = new MainLearningControl { Dock = DockStyle.Fill })
            using (var entry = new TrainingListEntryControl())
            {
                form.Controls.Add(main);
                form.Controls.Add(entry);
                form.Show();
                // Set only after the form is shown. The finally block clears it so no later test
                // finds a disposed control here.
                WorkingObject.Instance.LearningForm = main;
                try
                {
                    entry.InitializeOrRefresh(new StatisticMonitorResult(AddressType.Sender) { Number = "4711", ProfileId = 7 });
                    var button = entry.btnTrainSupplier;
                    // A left click: the button goes down, then clicks.
                    typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(button, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
                    // A count of 1 after the mouse-down plus the click shows the two handlers
                    // together start the training once, not twice.
                    button.PerformClick();
                    Assert.Equal(1, trainings);
                    Assert.True(_errors.Count == 0, string.Join("\n", _errors));
                }
                finally
                {
                    WorkingObject.Instance.LearningForm = null;
                }
            }
        }

        [Fact]
        public void SavedChangeWithoutAnOcrStepInTheWorkflowIsReportedAsAFailedMove()
        {
            // The random id is both the document's archive id and the temp file name, so files
            // from other runs never collide.
            var id = Guid.NewGuid().ToString();
            var moved = new List<int>();
            var messages = new List<string>();
            var tif = Path.Combine(Path.GetTempPath(), id + ".tif");
            // A real 200 by 100 TIFF gives the viewer a page it can turn. Disposing the bitmap
            // releases the file before the viewer opens it.
            using (var image = new Bitmap(200, 100)) image.Save(tif, ImageFormat.Tiff);
            // NextStep 3 is the key of the only entry in the workflow's step dictionary below.
            Fake<IDocumentService>.Bind((m, a) => m == "GetById" ? new Document { Id = id, NextStep = 3 } : null);
            Fake<IFileService>.Bind((m, a) => null);
            Fake<ITimeLogService>.Bind((m, a) => null);
            WorkingObject.Instance.ChosenProfile = new Profile { Id = 7 };
            TrainingSession.Instance.TrainControlMode = TrainControlMode.None;
            TrainingSession.Instance.SetLearningFile(new LearningFile { ArchiveId = id, RecognitionDocument = new RecognitionDocument { ArchiveId = id } });
            // The previous value is kept and restored in finally, because TrainingSession is a
            // singleton.
            var disableRecognition = TrainingSession.Instance.DisableRecognitionOnTrainingAction;
            TrainingSession.Instance.DisableRecognitionOnTrainingAction = true;
            // The workflow has a completion step only.
            var steps = new Dictionary<int, List<WorkstationConfigData>> { [3] = new List<WorkstationConfigData> { new WorkstationConfigData { Type = StationType2.Completion, ProcessingStep = 3 } } };
            WorkflowSession.Instance.WorkflowDocumentManager = Fake<IDocumentManager>.Bind((m, a) => m == "ReplaceDocumentInStorage" ? new RemoteCallResult() : null);
            WorkflowSession.Instance.WorkflowMonitor = Fake<IObservationManager>.Bind((m, a) =>
            {
                // a[1] is recorded as the target step of a move. The test expects none, since the
                // workflow has no OCR step.
                if (m == "DocumentActionChangeProcessingStep") moved.Add((int)a[1]);
                return m == "GetWorkflowConfigData" ? new WorkflowFullConfigData { ProcessingConfigDataByStep = steps } : null;
            });
            // The training screen's handler of the viewer's save, as the viewer raises it after a turned page was saved; of
            // the screen it needs only the translation service that the control's base takes from the kernel.
            var training = (TrainingControl)FormatterServices.GetUninitializedObject(typeof(TrainingControl));
            // The object was created without running a constructor, so its finalizer is suppressed
            // and never runs on fields that were never set.
            GC.SuppressFinalize(training);
            // The handler uses only this base-class field, so it is set by hand from the kernel's
            // current (faked) translation service.
            typeof(valreza.CaptureThis.Common.Presentation.ControlBase).GetField("_translationService", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(training, Kernel.Instance.Get<ITranslationService>());
            try
            {
                using (var viewer = new ValrezaViewer())
                using (Ui.WhenShown<frmMessageBox>(box => { messages.Add(Ui.Find<Label>(box, "messageLabel").Text); Ui.Find<SimpleButton>(box, "button1").PerformClick(); }))
                {
                    viewer.ShowImage(tif);
                    // Turning the page gives the save handler a changed document to react to.
                    viewer.RotateRight();
                    typeof(TrainingControl).GetMethod("OnViewerAfterSave", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(training, new object[] { viewer, new ValrezaViewerAfterSaveEventArgs() });
                }
                Assert.Empty(moved);
                // Exactly one message box is expected, and its text starts with the document-move
                // error key that the translation fake passes through.
                Assert.StartsWith(TranslationKeys.Fehler_Dokumentverschiebung, Assert.Single(messages));
            }
            finally
            {
                WorkflowSession.Instance.WorkflowMonitor = null;
                WorkflowSession.Instance.WorkflowDocumentManager = null;
                TrainingSession.Instance.DisableRecognitionOnTrainingAction = disableRecognition;
                File.Delete(tif);
            }
        }
    }
}
