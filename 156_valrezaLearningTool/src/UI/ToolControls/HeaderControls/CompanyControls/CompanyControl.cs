/*
 * Read-only header row that shows the name of the client of the learning file in training.
 * Initialize looks the client up by the file's ClientId and colours the box by whether a name was
 * found; a set Changed flag makes Initialize leave the shown value alone.
 */
using System;
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Training;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.ValueObjects.Files;
using Ninject;

namespace valreza.LearningTool.UI.ToolControls.HeaderControls.CompanyControls
{
    /// <summary>
    /// The company (client) of the document in training, shown in the training header beside the address controls.
    /// </summary>
    public class CompanyControl : ControlBase
    {
        private readonly Label _lblCaption;
        private readonly TextBox _tbCompany;

        public CompanyControl()
        {
            _lblCaption = new Label { Dock = DockStyle.Left, Width = 150, TextAlign = System.Drawing.ContentAlignment.MiddleLeft, Name = "lblCaption", Text = "Mandant" };
            _tbCompany = new TextBox { Dock = DockStyle.Fill, ReadOnly = true, Name = "tbCompany" };
            // The Fill text box is added before the Left label, so the label docks first and the
            // text box takes the remaining width.
            Controls.Add(_tbCompany);
            Controls.Add(_lblCaption);
            Height = 24;
            Dock = DockStyle.Top;
        }

        /// <summary>Set when the user changed the value; the training then keeps it on reload.</summary>
        public bool Changed { get; set; }

        public void Initialize(LearningFile learningFile, TrainControlMode mode)
        {
            // Returns before the null check, so a null file is accepted while Changed is set.
            if (Changed) return;
            if (learningFile == null) throw new ArgumentNullException(nameof(learningFile));

            // A ClientId of 0 or less skips the service call and leaves the box empty; an unknown
            // id also gives an empty box.
            var client = learningFile.ClientId > 0 ? Kernel.Instance.Get<IClientService>().Get(learningFile.ClientId) : null;
            _tbCompany.Text = client?.Name ?? string.Empty;
            ColorControls();
        }

        public void ClearData()
        {
            // Neither the colour nor Changed is reset here; the colour follows on the next
            // ColorControls call.
            _tbCompany.Text = string.Empty;
        }

        public void ColorControls()
        {
            var layout = LayoutContainer.CurrentLayoutContainer;
            // An empty box gets the "none" colour, any name the "recognized by training" colour.
            _tbCompany.BackColor = string.IsNullOrEmpty(_tbCompany.Text) ? layout.ColorsForTraining_None : layout.ColorsForTraining_RecognizedByTraining;
        }
    }
}
