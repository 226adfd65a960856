/*
 * Holds the single process-wide state of a training run. That state is the file in training, the
 * chosen doctype, client and supplier, the header and field controls shown for it, and view flags
 * that raise events when they change. SetLearningFile starts work on a file and writes a time-log
 * entry. The fingerprints being trained are locked through IFingerprintLockService and guarded by
 * a one-shot timer that asks the user whether to go on once the lock timeout passes. ReloadFile
 * refreshes the current file and re-initializes the controls while keeping the user's edits.
 * CloseTraining clears the controls, releases locks and drops the state, and Reset also disposes
 * the controls. Services are mostly resolved from the IoC kernel at the moment they are needed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Training;
using valreza.CaptureThis.Common.Workflow;
using valreza.CaptureThis.FormatProvider;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.TimeLog;
using valreza.Learning.Core.IServices.Training;
using valreza.Learning.Core.Services;
using valreza.Learning.Core.Services.Training;
using valreza.Learning.Core.Services.TimeLog;
using valreza.Learning.Data.Cache;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Files;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.Entities.TimeLog;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.Learning.Domain.ValueObjects.Training;
using valreza.LearningTool.LineItems;
using valreza.LearningTool.LineItems.V2;
using valreza.LearningTool.Properties;
using valreza.LearningTool.UI;
using valreza.LearningTool.UI.ToolControls.HeaderControls;
using valreza.LearningTool.UI.ToolControls.HeaderControls.CompanyControls;
using valreza.LearningTool.UI.ToolControls.HeaderControls.DoctypeControls;
using valreza.LearningTool.UI.ToolControls.HeaderControls.SupplierControls;
using valreza.LearningTool.UI.Training;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.Workflow.Admin.Overview.FormHost;
using Ninject;

namespace valreza.LearningTool
{
    using Resources = valreza.LearningTool.Properties.Resources;

    /// <summary>
    /// Singleton: the constructor is private and _instance is the only object, which the static
    /// constructor also binds in the kernel as ITrainingSession. Nothing here is synchronized.
    /// Members are used from the UI thread and from the lock timer's Elapsed handler, which runs on
    /// a thread-pool thread because the timer is created without a synchronizing object.
    /// </summary>
    public class TrainingSession : ITrainingSession
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(TrainingSession));
        /// <summary>
        /// Static field initializers run in textual order before the static constructor body, so
        /// _log exists when the instance is built and Instance is already non-null when
        /// InitializeKernel binds it. The instance constructor resolves services, so the kernel
        /// must be usable the first time this type is touched.
        /// </summary>
        private static readonly TrainingSession _instance = new TrainingSession();
        /// <summary>
        /// Captured once, when the type is first initialized rather than when the process starts;
        /// Startup exposes it.
        /// </summary>
        private static readonly DateTime _startup = DateTime.Now;
        /// <summary>
        /// Read once at type initialization, so changing the DebugCTTools setting later does not
        /// change the per-control trace in ReloadFile.
        /// </summary>
        private static readonly bool _writeLineForDebug = DebugCTTools.EnableWriteLine4Debug;

        /// <summary>
        /// Starts true; it is only stored here and exposed through MustLoadSupplierMonitor for
        /// other code to read and clear.
        /// </summary>
        private bool _mustLoadSupplierMonitor = true;
        /// <summary>
        /// Default used by the parameterless CloseTraining overloads; Reset forces it to false so a
        /// reset never opens the document monitor.
        /// </summary>
        private bool _openDocumentMonitorOnClose;
        private Doctype _chosenDoctype;

        /// <summary>
        /// Resolved in the constructor, cleared by Reset, and resolved again lazily by the
        /// FileCommunication getter on the next read.
        /// </summary>
        private IFileCommunication _fileCommunication;
        /// <summary>
        /// Backing field for LearningFileContainer. CloseTraining sets it to null, and the getter
        /// then creates a fresh empty container.
        /// </summary>
        private LearingFileContainer _learingFileContainer;

        /// <summary>
        /// Replaced on every SetLearningFile call by a factory tied to that file's ArchiveId.
        /// </summary>
        private ITimeLogFactory _timeLogFactory;

        /// <summary>
        /// Runs after all static field initializers, so the binding made by InitializeKernel points
        /// at the already built singleton.
        /// </summary>
        static TrainingSession()
        {
            InitializeKernel();
        }

        /// <summary>
        /// Undefined until a caller sets AddressType; nothing in this class changes it afterwards.
        /// </summary>
        private AddressType _addressType = AddressType.Undefined;
        private LineItemListControl _lineItemListControl;
        /// <summary>
        /// Plain storage behind ChosenDmsStatResult; neither CloseTraining nor Reset clears it.
        /// </summary>
        private DmsStatResultNew _chosenDmsStatResult;
        /// <summary>
        /// Time of the last start in ResetAndStartLockTimer. MinValue means the timer was never
        /// started, which selects the start trace there. The Elapsed handler compares against it to
        /// detect restarts.
        /// </summary>
        private DateTime _lockTimerLastStart = DateTime.MinValue;
        /// <summary>
        /// The file in training: set only by SetLearningFile, cleared by CloseTraining, and exposed
        /// read-only as LearningFile.
        /// </summary>
        private LearningFile _learningFile;

        /// <summary>
        /// Shared by CurrentSupplierInTraining and CurrentSenderInTraining, so writing either
        /// property changes both.
        /// </summary>
        private Supplier _currentSupplierInTraining;
        private StatisticMonitorResult _currentStatisticMonitorResultInTraining;
        /// <summary>
        /// Resolved once in the constructor and, unlike _fileCommunication, never cleared by Reset.
        /// </summary>
        private readonly ITranslationService _translationService;
        /// <summary>
        /// Created lazily by the LookupCompletionService getter, so all callers share one instance
        /// until someone assigns another.
        /// </summary>
        private ILookupCompletionService _lookupCompletionService;
        /// <summary>
        /// Backing fields for the view flags below. Each setter raises its event only when the
        /// value actually changes.
        /// </summary>
        private bool _disableRecognitionOnTrainingAction;
        private bool _recognizeOnlyCurrentSelectedFile;
        private bool _showCompletedValueColumn;
        private bool _showRuleFields;
        /// <summary>
        /// Logged on each change through SomethingTrained; neither CloseTraining nor Reset resets
        /// it.
        /// </summary>
        private bool _somethingTrained;

        /// <summary>
        /// One-shot inactivity timer guarding the fingerprint locks. It is null when no lock
        /// session was initialized, and CloseTraining uses that to decide whether to release locks.
        /// </summary>
        private System.Timers.Timer _lockTimer;

        /// <summary>
        /// Private so that _instance stays the only object. It resolves the translation and
        /// file-communication services immediately, so both must be registered before first use.
        /// </summary>
        private TrainingSession()
        {
            _translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
            _fileCommunication = IoC_Kernel.Kernel.Instance.Get<IFileCommunication>();
        }

        /// <summary>
        /// Uses Rebind rather than Bind, so calling it again replaces the earlier bindings instead
        /// of adding duplicates.
        /// </summary>
        public static void InitializeKernel()
        {
            IoC_Kernel.Kernel.Instance.Rebind<IDisplayNameForFieldIdLoader>().To<DisplayNameForFieldIdLoader>();

            // ToConstant means every kernel request for ITrainingSession returns this same
            // singleton object.
            IoC_Kernel.Kernel.Instance.Rebind<ITrainingSession>().ToConstant(Instance).InSingletonScope();
        }

        public static TrainingSession Instance
        {
            get { return _instance; }
        }

        public static DateTime Startup
        {
            get { return _startup; }
        }

        public List<int> DmsFpsFromSupplierTrainingToRelease { get; set; }

        public FieldTrainingControl LearningTrainControl { get; set; }

        /// <summary>
        /// Alias of LearningTrainControl: both names read and write the same value, so Reset
        /// setting LearningTrainControl to null clears this too.
        /// </summary>
        public FieldTrainingControl FieldTrainingControl { get => LearningTrainControl; set => LearningTrainControl = value; }

        public TrainingControl TrainingControl { get; set; }

        public bool MustLoadSupplierMonitor
        {
            get { return _mustLoadSupplierMonitor; }
            set { _mustLoadSupplierMonitor = value; }
        }

        public bool OpenDocumentMonitorOnClose
        {
            get { return _openDocumentMonitorOnClose; }
            set { _openDocumentMonitorOnClose = value; }
        }

        /// <summary>
        /// CloseTraining sets it back to null.
        /// </summary>
        public Doctype ChosenDoctype
        {
            get { return _chosenDoctype; }
            set { _chosenDoctype = value; }
        }

        /// <summary>
        ///     The communication with the recognition program.
        /// </summary>
        public IFileCommunication FileCommunication =>
            _fileCommunication ?? (_fileCommunication = IoC_Kernel.Kernel.Instance.Get<IFileCommunication>());

        /// <summary>
        /// Never returns null. When the field is null (initially, after CloseTraining, or after a
        /// null assignment), the getter creates and keeps a new empty container.
        /// </summary>
        public LearingFileContainer LearningFileContainer
        {
            get
            {
                if (_learingFileContainer == null)
                {
                    _learingFileContainer = new LearingFileContainer();
                }

                return _learingFileContainer;
            }
            set
            {
                if (_learingFileContainer != value)
                {
                    _learingFileContainer = value;
                }
            }
        }

        /// <summary>
        /// Delegates to the learning form with null for the two optional arguments and false for
        /// the flag. If no learning form exists, nothing is opened and no error is raised.
        /// </summary>
        public void OpenTraining(StatisticMonitorResult statisticMonitorResult)
        {
            if (WorkingObject.Instance.LearningForm != null)
            {
                WorkingObject.Instance.LearningForm.TrainSupplier(statisticMonitorResult, null, null, false);
            }
        }

        /// <summary>
        /// Uses the OpenDocumentMonitorOnClose default and lets the learning form move the
        /// supplier's files to recognition.
        /// </summary>
        public void CloseTraining()
        {
            CloseTraining(OpenDocumentMonitorOnClose);
        }

        /// <summary>
        /// Same as CloseTraining() but passes false, so the learning form does not move the
        /// supplier's files to recognition.
        /// </summary>
        public void CloseTrainingWithoutRecognition()
        {
            CloseTraining(OpenDocumentMonitorOnClose, false);
        }

        /// <summary>
        /// The order matters. The learning form closes its training first, while session state such
        /// as LearningFile is still set; then the dialogs close, the controls are emptied, locks
        /// are released and state is dropped, and the document monitor is shown last. Controls are
        /// only cleared here, not disposed, so they stay usable; Reset disposes them.
        /// </summary>
        public void CloseTraining(bool openDocumentMonitorOnClose, bool moveFilesForSupplierToRecognition = true)
        {
            if (WorkingObject.Instance.LearningForm != null)
            {
                // The flag is passed through unchanged. It is true unless the caller used
                // CloseTrainingWithoutRecognition or passed false.
                WorkingObject.Instance.LearningForm.CloseCurrentTraining(moveFilesForSupplierToRecognition);
            }

            // Closes the statistic view and both conflict-solver forms by type, so none of them
            // keeps working on the ended training.
            ActiveFormController.Instance.CloseForm(typeof(StatisticForm));
            ActiveFormController.Instance.CloseForm(typeof(frmSenderConflictSolver));
            ActiveFormController.Instance.CloseForm(typeof(frmFieldConflictSolver));


            // Each header control is cleared only if it exists and is not disposed; a null or
            // disposed control is skipped.
            if (DoctypeFieldElementControl != null)
            {
                if (!DoctypeFieldElementControl.IsDisposed)
                {
                    DoctypeFieldElementControl.ClearData();
                }
            }

            if (SubDoctypeOrTransactionTypeControl != null)
            {
                if (!SubDoctypeOrTransactionTypeControl.IsDisposed)
                {
                    SubDoctypeOrTransactionTypeControl.ClearData();
                }
            }

            if (DocumentDirectionControl != null)
            {
                if (!DocumentDirectionControl.IsDisposed)
                {
                    DocumentDirectionControl.ClearData();
                }
            }

            if (CompanyControl != null)
            {
                if (!CompanyControl.IsDisposed)
                {
                    CompanyControl.ClearData();
                }
            }

            if (PersonalAccountControl != null)
            {
                if (!PersonalAccountControl.IsDisposed)
                {
                    PersonalAccountControl.ClearData();
                }
            }

            if (SupplierFieldElementControl != null)
            {
                if (!SupplierFieldElementControl.IsDisposed)
                {
                    SupplierFieldElementControl.ClearData();
                }
            }

            if (ReceiverRegionControl != null)
            {
                if (!ReceiverRegionControl.IsDisposed)
                {
                    ReceiverRegionControl.ClearData();
                }
            }

            if (ReceiverOfGoodsRegionControl != null)
            {
                if (!ReceiverOfGoodsRegionControl.IsDisposed)
                {
                    ReceiverOfGoodsRegionControl.ClearData();
                }
            }

            if (SenderOfGoodsRegionControl != null)
            {
                if (!SenderOfGoodsRegionControl.IsDisposed)
                {
                    SenderOfGoodsRegionControl.ClearData();
                }
            }

            if (ReceiverOfInvoiceRegionControl != null)
            {
                if (!ReceiverOfInvoiceRegionControl.IsDisposed)
                {
                    ReceiverOfInvoiceRegionControl.ClearData();
                }
            }

            if (ReceiverOfGoodsAddressControl != null)
            {
                if (!ReceiverOfGoodsAddressControl.IsDisposed)
                {
                    ReceiverOfGoodsAddressControl.ClearData();
                }
            }

            if (SenderOfGoodsAddressControl != null)
            {
                if (!SenderOfGoodsAddressControl.IsDisposed)
                {
                    SenderOfGoodsAddressControl.ClearData();
                }
            }

            if (ReceiverOfInvoiceAddressControl != null)
            {
                if (!ReceiverOfInvoiceAddressControl.IsDisposed)
                {
                    ReceiverOfInvoiceAddressControl.ClearData();
                }
            }

            // The six numbered company-organization address controls are cleared the same way as
            // the other header controls.
            if (CompanyOrganizationvalreZa2 != null)
            {
                if (!CompanyOrganizationvalreZa2.IsDisposed)
                {
                    CompanyOrganizationvalreZa2.ClearData();
                }
            }

            if (CompanyOrganizationvalreZa3 != null)
            {
                if (!CompanyOrganizationvalreZa3.IsDisposed)
                {
                    CompanyOrganizationvalreZa3.ClearData();
                }
            }

            if (CompanyOrganizationvalreZa4 != null)
            {
                if (!CompanyOrganizationvalreZa4.IsDisposed)
                {
                    CompanyOrganizationvalreZa4.ClearData();
                }
            }

            if (CompanyOrganizationvalreZa5 != null)
            {
                if (!CompanyOrganizationvalreZa5.IsDisposed)
                {
                    CompanyOrganizationvalreZa5.ClearData();
                }
            }

            if (CompanyOrganizationvalreZa6 != null)
            {
                if (!CompanyOrganizationvalreZa6.IsDisposed)
                {
                    CompanyOrganizationvalreZa6.ClearData();
                }
            }

            if (CompanyOrganizationvalreZa7 != null)
            {
                if (!CompanyOrganizationvalreZa7.IsDisposed)
                {
                    CompanyOrganizationvalreZa7.ClearData();
                }
            }

            // Elements of FieldElementControls are not null-checked, so the list must hold only
            // non-null controls.
            if (FieldElementControls != null)
            {
                foreach (var fieldElementControl in FieldElementControls)
                {
                    if (!fieldElementControl.IsDisposed) fieldElementControl.ClearData();
                }
            }

            // Marks the field overview to be loaded again the next time it is needed.
            WorkingObject.Instance.MustLoadFieldOverview = true;
            // Locks are released only when a lock timer exists. Disposing the timer raises
            // Disposed, whose handler releases locks outside Visual Studio; the explicit
            // ReleaseOwnLocks here also covers the Visual Studio case.
            if (_lockTimer != null)
            {
                StopAndDisposeLockTimer();
                var fingerprintLockService = IoC_Kernel.Kernel.Instance.Get<IFingerprintLockService>();
                fingerprintLockService.ReleaseOwnLocks();
            }

            // Drops all per-training state so the next training starts empty. Because the
            // container field is nulled, LearningFileContainer creates a new one on its next read.
            ChosenDoctype = null;
            ChosenClient = null;
            _currentStatisticMonitorResultInTraining = null;
            _currentSupplierInTraining = null;
            _learningFile = null;
            ActiveFieldElementControl = null;
            _learingFileContainer = null;
            // Showing the document monitor requires a chosen profile. An exception while showing
            // it goes to the central exception handler, so closing the training itself still
            // completes.
            if (WorkingObject.Instance.ChosenProfile != null)
            {
                if (openDocumentMonitorOnClose)
                {
                    try
                    {
                        new DocumentMonitorHelper().ShowDocumentMonitor();
                    }
                    catch (Exception ex)
                    {
                        HandleException(ex);
                    }
                }
            }
        }

        /// <summary>
        ///     Completely resets the training session.
        /// </summary>
        public void Reset()
        {
            // OpenDocumentMonitorOnClose is set to false before CloseTraining, so the reset never
            // opens the document monitor; the flag stays false afterwards.
            DebugCTTools.WriteLine4Debug("Reset TrainingSession");
            OpenDocumentMonitorOnClose = false;
            CloseTraining();
            // Drops the cached file-communication service; the FileCommunication getter resolves a
            // new one on its next read.
            _fileCommunication = null;
            // A failing Dispose is only logged, and the reference is still set to null so the
            // broken control is not reused.
            if (TrainingControl != null)
            {
                if (!TrainingControl.IsDisposed)
                {
                    try
                    {
                        TrainingControl.Dispose();
                    }
                    catch (Exception e)
                    {
                        _log.Error(e);
                    }
                }

                TrainingControl = null;
            }

            // Unlike CloseTraining, Reset disposes the controls it handles and sets their
            // properties to null, so the next training must create and assign new ones.
            if (DoctypeFieldElementControl != null)
            {
                if (!DoctypeFieldElementControl.IsDisposed)
                {
                    DoctypeFieldElementControl.Dispose();
                }
                DoctypeFieldElementControl = null;
            }

            if (SubDoctypeOrTransactionTypeControl != null)
            {
                if (!SubDoctypeOrTransactionTypeControl.IsDisposed)
                {
                    SubDoctypeOrTransactionTypeControl.Dispose();
                }
                SubDoctypeOrTransactionTypeControl = null;
            }

            if (DocumentDirectionControl != null)
            {
                if (!DocumentDirectionControl.IsDisposed)
                {
                    DocumentDirectionControl.Dispose();
                }
                DocumentDirectionControl = null;
            }

            if (CompanyControl != null)
            {
                if (!CompanyControl.IsDisposed)
                {
                    CompanyControl.Dispose();
                }
                CompanyControl = null;
            }

            if (PersonalAccountControl != null)
            {
                if (!PersonalAccountControl.IsDisposed)
                {
                    PersonalAccountControl.Dispose();
                }
                PersonalAccountControl = null;
            }

            if (LearningTrainControl != null)
            {
                if (!LearningTrainControl.IsDisposed) LearningTrainControl.Dispose();
                LearningTrainControl = null;
            }

            // The controls in the list are disposed and the list reference is dropped; the list
            // object itself is not emptied.
            if (FieldElementControls != null)
            {
                foreach (var fieldElementControl in FieldElementControls)
                {
                    if (!fieldElementControl.IsDisposed) fieldElementControl.Dispose();
                }

                FieldElementControls = null;
            }

            if (LineItemListControl != null)
            {
                if (!LineItemListControl.IsDisposed)
                {
                    LineItemListControl.Dispose();
                }
                LineItemListControl = null;
            }

            if (SupplierFieldElementControl != null)
            {
                if (!SupplierFieldElementControl.IsDisposed)
                {
                    SupplierFieldElementControl.Dispose();
                }
                SupplierFieldElementControl = null;
            }

            if (ReceiverRegionControl != null)
            {
                if (!ReceiverRegionControl.IsDisposed)
                {
                    ReceiverRegionControl.Dispose();
                }
                ReceiverRegionControl = null;
            }

            if (ReceiverOfGoodsRegionControl != null)
            {
                if (!ReceiverOfGoodsRegionControl.IsDisposed)
                {
                    ReceiverOfGoodsRegionControl.Dispose();
                }
                ReceiverOfGoodsRegionControl = null;
            }

            if (SenderOfGoodsRegionControl != null)
            {
                if (!SenderOfGoodsRegionControl.IsDisposed)
                {
                    SenderOfGoodsRegionControl.Dispose();
                }
                SenderOfGoodsRegionControl = null;
            }

            if (ReceiverOfInvoiceRegionControl != null)
            {
                if (!ReceiverOfInvoiceRegionControl.IsDisposed)
                {
                    ReceiverOfInvoiceRegionControl.Dispose();
                }
                ReceiverOfInvoiceRegionControl = null;
            }

            if (ReceiverOfGoodsAddressControl != null)
            {
                if (!ReceiverOfGoodsAddressControl.IsDisposed)
                {
                    ReceiverOfGoodsAddressControl.Dispose();
                }
                ReceiverOfGoodsAddressControl = null;
            }

            if (SenderOfGoodsAddressControl != null)
            {
                if (!SenderOfGoodsAddressControl.IsDisposed)
                {
                    SenderOfGoodsAddressControl.Dispose();
                }
                SenderOfGoodsAddressControl = null;
            }

            if (ReceiverOfInvoiceAddressControl != null)
            {
                if (!ReceiverOfInvoiceAddressControl.IsDisposed)
                {
                    ReceiverOfInvoiceAddressControl.Dispose();
                }
                ReceiverOfInvoiceAddressControl = null;
            }
        }

        /// <summary>
        /// Starts training for a file. It stores the file, creates a time-log factory for the
        /// file's ArchiveId and inserts one time-log entry chosen by TrainControlMode.
        /// WorkingObject.Instance.ChosenProfile must be set, because its HelpImprove flag is read
        /// without a null check, and TrainControlMode must be set before this call.
        /// </summary>
        public void SetLearningFile(LearningFile learningFile)
        {
            if (learningFile == null) throw new ArgumentNullException(nameof(learningFile));

            // The file is stored before the mode switch, so a mode that throws below still leaves
            // the new file set as LearningFile.
            _learningFile = learningFile;
            _timeLogFactory = new TimeLogFactory(learningFile.ArchiveId);
            var helpImprove = WorkingObject.Instance.ChosenProfile.HelpImprove;
            var timeLogService = IoC_Kernel.Kernel.Instance.Get<ITimeLogService>();

            TimeLogEntry newTimeLog = null;
            // Mapping: None writes no entry. SupplierTraining, DmsSupplierTraining and
            // AsTrainingAdmin write TrainingSupplier, AsTrainingClient writes TrainingClient, and
            // AsBackTracking writes BacktrackingSupplier. Any other value throws
            // ArgumentOutOfRangeException.
            switch (Instance.TrainControlMode)
            {
                case TrainControlMode.None:
                    break;
                // the sender training of the training screen (TrainingControl) is an admin's training
                case TrainControlMode.SupplierTraining:
                case TrainControlMode.DmsSupplierTraining:
                case TrainControlMode.AsTrainingAdmin:
                    newTimeLog = _timeLogFactory.Create(TimeLogActionType.TrainingSupplier);
                    break;
                case TrainControlMode.AsTrainingClient:
                    newTimeLog = _timeLogFactory.Create(TimeLogActionType.TrainingClient);
                    break;
                case TrainControlMode.AsBackTracking:
                    newTimeLog = _timeLogFactory.Create(TimeLogActionType.BacktrackingSupplier);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Inserted with the profile's HelpImprove flag and true; the result of TryInsert is
            // ignored.
            if (newTimeLog != null)
                timeLogService.TryInsert(newTimeLog, helpImprove, true);
        }

        /// <summary>
        ///     Set this if file shall be trained with a specific client value.
        /// </summary>
        public Client ChosenClient { get; set; }

        /// <summary>
        /// Contains all FieldElementControls. Can be used to determine changes compared to LearningFile.
        /// Since set in trainunits the instance is replaced with every new trainunit
        /// </summary> 
        public List<IFieldElementControl> FieldElementControls { get; set; }
        /// <summary>
        /// The field control currently being edited. ReloadFile resets it and picks it again, and
        /// CloseTraining clears it.
        /// </summary>
        public IFieldElementControl ActiveFieldElementControl { get; set; }

        #region FieldElementControls

        /// <summary>
        /// Header controls registered by the training UI. CloseTraining clears them, ReloadFile
        /// re-initializes them, and the change-tracking methods below scan them, skipping nulls.
        /// </summary>
        public DoctypeFieldElementControl DoctypeFieldElementControl { get; set; }
        public SubDoctypeOrTransactionTypeControl SubDoctypeOrTransactionTypeControl { get; set; }
        public DocumentDirectionControl DocumentDirectionControl { get; set; }
        public CompanyControl CompanyControl { get; set; }
        /// <summary>
        /// Reset neither disposes these numbered company-organization controls nor sets them to
        /// null, unlike the header controls it handles; CloseTraining only clears their data.
        /// </summary>
        public AddressTrainingControl CompanyOrganizationvalreZa2 { get; set; }
        public AddressTrainingControl CompanyOrganizationvalreZa3 { get; set; }
        public AddressTrainingControl CompanyOrganizationvalreZa4 { get; set; }
        public AddressTrainingControl CompanyOrganizationvalreZa5 { get; set; }
        public AddressTrainingControl CompanyOrganizationvalreZa6 { get; set; }
        public AddressTrainingControl CompanyOrganizationvalreZa7 { get; set; }
        public PersonalAccountControl PersonalAccountControl { get; set; }
        public SupplierFieldElementControl SupplierFieldElementControl { get; set; }
        public AddressRegionTrainingControl ReceiverRegionControl { get; set; }
        public AddressRegionTrainingControl ReceiverOfGoodsRegionControl { get; set; }
        public AddressRegionTrainingControl SenderOfGoodsRegionControl { get; set; }
        public AddressRegionTrainingControl ReceiverOfInvoiceRegionControl { get; set; }
        public AddressTrainingControl ReceiverOfGoodsAddressControl { get; set; }
        public AddressTrainingControl SenderOfGoodsAddressControl { get; set; }
        public AddressTrainingControl ReceiverOfInvoiceAddressControl { get; set; }

        #endregion

        /// <summary>
        ///     Must be used to determine if the user has changed any data. Is called in FormWindowBase.
        /// </summary>
        public bool SomethingChangedInFieldElementControls()
        {
            // Returns true at the first control whose Changed flag is set. It checks the header
            // controls, then the numbered company-organization controls, then
            // FieldElementControls, and returns false when no controls are assigned. Line-item
            // edits are checked separately by SomethingChangedInLineItemControls.
            if (DoctypeFieldElementControl != null)
            {
                if (DoctypeFieldElementControl.Changed) return true;
            }

            if (SubDoctypeOrTransactionTypeControl != null)
            {
                if (SubDoctypeOrTransactionTypeControl.Changed) return true;
            }

            if (DocumentDirectionControl != null)
            {
                if (DocumentDirectionControl.Changed) return true;
            }

            if (CompanyControl != null)
            {
                if (CompanyControl.Changed) return true;
            }

            if (PersonalAccountControl != null)
            {
                if (PersonalAccountControl.Changed) return true;
            }

            if (SupplierFieldElementControl != null)
            {
                if (SupplierFieldElementControl.Changed) return true;
            }

            if (ReceiverRegionControl != null)
            {
                if (ReceiverRegionControl.Changed) return true;
            }

            if (ReceiverOfGoodsRegionControl != null)
            {
                if (ReceiverOfGoodsRegionControl.Changed) return true;
            }

            if (SenderOfGoodsRegionControl != null)
            {
                if (SenderOfGoodsRegionControl.Changed) return true;
            }

            if (ReceiverOfInvoiceRegionControl != null)
            {
                if (ReceiverOfInvoiceRegionControl.Changed) return true;
            }

            if (ReceiverOfGoodsAddressControl != null)
            {
                if (ReceiverOfGoodsAddressControl.Changed) return true;
            }

            if (SenderOfGoodsAddressControl != null)
            {
                if (SenderOfGoodsAddressControl.Changed) return true;
            }

            if (ReceiverOfInvoiceAddressControl != null)
            {
                if (ReceiverOfInvoiceAddressControl.Changed) return true;
            }

            if (CompanyOrganizationvalreZa2 != null && CompanyOrganizationvalreZa2.Changed) return true;
            if (CompanyOrganizationvalreZa3 != null && CompanyOrganizationvalreZa3.Changed) return true;
            if (CompanyOrganizationvalreZa4 != null && CompanyOrganizationvalreZa4.Changed) return true;
            if (CompanyOrganizationvalreZa5 != null && CompanyOrganizationvalreZa5.Changed) return true;
            if (CompanyOrganizationvalreZa6 != null && CompanyOrganizationvalreZa6.Changed) return true;
            if (CompanyOrganizationvalreZa7 != null && CompanyOrganizationvalreZa7.Changed) return true;

            // Unlike the header controls above, the list elements are not null-checked.
            if (FieldElementControls != null)
            {
                foreach (var control in FieldElementControls)
                {
                    if (control.Changed) return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Owns the line-item list control. Assigning a different control resets and disposes the
        /// previous one, while assigning the same instance again leaves it untouched.
        /// </summary>
        public LineItemListControl LineItemListControl
        {
            get { return _lineItemListControl; }
            set
            {
                // Reset then Dispose runs only when a previous control exists and differs from the
                // new value.
                if (_lineItemListControl != null)
                {
                    if (_lineItemListControl != value)
                    {
                        _lineItemListControl.Reset();
                        _lineItemListControl.Dispose();
                    }
                }
                _lineItemListControl = value;
            }
        }


        /// <summary>
        ///     Must be used to determine if the user has changed any data in the LineItemControl.
        /// </summary>
        public bool SomethingChangedInLineItemControls()
        {
            // Returns false when no line-item control is assigned.
            if (LineItemListControl != null && LineItemListControl.AnyNonSavedChanges)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        ///     Must be used to reset changed flag (e.g. after saving has been completed).
        /// </summary>
        public void ResetChangedInFieldElementControls()
        {
            // Clears every Changed flag that SomethingChangedInFieldElementControls reads, so
            // directly after this call that method returns false.
            if (DoctypeFieldElementControl != null)
            {
                DoctypeFieldElementControl.Changed = false;
            }

            if (SubDoctypeOrTransactionTypeControl != null)
            {
                SubDoctypeOrTransactionTypeControl.Changed = false;
            }

            if (DocumentDirectionControl != null)
            {
                DocumentDirectionControl.Changed = false;
            }

            if (CompanyControl != null)
            {
                CompanyControl.Changed = false;
            }

            if (PersonalAccountControl != null)
            {
                PersonalAccountControl.Changed = false;
            }

            if (SupplierFieldElementControl != null)
            {
                SupplierFieldElementControl.Changed = false;
            }

            if (ReceiverRegionControl != null)
            {
                ReceiverRegionControl.Changed = false;
            }

            if (ReceiverOfGoodsRegionControl != null)
            {
                ReceiverOfGoodsRegionControl.Changed = false;
            }

            if (SenderOfGoodsRegionControl != null)
            {
                SenderOfGoodsRegionControl.Changed = false;
            }

            if (ReceiverOfInvoiceRegionControl != null)
            {
                ReceiverOfInvoiceRegionControl.Changed = false;
            }

            if (ReceiverOfGoodsAddressControl != null)
            {
                ReceiverOfGoodsAddressControl.Changed = false;
            }

            if (SenderOfGoodsAddressControl != null)
            {
                SenderOfGoodsAddressControl.Changed = false;
            }

            if (ReceiverOfInvoiceAddressControl != null)
            {
                ReceiverOfInvoiceAddressControl.Changed = false;
            }

            if (CompanyOrganizationvalreZa2 != null) CompanyOrganizationvalreZa2.Changed = false;
            if (CompanyOrganizationvalreZa3 != null) CompanyOrganizationvalreZa3.Changed = false;
            if (CompanyOrganizationvalreZa4 != null) CompanyOrganizationvalreZa4.Changed = false;
            if (CompanyOrganizationvalreZa5 != null) CompanyOrganizationvalreZa5.Changed = false;
            if (CompanyOrganizationvalreZa6 != null) CompanyOrganizationvalreZa6.Changed = false;
            if (CompanyOrganizationvalreZa7 != null) CompanyOrganizationvalreZa7.Changed = false;

            if (FieldElementControls != null)
            {
                foreach (var control in FieldElementControls)
                {
                    control.Changed = false;
                }
            }
        }

        /// <summary>
        ///     Must be used to reset changed flag in LineItemControl (e.g. after saving has been completed).
        /// </summary>
        public void ResetChangedInLineItemControls()
        {
            // Counterpart of SomethingChangedInLineItemControls; does nothing when no list control
            // is assigned.
            if (LineItemListControl != null)
            {
                LineItemListControl.AnyNonSavedChanges = false;
            }
        }

        /// <summary>
        ///     Contains all information for the result the Monitor for Statistics in current training. Is instantiated when
        ///     starting a training.
        /// </summary>
        public StatisticMonitorResult CurrentStatisticMonitorResultInTraining
        {
            get { return _currentStatisticMonitorResultInTraining; }
            set
            {
                _currentStatisticMonitorResultInTraining = value;
            }
        }

        /// <summary>
        ///     The presentation Result of the currently selected Row in the StatisticMonitor
        /// </summary>
        public DmsStatResultNew ChosenDmsStatResult
        {
            get { return _chosenDmsStatResult; }
            set { _chosenDmsStatResult = value; }
        }

        /// <summary>
        ///     The supplier for which the user starts to train (via context menu in DocumentMonitor)
        /// </summary>
        public Supplier CurrentSupplierInTraining
        {
            get { return _currentSupplierInTraining; }
            set { _currentSupplierInTraining = value; }
        }

        /// <summary>
        ///     A supplier is also called a sender of goods or a sender of invoice.
        /// </summary>
        public Supplier CurrentSenderInTraining
        {
            // Alias of CurrentSupplierInTraining: both read and write the same field, which
            // CloseTraining clears.
            get { return CurrentSupplierInTraining; }
            set { CurrentSupplierInTraining = value; }
        }

        public valreza.Learning.Domain.Entities.Recognition.Fingerprint DmsFingerprint { get; set; }

        /// <summary>
        ///     The File which is in training at the moment.
        /// </summary>
        public LearningFile LearningFile
        {
            get { return _learningFile; }
        }

        /// <summary>
        /// Selects the time-log action in SetLearningFile and is passed to every control's
        /// Initialize in ReloadFile. In AsBackTracking mode it also stops ReloadFile from touching
        /// the header controls.
        /// </summary>
        public TrainControlMode TrainControlMode { get; set; }

        /// <summary>
        /// Falls back to Client.NonClientId when no client is chosen; GetClientId adds further
        /// fallbacks on top of this.
        /// </summary>
        public int ClientId
        {
            get
            {
                if (ChosenClient != null)
                {
                    return ChosenClient.Id;
                }

                return Client.NonClientId;
            }
        }

        /// <summary>
        /// Tries three sources in order and moves on while the id is below 1: ClientId, then
        /// LearningFile.ClientId, then the file's RecognitionDocument.ClientId. Example: chosen
        /// client id 0, file ClientId 0 and document ClientId 7 give 7. With no LearningFile the
        /// first value is returned even if it is below 1. RecognitionDocument is not null-checked.
        /// </summary>
        public int GetClientId()
        {
            var clientId = ClientId;
            if (clientId < 1)
            {
                if (LearningFile != null)
                {
                    clientId = LearningFile.ClientId;

                    if (clientId < 1)
                    {
                        clientId = LearningFile.RecognitionDocument.ClientId;
                    }
                }
            }

            return clientId;
        }

        /// <summary>
        ///     Like a singleton the context menu entry "Verwandte Objekte" (german for "witable objects") must work with only one
        ///     instance.
        /// </summary>
        public ILookupCompletionService LookupCompletionService
        {
            // Created on first read and kept. Assigning null makes the next read create a new
            // LookupCompletionService.
            get
            {
                if (_lookupCompletionService == null)
                    _lookupCompletionService = new LookupCompletionService();
                return _lookupCompletionService;
            }
            set { _lookupCompletionService = value; }
        }

        public AddressType AddressType
        {
            get { return _addressType; }
            set { _addressType = value; }
        }

        public bool SomethingTrained
        {
            get { return _somethingTrained; }
            set
            {
                // Logs and stores only on a real change, so assigning the same value again leaves
                // no log entry.
                if (_somethingTrained != value)
                {
                    _log.InfoFormatOrConsole($"Changed SomethingTrained to {value}");
                    _somethingTrained = value;
                }
            }
        }

        /// <summary>
        /// Builds the statistic caption as a translated heading, then ": ", then the supplier's
        /// Name, or a translated text when no supplier is in training. Example: a supplier named S1
        /// gives "&lt;heading&gt;: S1".
        /// </summary>
        internal string GetStatisticText()
        {
            // Resolved from the kernel on each call instead of using _translationService.
            var translation = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

            return _currentSupplierInTraining != null
                ? translation.Translate(TranslationKeys.Auswertungsergebnisse_für) + ": " +
                  _currentSupplierInTraining.Name
                : translation.Translate(TranslationKeys.Kein_Absender_ausgewählt);
        }

        public object TrainedLineItemToSelect { get; set; }

        /// <summary>
        /// Raises DisableRecognitionOnTrainingActionChangedEvent only when the value changes.
        /// Handlers get empty EventArgs and must read the property to learn the new value.
        /// </summary>
        public bool DisableRecognitionOnTrainingAction
        {
            get => _disableRecognitionOnTrainingAction;
            set
            {
                if (_disableRecognitionOnTrainingAction != value)
                {
                    _disableRecognitionOnTrainingAction = value;
                    OnDisableRecognitionOnTrainingActionChanged(_disableRecognitionOnTrainingAction);
                }
            }
        }

        private void OnDisableRecognitionOnTrainingActionChanged(bool disableRecognitionOnTrainingAction)
        {
            // Raising with no subscribers does nothing because of this null check.
            if (DisableRecognitionOnTrainingActionChangedEvent != null)
            {
                DisableRecognitionOnTrainingActionChangedEvent(this, new EventArgs());
            }
        }

        // Define the event.
        public delegate void DisableRecognitionOnTrainingActionChangedEventHandler(object sender, EventArgs e);

        public event DisableRecognitionOnTrainingActionChangedEventHandler DisableRecognitionOnTrainingActionChangedEvent;

        /// <summary>
        /// Raises RecognizeOnlyCurrentSelectedFileChangedEvent only on a real change; handlers read
        /// the property for the new value.
        /// </summary>
        public bool RecognizeOnlyCurrentSelectedFile
        {
            get => _recognizeOnlyCurrentSelectedFile;
            set
            {
                if (_recognizeOnlyCurrentSelectedFile != value)
                {
                    _recognizeOnlyCurrentSelectedFile = value;
                    OnRecognizeOnlyCurrentSelectedFileChanged(_recognizeOnlyCurrentSelectedFile);
                }
            }
        }

        private void OnRecognizeOnlyCurrentSelectedFileChanged(bool recognizeOnlyCurrentSelectedFile)
        {
            if (RecognizeOnlyCurrentSelectedFileChangedEvent != null)
                RecognizeOnlyCurrentSelectedFileChangedEvent(this, new EventArgs());
        }

        // Define the event.
        public delegate void RecognizeOnlyCurrentSelectedFileChangedEventHandler(object sender, EventArgs e);

        public event RecognizeOnlyCurrentSelectedFileChangedEventHandler RecognizeOnlyCurrentSelectedFileChangedEvent;

        /// <summary>
        /// Raises ShowCompletedValueColumnChangedEvent only on a real change, with empty EventArgs.
        /// </summary>
        public bool ShowCompletedValueColumn
        {
            get => _showCompletedValueColumn;
            set
            {
                if (_showCompletedValueColumn != value)
                {
                    _showCompletedValueColumn = value;
                    OnShowCompletedValueColumnChanged(_showCompletedValueColumn);
                }
            }
        }

        private void OnShowCompletedValueColumnChanged(bool recognizeOnlyCurrentSelectedFile)
        {
            if (ShowCompletedValueColumnChangedEvent != null)
                ShowCompletedValueColumnChangedEvent(this, new EventArgs());
        }

        // Define the event.
        public delegate void ShowCompletedValueColumnChangedEventHandler(object sender, EventArgs e);

        public event ShowCompletedValueColumnChangedEventHandler ShowCompletedValueColumnChangedEvent;

        /// <summary>
        /// Raises ShowRuleFieldsChangedEvent only on a real change.
        /// </summary>
        public bool ShowRuleFields
        {
            get => _showRuleFields;
            set
            {
                if (_showRuleFields != value)
                {
                    _showRuleFields = value;
                    OnShowRuleFieldsChanged();
                }
            }
        }

        private void OnShowRuleFieldsChanged()
        {
            // The null-conditional Invoke raises the event only when a handler is subscribed.
            ShowRuleFieldsChangedEvent?.Invoke(this, EventArgs.Empty);
        }

        // Define the event.
        public delegate void ShowRuleFieldsChangedEventHandler(object sender, EventArgs e);

        public event ShowRuleFieldsChangedEventHandler ShowRuleFieldsChangedEvent;

        /// <summary>
        /// Returns null when no file is in training or the file has no RecognitionDocument.
        /// </summary>
        public string CurrentArchiveId
        {
            get
            {
                if (LearningFile != null)
                {
                    if (LearningFile.RecognitionDocument != null)
                    {
                        return LearningFile.RecognitionDocument.ArchiveId;
                    }
                }

                return null;
            }
        }

        /// <summary>
        ///     Gets the right fingerprint-id for a given training mode.
        ///     LineItem-Training gets the layout-fp, while other trainings get only the variant-fp
        /// </summary>
        /// <returns></returns>
        public int GetFingerprintId()
        {
            // Returns VariantFingerprintId as last set by SetFingerprintIdForTraining or by a
            // caller; it is 0 until set.
            return VariantFingerprintId;
        }

        #region SessionLock

        /// <summary>
        /// Replaces any existing timer with a new, stopped, one-shot timer whose interval is the
        /// settings' FingerprintLockTimeOut; ResetAndStartLockTimer starts it. Disposing the old
        /// timer raises its Disposed handler, which releases this user's fingerprint locks outside
        /// Visual Studio, so call this before taking locks, not after.
        /// </summary>
        public void InitLockTimer(LearningSettings learningSettings)
        {
            StopAndDisposeLockTimer();
            DebugCTTools.WriteLine4Debug("TrainingSession Start new LockTimer");
            _lockTimer = new System.Timers.Timer();
            _lockTimer.BeginInit();
            // Example: a FingerprintLockTimeOut of 15 minutes gives an interval of 900000 ms.
            _lockTimer.Interval = learningSettings.FingerprintLockTimeOut.TotalMilliseconds;

            // avoid locking timeouts while debugging on one of the developer's computers
            if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.ChristianWinpe8cad))
            {
                // On that one machine the settings value is overridden: 30 minutes (1800000 ms)
                // with a debugger attached and 10 minutes (600000 ms) without.
                if (Debugger.IsAttached)
                {
                    _lockTimer.Interval = 30 * 60 * 1000;
                }
                else
                {
                    _lockTimer.Interval = 10 * 60 * 1000; // 10 minutes
                }
            }

            // With AutoReset false the timer fires once per start; each restart must go through
            // ResetAndStartLockTimer.
            _lockTimer.AutoReset = false;
            // Elapsed is removed again in StopAndDisposeLockTimer. Disposed stays subscribed, so
            // disposing the timer releases the locks.
            _lockTimer.Elapsed += _lockTimer_Elapsed;
            _lockTimer.Disposed += _lockTimer_Disposed;
            // Created disabled, so no timeout runs until ResetAndStartLockTimer is called.
            _lockTimer.Enabled = false;
            _lockTimer.EndInit();
        }

        /// <summary>
        /// Resets the LockTimer ticker to begin at 0.
        /// </summary>
        public void ResetAndStartLockTimer()
        {
            // Stopping first makes the countdown start again from zero. Without a learning file
            // the timer stays stopped and the method returns before logging activity. With no
            // timer at all, the activity is still logged below.
            if (_lockTimer != null)
            {
                StopLockTimer();
                if (LearningFile == null || LearningFileContainer == null)
                {
                    DebugCTTools.WriteLine4Debug("Stop - Trainingsession");
                    return;
                }

                // The debug trace is written at most once per 5 seconds on developer machines:
                // only when the last start lies more than 5 seconds back.
                if (DebugTools.IsDeveloperPC() && _lockTimerLastStart.AddSeconds(5) < DateTime.Now)
                {
                    // avoid too much logging
                    if (_lockTimerLastStart > DateTime.MinValue)
                        DebugCTTools.WriteLine4Debug($"TrainingSession.ResetAndStartLockTimer: {_lockTimerLastStart}");
                    else
                        DebugCTTools.WriteLine4Debug("TrainingSession.ResetAndStartLockTimer: --- Started ---");
                }

                // Recorded before starting, so _lockTimer_Elapsed can tell whether a restart
                // happened after the timer fired.
                _lockTimerLastStart = DateTime.Now;
                _lockTimer.Enabled = true;
                _lockTimer.Start();
            }

            // Each call that gets past the early return records user activity through
            // ILoginLogService.
            var logService = IoC_Kernel.Kernel.Instance.Get<ILoginLogService>();
            logService.LogActivity();
        }

        /// <summary>
        /// Runs once per start, on a thread-pool thread, and asks the user through a countdown
        /// dialog whether to continue. Yes re-takes the locks and restarts the timer. Any other
        /// result closes the training on the UI thread and tells the user. Exceptions go to the
        /// central exception handler.
        /// </summary>
        private void _lockTimer_Elapsed(object sender, EventArgs e)
        {
            if (DebugTools.IsDeveloperPC())
            {
                DebugCTTools.WriteLine4Debug($"TrainingSession.LockTimerLastStart: {_lockTimerLastStart}");
                // Under a debugger on a developer machine the timeout only restarts the timer and
                // no dialog is shown.
                if (Debugger.IsAttached)
                {
                    // within debugger session, just reset the time and never show elapse form.
                    ResetAndStartLockTimer();
                    return;
                }
            }

            try
            {
                // The property is read through Instance, which is this same singleton object.
                if (Instance.LearningFileContainer == null)
                {
                    return;
                }

                // reset in case that the timer was reset while the elapse procedure blocked the thread
                LearningSettings learningSettings = IoC_Kernel.Kernel.Instance.Get<LearningSettings>();
                // The timeout is read from the current settings, not from the timer interval.
                double fingerprintLockTimeout = learningSettings.FingerprintLockTimeOut.TotalMilliseconds;
                // Skips the prompt when a restart came in after this event was raised. Example:
                // timeout 15 min, last start 10:00:30, now 10:15:10. Since 10:15:30 is later than
                // now, nothing happens here and the restarted timer fires later.
                if (_lockTimerLastStart.AddMilliseconds(fingerprintLockTimeout) > DateTime.Now)
                {
                    return;
                }

                var resumeTrainingMessage = CreateResumeTrainingMessage();

                // The dialog gets translated Yes and No buttons, DialogResult.No as its default
                // and the value 30. Every result other than Yes ends the training.
                using (var countDownChoice = new CountDownChoiceForm(
                    string.Empty,
                    resumeTrainingMessage,
                    new CountDownChoiceForm.ButtonBehavior(_translationService.Translate(TranslationKeys.ja),
                        DialogResult.Yes),
                    new CountDownChoiceForm.ButtonBehavior(_translationService.Translate(TranslationKeys.nein),
                        DialogResult.No), DialogResult.No, 30))
                {
                    // TopMost and a taskbar entry keep the prompt visible when the tool is not in
                    // front.
                    countDownChoice.BringToFront();
                    countDownChoice.TopMost = true;
                    countDownChoice.Icon = Resources.captureThis;
                    countDownChoice.ShowInTaskbar = true;
                    // ShowDialog blocks this timer thread until the user answers or the dialog
                    // returns its default.
                    var result = countDownChoice.ShowDialog();
                    if (result != DialogResult.Yes)
                    {
                        try
                        {
                            // learningForm is not null-checked; if it is null, the catch below
                            // only logs the error.
                            var learningForm = WorkingObject.Instance.LearningForm;
                            if (learningForm.IsHandleCreated)
                            {
                                // The form is closed through Invoke when called from another
                                // thread. Without a window handle nothing can be invoked, and only
                                // an error is logged.
                                if (!learningForm.InvokeRequired)
                                    learningForm.CloseCurrentTraining();
                                else
                                    learningForm.Invoke(new Action(learningForm.CloseCurrentTraining));
                            }
                            else
                            {
                                _log.Error("Handle for MainLearningControl is not created");
                            }
                            // StatisticForm is closed by name here, while CloseTraining closes it
                            // by type.
                            ActiveFormController.Instance.CloseForm("StatisticForm");
                            const string trainingEnded =
                                TranslationKeys.Training_beendet;

                            var translation = _translationService.Translate(trainingEnded);
                            DebugCTTools.WriteLine4Debug("TrainingSession._lockTimer_Elapsed: " + translation);
                            // The timer stays stopped until ResetAndStartLockTimer is called
                            // again.
                            StopLockTimer();
                            // The caption is the current time.
                            // MessageBoxOptions.DefaultDesktopOnly shows the box on the active
                            // desktop.
                            MessageBoxAdapter.Show(translation, DateTime.Now.ToString(), MessageBoxButtons.OK,
                                MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1,
                                MessageBoxOptions.DefaultDesktopOnly);
                        }
                        catch (Exception exception)
                        {
                            _log.Error(exception);
                        }
                    }
                    else
                    {
                        // Before resuming, the locks are taken again: first the supplier's
                        // fingerprints, then the DMS fingerprint. If a lock fails, a message is
                        // shown and the timer is not restarted. If neither object exists, or every
                        // lock attempted succeeds, the timer restarts.
                        if (Instance.LearningFileContainer != null)
                        {
                            var sessionMessage = _translationService.Translate(TranslationKeys.Session_Sperre);
                            var hint = _translationService.Translate(TranslationKeys.Hinweis);
                            // we can not give the name of the locked object because it is not avaibale in the monitor
                            var senderMessage = string.Format(sessionMessage,
                                _translationService.Translate(TranslationKeys.den_Absender));
                            // A failing LockSender has already released own locks and shown its
                            // own notice, so the user sees a second message here.
                            if (Instance.LearningFileContainer.Supplier != null &&
                                !LockSender(Instance.LearningFileContainer.Supplier))
                            {
                                MessageBoxAdapter.Show(senderMessage);
                            }
                            else if (Instance.LearningFileContainer.DmsStatResult != null &&
                                     !LockDMS(Instance.LearningFileContainer.DmsStatResult.Dms))
                            {
                                MessageBoxAdapter.Show(senderMessage);
                            }
                            else
                            {
                                // session resumed - resetting current timer
                                ResetAndStartLockTimer();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Does nothing when no timer exists. It keeps the timer object so a later
        /// ResetAndStartLockTimer can restart it.
        /// </summary>
        private void StopLockTimer()
        {
            if (_lockTimer != null)
            {
                _lockTimer.Stop();
                if (DebugTools.IsDeveloperPC())
                {
                    DebugCTTools.WriteLine4Debug("TrainingSession.StopLockTimer()");
                }

                _lockTimer.Enabled = false;
            }
        }

        /// <summary>
        /// Stops the timer, unhooks Elapsed, disposes it and sets the field to null. Disposal
        /// raises Disposed and so releases own locks outside Visual Studio. With no timer this does
        /// nothing.
        /// </summary>
        private void StopAndDisposeLockTimer()
        {
            if (_lockTimer != null)
            {
                StopLockTimer();
                _lockTimer.Elapsed -= _lockTimer_Elapsed;
                _lockTimer.Dispose();
                _lockTimer = null;
            }
        }

        /// <summary>
        /// Fills the translated expiry text with the timer interval's Minutes as {0} and the
        /// translated sender text as {1}. If that fails, for example with no timer, the error is
        /// logged and the unformatted text is returned.
        /// </summary>
        private string CreateResumeTrainingMessage()
        {
            var sessionExpired =
                _translationService.Translate(
                    TranslationKeys
                        .Session_abgelaufen);
            var senderText =
                _translationService.Translate(TranslationKeys.den_Absender);
            try
            {
                // Example: an interval of 900000 ms is 15 minutes, so Minutes is 15.
                var interval = TimeSpan.FromMilliseconds(_lockTimer.Interval);
                var message = string.Format(sessionExpired, interval.Minutes, senderText);
                return message;
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                return sessionExpired;
            }
        }

        /// <summary>
        /// Resolves the central exception handler from the kernel on each call.
        /// </summary>
        private void HandleException(Exception ex)
        {
            var exceptionHandler = IoC_Kernel.Kernel.Instance.Get<AF.Common.Exceptionhandling.ExceptionHandlers.IExceptionHandler>();
            exceptionHandler.HandleException(ex);
        }
        /// <summary>
        /// Runs when the timer is disposed, including from InitLockTimer and
        /// StopAndDisposeLockTimer. It releases this user's locks except when
        /// DebugTools.IsVisualStudio is true. Errors are logged and not rethrown.
        /// </summary>
        private void _lockTimer_Disposed(object sender, EventArgs e)
        {
            try
            {
                DebugCTTools.WriteLine4Debug("TrainingSession-LockTimer_Disposed");
                if (!DebugTools.IsVisualStudio)
                {
                    var fingerprintLockService = IoC_Kernel.Kernel.Instance.Get<IFingerprintLockService>();
                    fingerprintLockService.ReleaseOwnLocks();
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
            }
        }

        /// <summary>
        /// Locks the single fingerprint id read from dms.Data.Id.
        /// </summary>
        private bool LockDMS(DmsFingerprint dms)
        {
            // DMS is a singleton
            return LockFingerprintId(dms.Data.Id);
        }

        /// <summary>
        /// Locks every active variant fingerprint of the supplier. It throws for a null supplier or
        /// an Id below 1, and keeps the fetched list in _currentActiveFingerprints. A supplier
        /// without active variants gives an empty set, and All on an empty set returns true, so the
        /// lock counts as taken.
        /// </summary>
        public bool LockSender(Supplier supplier)
        {
            if (supplier == null) throw new ArgumentNullException(nameof(supplier));
            if (supplier.Id < 1) throw new ArgumentOutOfRangeException(nameof(supplier), supplier.Id, "Id is < 1");
            var fingerprintService = IoC_Kernel.Kernel.Instance.Get<IFingerprintService>();
            // This service call replaces the list from any previous LockSender call.
            _currentActiveFingerprints = fingerprintService.GetActiveVariantFingerprintsForSupplier(supplier.Id);

            return LockFingerprintIds(_currentActiveFingerprints.Select(x => x.Id));
        }

        /// <summary>
        /// Last fingerprint list fetched by LockSender; only written within this class.
        /// </summary>
        List<valreza.CaptureThis.Common.Fingerprints.IFingerprint> _currentActiveFingerprints = null;

        /// <summary>
        /// All stops at the first failure. Example: ids 9, 3 and 5 are tried as 3, 5, 9. If 5
        /// fails, 9 is never tried, and LockFingerprintId has already released the lock on 3.
        /// </summary>
        private bool LockFingerprintIds(IEnumerable<int> fingerprintIdsToLock)
        {
            // always lock in the same order
            bool canBeLocked = fingerprintIdsToLock.OrderBy(x => x).All(LockFingerprintId);
            return canBeLocked;
        }

        /// <summary>
        /// Tries to lock one id. On failure it releases all locks this user holds, not only this
        /// id, shows a translated notice itself and returns false.
        /// </summary>
        public bool LockFingerprintId(int fingerprintId)
        {
            var fingerprintLockService = IoC_Kernel.Kernel.Instance.Get<IFingerprintLockService>();
            // Resolved on each call; the lock service itself decides whether another user holds
            // the fingerprint.
            if (!fingerprintLockService.TryToLock(fingerprintId))
            {
                fingerprintLockService.ReleaseOwnLocks();
                MessageBoxAdapter.Show(_translationService.Translate(TranslationKeys
                    .Absender_ist_durch_anderen_Benutzer_gespert), _translationService.Translate(TranslationKeys.Hinweis));
                return false;
            }
            return true;
        }

        #endregion

        public int TrainingsFolderId { get; set; }
        public bool FieldTrainingsReadOnly { get; set; }
        public bool TableTrainingsReadOnly { get; set; }
        public string DmsName { get; set; }
        /// <summary>
        /// Returns -1 when no DMS fingerprint is set, otherwise that fingerprint's Id.
        /// </summary>
        public int DmsFingerprintId => DmsFingerprint != null ? DmsFingerprint.Id : -1;

        public string TrainingsFolderType { get; set; }


        /// <summary>
        /// Reloads only the file already in training: another instance returns at once, and null
        /// throws. Each contained file's learning data is refilled. Each field control, and each
        /// header control outside backtracking, is then cleared if unchanged and re-initialized
        /// with the file, so changed controls keep their edits. An active field control is picked,
        /// and the training control reloads last. The total time is traced.
        /// </summary>
        public void ReloadFile(LearningFile learningFile)
        {
            if (learningFile == null) throw new ArgumentNullException(nameof(learningFile));

            // Compared with != against the current LearningFile; on a mismatch nothing is
            // reloaded.
            if (learningFile != LearningFile)
            {
                return;
            }

            DebugCTTools.WriteLine4Debug("TrainingSession.ReloadFile started ...");
            var stopWatch = Stopwatch.StartNew();
            // Runs first so that the controls below are initialized from the refilled data.
            FillLearningData(learningFile);

            // reset
            ActiveFieldElementControl = null;

            if (LearningTrainControl != null)
            {
                if (LearningTrainControl.FieldElementControls != null)
                {
                    // Indexed loop; the count is read on each pass and in the trace text.
                    for (var i = 0; i < LearningTrainControl.FieldElementControls.Count; i++)
                    {
                        var fieldElementControl = LearningTrainControl.FieldElementControls[i];
                        if (_writeLineForDebug) DebugCTTools.WriteLine4Debug($"TrainingSession.ReloadFile for {fieldElementControl.Name} {i + 1}/{LearningTrainControl.FieldElementControls.Count}...");
                        // Unchanged controls are emptied first, and changed ones keep their edits;
                        // both are then re-initialized.
                        if (!fieldElementControl.Changed)
                        {
                            fieldElementControl.ClearData();
                        }

                        fieldElementControl.Initialize(learningFile, TrainControlMode);
                    }
                }
            }

            // Copied to a local so the same instance is used for the checks and for the final
            // calls below.
            var trainingControl = TrainingControl;
            if (trainingControl != null)
            {
                // In backtracking mode the header controls are left as they are; only the field
                // controls and the training control reload.
                if (TrainControlMode != TrainControlMode.AsBackTracking)
                {
                    if (DoctypeFieldElementControl != null)
                    {
                        if (!DoctypeFieldElementControl.Changed)
                        {
                            DoctypeFieldElementControl.ClearData();
                        }

                        DoctypeFieldElementControl.Initialize(learningFile, TrainControlMode);
                    }

                    if (SubDoctypeOrTransactionTypeControl != null)
                    {
                        if (!SubDoctypeOrTransactionTypeControl.Changed)
                        {
                            SubDoctypeOrTransactionTypeControl.ClearData();
                        }

                        SubDoctypeOrTransactionTypeControl.Initialize(learningFile, TrainControlMode);
                    }

                    if (DocumentDirectionControl != null)
                    {
                        if (!DocumentDirectionControl.Changed)
                        {
                            DocumentDirectionControl.ClearData();
                        }

                        DocumentDirectionControl.Initialize(learningFile, TrainControlMode);
                    }

                    if (CompanyControl != null)
                    {
                        if (!CompanyControl.Changed)
                        {
                            CompanyControl.ClearData();
                        }

                        CompanyControl.Initialize(learningFile, TrainControlMode);
                    }

                    if (PersonalAccountControl != null)
                    {
                        if (!PersonalAccountControl.Changed)
                        {
                            PersonalAccountControl.ClearData();
                        }

                        PersonalAccountControl.Initialize(learningFile, TrainControlMode);
                    }

                    if (SupplierFieldElementControl != null)
                    {
                        if (!SupplierFieldElementControl.Changed)
                        {
                            SupplierFieldElementControl.ClearData();
                        }

                        SupplierFieldElementControl.Initialize(learningFile, TrainControlMode);
                    }

                    if (ReceiverRegionControl != null)
                    {
                        if (!ReceiverRegionControl.Changed)
                        {
                            ReceiverRegionControl.ClearData();
                        }

                        ReceiverRegionControl.Initialize(learningFile, TrainControlMode);
                    }

                    if (ReceiverOfGoodsRegionControl != null)
                    {
                        if (!ReceiverOfGoodsRegionControl.Changed)
                        {
                            ReceiverOfGoodsRegionControl.ClearData();
                        }

                        ReceiverOfGoodsRegionControl.Initialize(learningFile, TrainControlMode);
                    }

                    if (SenderOfGoodsRegionControl != null)
                    {
                        if (!SenderOfGoodsRegionControl.Changed)
                        {
                            SenderOfGoodsRegionControl.ClearData();
                        }

                        SenderOfGoodsRegionControl.Initialize(learningFile, TrainControlMode);
                    }

                    if (ReceiverOfInvoiceRegionControl != null)
                    {
                        if (!ReceiverOfInvoiceRegionControl.Changed)
                        {
                            ReceiverOfInvoiceRegionControl.ClearData();
                        }

                        ReceiverOfInvoiceRegionControl.Initialize(learningFile, TrainControlMode);
                    }

                    if (ReceiverOfGoodsAddressControl != null)
                    {
                        if (!ReceiverOfGoodsAddressControl.Changed)
                        {
                            ReceiverOfGoodsAddressControl.ClearData();
                        }

                        ReceiverOfGoodsAddressControl.Initialize(learningFile, TrainControlMode);
                    }

                    if (SenderOfGoodsAddressControl != null)
                    {
                        if (!SenderOfGoodsAddressControl.Changed)
                        {
                            SenderOfGoodsAddressControl.ClearData();
                        }

                        SenderOfGoodsAddressControl.Initialize(learningFile, TrainControlMode);
                    }

                    if (ReceiverOfInvoiceAddressControl != null)
                    {
                        if (!ReceiverOfInvoiceAddressControl.Changed)
                        {
                            ReceiverOfInvoiceAddressControl.ClearData();
                        }

                        ReceiverOfInvoiceAddressControl.Initialize(learningFile, TrainControlMode);
                    }

                    // The numbered company-organization controls follow the same
                    // clear-if-unchanged, then initialize rule.
                    if (CompanyOrganizationvalreZa2 != null)
                    {
                        if (!CompanyOrganizationvalreZa2.Changed)
                        {
                            CompanyOrganizationvalreZa2.ClearData();
                        }

                        CompanyOrganizationvalreZa2.Initialize(learningFile, TrainControlMode);
                    }

                    if (CompanyOrganizationvalreZa3 != null)
                    {
                        if (!CompanyOrganizationvalreZa3.Changed)
                        {
                            CompanyOrganizationvalreZa3.ClearData();
                        }

                        CompanyOrganizationvalreZa3.Initialize(learningFile, TrainControlMode);
                    }

                    if (CompanyOrganizationvalreZa4 != null)
                    {
                        if (!CompanyOrganizationvalreZa4.Changed)
                        {
                            CompanyOrganizationvalreZa4.ClearData();
                        }

                        CompanyOrganizationvalreZa4.Initialize(learningFile, TrainControlMode);
                    }

                    if (CompanyOrganizationvalreZa5 != null)
                    {
                        if (!CompanyOrganizationvalreZa5.Changed)
                        {
                            CompanyOrganizationvalreZa5.ClearData();
                        }

                        CompanyOrganizationvalreZa5.Initialize(learningFile, TrainControlMode);
                    }

                    if (CompanyOrganizationvalreZa6 != null)
                    {
                        if (!CompanyOrganizationvalreZa6.Changed)
                        {
                            CompanyOrganizationvalreZa6.ClearData();
                        }

                        CompanyOrganizationvalreZa6.Initialize(learningFile, TrainControlMode);
                    }

                    if (CompanyOrganizationvalreZa7 != null)
                    {
                        if (!CompanyOrganizationvalreZa7.Changed)
                        {
                            CompanyOrganizationvalreZa7.ClearData();
                        }

                        CompanyOrganizationvalreZa7.Initialize(learningFile, TrainControlMode);
                    }
                }
            }

            // now try to fill an empty active field control
            if (LearningTrainControl != null)
            {
                // Takes the field control that is visible and equal to
                // LearningTrainControl.ActiveFieldControl. If none matches,
                // ActiveFieldElementControl stays null.
                if (ActiveFieldElementControl == null)
                {
                    if (LearningTrainControl.FieldElementControls != null)
                    {
                        // use existing first visible control
                        // do not call ActivateFirstFieldControl as this would cause some potential flickering
                        foreach (var control in LearningTrainControl.FieldElementControls)
                        {
                            if (control.Visible && control == LearningTrainControl.ActiveFieldControl)
                            {
                                ActiveFieldElementControl = control;
                                break;
                            }
                        }
                    }
                }
            }

            if (trainingControl != null)
            {
                // Prepares the training control before it loads the file in the next call.
                trainingControl.InitializeForTraining();
                // Should be done at the end, d/t combobox-autopopulation mess
                trainingControl.ReloadFile(learningFile);
            }
            // The elapsed time is converted to readable text for the finish trace.
            stopWatch.Stop();
            DebugCTTools.WriteLine4Debug("TrainingSession.ReloadFile finished in " +
                                         HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(stopWatch) +
                                         " ...");
        }

        /// <summary>
        /// Fills each file's learning data with the chosen profile in parallel and returns when all
        /// are done, so IFileService.FillLearningData is called from several threads at once. The
        /// file list is copied to an array first. An exception from any file surfaces as an
        /// AggregateException.
        /// </summary>
        private static void FillLearningData(LearningFile learningFile)
        {
            var fileService = IoC_Kernel.Kernel.Instance.Get<IFileService>();
            var files = learningFile.Files.ToArray();
            Parallel.ForEach(files, file =>
            {
                fileService.FillLearningData(file, WorkingObject.Instance.ChosenProfile, true);
            });
        }

        /// <summary>
        /// Sets VariantFingerprintId for the supplier in training. It uses the first variant the
        /// service returns or, when there are none, a dummy variant created through
        /// DummyVariantChecker. Without a supplier nothing changes, and a supplier Id of 0 or below
        /// throws OperationCanceledException.
        /// </summary>
        public void SetFingerprintIdForTraining()
        {
            if (CurrentSupplierInTraining != null)
            {
                var fingerprintService = IoC_Kernel.Kernel.Instance.Get<IFingerprintService>();
                var supplierId = CurrentSupplierInTraining.Id;
                if (!(supplierId > 0))
                    throw new OperationCanceledException($"Supplier: {CurrentSupplierInTraining.FullName} has no Id");

                var variants = fingerprintService.GetAllVariantFingerprintsForSupplier(supplierId);

                // Each variant is logged at debug level, then the first is taken without sorting.
                // Example: ids returned as 12 and 30 give 12.
                if (variants.Any())
                {
                    foreach (var fingerprint in variants)
                    {
                        _log.DebugFormat("IFingerprint: {0}", fingerprint);
                    }
                    var variant = variants.First();
                    VariantFingerprintId = variant.Id;

                    return;
                }

                // newId starts at -1 and is filled by reference; it is stored only when the
                // checker reports success.
                var dummyVariantChecker = new DummyVariantChecker();
                var newId = -1;
                var ok = dummyVariantChecker.CheckAndCreateDummyVariant(true, Instance.TrainControlMode,
                    Instance.CurrentSupplierInTraining,
                    WorkingObject.Instance.ChosenProfile, Instance.LearningFile, ref newId);
                // On failure a translated notice naming the supplier is shown, and
                // VariantFingerprintId keeps its previous value.
                if (!ok)
                {
                    var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                    // A null supplier Name is replaced by a translated fallback text.
                    var supplierName = Instance.CurrentSupplierInTraining.Name ?? translationService.Translate("Unbekannt");
                    var trainingMessage = translationService.Translate(TranslationKeys.Absender_p0_wird_klassifiziert);
                    var message = string.Format(trainingMessage, supplierName);
                    var caption = translationService.Translate(TranslationKeys.Hinweis);
                    MessageBoxAdapter.Show(message, caption);
                }
                else
                {
                    VariantFingerprintId = newId;
                }
            }
        }

        /// <summary>
        /// Checks if fp exists
        /// </summary>
        /// <param name="fpId"></param>
        /// <returns></returns>
        public bool CheckFingerprint(out int fpId)
        {
            fpId = Instance.GetFingerprintId();
            // Exists Dummy-Variant? Or found fallback variant-fp
            if (fpId < 1 && Settings.Default.DummyVariantActive &&
                Instance.TrainControlMode == TrainControlMode.AsTrainingAdmin)
            {
            }

            return false;
        }

        /// <summary>
        /// Set by SetFingerprintIdForTraining and returned by GetFingerprintId; defaults to 0.
        /// </summary>
        public int VariantFingerprintId { get; set; }
        /// <summary>
        /// Both read WorkingObject.Instance on every access, so they reflect the current profile
        /// and login.
        /// </summary>
        public Profile ChosenProfile => WorkingObject.Instance.ChosenProfile;
        public Login Login => WorkingObject.Instance.Login;


        /// <summary>
        /// Returns null when there is no file, no RecognitionDocument, or the document returns no
        /// barcode.
        /// </summary>
        public string GetBarcodeOfCurrentFileInTraining()
        {
            return LearningFile?.RecognitionDocument?.GetBarcode();
        }

        /// <summary>
        /// Writes one debug system-log entry with the users the lock service reports as active,
        /// inserted through their string form.
        /// </summary>
        public void LogCurrentUsers()
        {
            var lockService = IoC_Kernel.Kernel.Instance.Get<IFingerprintLockService>();
            var users = lockService.GetActiveUsers();
            var systemLogService = IoC_Kernel.Kernel.Instance.Get<ISystemLogService>();
            systemLogService.Insert("Training", $"Active Users in Training: {users}", "Debug");
        }
    }
}
