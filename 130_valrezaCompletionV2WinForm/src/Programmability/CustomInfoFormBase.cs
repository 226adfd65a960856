#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Lookup.Completion;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.Workflow.Core;
using Ninject;

#endregion

namespace valreza.CompletionV2.WinForm.Programmability
{
    public partial class CustomInfoFormBase : Form, ICustomInfoCompletion
    {
        /// Windows API (User32.dll) Declarations:
        
        const int SW_SHOWNOACTIVATE = 4;
        const int HWND_TOPMOST = -1;
        const uint SWP_NOACTIVATE = 0x0010;

        [DllImport("user32.dll")]
        static extern bool SetWindowPos(
            int hWnd,           // window handle
            int hWndInsertAfter,    // placement-order handle
            int X,          // horizontal position
            int Y,          // vertical position
            int cx,         // width
            int cy,         // height
            uint uFlags);       // window positioning flags
        
        [DllImport("user32.dll")]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        public void LoadRegion()
        {
            OnLoad(new EventArgs());
        }
        
        /// Helper methode:
        /// <summary>
        /// Shows a Window (form) without activating it (do not give it the focus)
        /// </summary> 
        /// <param name="frm">The form that will be activated</param> 
        public static void ShowInactiveTopmost(Form frm)
        {
            // Mono has no user32: there WinForms shows the form on top (and gives it the focus).
            if (Type.GetType("Mono.Runtime") != null) { frm.TopMost = true; frm.Show(); return; }
            ShowWindow(frm.Handle, SW_SHOWNOACTIVATE);
            SetWindowPos(frm.Handle.ToInt32(), HWND_TOPMOST,
            frm.Left, frm.Top, frm.Width, frm.Height,
            SWP_NOACTIVATE);
        }
        
        private CompletionProgrammabilityBase _programmabilityBase;

        private ICompletionSession _completionSession;

        public CustomInfoFormBase()
        {
            InitializeComponent();

            if (!DesignMode && DebugTools.IsVisualStudio == false)
            {
                Translate();
            }
        }
       
        public object[] Arguments { get; set; }

        public DocumentContainer DocumentContainer { get; set; }

        public virtual void Initialize(DocumentContainer model)
        {
            DocumentContainer = model;
        }

        public virtual void ShowInfo(params object[] args)
        {
            Arguments = args;
        }
       
        protected override void OnClosing(CancelEventArgs e)
        {
            var fileName = GetFilename();

            var container = new SizeContainerCompletion();
            container.State = this.WindowState;
            if (this.WindowState == FormWindowState.Normal)
            {
                container.FormSize = this.Size;
                container.Location = this.Location;

            }
            else
            {
                container.FormSize = this.RestoreBounds.Size;
                container.Location = this.RestoreBounds.Location;
            }

            BinarySerializer.Serialize<SizeContainerCompletion>(container, fileName);
            base.OnClosing(e);
        }

        private string GetFilename()
        {
            string dirname = CaptureThisPathHelper.GetAppDataPath() + "\\FormSizes";
            if (!Directory.Exists(dirname))
                Directory.CreateDirectory(dirname);

            var formName = GetType().FullName;
            var fileName = dirname + "\\" + formName;
            return fileName;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Size size = this.Size;

#if !DEBUG
            try{
#endif
            SetFormSizeAndPosition();
#if !DEBUG
            } catch {
                Size = size;
                WindowState = FormWindowState.Normal;
                Location = new System.Drawing.Point(1, 1);
            }
#endif

        }

        public void SetFormSizeAndPosition()
        {
            var fileName = GetFilename();
            if (File.Exists(fileName))
            {
                // Read and set values
                var container = BinarySerializer.Deserialize<SizeContainerCompletion>(fileName);
                if (container != null && !container.FormSize.IsEmpty)
                {
                    var size = container.FormSize;
                    var location = container.Location;

                    #region https://support.teamviewer.com/en/kb/articles/60431-fix-to-teamviewer-visibility-issues-on-multi-monitor-set-ups
                    var allScreens = Screen.AllScreens;
                    if (!allScreens.Any(x => x.Bounds.Contains(location)))
                    {
                        //use main screen.
                        Screen primaryScreen = allScreens.FirstOrDefault(x => x.Primary);
                        if (primaryScreen != null)
                        {
                            location = new System.Drawing.Point(primaryScreen.Bounds.X, primaryScreen.Bounds.Y);
                        }
                        else
                        {
                            location = new System.Drawing.Point(1, 1);
                        }
                    }
                    #endregion

                    this.Location = location;
                    this.Size = size;

                    this.WindowState = container.State;
                }
            }
        }

        #region From _ICOmpletionProgrammability
        public void Reset()
        {
            //Nothing to do here at the moment
        }
        #endregion

