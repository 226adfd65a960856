/*
 * Moves scanned PDFs from a source folder onward, one file per pass and at most ten per call,
 * always taking the oldest eligible file. A file whose name starts with JP is first renamed
 * without that prefix, along with the other files matching its name. A file that then starts with
 * a configured export prefix goes to a fixed manual D3 folder, optionally copied to a
 * SimpleFileExport folder as well. Any other file moves into the target under its own folder's
 * name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.AF.Common.Logging;

using DebugTools = valreza.AF.Common.Tools.DebugTools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;

namespace Solnevia
{
	[Programmability("Solnevia Belegimport", 999999)]
    public class SolneviaScanMonitorBatch : IPreInputBatchProcessing
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(SolneviaScanMonitorBatch));

        public void Process(string targetDirectoryName, Profile profile)
        {
            // Ist kein Importverzeichnis angegeben, dann Default-Verzeichnis erstellen
            if (string.IsNullOrWhiteSpace(targetDirectoryName))
            {
                targetDirectoryName = @"C:\Valreza\Input\Solnevia";
            }

            if (!Directory.Exists(targetDirectoryName))
            {
                Directory.CreateDirectory(targetDirectoryName);
            }

			// The source comes from the ImportBatchDirectory profile setting and falls back to a
			// fixed share.
			string sourceDirectoryName = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.ImportBatchDirectory, "");

			if (string.IsNullOrWhiteSpace(sourceDirectoryName))
				{
					sourceDirectoryName = @"\\scanhost.example\Scan\Rechnungsmonitor\";
				}

			// On the machine DebugTools identifies as CompanyPc.Home, a local folder replaces the
			// source whatever the profile says.
			if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.Home))
			{
				sourceDirectoryName = @"C:\Valreza\Input\SolneviaScanMonitor";
			}

			try
			{
                var sourceDirectory = new DirectoryInfo(sourceDirectoryName);
                if (!sourceDirectory.Exists)
                {
                    // try create dir
                    sourceDirectory.Create();
                }

				// The loop returns early as soon as no eligible file remains.
				for (int i = 0; i < 10; i++)
				{
					try
						{
						FileInfo selectedFileToImport = SelectFileToImport(sourceDirectory, profile, true);

						if (selectedFileToImport == null) return;
                        string BarcodePrefix = "JP";
						if ( selectedFileToImport.Name.StartsWith(BarcodePrefix) ) 
					    {
							// Files in the same folder that match the selected name followed by .*
							// are renamed along with it.
							var filenames = Directory.GetFiles(selectedFileToImport.DirectoryName, selectedFileToImport.Name + ".*");

							foreach (string currentfileName in filenames)
							{ 
								FileInfo currentfile = new FileInfo(currentfileName);
								// Drops the two prefix characters, so JP123.pdf becomes 123.pdf in
								// the same folder.
								string newFileName = currentfile.Name.Substring(BarcodePrefix.Length,currentfile.Name.Length-BarcodePrefix.Length);
								string newFullFileName = Path.Combine(currentfile.DirectoryName, newFileName);
								currentfile.MoveTo(newFullFileName);
								// Points the selection at the renamed file with the same
								// extension, so later steps use the new name.
								if (selectedFileToImport.Extension == currentfile.Extension)
                                selectedFileToImport = new FileInfo(newFullFileName);
							}

						}

						//Wenn eine bestimmte Sequenz im Dateinamen vorkommt, dann wird die Datei nach D3 exportiert
						if (ExportDirectoryToD3(profile, selectedFileToImport))
						{
							// die jeweils andere prüfung ist eine Übergangslösung für den Erstbetrieb mit LOD
							string fileName = selectedFileToImport.Name;

							// With this setting on, which is the default, a copy replaces any file
							// of the same name in the SimpleFileExport folder before the move.
							if (profile.GetCustomSettingValue<bool>("Use_SimpleFileExport_Dummy", true))
							{
								string destCopFileName = Path.Combine(@"C:\Scan\Valreza\SimpleFileExport", fileName);
								if (File.Exists(destCopFileName))
								{
									File.Delete(destCopFileName);
								}

								selectedFileToImport.CopyTo(destCopFileName);
							}

							string destFileName = Path.Combine(@"C:\Scan\Valreza\RGEK_manuell", fileName);
							if (File.Exists(destFileName))
							{
								File.Delete(destFileName);
							}

							selectedFileToImport.MoveTo(destFileName);
						}
						else
						{
							// Only the name of the file's immediate folder is used, so
							// source\A\x.pdf ends up as target\A\x.pdf.
							var inputDir = Path.Combine(targetDirectoryName, selectedFileToImport.Directory.Name);
							if (!Directory.Exists(inputDir)) Directory.CreateDirectory(inputDir);

							var destFileName = Path.Combine(inputDir, selectedFileToImport.Name);
							if (File.Exists(destFileName))
							{
								File.Delete(destFileName);
							}

							selectedFileToImport.MoveTo(destFileName);
						}

					}
						catch (Exception e)
						{
							// A failing file is logged, and the loop goes on to its next pass.
							_log.Error(e);
						}
				}
            }
			catch (Exception exception)
            {
                _log.Error(exception);
            }
        }

		private static bool ExportDirectoryToD3(Profile profile, FileInfo selectedFileToImport)
		{
			// The prefixes default to G and R, and the check is case-sensitive, so Rechnung.pdf
			// matches but rechnung.pdf does not.
			string[] exportprefixes = profile.GetCustomSettingValues("ExportPrefixes", new string[] {"G", "R"});

			foreach (var prefix in exportprefixes)
			{
				if (selectedFileToImport.Name.StartsWith(prefix)) return true;
			}

			return false;
		}

		private FileInfo SelectFileToImport(DirectoryInfo sourceDirectory, Profile profile, bool withSubdir)
		{
			SearchOption searchOption = withSubdir ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;

			// By default a file must be untouched for 30 seconds, and the minimum size is 1 byte.
			int lastAccessTimeInSeconds = profile.GetCustomSettingValue<int>(ProfileCustomSettingConstants.Import_LastAccessTimeInSeconds, 30);
			int minFileSizeToImportInBytes = profile.GetCustomSettingValue<int>(ProfileCustomSettingConstants.Import_MinFileSizeInBytesForImport, 1);

			// Subfolders are searched when withSubdir is set. A file passes when its last access
			// and last write are both more than N seconds old, a test skipped when N <= 0. When
			// the minimum size exceeds 1, its length must also be strictly larger than that
			// minimum. With N = 30, a file written 10 seconds ago is excluded. The oldest access
			// time comes first.
			var fileInfos = sourceDirectory.EnumerateFiles("*.pdf", searchOption).Where(fileInfo =>
				(lastAccessTimeInSeconds <= 0 || fileInfo.LastAccessTime.AddSeconds(lastAccessTimeInSeconds) < DateTime.Now) &&
				(lastAccessTimeInSeconds <= 0 || fileInfo.LastWriteTime.AddSeconds(lastAccessTimeInSeconds) < DateTime.Now) &&
				(minFileSizeToImportInBytes <= 1 || fileInfo.Length > minFileSizeToImportInBytes)
			).OrderBy(fileInfo => fileInfo.LastAccessTime);

			if (_log.IsDebugEnabled)
			{
				_log.DebugFormat("{0} Files for Batch Import waiting", fileInfos.Count());
			}

			var selectedFileToImport = fileInfos.FirstOrDefault();
			return selectedFileToImport;
		}
	  }
}
