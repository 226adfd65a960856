/*
 * Starts the admin host window. If any argument begins with /debugconsole it first opens a debug
 * console, then sets up logging from a config file and runs frmAdminHost until that window closes.
 * Any exception from startup or the message loop is shown in a message box on the default desktop.
 */
using System;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Tools;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation.Forms;

namespace valreza.Workflow.Admin.Overview.FormHost
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // Records whether this process opened a console, so the finally block frees only a
            // console it created.
            bool consoleCreated = false;
            try
            { 
                // StartsWith matches a prefix, so an argument such as /debugconsoleX also turns
                // the console on.
                if (args != null && args.Length > 0 && (Array.Exists(args, x => x.StartsWith("/debugconsole"))))
                {
                    ConsoleTools.CreateConsole(true);
                    consoleCreated = true;
                }
            
                InitLogger();
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);            
                Application.Run(new frmAdminHost());            

            }
            catch (Exception ex)
            {
                MessageBoxAdapter.Show(ex.ToString(), ex.Message, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.None, System.Windows.Forms.MessageBoxDefaultButton.Button1, System.Windows.Forms.MessageBoxOptions.DefaultDesktopOnly);
            }
            finally
            {
                if (consoleCreated)
                    ConsoleTools.FreeConsole();
            }
        }

        private static void InitLogger()
        {
            LogHelper.InitLogger("Workflow.FormHost.log4net.config.xml");
        }
    }
}
