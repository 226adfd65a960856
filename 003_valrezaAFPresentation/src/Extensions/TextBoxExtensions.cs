/*
 * Each dialog starts from the path already in the text box and is shown modally without an owner.
 * Cancelling leaves the text as it was.
 */
using System.Windows.Forms;
using valreza.AF.Presentation.Forms;

namespace valreza.AF.Presentation.Extensions
{
    /// <summary>
    /// Opens a file or folder dialog at the text box's path and writes the chosen path back into it.
    /// </summary>
    public static class TextBoxExtensions
    {
        public static void ShowOpenFileDialog(this TextBox textBox, string filter)
        {
            // The current text sets the dialog's starting file name, and the using block disposes
            // the dialog after it closes.
            using (var dialog = new OpenFileDialog { Filter = filter, FileName = textBox.Text })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    textBox.Text = dialog.FileName;
                }
            }
        }

        public static void ShowSaveFileDialog(this TextBox textBox, string filter)
        {
            using (var dialog = new SaveFileDialog { Filter = filter, FileName = textBox.Text })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    textBox.Text = dialog.FileName;
                }
            }
        }

        public static void ShowFolderBrowserDialog(this TextBox textBox)
        {
            // A null result from the helper keeps the current text.
            textBox.Text = FileDialogHelper.ShowSelectDirectoryDialog(textBox.Text) ?? textBox.Text;
        }
    }
}