        #region From CompletionProgrammabilityBase
        public void Initialize(DocumentContainer documentContainer,
            CompletionControlContainer completionControlContainer, ICompletionSession completionSession)
        {
            DocumentContainer = documentContainer;
            CompletionControlContainer = completionControlContainer;
            _completionSession = completionSession;

            _programmabilityBase = new CompletionProgrammabilityBase();
            _programmabilityBase.Initialize(documentContainer, completionControlContainer, completionSession);
        }

        public ICompletionSession Session
        {
            get { return _completionSession; }
            set { _completionSession = value; }
        }

        public CompletionControlContainer CompletionControlContainer { get; set; }

        public InitializationState InitializationState { get { return _programmabilityBase == null ? InitializationState.NotInitialized : _programmabilityBase.InitializationState; } }

        public bool CheckValueList(string checkValue, string columnName, string valueListName, out List<string> keys)
        {
            keys = null;

            if (_programmabilityBase == null)
                return false;

            return _programmabilityBase.CheckValueList(checkValue, columnName, valueListName, out keys);
        }

        public bool CheckValueList(string checkValue1, string columnName1, string checkValue2, string columnName2, string valueListName, out List<string> keys)
        {
            keys = null;

            if (_programmabilityBase == null)
                return false;

            return _programmabilityBase.CheckValueList(checkValue1, columnName1, checkValue2, columnName2, valueListName, out keys);
        }


        public List<object> GetColumnValuesFromValueList(string checkValue, string columnName, string valueListName, string returnColumn)
        {
            if (_programmabilityBase == null)
                return new List<object>();

            return _programmabilityBase.GetColumnValuesFromValueList(checkValue, columnName, valueListName, returnColumn);
        }

        public List<object> GetColumnValuesFromValueList(string checkValue1, string columnName1, string checkValue2, string columnName2, string valueListName, string returnColumn)
        {
            if (_programmabilityBase == null)
                return new List<object>();

            return _programmabilityBase.GetColumnValuesFromValueList(checkValue1, columnName1, checkValue2, columnName2, valueListName, returnColumn);
        }

        public object GetFieldValue(int fieldId)
        {
            if (_programmabilityBase == null)
                return null;

            return _programmabilityBase.GetFieldValue(fieldId);
        }

        public Control GetControl(int fieldId)
        {
            if (_programmabilityBase == null)
                return null;

            return _programmabilityBase.GetControl(fieldId);
        }

        public object GetFieldValue(string fieldName)
        {
            if (_programmabilityBase == null)
                return null;

            return _programmabilityBase.GetFieldValue(fieldName);
        }

        public object GetFieldValueUnsafe(string fieldName)
        {
            if (_programmabilityBase == null)
                return null;

            return _programmabilityBase.GetFieldValueUnsafe(fieldName);
        }

        public DocumentField GetFieldValue(Field field, int rowId = -1, int tableId = -1)
        {
            if (_programmabilityBase == null)
                return null;

            return _programmabilityBase.GetFieldValue(field, rowId, tableId);
        }

        public void SetFieldValue(int fieldId, string text, ValidityContainer state = null)
        {
            if (_programmabilityBase == null)
                return;

            _programmabilityBase.SetFieldValue(fieldId, text, state);
        }

        public void SetFieldValue(string fieldName, string text, ValidityContainer state = null)
        {
            if (_programmabilityBase == null)
                return;

            _programmabilityBase.SetFieldValue(fieldName, text, state);
        }

        public void Initialize(DocumentContainer documentContainer, object completionControlContainer, ICompletionSession completionSession)
        {
            Initialize(documentContainer, (CompletionControlContainer)completionControlContainer, completionSession);
        }

        public void SetFieldValueIfNotAlreadyCompleted(int fieldId, string value)
        {
            if (_programmabilityBase == null)
                return;

            _programmabilityBase.SetFieldValueIfNotAlreadyCompleted(fieldId, value);
        }

        public void SetFieldValue(Field field, string text, object internalValue = null, bool onlyIfNotCompleted = false, ValidityContainer validity = null, int rowId = -1, int tableId = -1, LookupViewResultForCompletion lookupViewResult = null)
        {
            if (_programmabilityBase == null)
                return;

            _programmabilityBase.SetFieldValue(field, text, internalValue, onlyIfNotCompleted, validity, rowId, tableId);
        }

        public void SetTabStatus(string tabPageName, ValidityContainer validityState)
        {
            if (_programmabilityBase == null)
                return;

            _programmabilityBase.SetTabStatus(tabPageName, validityState);
        }

