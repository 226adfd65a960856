/*
 * A DataGridView subclass whose key-press override only forwards to the standard grid handling,
 * leaving behavior unchanged.
 */
using System.Windows.Forms;

namespace valreza.CompletionV2.WinForm.Controls.ValueLists
{
    public class DGValueList : DataGridView
    {
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
        }
    }
}
