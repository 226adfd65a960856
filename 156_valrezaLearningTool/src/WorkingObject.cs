/*
 * Holds the learning tool's session state in one lazily created object. On creation it registers
 * itself in the IoC kernel as the working object, user session and learning-tool session. It
 * tracks the current forms and controls, the viewer list and the current learning action. It
 * raises events when the action changes or when the field overview must be reloaded.
 * WorkflowArchiveConnection keeps the archive connection in step between the training session's
 * file communication and the kernel bindings. ClearInstance resets state, drops learning-range
 * subscribers and clears login data, so the next Instance access builds and binds a fresh object.
 */
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Tools;
using valreza.Completion;
using valreza.Data;
using valreza.Jalretor;
using valreza.DocumentTranslation;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Core.Services;
using valreza.AF.Data;
using valreza.ImageViewer;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Core.Services.CaptureIntelligence;
using valreza.Learning.Data;
using valreza.Learning.Data.Cache;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.WinForms.Lookups.V2;
using valreza.LearningTool.LoginAndProfile;
using valreza.LearningTool.Properties;
using valreza.LearningTool.UI;
using valreza.LearningTool.UI.FingerprintControls;
using valreza.LearningTool.Viewer;
using valreza.Recognition;
using valreza.Translation;
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.CaptureIntelligence.Services;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.Learning.WinForms.Tools;
using Ninject;
using valreza.Learning;

namespace valreza.LearningTool
{
    public class WorkingObject : valreza.Recognition.WorkingObjectBase, IWorkingObject, ILearningToolSession, IUserSession
    {
        /// <summary>
        /// A new Guid per object, so the id changes after ClearInstance and recreation.
        /// </summary>
        public Guid WorkingObjectId => _workingObjectId;

        /// <summary>
        /// volatile lets the unlocked first check in Instance see a fully constructed object.
        /// </summary>
        private static volatile WorkingObject _instance;
        private static readonly ILog _log = LogManager.GetLogger(typeof(WorkingObject));

        public CustomInfoFormBase CustomInfoForm { get; set; }

        private IViewerControl _viewerControl;
        private readonly Guid _workingObjectId = Guid.NewGuid();
        /// <summary>
        /// Exposed as Viewer. The ViewerControl setter fills it, and ClearLoginRelatedData empties
        /// it.
        /// </summary>
        private readonly ImageViewerList _imageViewerList = new ImageViewerList();

        #region Singleton
        private static readonly object _syncRoot = new object();
        public IValrezaViewer Viewer => _imageViewerList;

