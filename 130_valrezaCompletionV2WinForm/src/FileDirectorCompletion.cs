/*
 * Hosts a single line-item completion control that fills this WinForms control, and moves a
 * document container between the completion session and that child. Initialize links the child to
 * the first active table of the default profile's first doctype. LoadData takes a container from
 * the session service or from the caller, keeps a deep copy as the recognized baseline, and hands
 * the live container to the child for editing. SaveData and GetSavedData put the child's table
 * back into the live container, and IsTrainingNecessary compares that container with the baseline.
 * Highlight-region events from the child are raised again with this control as the sender.
 */
using valreza.CaptureThis.Common.Presentation;
using valreza.CompletionV2.Common.Container;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.Controls;
using valreza.CompletionV2.WinForm.Events;
using valreza.CompletionV2.WinForm.Layout;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using System;
using System.Diagnostics;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

namespace valreza.CompletionV2.WinForm
{
    public class FileDirectorCompletion : ControlBase
    {
        /// <summary>
        /// Raised with the child's regions and page passed through unchanged whenever the child
        /// raises its own event.
        /// </summary>
        public event DrawRegionsOnViewerEventHandler DrawRegionsOnViewer;

        /// <summary>
        /// Stays false after a failed Initialize, because it is reset first and set true only once
        /// the table is linked.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// Deep copy taken at load time and never edited, so IsTrainingNecessary can compare
        /// against it; it is null until a LoadData overload runs.
        /// </summary>
        private DocumentContainer _recognizedDocumentContainer;
        /// <summary>
        /// The container the child edits, not a copy; each LoadData replaces it with the loaded
        /// instance.
        /// </summary>
        private DocumentContainer _currentDocumentContainer = new DocumentContainer();
        private LineItemCompletionControl lineItemCompletionControl1;
        private System.ComponentModel.IContainer components = null;

        public FileDirectorCompletion() : base()
        {
            InitializeComponent();
            ColorsForCompletion.SetupForFD();
            // InitializeComponent must run first, since it creates the child this handler
            // subscribes to.
            lineItemCompletionControl1.DrawRegionsOnViewer += lineItemCompletionControl1_DrawRegionsOnViewer;
        }

        private void lineItemCompletionControl1_DrawRegionsOnViewer(object sender, DrawRegionsOnViewerEventArgs e)
        {
            OnDrawRegionsOnViewer(e.HighlightRegions, e.Page);
        }

        private void OnDrawRegionsOnViewer(System.Collections.Generic.List<valreza.AF.Common.ImageViewer.HighlightRegion> regions, int page)
        {
            // With no subscriber the regions are dropped.
            if (DrawRegionsOnViewer != null)
            {
                DrawRegionsOnViewer(this, new DrawRegionsOnViewerEventArgs(regions, page));
            }
        }

        public bool IsInitialized
        {
            get
            {
                return _isInitialized;
            }
        }

        public void Initialize()
        {
            // Reset first so that any exception below leaves IsInitialized false.
            _isInitialized = false;

            Profile profile = CompletionSession.Instance.CompletionService.GetDefaultProfile();
            // The profile must list at least one doctype, and only the first is used; an empty
            // list cancels initialization.
            if (profile.DoctypeIds.Count <= 0)
            {
                throw new OperationCanceledException("No Doctype on Profile");
            }
            Doctype doctype = CompletionSession.Instance.CompletionService.GetDoctype(profile.DoctypeIds[0]);
            // Takes the doctype's first active table id.
            var activeTable = CompletionSession.Instance.LineItemCompletionService.GetTableById(doctype.ActiveTableIds[0]);
            lineItemCompletionControl1.LinkedTable = activeTable;

            _isInitialized = true;
        }

        public void LoadData()
        {
            var toCompleteData = new ToCompleteDataContainer();
            // Passed by ref, so the service may hand back a different instance than the one
            // created above.
            CompletionSession.Instance.CompletionContainerService.GetCompletionData(ref toCompleteData);

            // Cloned before the child sees the container, so the baseline holds the loaded values
            // from before any edit.
            _recognizedDocumentContainer = this.Clone(toCompleteData.DocumentContainer);
            this._currentDocumentContainer = toCompleteData.DocumentContainer;

            lineItemCompletionControl1.LoadData(_currentDocumentContainer, new ErrorProvider());
        }

        /// <summary>
        /// Same steps as the parameterless overload, but the container comes from the caller and no
        /// service is called.
        /// </summary>
        public void LoadData(valreza.CompletionV2.Common.Container.ToCompleteDataContainer toCompleteDataContainer)
        {
            _recognizedDocumentContainer = this.Clone(toCompleteDataContainer.DocumentContainer);
            this._currentDocumentContainer = toCompleteDataContainer.DocumentContainer;

            lineItemCompletionControl1.LoadData(_currentDocumentContainer, new ErrorProvider());
        }

