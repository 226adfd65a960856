/*
 * Defines a small user control that shows a caption beside a bordered, coloured value label. It
 * also defines an event-args class that carries one DocumentInputType.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using Button = System.Windows.Forms.Button;

using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CompletionV2.Services;

namespace valreza.CompletionV2.WinForm.Controls
{
    /// <summary>
    /// Holds the input type given at construction and exposes it read-only.
    /// </summary>
    public class InputTypeSelectedEventHandlerArgs
    {
        public InputTypeSelectedEventHandlerArgs(DocumentInputType documentInputType)
        {
            _documentInputType = documentInputType;
        }

        public DocumentInputType DocumentInputType
        {
            get { return _documentInputType; }
		}

        private readonly DocumentInputType _documentInputType;
    }

    public class StatusControl : ControlBase
    {
        private Label captionLabel;
        private Label valueLabel;
        private IContainer components = null;

        public StatusControl()
        {
            InitializeComponent();
        }

        public string Caption
        {
            get { return captionLabel.Text; }
            set { captionLabel.Text = value; }
        }

        /// <summary>
        /// The Text override reads and writes the caption label, so Text and Caption always hold
        /// the same value.
        /// </summary>
        public override string Text
        {
            get { return captionLabel.Text; }
            set { captionLabel.Text = value; }
        }

        /// <summary>
        /// Hidden from designer serialization, so StatusValue and StatusBackColor are set only at
        /// run time and start as "???" on yellow.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string StatusValue
        {
            get { return valueLabel.Text; }
            set { valueLabel.Text = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public System.Drawing.Color StatusBackColor
        {
            get { return valueLabel.BackColor; }
            set { valueLabel.BackColor = value; }
        }

        private void _hv_status_Label_Value_Click(object sender, EventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The caption is anchored left and right so it stretches with the control. The value label
        /// is anchored right only, so it stays against the right edge when the control is resized.
        /// </summary>
        private void InitializeComponent()
        {
            this.captionLabel = new Label();
            this.valueLabel = new Label();
            this.SuspendLayout();
            // 
            // captionLabel
            // 
            this.captionLabel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.captionLabel.AutoSize = true;
            this.captionLabel.Location = new System.Drawing.Point(3, 7);
            this.captionLabel.Name = "captionLabel";
            this.captionLabel.Size = new System.Drawing.Size(58, 13);
            this.captionLabel.TabIndex = 2;
            this.captionLabel.Text = "XX-Status:";
            // 
            // valueLabel
            // 
            this.valueLabel.Anchor = AnchorStyles.Right;
            this.valueLabel.AutoSize = true;
            this.valueLabel.BackColor = System.Drawing.Color.Yellow;
            this.valueLabel.BorderStyle = BorderStyle.Fixed3D;
            this.valueLabel.Location = new System.Drawing.Point(118, 6);
            this.valueLabel.Name = "valueLabel";
            this.valueLabel.Size = new System.Drawing.Size(27, 15);
            this.valueLabel.TabIndex = 3;
            this.valueLabel.Text = "???";
            this.valueLabel.Click += new EventHandler(this._hv_status_Label_Value_Click);
            // 
            // StatusControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.captionLabel);
            this.Controls.Add(this.valueLabel);
            this.Name = "StatusControl";
            this.Size = new System.Drawing.Size(148, 26);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
