/*
 * Debug helpers for developer machines: console and log output switched on by a DEBUG command-line
 * argument, one-time or hotkey-driven debugger breaks, stack-trace formatting and path fallbacks.
 * Most output routines carry Conditional("DEBUG"), so their calls and argument evaluation vanish
 * from builds without that symbol; the evenInProduction and write2File overloads are the
 * exceptions. The break helpers print their context through WriteLine4Debug and pass it to
 * WriteToLogfile, which appends to a dated file and then prunes old ones, both under one lock
 * name. The lazily read switches, the set of past break contexts and the last printed context are
 * held in plain static fields shared by all callers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Lock;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.Data;

namespace valreza.CaptureThis.Common.Tools
{
	public static class DebugCTTools
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(DebugCTTools));

		static DebugCTTools()
		{
			// The field declared below starts as false and is set here once. Thread ids are
			// prefixed to debug lines only when DebugTools.IsCurrentPc confirms the named machine.
			_addThreadId = DebugTools.IsCurrentPc(DebugTools.CompanyPc.DEV_PC_PSS);
		}

		#region write2console

		private static readonly bool _addThreadId = false;
		/// <summary>
		/// Null means the command line has not been read yet.
		/// </summary>
		private static bool? _enableWriteLine4Debug = default(bool?);
		/// <summary>
		/// On first read, this is true when a DEBUG argument exists as judged by ArgumentExists,
		/// and the result is cached. The setter replaces the cached value for the rest of the
		/// process.
		/// </summary>
		public static bool EnableWriteLine4Debug
		{
			get
			{
				if (!_enableWriteLine4Debug.HasValue)
                {
					_enableWriteLine4Debug = Environment.GetCommandLineArgs().ArgumentExists("DEBUG");
                }
				return _enableWriteLine4Debug.Value;
			}
			set
			{
				_enableWriteLine4Debug = value;
			}
		}

		[DebuggerStepThrough]
		public static bool IsAutomatedTestServer()
		{
			return DebugTools.IsAutomatedTestServer();
		}

		private static bool? _isPerformanceCheckActive = default(bool?);
		/// <summary>
		/// Same lazy pattern as EnableWriteLine4Debug, keyed on a PERFORMANCECHECK argument.
		/// </summary>
		public static bool IsPerformanceCheckActive
		{
			get
			{
				if (!_isPerformanceCheckActive.HasValue)
				{
					_isPerformanceCheckActive = Environment.GetCommandLineArgs().ArgumentExists("PERFORMANCECHECK");
				}
				return _isPerformanceCheckActive.Value;
			}
			set
			{
				_isPerformanceCheckActive = value;
			}
		}

		/// <summary>
		/// Conditional: in builds without DEBUG the whole call disappears, including evaluation of
		/// its argument.
		/// </summary>
		[Conditional("DEBUG")]
		public static void WaitForDebugger(bool forceBreak = false)
		{
			AttachDebuggerHelper.AttachDebugger(forceBreak);
		}

		[DebuggerStepThrough]
		public static string GetVSRootPath()
		{
			// Outside valreza machines no search is made and null is returned.
			if (DebugTools.IsValrezaPC())
			{
				string markerFile = "valreza.CaptureThis!.sln";
				return GetPathByMarkerFile(markerFile);
			}
			return null;
		}

		/// <summary>
		/// Walks upward from the current directory and returns the first directory that holds the
		/// marker file. For example, from C:\src\app\bin it checks bin, app, src and C:\ in turn.
		/// The drive root is checked too; its missing parent then ends the walk with null. A blank
		/// marker name throws.
		/// </summary>
		public static string GetPathByMarkerFile(string markerFile)
		{
			if (string.IsNullOrWhiteSpace(markerFile)) throw new ArgumentNullException("markerFile");

			var currentPath = Directory.GetCurrentDirectory();
			while (!string.IsNullOrWhiteSpace(currentPath))
			{
				if (File.Exists(Path.Combine(currentPath, markerFile)))
				{
					return currentPath;
				}
				DirectoryInfo directoryInfo = new DirectoryInfo(currentPath);
				var parentDirectoryInfo = directoryInfo.Parent;
				if (parentDirectoryInfo == null)
				{
					return null;
				}
				else
				{
					currentPath = parentDirectoryInfo.FullName;
				}
			}
			return null;
		}
		#endregion

		#region Breakpoints

		/// <summary>
		/// Contexts that have already caused a break. A given text breaks only once until the set
		/// is cleared.
		/// </summary>
		private static readonly HashSet<string> _pastBreakContexts = new HashSet<string>();
		/// <summary>
		/// Master switch for breaking. While it is false, the one-time break only appends the
		/// context to the dated debug file.
		/// </summary>
		private static bool EnableBreakIfDebuggerIsAttached = false;

		/// <summary>
		/// Formats the context first, so the formatted text is what is remembered as already broken
		/// on.
		/// </summary>
		public static bool BreakIfDebuggerIsAttachedOnlyOnce(string format, params object[] args)
		{
			var currentBreakContext = string.Format(format, args);
			return BreakIfDebuggerIsAttachedOnlyOnce(currentBreakContext);
		}

		/// <summary>
		/// Für Debug-Zwecke der nur einmal wirkt
		/// </summary>
		public static bool BreakIfDebuggerIsAttachedOnlyOnce(string format, object arg)
		{
			var currentBreakContext = string.Format(format, arg);
			return BreakIfDebuggerIsAttachedOnlyOnce(currentBreakContext);
		}

		/// <summary>
		/// Für Debug-Zwecke der nur einmal wirkt
		/// </summary>
		public static bool BreakIfDebuggerIsAttachedOnlyOnce()
		{
			return BreakIfDebuggerIsAttachedOnlyOnce(null);
		}

		/// <summary>
		/// Für Debug-Zwecke der nur einmal wirkt
		/// </summary>
		public static bool BreakIfDebuggerIsAttachedOnlyOnce(this string currentBreakContext)
		{
			if (!DebugTools.IsValrezaPC()) return false;
			bool isOneTimeBreakWasReleased = false;
			if (!EnableBreakIfDebuggerIsAttached)
			{
				//Aktuell nicht im Debug-Modus
				WriteToLogfile(currentBreakContext);
				return false;
			}
			else
			{
				if (!string.IsNullOrWhiteSpace(currentBreakContext))
				{
					WriteLine4Debug(currentBreakContext);
				}
				if (Debugger.IsAttached)
				{
					if (!Debugger.IsAttached)
					{
						EnableBreakIfDebuggerIsAttached = false;
						return true;
					}

					if (!EnableBreakIfDebuggerIsAttached)
					{
						EnableBreakIfDebuggerIsAttached = true;
					}

					//Brekapoint soll nur ein mal erzeugt werden 
					if (string.IsNullOrWhiteSpace(currentBreakContext))
					{
						currentBreakContext = Environment.StackTrace;
					}

					// The context is logged, broken on and then remembered, so later calls with
					// the same text pass without stopping.
					if (!_pastBreakContexts.Contains(currentBreakContext))
					{
						WriteToLogfile(currentBreakContext);
						DebugTools.BreakIfDebuggerIsAttached();
						_pastBreakContexts.Add(currentBreakContext);
					}

					// Outside Visual Studio, if no debugger is attached by this point, the context
					// is forgotten so that it can break again after an attach.
					if (!DebugTools.IsVisualStudio && !Debugger.IsAttached)
					{
						_pastBreakContexts.Remove(currentBreakContext);
					}
				}
				else
				{
					//Hat der Debugger gerade noch gelaufen?
					_pastBreakContexts.Clear();
					if (!DebugTools.IsDeveloperPC())
					{
						EnableBreakIfDebuggerIsAttached = false;
					}
				}
				return isOneTimeBreakWasReleased;
			}
		}

		/// <summary>
		/// Da die Log-Datei nicht immer direkt bei LocalLogFileLocation (Voraussetzung BeforeStartupCTTools muss aufgerufen worden sein) verwendet diese Methode eigene Location
		/// </summary>
		/// <param name="currentBreakContext"></param>
		private static void WriteToLogfile(string currentBreakContext)
		{
			try
			{
				if (!DebugTools.IsValrezaPC()) return;
				if (!DebugTools.IsDeveloperPC()) return;
				var debuggingPath = DebugTools.DebuggingPath;
				if (string.IsNullOrWhiteSpace(debuggingPath))
				{
					debuggingPath = @"C:\VALREZA\DEBUG";
				}
				if (!Directory.Exists(debuggingPath))
				{
					Directory.CreateDirectory(debuggingPath);
				}

				var current = DateTime.Now.ToString("yyyyMMdd");
				var filename = Path.Combine(debuggingPath, "BreakIfDebuggerIsAttachedOnlyOnce_" + current + ".txt");
				var currentDateTime = DateTime.Now.ToString("yyyyMMdd_HHmmss");
				var contextToWriteInLogFile = currentDateTime + " " + currentBreakContext + ":" + Environment.NewLine + Environment.StackTrace + Environment.NewLine + Environment.NewLine;
				
				AppendAllTextWithLock(filename, contextToWriteInLogFile);

				CleanupWithLock(debuggingPath);
			}
			catch (Exception ex)
			{
				Debug.WriteLine(ex);
			}
		}

		/// <summary>
		/// Takes the lock under the same name that AppendAllTextWithLock uses and skips pruning
		/// when the lock is not gained. Debug files last written before now minus 14 days (7 on the
		/// automated test server) are deleted. A file that cannot be deleted is skipped.
		/// </summary>
		private static void CleanupWithLock(string debuggingPath)
		{
			try
			{
				var mutexTaskLockName = "valreza.capturethis.DebugCTTools.lock";
				using (MutexTaskLock mutexTaskLock = new MutexTaskLock(mutexTaskLockName))
				{
					var isLocked = mutexTaskLock.TrySetLock(1000, 500);
					if (!isLocked)
					{
						return;
					}
					var allDebugFiles = Directory.GetFiles(debuggingPath, "BreakIfDebuggerIsAttachedOnlyOnce_*.txt");
					var deleteMaxAgeInDays = 14;
					if (DebugTools.IsAutomatedTestServer())
					{
						deleteMaxAgeInDays = 7;
					}
					var minDate = DateTime.Now.AddDays(deleteMaxAgeInDays * -1);
					foreach (var debugFile in allDebugFiles)
					{
						try
						{
							FileInfo fileInfo = new FileInfo(debugFile);
							if (fileInfo.LastWriteTime < minDate)
							{
								fileInfo.Delete();
							}
						}
						catch (Exception ex)
						{
							Debug.WriteLine(ex);
						}
					}
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine(ex);
			}
		}

		/// <summary>
		/// If the lock is not gained, the entry is dropped without notice.
		/// </summary>
		private static void AppendAllTextWithLock(string fileName, string context)
		{
			var mutexTaskLockName = "valreza.capturethis.DebugCTTools.lock";
			using (MutexTaskLock mutexTaskLock = new MutexTaskLock(mutexTaskLockName))
			{
				var isLocked = mutexTaskLock.TrySetLock(1000, 500);
				if (!isLocked)
				{
					return;
				}
				System.IO.File.AppendAllText(fileName, context);
			}
		}

		/// <summary>
		/// Bei der CaptureThis-Software kann das Kompilierte VisualStudio direkt via [Run the Project in Debug Configuration] ausgeführt werden.
		/// Sobald vor der Ausführung  Breakpoints in Code sind, muss dort auch der Debugger aufgehängt werden.
		/// DebugTools.BreakIfDebuggerIsAttached soll überall mit entfernt werden, wenn die Software an den Kunden geht
		/// </summary>
		/// <param name="currentBreakContext">alternativer Test der Abbruchstelle wichtig!</param>
		[Conditional("DEBUG")]
		public static void BreakIfDebuggerIsAttached(string currentBreakContext = null)
		{
			WriteLine4DevDebugError(currentBreakContext);
			WriteToLogfile(currentBreakContext);

			if (EnableBreakIfDebuggerIsAttached)
			{
				DebugTools.BreakIfDebuggerIsAttached();
			}
		}

		/// <summary>
		/// Bei der CaptureThis-Software kann das Kompilierte VisualStudio direkt via [Run the Project in Debug Configuration] ausgeführt werden.
		/// Sobald vor der Ausführung  Breakpoints in Code sind, muss dort auch der Debugger aufgehängt werden.
		/// DebugTools.BreakIfDebuggerIsAttached soll überall mit entfernt werden, wenn die Software an den Kunden geht
		/// </summary>
		/// <param name="currentBreakContext">alternativer Test der Abbruchstelle wichtig!</param>
		[Conditional("DEBUG")]
		public static void BreakIfDebuggerIsAttachedAndShortcutIsPressed(string currentBreakContext = null)
		{
			WriteLine4DevDebugError(currentBreakContext);
			if (Debugger.IsAttached)
			{
				//Exceptions werden massenhaft erzeugt 
				var breakWasManual = (Control.ModifierKeys == (Keys.Shift | Keys.Control | Keys.Alt));
				if (breakWasManual)
				{
					Debugger.Break();
				}
			}
		}

		[Conditional("DEBUG")]
		public static void BreakIfOnDevelopmentPc(string currentBreakContext = null)
		{
			// Prints the context first, then leaves the break decision to
			// DebugTools.BreakIfOnDevelopmentPc.
			WriteLine4DevDebugError(currentBreakContext);
			DebugTools.BreakIfOnDevelopmentPc();
		}

		/// <summary>
		/// _lastMessage keeps the last text accepted by WriteLine4Debug. _lastCurrentBreakContext
		/// is the context that last caused the one-second pause.
		/// </summary>
		private static string _lastMessage;
		private static string _lastCurrentBreakContext = string.Empty;

		[Conditional("DEBUG")]
		private static void WriteLine4DevDebugError(string currentBreakContext)
		{
			//Fehlermeldung soll  auch Off der Konsole ausgegeben werden
			if (DebugTools.IsDeveloperPC())
			{
				if (!string.IsNullOrWhiteSpace(currentBreakContext))
				{
					var sb = new StringBuilder();
					sb.AppendLine("<--");
					sb.AppendLine("### ERROR for DEVELOPER - START ###".PadRight(80, '-'));
					sb.AppendLine("### Context: ");
					sb.AppendLine("###    " + currentBreakContext);
					sb.AppendLine("### Stack: ");

					// Frame 0 is GetStackTraceTreeList, frame 1 is this method and frame 2 is the
					// public break helper. The loop starts at 3 and takes frames 3 and 4, so the
					// listing begins with the code that called the helper.
					var stackInfos = GetStackTraceTreeList(steps: 3, startFrame: 2); //Nur 3 Aufrufe Tief
					for (int i = 0; i < stackInfos.Count; i++)
					{
						var stackMethod = stackInfos[i];
						sb.AppendLine("### ".PadRight(i, ' ') + stackMethod);
					}

					sb.AppendLine("### ERROR for DEVELOPER -  END  ###".PadRight(80, '-'));
					sb.AppendLine();

					var message = sb.ToString();
					WriteLine4Debug(message);
					if (Environment.UserInteractive)
					{
						ConsoleTools.BeepError();
						// Beeps on every call but pauses one second only when the context differs
						// from the previous one, so a repeated error does not stall each time.
						if (_lastCurrentBreakContext != currentBreakContext)
						{
							_lastCurrentBreakContext = currentBreakContext;
							System.Threading.Thread.Sleep(1000);
						}
					}
				}
			}
			else
			{
				WriteLine4Debug(currentBreakContext);
			}
		}


		[DebuggerStepThrough]
		[Conditional("DEBUG")]
		public static void WriteLine4Debug(string message, bool addTime = true)
		{
			if (!EnableWriteLine4Debug) return;
			if (string.IsNullOrWhiteSpace(message)) return;

			_lastMessage = message;

			if (_addThreadId)
			{
				var currentThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
				message = string.Format("[{0}] {1}", currentThreadId, message);
			}
			if (addTime)
			{
				message = string.Format("[{0:HH:mm:ss,fff}] {1}", System.DateTime.Now, message);
			}

			Debug.WriteLine(message);

			if (_log.IsDebugEnabled)
			{
				_log.Debug(message);
			}

			if (ConsoleTools.HasConsole)
			{
				var numberOfCharsToFillLine = ConsoleTools.NumberOfCharsToFillLine;
				message = (message + " ").PadRight(numberOfCharsToFillLine, '-');
				ConsoleTools.WriteLine(message);
			}
		}

		/// <summary>
		/// With evenInProduction the message also reaches the log and the console of a release
		/// build; without it this is the debug-only output above.
		/// </summary>
		[DebuggerStepThrough]
		public static void WriteLine4Debug(string message, bool evenInProduction, bool addTime = true)
		{
			if (!evenInProduction)
			{
				WriteLine4Debug(message, addTime);
				return;
			}
			if (string.IsNullOrWhiteSpace(message)) return;
			if (addTime)
			{
				message = string.Format("[{0:HH:mm:ss,fff}] {1}", System.DateTime.Now, message);
			}
			_log.Info(message);
			if (ConsoleTools.HasConsole)
			{
				ConsoleTools.WriteLine(message);
			}
		}

		/// <summary>
		/// With write2File the message is also appended to the dated debug file of a developer machine (see WriteToLogfile).
		/// </summary>
		[DebuggerStepThrough]
		public static void WriteLine4Debug(string message, bool write2File, bool evenInProduction = false, bool addTime = true)
		{
			WriteLine4Debug(message, evenInProduction, addTime);
			if (write2File && !string.IsNullOrWhiteSpace(message))
			{
				WriteToLogfile(message);
			}
		}

		/// <summary>
		/// Ausgabe im Visual Studio Debug-Fenster
		/// </summary>
		/// <param name="exception"></param>
		[DebuggerStepThrough]
		[Conditional("DEBUG")]
		public static void WriteLine4Debug(Exception exception, bool addTime = true)
		{
			// exception.ToString() carries the type, message, inner exceptions and stack trace.
			WriteLine4Debug(exception.ToString(), addTime);
		}

		[DebuggerStepThrough]
		[Conditional("DEBUG")]
		public static void WriteLastSqlQuery4DebugToConsole()
		{
			// Prints the last SQL query held in Statics; nothing is printed when it is blank.
			var message = Statics.LastSqlQuery;
			WriteLine4Debug(message);
		}

		public static string GetStackTraceTree(int steps = 9999, int startFrame = 1)
		{
			// Joins the frames, outermost first, with '+', e.g. "Ns.A.Main(?)+Ns.B.Run(?)".
			var traceList = GetStackTraceTreeList(steps, startFrame);
			var traceString = string.Join("+", traceList);
			return traceString;
		}

		/// <summary>
		/// Takes frames startFrame+1 up to steps+startFrame-1 of a fresh stack trace, stops early
		/// when frames run out, and reverses the list so the outermost caller comes first. With the
		/// defaults, frame 0 (this method) and frame 1 are skipped; with steps 3 and startFrame 2,
		/// only frames 3 and 4 are listed. Parameters are not resolved, so each entry ends in
		/// "(?)".
		/// </summary>
		public static List<string> GetStackTraceTreeList(int steps = 9999, int startFrame = 1)
		{
			var traceList = new List<string>();

			StackTrace myStackTrace = new StackTrace();
			for (int i = (steps + startFrame), j = startFrame + 1; j < i; j++)
			{
				StackFrame sf = myStackTrace.GetFrame(j);
				if (sf != null)
				{
					MethodBase mb = sf.GetMethod();

					traceList.Add(string.Format("{0}.{1}(?)", mb.DeclaringType, mb.Name));
				}
				else
				{
					break;
				}
			}
			traceList.Reverse();
			return traceList;
		}

		/// <summary>
		/// Uses at most 14 frames (3 to 16), outermost first, one per line. It stops at the first
		/// index above minLength once the text has been seen at or before that index, and that
		/// entry is not appended. Example: with minLength 2 and the text in entry 0, entries 0 to 2
		/// are returned. If the text is blank or never found, all entries are returned.
		/// </summary>
		public static string GetStackTraceUpTo(string textToBreakTo, int minLength)
		{
			var sb = new StringBuilder();
			var stackTraceTreeList = GetStackTraceTreeList(15, 2);
			bool textWasFoundInAtLeastOneStack = false;
			for (int i = 0; i < stackTraceTreeList.Count; i++)
			{
				var currentStackText = stackTraceTreeList[i];
				if (!string.IsNullOrWhiteSpace(textToBreakTo) && currentStackText.Contains(textToBreakTo))
				{
					textWasFoundInAtLeastOneStack = true;
					if (i > minLength) break;
				}

				if ((i > minLength) & textWasFoundInAtLeastOneStack) break;

				sb.AppendLine(currentStackText);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Acts only on developer PCs. A missing location that is a UNC path, or that lies on no
		/// ready fixed drive, is replaced by DebugTools.GetDebuggingPath, and the optional
		/// subfolder is appended after the console note. Existing paths and missing paths on fixed
		/// drives stay unchanged. Errors are only logged.
		/// </summary>
		public static void CheckAndUpdatePathIfRequired(ref string location, string subFolderForDebuggingPath = null)
		{
			try
			{
				if (DebugTools.IsDeveloperPC() && !string.IsNullOrWhiteSpace(location))
				{
					if (!Directory.Exists(location))
					{
						string currentPath = location;
						bool foundAsDisk = currentPath.StartsWith(@"\\");
						if (!foundAsDisk)
						{
							var drivesList = System.IO.DriveInfo.GetDrives();
							if (!drivesList.Any(x => currentPath.StartsWith(x.Name) && x.IsReady && x.DriveType == System.IO.DriveType.Fixed))
							{
								foundAsDisk = true;
							}
						}
						if (foundAsDisk)
						{
							location = DebugTools.GetDebuggingPath();
							WriteLine4Debug("Update Path " + currentPath + " to " + location);
							if (!string.IsNullOrWhiteSpace(subFolderForDebuggingPath))
							{
								location = Path.Combine(location, subFolderForDebuggingPath);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				_log.Error(ex);
			}
		}

		/// <summary>
		/// The compiler fills filePath with the caller's source file path at compile time; an
		/// explicit argument is returned as given.
		/// </summary>
		public static string GetCodeFileName([CallerFilePath] string filePath = "")
		{
			return filePath;
		}
		#endregion

		[DebuggerStepThrough]
		[Conditional("DEBUG")]
		public static void FillLineWithChar(char c)
        {
			// Console filling follows the same DEBUG switch as WriteLine4Debug.
			if (EnableWriteLine4Debug)
			{
				ConsoleTools.FillLineWithChar(c);
			}
        }
    }
}
