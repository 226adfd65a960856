/*
 * Runs an optional external program after an export, configured through profile custom settings.
 * It first checks whether the meta file and the document image exist, breaking once into an
 * attached debugger if not. It then starts the configured executable, with {ExportFileName} and
 * {DocumentFileName} in the arguments replaced by the two file paths. If the process ends within
 * 60 seconds with a nonzero exit code, the failure goes to the optional writeLog callback and is
 * thrown as an ApplicationException.
 */
using System;
using System.Diagnostics;
using System.IO;

using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.AF.Common.Logging;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
	[Programmability("PostExportAction", 999999)]
	public class PostExportAction : IPostExportAction
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(PostExportAction));

		public void Run(Profile profile, string documentImageFileName, string metaFileName, WriteLog writeLog = null)
		{
			string exportPostActionExecutable = profile.GetCustomSettingValue(ProfileCustomSettingConstants.EXPORT_POSTACTION_EXECUTABLE, "");

			if (!File.Exists(metaFileName))
			{
				DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Meta-Datei wurde nicht geschrieben!");
			}
			
			if (!File.Exists(documentImageFileName))
			{
				// A missing image only matters when the profile requires the PDF export, and that
				// setting defaults to true.
				var exportImageRequired = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_ExportPdf, true);
				if(exportImageRequired)
				{
					DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Bild-Datei wurde nicht geschrieben!");
				}
			}


			if (!string.IsNullOrWhiteSpace(exportPostActionExecutable))
			{
				// A value beginning with -- or // switches the post action off while keeping the
				// configured path in the setting.
				if (exportPostActionExecutable.StartsWith("--") || exportPostActionExecutable.StartsWith("//"))
				{
					return;
				}

				if (!File.Exists(exportPostActionExecutable))
					throw new FileNotFoundException(exportPostActionExecutable);

				var processStartInfo = new Process();
				processStartInfo.StartInfo.FileName = exportPostActionExecutable;

				var arguments = profile.GetCustomSettingValue(ProfileCustomSettingConstants.EXPORT_POSTACTION_ARGUMENTS, "\"{ExportFileName}\"");
				if (!string.IsNullOrWhiteSpace(arguments))
				{
					arguments = arguments
						.Replace("{ExportFileName}", metaFileName)
						.Replace("{DocumentFileName}", documentImageFileName);
					_log.DebugFormat(arguments);
					processStartInfo.StartInfo.Arguments = arguments;
				}
				var processStarted = processStartInfo.Start();
				var timeOutExportPostActionExecutableInSeconds = 60;

				// If the process is still running after 60 seconds, its result is not checked and
				// Run returns normally.
				if (processStartInfo.WaitForExit(timeOutExportPostActionExecutableInSeconds * 1000))
				{
					if (processStartInfo.ExitCode == 0)
					{
						var message = $"Postaction '{exportPostActionExecutable}' erfolgreich!";
						writeLog?.Invoke(message, "Info");
					}
					else
					{
						var message = $@"Der externe Prozess ist mit dem Code {processStartInfo.ExitCode} beendet worden";
						try
						{
							message = $@"{message}: {processStartInfo.StandardError.ReadToEnd()}";
						}
						catch (Exception e)
						{
							_log.Warn(e);
						}
						string errorText;
						switch (processStartInfo.ExitCode)
						{
							
							default:
								errorText = "Unbekannter Fehlercode: " + processStartInfo.ExitCode;
								break;
						}
						message = $@"{message}{Environment.NewLine}{processStartInfo.ExitCode}:{errorText}{Environment.NewLine}{processStartInfo.StartInfo.Arguments}";
						writeLog?.Invoke(message, "Error");
						throw new ApplicationException(message);
					}
				}
			}
		}
	}
}
