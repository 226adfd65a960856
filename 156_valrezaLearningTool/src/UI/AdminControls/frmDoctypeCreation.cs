/*
 * Dialog listing every StandardDoctype value with check boxes; after OK the caller reads the
 * ticked values from StandardDoctypes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Doctypes;

namespace valreza.LearningTool
{
    /// <summary>
    /// Chooses the standard document types (invoice, credit note, delivery note …) from which the
    /// document type editor creates new document types; "Neuer Dokumenttyp" makes an empty one.
    /// </summary>
    public class frmDoctypeCreation : FormBase
    {
        private readonly CheckedListBox lstStandardDoctypes = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        /// <summary>
        /// With right-to-left flow, Cancel, added first, sits at the far right and OK sits to its
        /// left.
        /// </summary>
        private readonly FlowLayoutPanel buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
        private readonly Button btnCancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel };
        /// <summary>
        /// The buttons' DialogResult closes the form with that result, and AcceptButton and
        /// CancelButton map Enter and Esc to them.
        /// </summary>
        private readonly Button btnOk = new Button { Text = "OK", DialogResult = DialogResult.OK };

        public frmDoctypeCreation()
        {
            Text = "Dokumenttypen anlegen";
            Size = new System.Drawing.Size(380, 520);
            StartPosition = FormStartPosition.CenterParent;
            buttonPanel.Controls.Add(btnCancel);
            buttonPanel.Controls.Add(btnOk);
            Controls.Add(lstStandardDoctypes);
            Controls.Add(buttonPanel);
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            // Each entry shows GetName followed by the enum member's name in parentheses.
            lstStandardDoctypes.Format += (sender, e) => e.Value = ((StandardDoctype)e.ListItem).GetName() + " (" + e.ListItem + ")";
            // Lists every enum value, in the order Enum.GetValues returns them.
            foreach (StandardDoctype standardDoctype in Enum.GetValues(typeof(StandardDoctype)))
            {
                lstStandardDoctypes.Items.Add(standardDoctype);
            }
        }

        /// <summary>The ticked standard document types.</summary>
        public List<StandardDoctype> StandardDoctypes => lstStandardDoctypes.CheckedItems.Cast<StandardDoctype>().ToList();
    }
}
