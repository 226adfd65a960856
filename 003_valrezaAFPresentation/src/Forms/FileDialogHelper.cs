using System.Windows.Forms;

namespace valreza.AF.Presentation.Forms
{
    /// <summary>
    /// Hilfsklasse zur verwendung der normalen WindowsDialoge
    /// </summary>
    public static class FileDialogHelper
    {
        /// <summary>
        /// GIbt den vom Nuter ausgewählten Ordner zurück
        /// </summary>
        /// <param name="selectedPath">Den anfangs ausgewählten Pfad</param>
        /// <param name="description">Text in der Kopfzeile</param>
        /// <returns>Den vom Benutzer ausgewählten Pfad oder null wenn abgebrochen wurde</returns>
        public static string ShowSelectDirectoryDialog(string selectedPath, string description = null)
        {
            using (System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog())
            {
                // The dialog opens at the passed path; an empty or missing path leaves the default
                // start folder.
                fbd.SelectedPath = selectedPath;
                if (description != null)
                {
                    fbd.Description=description;
                }
                if (fbd.ShowDialog()==DialogResult.OK)
                {
                    return fbd.SelectedPath;
                }
            }
            // Any result other than OK, such as Cancel, returns null.
            return null;
        }
    }
}
