/*
 * Dialog that hosts ConflictCheckControl and closes with the result the control reports.
 * Initialize must be called before showing it, since it passes the rule data on and subscribes to
 * CloseForm.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Lookup;

namespace valreza.Learning.WinForms.Lookups
{
    public partial class ConflictCheckForm : Form
    {
        public ConflictCheckForm()
        {
            InitializeComponent();
        }

        public void Initialize( LookupRule rule, List<LookupRuleConflict> conflicts, int profileId )
        {
            this.conflictCheckControl1.Initialize(rule, conflicts, profileId);
            this.conflictCheckControl1.CloseForm += new ConflictCheckControl.CloseFormEventHandler(conflictCheckControl1_CloseForm);
        }

        void conflictCheckControl1_CloseForm(object sender, ConflictCheckControl.CloseFormEventArgs e)
        {
            // Setting DialogResult before Close lets ShowDialog return OK or Cancel.
            this.DialogResult = e.result;
            this.Close();
        }
    }
}