        /// <summary>
        /// Makes a deep copy by serializing the whole object graph to memory and reading it back;
        /// every type in the graph must be serializable or Serialize throws.
        /// </summary>
        private DocumentContainer Clone(valreza.Workflow.Core.DocumentContainer DocumentContainer)
        {
            if (DocumentContainer == null)
                throw new ArgumentNullException("DocumentContainer");

            using (var stream = new System.IO.MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(stream, DocumentContainer);
                // Rewinds the stream so Deserialize reads from the start.
                stream.Position = 0;
                return (valreza.Workflow.Core.DocumentContainer)formatter.Deserialize(stream);
            }
        }

        public void SaveData()
        {
            var resultTable = lineItemCompletionControl1.LineItemTable;
            Debug.Assert(resultTable.Id != 0);
            // Stores the child's table under its Id, replacing any entry with that key or adding
            // one; the nonzero Id is only checked in debug builds.
            _currentDocumentContainer.LineItemData[resultTable.Id] = resultTable;

            var completedData = new CompletedDataContainer();
            completedData.DocumentContainer = _currentDocumentContainer;
            CompletionSession.Instance.CompletionContainerService.WriteBack(completedData);
        }

        /// <summary>
        /// Performs the same merge into the live container as SaveData but returns the result
        /// instead of writing it back.
        /// </summary>
        public CompletedDataContainer GetSavedData()
        {
            var resultTable = lineItemCompletionControl1.LineItemTable;
            Debug.Assert(resultTable.Id != 0);
            _currentDocumentContainer.LineItemData[resultTable.Id] = resultTable;

            var completedData = new CompletedDataContainer();
            completedData.DocumentContainer = _currentDocumentContainer;
            return completedData;
        }

        public void SetValue(string fieldName, object value)
        {
            if (fieldName == null) throw new ArgumentNullException("fieldName");

            // A missing field is created; FieldId is set only when the service knows the name.
            if (!this._currentDocumentContainer.FieldCollection.ContainsKey(fieldName))
            {
                var newField = new DocumentField();
                newField.FieldName = fieldName;
                var field = CompletionSession.Instance.CompletionService.GetFieldByName(fieldName);
                if (field != null) { newField.FieldId = field.Id; }
                _currentDocumentContainer.FieldCollection.Add(fieldName, newField);
            }

            DocumentField documentField = _currentDocumentContainer.FieldCollection[fieldName];
            documentField.InternalValue = value;
            // Text holds the current-culture string form, and a null value gives an empty string.
            documentField.Text = Convert.ToString(value);
            this.UpdateLineItemsIfIsNecessary(fieldName, value);
        }

        private void UpdateLineItemsIfIsNecessary(string fieldName, object value)
        {
            // In each table that has a column of this name, every linked cell gets the same text
            // as the field.
            foreach (var table in this._currentDocumentContainer.LineItemData.Values)
            {
                var column = table.Columns.Find(fieldName);
                if (column != null)
                {
                    foreach (var linkedCell in column.LinkedDataCells)
                    {
                        linkedCell.Text = Convert.ToString(value);
                    }
                }
            }
        }

        public bool IsTrainingNecessary()
        {
            var checker = new RecognitionAndCompletionChecker();
            bool result = checker.AreEqual(_recognizedDocumentContainer, _currentDocumentContainer);
            // True when the checker finds the edited container differs from the recognized one.
            return !result;
        }

        public void MovePage(int currentPage, int newPage)
        {
            var dataTables = this._currentDocumentContainer.LineItemData.Values;
            // Works on every line-item table of the live container.
            var pageMover = new PageRegionMover();
            pageMover.Execute(currentPage, newPage, dataTables);
        }

        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit Dispose, not from a
            // finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The child is docked to fill and sized 660x140 like this control.
        /// </summary>
        private void InitializeComponent()
        {
            this.lineItemCompletionControl1 = new LineItemCompletionControl();
            this.SuspendLayout();
            // 
            // lineItemCompletionControl1
            // 
            this.lineItemCompletionControl1.ActiveCell = null;
            this.lineItemCompletionControl1.AutoScroll = true;
            this.lineItemCompletionControl1.Dock = DockStyle.Fill;
            this.lineItemCompletionControl1.DocumentLoaded = false;
            this.lineItemCompletionControl1.LinkedTable = null;
            this.lineItemCompletionControl1.Location = new System.Drawing.Point(0, 0);
            this.lineItemCompletionControl1.LocationIsFixed = false;
            this.lineItemCompletionControl1.MaximumSize = new System.Drawing.Size(1600, 1200);
            this.lineItemCompletionControl1.MinimumSize = new System.Drawing.Size(525, 140);
            this.lineItemCompletionControl1.Name = "lineItemCompletionControl1";
            this.lineItemCompletionControl1.Size = new System.Drawing.Size(660, 140);
            this.lineItemCompletionControl1.TabIndex = 0;
            // 
            // FileDirectorCompletion
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lineItemCompletionControl1);
            this.MinimumSize = new System.Drawing.Size(525, 100);
            this.Name = "FileDirectorCompletion";
            this.Size = new System.Drawing.Size(660, 140);
            this.ResumeLayout(false);
        }
    }
}
