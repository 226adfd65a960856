using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace valreza.CompletionV2.WinForm.Controls
{
    /// <summary>
    /// Host of a WPF control in a WinForms form. Command keys go through the form first (its
    /// shortcuts and key preview), unless <see cref="OverrideCmdKey"/> leaves them to the hosted
    /// WPF control.
    /// </summary>
    public class KeyPreviewEnabledElementHost : ElementHost
    {
        public bool OverrideCmdKey { get; set; }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (OverrideCmdKey)
                return false;
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
