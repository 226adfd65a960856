/*
 * A completion panel holding one optional input field, which Initialize binds to the doctype's
 * active field whose internal name is NetTotal. The base class is initialized before that link is
 * set, and SearchForSubControls always reports true.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.CompletionV2.WinForm.Base;
using valreza.CompletionV2.WinForm.Controls;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;

namespace valreza.Maintenance.Completion.Controls
{
    public class AmountControl : CompletionControlBase
    {
        private InputFieldControl leasingunternehmenInput;
        private System.ComponentModel.IContainer components = null;

        public AmountControl()
        {
            InitializeComponent();
        }

        public override bool SearchForSubControls
        {
            get { return true; }
        }

        /// <summary>
        /// A null doctype is rejected. Single throws unless exactly one active field is named
        /// NetTotal. When ActiveFields is null, the input is left unlinked.
        /// </summary>
        public override void Initialize(Doctype doctype)
        {
            if (doctype == null)
                throw new ArgumentNullException("doctype");

            base.Initialize(doctype);

            var fields = doctype.ActiveFields;
            if (fields != null)
            {
                leasingunternehmenInput.LinkedField = fields.Single(x => x.InternalName == "NetTotal");
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            leasingunternehmenInput = new InputFieldControl();
            SuspendLayout();
            leasingunternehmenInput.Behavior = CompletionFieldBehavior.OptionalField;
            leasingunternehmenInput.Caption = "NetTotal";
            leasingunternehmenInput.FieldName = null;
            leasingunternehmenInput.Location = new Point(41, 6);
            leasingunternehmenInput.LocationIsFixed = false;
            leasingunternehmenInput.Name = "leasingunternehmenInput";
            leasingunternehmenInput.NeedsValidation = false;
            leasingunternehmenInput.ProcessIfNotFoused = false;
            leasingunternehmenInput.RecSourceVisible = false;
            leasingunternehmenInput.Size = new Size(314, 36);
            leasingunternehmenInput.TabIndex = 30;
            leasingunternehmenInput.TextBoxWidth = 214;
            Appearance.BackColor = SystemColors.Control;
            Appearance.Options.UseBackColor = true;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(leasingunternehmenInput);
            Name = "AmountControl";
            Size = new Size(506, 151);
            ResumeLayout(false);
        }
    }
}
