using System.Windows.Forms;

namespace valreza.LearningTool.UI
{
    public static class FormTools
    {
        /// <summary>
        /// Sets the window that holds the control (or the form itself) back to normal when it is
        /// minimized; maximized and normal windows keep their state.
        /// </summary>
        public static void SetWindowNormalStateIfMinimized(Control control)
        {
            var form = control?.FindForm();
            if (form != null && !form.IsDisposed && form.WindowState == FormWindowState.Minimized)
            {
                form.WindowState = FormWindowState.Normal;
            }
        }
    }
}
