/*
 * Starts the application with visual styles and runs the mapping editor form until it closes.
 */
using System;
using System.Windows.Forms;

namespace valreza.ElectronicDataInterchange.MappingCreatorTool
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new FrmEditCaptureThisToEdiMapping());
        }
    }
}
