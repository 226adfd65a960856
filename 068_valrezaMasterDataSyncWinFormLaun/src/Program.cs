using System;
using System.Windows.Forms;

namespace valreza.MasterDataSync.WinFormLauncher
{
  internal static class Program
  {
    /// <summary>
    /// Der Haupteinstiegspunkt für die Anwendung; MainForm liest die Argumente (/LearningDB) selbst.
    /// </summary>
    [STAThread]
    private static void Main()
    {
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      Application.Run(new MainForm());
    }
  }
}