        public static WorkingObject Instance
        {
            get
            {
                // Callers receive null in the Visual Studio environment, so no kernel bindings are
                // made there.
                if (DebugTools.IsVisualStudio) return null;
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        // Double-checked locking. The kernel bindings are made before _instance is
                        // assigned, so any thread that sees a non-null instance also finds the
                        // bindings in place.
                        if (_instance == null)
                        {
                            var wo = new WorkingObject();
                            IoC_Kernel.Kernel.Instance.Rebind<IWorkingObject>().ToConstant(wo);
                            IoC_Kernel.Kernel.Instance.Rebind<IUserSession>().ToConstant(wo);
                            IoC_Kernel.Kernel.Instance.Rebind<ILearningToolSession>().ToConstant(wo).InSingletonScope();
                            _instance = wo;
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Order matters: Reset drops UI references and caches, then subscribers are removed, then
        /// login data is cleared. The kernel bindings are not removed here and keep the old object
        /// until the next Instance call rebinds them.
        /// </summary>
        public static void ClearInstance()
        {
            if (_instance != null)
            {
                lock (_syncRoot)
                {
                    if (_instance != null)
                    {
                        _instance.Reset();
                        _instance.ClearLearningRangeChangedDelegates();
                        _instance.ClearLoginRelatedData();
                    }
                    _instance = null;
                }
            }
        }
        #endregion

        #region privates

        /// <summary>
        /// Starts true. The setter raises the event on every assignment of true, even when the
        /// value was already true.
        /// </summary>
        private bool _mustLoadFieldOverview = true;

        #endregion privates


        private LearningToolAction _learningRange = LearningToolAction.None;


        public DmsFingerprintControl DmsFingerprintControl { get; set; }
        public ThumbnailControl CurrentThumbNail { get; set; }

        public bool MustLoadFieldOverview
        {
            get => _mustLoadFieldOverview;

            set
            {
                _mustLoadFieldOverview = value;
                if (value) OnMustLoadFieldOverViewChanged();
            }
        }

        public event EventHandler MustLoadFieldOverViewChangedToTrue;

        private void OnMustLoadFieldOverViewChanged()
        {
            if (MustLoadFieldOverViewChangedToTrue != null) MustLoadFieldOverViewChangedToTrue(this, new EventArgs());
        }

        /// <summary>
        /// Private, so objects are created only through Instance.
        /// </summary>
        private WorkingObject()
        {
        }

        public IArchiveConnection WorkflowArchiveConnection
        {
            // Returns null whenever the training session has no file communication, without asking
            // the kernel. Otherwise it prefers ArchiveLink, falls back to the kernel, and rebinds
            // a non-null result as a singleton, so reading this property changes the kernel.
            get
            {
                IArchiveConnection c;

                if (TrainingSession.Instance.FileCommunication != null)
                {
                    c = TrainingSession.Instance.FileCommunication.ArchiveLink ??
                        IoC_Kernel.Kernel.Instance.TryGet<IArchiveConnection>();

                    if (c != null)
                        IoC_Kernel.Kernel.Instance.Rebind<IArchiveConnection>().ToConstant(c).InSingletonScope();
                }
                else
                    c = null;

                return c;
            }

            set
            {
                // Unbinding first means assigning null leaves no archive connection bound. A
                // non-null value is also pushed to the session's file communication and to the
                // kernel's IFileCommunication.
                IoC_Kernel.Kernel.Instance.Unbind<IArchiveConnection>();
                if (value != null)
                {
                    IoC_Kernel.Kernel.Instance.Rebind<IArchiveConnection>().ToConstant(value).InSingletonScope();
                    if (TrainingSession.Instance != null && TrainingSession.Instance.FileCommunication != null)
                    {
                        TrainingSession.Instance.FileCommunication.ArchiveLink = value;
                    }

                    IFileCommunication f = IoC_Kernel.Kernel.Instance.Get<IFileCommunication>();
                    if (f != null)
                    {
                        f.ArchiveLink = value;
                    }
                }
            }
        }

        public frmLearning FrmLearning { get; set; }


        #region new code

        /// <summary>
        /// Base reset runs first. Then form and control references are dropped and the lookup,
        /// field-name condition and CI type caches are cleared.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            FrmLearning = null;
            DmsFingerprintControl = null;

            CurrentThumbNail = null;

            ZoomViewCompletion = null;


            LookupControlCache.Reset();
            valreza.CaptureIntelligence.Services.CustomSettings.Conditions.FieldNameConditionCache.Reset();
            CiTypeManager.Reset();

        }

        #endregion new code

        #region userFilter

        /// <summary>
        /// Kept separately from the base UserFilter, which is what the ILearningToolSession view
        /// exposes.
        /// </summary>
        private List<string> _userFilterForTraining;
        public List<string> UserFilterForTraining { get => _userFilterForTraining; set => _userFilterForTraining = value; }

        #endregion

        #region logging

        /// <summary>
        /// Goes through the singleton's LearningForm rather than this object's field. The message
        /// is dropped when no learning form is set.
        /// </summary>
        public void ShowMessage(string message, bool isError = false, bool showTextbox = false)
        {
            if (Instance.LearningForm != null) Instance.LearningForm.ShowMessage(message, isError, showTextbox);
        }

        /// <summary>
        /// Blank messages are skipped. Insert failures are logged and not rethrown, so writing a
        /// log entry does not interrupt the caller.
        /// </summary>
        public void WriteSystemLogEntry(string message, string logEntryType = "Info")
        {
            if (string.IsNullOrWhiteSpace(message)) return;

            try
            {
                IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.Log.ISystemLogService>().Insert(message, logEntryType);
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        #endregion logging

        /// <summary>
        /// LookupControlCache is also cleared in Reset, so ClearInstance clears it twice. The
        /// entity cache is cleared only when one exists.
        /// </summary>
        public override void ClearLoginRelatedData()
        {
            base.ClearLoginRelatedData();
            _imageViewerList.Clear();
            TrainingSession.Instance.Reset();

            LookupControlCache.Reset();
            if(EntityCache != null) EntityCache.Clear();
        }

        #region EventHandler

        public void ClearLearningRangeChangedDelegates()
        {
            try
            {
                // No idea why we sometimes end up with the same delegates.
                // This attempt to prevent it hasn't proven to be effective, unfortunately.
                if (LearningRangeChanged != null)
                {
                    // The invocation list is a snapshot, so removing handlers does not disturb the
                    // loop. Each entry is removed once, so a handler subscribed twice loses both
                    // copies. Exceptions are swallowed.
                    var invocList = LearningRangeChanged.GetInvocationList();
                    for(uint i = 0; i < invocList.Length; ++i)
                    {
                        LearningRangeChanged -= (LearningRangeChangedEventHandler)invocList[i];
                    }
                }
            }
            catch (Exception) { }
        }

        #endregion EventHandler

        /// <summary>
        /// Null when no learning form is set.
        /// </summary>
        public frmViewerNew ViewerForm => LearningForm?.Viewer;

        public IViewerControl ViewerControl
        {
            get => _viewerControl;
            // Assigning null only clears the field and leaves the viewer list as it is. For a
            // disposed control, the field is already assigned when ObjectDisposedException is
            // thrown, but the list is unchanged.
            set
            {
                _viewerControl = value;
                if (_viewerControl != null)
                {
                    if (ViewerControl.ValrezaViewerControl.IsDisposed)
                    {
                        var s = $"Der Viewer {ViewerControl.ValrezaViewerControl.Name} ist disposed!";
                        throw new ObjectDisposedException(s);
                    }
                    // The list forgets its file name and drops disposed viewers before the new
                    // viewer control is added.
                    _imageViewerList.ClearFileName();
                    _imageViewerList.RemoveDisposed();
                    _imageViewerList.Add(_viewerControl.ValrezaViewerControl);
                }
            }
        }

        private MainLearningControl _learningForm;
        public MainLearningControl LearningForm
        {
            get => _learningForm;
            set => _learningForm = value;
        }

        public LearningToolAction LearningToolAction
        {
            get => _learningRange;
            set
            {
                // Assigning the current value does nothing. On a change, the field is updated
                // before the event fires, so handlers reading this property see the new action.
                if (_learningRange != value)
                {
                    DebugCTTools.WriteLine4Debug($"Changed LearningToolAction from {_learningRange} to {value}");
                    _learningRange = value;
                    OnLearningRangeChanged(_learningRange);
                }
            }
        }

        public event LearningRangeChangedEventHandler LearningRangeChanged;

        private void OnLearningRangeChanged(LearningToolAction range)
        {
            if (LearningRangeChanged != null)
            {
                LearningRangeChanged(this, new LearningRangeChangedEventArgs(range));
            }
        }

        /// <summary>
        /// Returns -1 when there is no login or no user.
        /// </summary>
        public int UserId
        {
            get
            {
                if ( Login != null && Login.User != null)
                {
                    return Login.User.Id;
                }
                else return -1;
            }
        }
        #region ILearningToolSession
       
		/// <summary>
		/// Explicit interface members that forward to the base session state, so interface callers
		/// and the base class share the same lists and profile.
		/// </summary>
		List<int> ILearningToolSession.SelectedClientIds { get => base.SelectedClientIds; set => base.SelectedClientIds = value; }
		List<string> ILearningToolSession.SelectedClientNumbers { get => base.SelectedClientNumbers; set => base.SelectedClientNumbers = value; }
		List<string> ILearningToolSession.UserFilter { get => base.UserFilter; set => base.UserFilter = value; }
		int ILearningToolSession.ChosenProfileId { get => ChosenProfileId; set => ChosenProfileId = value; }

		#endregion ILearningToolSession
        Profile IWorkingObject.ChosenProfile { get => base.ChosenProfile; set => base.ChosenProfile = value; }
		IEntityCache IWorkingObject.EntityCache { get => base.EntityCache; set => base.EntityCache = value; }
	}
}
