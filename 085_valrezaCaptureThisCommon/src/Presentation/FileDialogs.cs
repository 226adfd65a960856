using System.Windows.Forms;

namespace valreza.CaptureThis.Common.Presentation
{
  /// <summary>
  /// A simple wrapping utility around commonly used dialogs
  /// </summary>
  public static class FileDialogs
  {
    /// <summary>
    /// Opens a dialog to select/open a file.
    /// </summary>
    /// <param name="title">Title of the dialog</param>
    /// <param name="initialDirectory">Default or initial directory</param>
    /// <param name="filter">A filter used in the dialog to select files</param>
    /// <param name="fileName">Default filename, e.g. might point to some filename derived from database</param>
    public static string OpenFile(string title, string initialDirectory = null, string filter = null, string fileName = null)
    {
      // Returns the chosen path, or null when the dialog is cancelled.
      using (OpenFileDialog dlg = new OpenFileDialog
      {
        Title = title
      })
      {
        if (!string.IsNullOrWhiteSpace(initialDirectory))
          dlg.InitialDirectory = initialDirectory;

        if (!string.IsNullOrWhiteSpace(fileName))
        {
          dlg.FileName = fileName;
        }

        // Keeps the process working directory unchanged after browsing.
        dlg.RestoreDirectory = true;
        // An empty or whitespace filter falls back to showing all files.
        if (string.IsNullOrWhiteSpace(filter))
          filter = "All files (*.*)|*.*";
        dlg.Filter = filter;

        var res = dlg.ShowDialog();
        if (res == DialogResult.OK)
          fileName = dlg.FileName;
        else
          fileName = null;
      }

      return fileName;
    }


    public static string SaveFile(string title, string initialDirectory = null, string filter = null, string defaultFileName = "")
    {
      using (SaveFileDialog dlg = new SaveFileDialog
      {
        Title = title, FileName = CaptureThisPathHelper.RemoveInvalidChars(defaultFileName)
      })
      {
        if (!string.IsNullOrWhiteSpace(initialDirectory))
          dlg.InitialDirectory = initialDirectory;

        dlg.RestoreDirectory = true;

        if (string.IsNullOrWhiteSpace(filter))
          filter = "All files (*.*)|*.*";
        dlg.Filter = filter;

        // Null means the user cancelled; callers must check before saving.
        return dlg.ShowDialog() == DialogResult.OK ? dlg.FileName : null;
      }
    }
  }
}
