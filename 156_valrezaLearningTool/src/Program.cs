/*
 * Starts the learning tool's WinForms process. Main reads command-line switches and creates a
 * console for the debug and version switches. The version switch prints the version and returns
 * early. Otherwise it sets up logging, data and WinForms global settings, hooks the two
 * unhandled-exception handlers and logs the version. It then builds the argument parser, checks
 * for duplicate processes and runs the login splash as the main form. Both exception hooks end in
 * HandleException, which shows a message box and logs a fatal entry if the box itself fails.
 */
using DevExpress.Utils;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Core.Services;
using valreza.AF.Data;
using valreza.AF.Presentation.Controls.Helper;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using valreza.Learning.Core.Services.CaptureIntelligence;
using valreza.Learning.RemotingServer;
using valreza.LearningTool.LoginAndProfile;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using valreza.Learning;
using valreza.LearningTool.Properties;

namespace valreza.LearningTool
{
    internal static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // Returns before any setup when DebugTools reports the Visual Studio environment.
            if (DebugTools.IsVisualStudio) return;

            GlobalPerformanceStopWatch.Start("Anmeldemaske laden");
            // Records whether a console was created, so the catch block can print the exception
            // and the finally block knows to free the console.
            bool hasConsoleArg = false;
            try
            {
                bool attachDebugger = args != null && args.ArgumentExists( "attachDebugger" );
                if( args != null )
                {
                    // attachDebugger also counts as a console request, so waiting for a debugger
                    // always comes with a visible console.
                    bool debug = attachDebugger || args.ArgumentExists( "debugconsole" ) ||
                                 args.ArgumentExists( "console" );
                    bool version = args.ArgumentExists("version");
                    bool help = args.ArgumentExists("help");
                    // Only the debug and version switches create a console; help alone does not
                    // create one here.
                    if( debug || version )
                    {
                        ConsoleTools.CreateConsole(true);
                        hasConsoleArg = true;

                        Console.Title = ConsoleTools.GetConsoleTitleByArguments(args);
                        Console.OutputEncoding = Encoding.UTF8;
                        // Error output is sent to the same writer as standard output, so both
                        // appear in the created console.
                        Console.SetError( Console.Out );
                        Console.SetOut( Console.Out );
                        ConsoleTools.HasConsole = true;
                    }
                    if( help )
                    {
                        Console.WriteLine("LearningTool.exe"); 
                        Console.WriteLine("/CONSOLE             Zeigt eine Konsole neben dem Hauptfenster incl Protokollen an"); 
                        Console.WriteLine("/PERFORMANCECHECK    Misst die Zeit für die Hauptfunktionen des Produkts und zeigt diese an"); 
                        Console.WriteLine("/VERSION             Zeigt die Version des Produkts an");
                        Console.WriteLine("/USERNAME={...}      Verwendet den Benutzer für die Anmeldung");
                        Console.WriteLine("/PASSWORD={...}      Verwendet das Passwort für die Anmeldung"); 
                        Console.WriteLine("/HELP                Zeigt diese Hilfe an");
                    }
                    // This path frees the console itself and returns. The finally block still
                    // runs, calls FreeConsole again because hasConsoleArg is true, and removes
                    // handlers that were never added, which is a no-op for events.
                    if( version )
                    {
	                    Console.WriteLine(VersionHelper.GetAssemblyFileVersion().ToStringByDefaultFormat());
	                    ConsoleTools.FreeConsole();
	                    ConsoleTools.HasConsole = false;

						return;
                    }
                }

				if (args.ArgumentExists("attachDebugger"))
	            {
		            DebugCTTools.WaitForDebugger(false);
	            }

				// The logger is set up before everything below that logs, including LogVersions
				// and the debugger check.
				InitLogger();



                // Connection reuse is turned off. The SQL query queue is enabled only when the MBA
                // machine check passes and is capped at 100 entries.
                DatabaseFactory.ReuseConnections = false;
                Statics.EnableLastSqlQueryLoggerQueue = DebugTools.IsCurrentPc(DebugTools.CompanyPc.MBA);
                LastSqlQueryLogger.Instance.QueueLimit = 100;
                // DPI awareness, visual styles and SetCompatibleTextRenderingDefault must all run
                // before the first window is created; WinForms throws InvalidOperationException if
                // text rendering is set later.
                WinformDPIHelper.SetDpiAwareness();
                Application.EnableVisualStyles();
                // ThreadException covers exceptions on the UI thread, and CatchException mode
                // routes them there instead of terminating. The AppDomain event covers the
                // remaining threads.
                Application.ThreadException += OnApplicationThreadException;
                Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
                AppDomain.CurrentDomain.UnhandledException += OnCurrentDomainOnUnhandledException;
                Application.SetCompatibleTextRenderingDefault(false);

                LogVersions();
                
                
                // On a machine that fails the PC check, an attached debugger is only logged with
                // the machine name; startup still continues.
                if (!DebugTools.IsValrezaPC() && Debugger.IsAttached)
                {
                    valreza.AF.Common.Logging.LogManager.GetLogger(typeof(Program)).Error("Non Authorized Debugger! " + EnvironmentTools.MachineName);
                }

                // Control-name labels are switched on only for the MBA check or one fixed machine
                // name.
                if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.MBA) || EnvironmentTools.MachineName.Equals("workstation01.example", StringComparison.OrdinalIgnoreCase))
                {
                    ControlNameLabelCreator.ShowControlName = true;
                }

  
                LearningArgumentParser parser = new LearningArgumentParser(args);
                // An invalid parser is replaced with defaults only on a machine that passes the PC
                // check or while a debugger is attached. Elsewhere the invalid parser is passed on
                // to the login form.
                if (!parser.Valid && (DebugTools.IsValrezaPC() || Debugger.IsAttached))
                {
                    parser = LearningArgumentParser.CreateDefault();
                }



				ServiceBase.UseWeb = Settings.Default.UseWebConnection;

	            // The startup delay requested by the arguments is skipped while a debugger is
	            // attached.
	            if (!Debugger.IsAttached && parser.Wait)
	            {
		            Thread.Sleep(parser.MillisecondsToWait);
	            }

				AppLayoutController.SetupLayout(args);

				// Runs before any form is created, so the duplicate check happens before login.
				ProcessDuplicateCheck duplicateCheck = new ProcessDuplicateCheck();
	            duplicateCheck.CheckForDuplicates(true, false, true);

				Form form;

				// Either branch gives the parser to the login splash and publishes the form
				// through LoginForm.Instance before the message loop starts.
				if (parser.Valid)
				{
					form = new frmLoginSplash(parser);
					LoginForm.Instance = form;
				}
				else
				{

					form = new frmLoginSplash(parser);
					LoginForm.Instance = form;
				}
				ExceptionLogHandlerForDeveloper.Instance.RegisterToLogManager();
				// Blocks until the login form closes, because that form is the application's main
				// form.
				Application.Run(form);
			}
			catch (Exception ex)
			{
                // Prints the exception and waits for a key only in interactive sessions that have
                // a console, so the output stays readable. A bare throw then rethrows and keeps
                // the stack trace.
                if (Environment.UserInteractive && hasConsoleArg)
                {
                    Console.WriteLine(ex.ToString());
                    Console.ReadKey(true);
                }
                if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.MBA)) valreza.AF.Common.Logging.LogManager.GetLogger(typeof (Program)).Fatal(ex.Message, ex);
				throw;
			}
			finally
            {
                // Runs on every exit path, including the version early return and a rethrown
                // exception.
                if(hasConsoleArg) ConsoleTools.FreeConsole();
                AppDomain.CurrentDomain.UnhandledException -= OnCurrentDomainOnUnhandledException;
                Application.ThreadException -= OnApplicationThreadException;
			}
        }

		/// <summary>
		/// Forwards UI-thread exceptions with no caption text, so HandleException uses the
		/// exception message as the title.
		/// </summary>
		public static void OnApplicationThreadException(object sender, ThreadExceptionEventArgs e)
        {
            HandleException(e.Exception);
        }

	    /// <summary>
	    /// Version logging failures are shown in a message box rather than stopping startup.
	    /// </summary>
	    private static void LogVersions()
	    {
		    try
			{
			    string version = GetFileVersion();
			    DebugCTTools.WriteLine4Debug($"Start {version}");
                valreza.AF.Common.Logging.LogManager.GetLogger(typeof(Program)).Info("Version: "+version);

		        StartupLog.LogVersion("ValrezaLearningTool");
			}
			catch (Exception ex)
			{
				MessageBoxAdapter.Show(ex.Message);
			}
	    }

	    private static string GetFileVersion()
	    {
			// Reads the file version of the assembly that defines IMainManager, not necessarily
			// the executable's own version.
			Assembly assembly = Assembly.GetAssembly(typeof(IMainManager));
		    var fvi = FileVersionInfo.GetVersionInfo(assembly.Location);
		    string version = fvi.FileVersion;

		    return version;
	    }

	    /// <summary>
	    /// An ExceptionObject that is not an Exception is ignored entirely.
	    /// </summary>
	    private static void OnCurrentDomainOnUnhandledException(object o, UnhandledExceptionEventArgs eventArgs)
        {
            var ex = eventArgs.ExceptionObject as Exception;
            if (ex != null)
            {
                HandleException(eventArgs, ex);
            }
        }

        /// <summary>
        /// Logs a fatal entry before showing the box. A terminating runtime gets a caption prefixed
        /// with "Program Terminating: ".
        /// </summary>
        private static void HandleException(UnhandledExceptionEventArgs eventArgs, Exception ex)
        {
            LogManager.GetLogger(typeof(Program)).Fatal(ex);
            if (eventArgs.IsTerminating)
            {
                HandleException(ex, "Program Terminating: " + ex.Message);
            }
            else
            {
                HandleException(ex);
            }
        }

		/// <summary>
		/// The box body is always the full ex.ToString(). The caption is the message if one is
		/// given, otherwise ex.Message. If showing the box fails, the second exception is logged
		/// instead of propagating.
		/// </summary>
		private static void HandleException(Exception ex, string message = "")
        {
            try
            {
                if (string.IsNullOrEmpty(message))
                {
					MessageBoxAdapter.Show(ex.ToString(), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
					MessageBoxAdapter.Show(ex.ToString(), message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex2)
            {
				LogManager.GetLogger(typeof(Program)).Fatal(ex2);
            }
        }

	    private static void InitLogger()
	    {
		    valreza.AF.Common.Logging.LogHelper.InitLogger("LearningTool.log4net.config.xml");
	    }
    }
}