        public void SetFieldValue(int fieldId, object internalValue, ValidityContainer state = null, int rowId = -1, int tableId = -1, LookupViewResultForCompletion lookupViewResult = null)
        {
            if (_programmabilityBase == null)
                return;

            _programmabilityBase.SetFieldValue(fieldId, internalValue, state, rowId, tableId);
        }

        /// <summary>
        /// Sets the validity in the registry, without changing the value of the field or adding the field to the DocumentContainer validation field state
        /// </summary>
        public void SetFieldValidity(Field field, ValidityContainer validity, int rowId = -1, int tableId = -1)
        {
            if (_programmabilityBase == null)
                return;

            _programmabilityBase.SetFieldValidity(field, validity, rowId, tableId);
        }

        public void SetFieldValidity(int fieldId, ValidityContainer validity, int rowId = -1, int tableId = -1)
        {
            if (_programmabilityBase == null)
                return;

            _programmabilityBase.SetFieldValidity(fieldId, validity, rowId, tableId);
        }

        public object GetFieldValue(int fieldId, int rowId = -1, int tableId = -1)
        {
            if (_programmabilityBase == null)
                return null;

            return _programmabilityBase.GetFieldValue(fieldId, rowId, tableId);
        }

        public int GetRowCount(int tableIdFromCondition)
        {
            if (_programmabilityBase == null)
                return 0;

            return _programmabilityBase.GetRowCount(tableIdFromCondition);
        }

        public object GetFieldValueByInternalName(string internalName)
        {
            if (_programmabilityBase == null)
                return null;

            return _programmabilityBase.GetFieldValueByInternalName(internalName);
        }

        public ValidityContainer GetValidityAndValue(string internalName, out object internalValue)
        {
            internalValue = null;
            if (_programmabilityBase == null)
                return null;

            return _programmabilityBase.GetValidityAndValue(internalName, out internalValue);
        }

        public object GetCompletionControl(string namePart)
        {
            if (_programmabilityBase == null)
                return null;

            return _programmabilityBase.GetCompletionControl(namePart);
        }

        public string GetSenderName()
        {
            if (_programmabilityBase == null)
                return null;

            return _programmabilityBase.GetSenderName();
        }

        public void ClearContainer()
        {
            if (_programmabilityBase == null)
                return;

            _programmabilityBase.ClearContainer();
        }

        public DocumentField GetFieldResult(string fieldNameOrInternalFieldName)
        {
            if (_programmabilityBase == null)
                return null;

            return _programmabilityBase.GetFieldResult(fieldNameOrInternalFieldName);
        }

        /// <summary>
        /// this is deprecated
        /// </summary>
        public DocumentField GetFinalResult(string fieldNameOrInternalFieldName)
        {
            return GetFieldResult(fieldNameOrInternalFieldName);
        }

        public LineItemDataTable GetTable(int tableId)
        {
            if (_programmabilityBase == null)
                return null;

            return _programmabilityBase.GetTable(tableId);
        }

        public int ClientId { get { return _programmabilityBase == null ? 0 : _programmabilityBase.ClientId; } }

        public string GetBarcode()
        {
            return _programmabilityBase?.GetBarcode();
        }

        public string GetArchiveId()
        {
            return _programmabilityBase?.GetArchiveId();
        }

        public int GetDoctypeId()
        {
            return _programmabilityBase == null ? 0 : _programmabilityBase.GetDoctypeId();
        }

        public ManagerMode GetManagerMode()
        {
            return _programmabilityBase == null ? default(ManagerMode) : _programmabilityBase.GetManagerMode();
        }

        public DocumentField GetOrCreateFieldResult(string internalName)
        {
            return _programmabilityBase?.GetOrCreateFieldResult(internalName);
        }

        public ISimpleRecognitionResult GetSimpleRecognitionResult(string internalName)
        {
            return _programmabilityBase?.GetSimpleRecognitionResult(internalName);
        }

        public void SetFieldValue(int fieldId, object internalValue, ValidityContainer state = null, int rowId = -1, int tableId = -1, RecognitionSource recognitionSource = RecognitionSource.Unknown)
        {
            _programmabilityBase?.SetFieldValue(fieldId, internalValue, state, rowId, tableId, recognitionSource);
        }

        public void SetFieldValue(Field field, string text, object internalValue = null, bool onlyIfNotCompleted = false, ValidityContainer validity = null, int rowId = -1, int tableId = -1, RecognitionSource recognitionSource = RecognitionSource.Unknown)
        {
            _programmabilityBase?.SetFieldValue(field, text, internalValue, onlyIfNotCompleted, validity, rowId, tableId, recognitionSource);
        }

        #endregion
        
        private void Translate()
        {
            if (IoC_Kernel.Kernel.Instance.TryGet<ITranslationService>() is ITranslationService translationService)
                Text = translationService.Translate(TranslationKeys.Hinweis, Text);
        }
    }
}
