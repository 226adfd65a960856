using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Files;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Training;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Events;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.ValueObjects.Training;
using Ninject;

namespace valreza.LearningTool.UI
{
    /// <summary>
    /// One field of the field training: its name, the value found on the document and, once the
    /// user has chosen words on the viewer for it, the chosen value. Entering the row makes it the
    /// session's active field element, which the viewer's selection goes to.
    /// </summary>
    public class LearningFieldElementControl : ControlBase, IFieldElementControl
    {
        private readonly Label _lblField = new Label { Name = "lblField", AutoSize = false, Width = 200, Dock = DockStyle.Left, TextAlign = ContentAlignment.MiddleLeft };
        private readonly TextBox _txtValue = new TextBox { Name = "txtValue", Dock = DockStyle.Fill };
        private bool _loading;

        public LearningFieldElementControl(Field field)
        {
            Field = field ?? throw new ArgumentNullException(nameof(field));
            Name = "learningFieldElementControl_" + field.InternalName;
            Height = 24;
            Dock = DockStyle.Top;
            _lblField.Text = string.IsNullOrEmpty(field.DisplayName) ? field.Name : field.DisplayName;
            Controls.Add(_txtValue);
            Controls.Add(_lblField);
            _txtValue.Enter += (sender, e) => OnFieldElementControlActivated();
            _txtValue.TextChanged += (sender, e) => { if (!_loading) Changed = true; };
        }

        public Field Field { get; }

        /// <summary>The recognition data of this field in the file in training (null before Initialize).</summary>
        public FieldProcessingData FieldProcessingData { get; private set; }

        /// <summary>The words chosen on the viewer for this field.</summary>
        public OcrItem ValueItem { get; private set; }

        /// <summary>Whether the user changed the value since the last load or training.</summary>
        public bool Changed { get; set; }

        public event FieldElementControlActivatedEventHandler FieldElementControlActivated;

        private void OnFieldElementControlActivated()
        {
            TrainingSession.Instance.ActiveFieldElementControl = this;
            FieldElementControlActivated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Shows the value the recognition found for the field in the given file.</summary>
        public void Initialize(LearningFile learningFile, TrainControlMode mode)
        {
            if (learningFile == null) throw new ArgumentNullException(nameof(learningFile));
            learningFile.Fields.TryGetValue(Field.Id, out var data);
            FieldProcessingData = data;
            var result = data?.ExportedResult ?? data?.ScriptResult;
            SetText(result?.Text);
            Kernel.Instance.Get<IEventManager>().OnFieldElementControlInitialized(new FieldElementControlInitializedEventArgs(Field), this);
        }

        public void ClearData()
        {
            FieldProcessingData = null;
            ValueItem = null;
            SetText(null);
        }

        /// <summary>Takes the words chosen on the viewer as the field's value.</summary>
        public void LoadItems(OcrItem[] ocrItems, Rectangle? selectedRegion)
        {
            if (ocrItems == null || ocrItems.Length == 0) return;
            ValueItem = ocrItems.Length == 1 ? ocrItems[0] : new OcrItem(ocrItems.OrderBy(i => i.Region.Top).ThenBy(i => i.Region.Left));
            SetText(ValueItem.Text);
            Changed = true;
        }

        public void SetFieldValueFocused()
        {
            _txtValue.Focus();
        }

        /// <summary>The training data of this field; it is trained when the user changed it.</summary>
        public List<FieldElementData> CreateFieldElementData()
        {
            return new List<FieldElementData>
            {
                new FieldElementData
                {
                    FieldId = Field.Id,
                    Fieldname = Field.Name,
                    DisplayName = _lblField.Text,
                    DoTraining = Changed,
                    ValueItem = ValueItem,
                    ProcessingData = FieldProcessingData,
                    TrainControlMode = TrainingSession.Instance.TrainControlMode,
                    FixedValue = ValueItem == null && Changed ? _txtValue.Text : null,
                    SetFixedValue = ValueItem == null && Changed && !string.IsNullOrEmpty(_txtValue.Text)
                }
            };
        }

        private void SetText(string text)
        {
            _loading = true;
            _txtValue.Text = text ?? string.Empty;
            _loading = false;
            Changed = false;
        }

        bool IFieldElementControl.Focus() => _txtValue.Focus();
    }
}
