using System.Linq;
using System.Windows.Forms;

namespace valreza.LearningTool.UI
{
    /// <summary>
    /// Brings the program's windows back after a document was picked in the document monitor:
    /// minimized windows are restored and hidden ones shown.
    /// </summary>
    public static class FormStatusHelper
    {
        public static void ShowAllForms()
        {
            // OpenForms changes while forms are shown, so a copy is walked.
            foreach (var form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (form.IsDisposed) continue;
                FormTools.SetWindowNormalStateIfMinimized(form);
                if (!form.Visible && !form.Modal) form.Show();
            }
        }
    }
}
