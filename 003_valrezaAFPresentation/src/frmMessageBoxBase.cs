/*
 * Base form that takes its background color from ColorLibrary and implements IForm explicitly,
 * forwarding every member to the inherited Form behavior.
 */
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using System.Windows.Forms;

namespace valreza.AF.Presentation
{
    public class frmMessageBoxBase : XtraForm, IForm
    {
        public frmMessageBoxBase()
        {
            BackColor = ColorLibrary.DefaultBackground;
        }

        /// <summary>
        /// Returns null here. Derived forms can override it.
        /// </summary>
        protected virtual frmMessageBoxBase CreateForm()
        {
            return null;
        }

        #region IForm

        string IForm.Name => base.Name;

        string IForm.AccessibleName => base.AccessibleName;

        bool IForm.Disposing => base.Disposing;

        bool IForm.IsDisposed => base.IsDisposed;

        void IForm.Show()
        {
            base.Show();
        }

        void IForm.Close()
        {
            base.Close();
        }

        DialogResult IForm.ShowDialog()
        {
            return base.ShowDialog();
        }

        Control.ControlCollection IForm.Controls => base.Controls;

        void IForm.Hide()
        {
            // Explicit interface members can only be reached through IForm, so this call goes to
            // the public Control.Hide and does not recurse.
            this.Hide();
        }
        #endregion // IForm
    }
}
