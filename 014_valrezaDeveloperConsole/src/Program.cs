/*
 * Checks assembly bindings in the config files under the current working directory, but only when
 * DebugTools.IsValrezaPC passes, and then waits for a key press. Failing results are printed to
 * the console. Every result is written to a CSV file, which is opened automatically on one
 * specific PC. CheckVersions separately lists the file versions of the .exe and .dll files in the
 * same directory.
 */
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.App;
using valreza.CaptureThis.Common.Tools;
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace valreza.DeveloperConsole;

internal class Program
{
    private static void Main(string[] args)
    {
        // Exits before touching any file when not on an valreza machine, so nothing is checked or
        // written elsewhere.
        if (!DebugTools.IsValrezaPC())
        {
            return;
        }

        CheckAssemblyBindingsInConfig();

        ConsoleTools.PressAnyKey();
    }

    private static void CheckAssemblyBindingsInConfig()
    {
        var currentDirectory = Environment.CurrentDirectory;
        // Scans Environment.CurrentDirectory, the working directory at launch, which may differ
        // from the executable's own folder.
        var allResults = AssemblyBindingCheck.CheckAssemblyBindingInConfigFiles(currentDirectory);

        // Only problem results with the commandline
        var onlyProblemResults = allResults.Where(x => x.OK == false).ToList();
        foreach (var item in onlyProblemResults)
        {
            Console.WriteLine(item);
        }

        // The old CSV is deleted before any export, so a run with no results leaves no file from
        // an earlier run behind.
        var path = Path.Combine(currentDirectory, "AssemblyBindingCheck.csv");
        if (File.Exists(path))
        {
            File.Delete(path);
        }

        // All results produce a csv
        if (allResults.Any())
        {
            var dt = new ObjectToDataTableWriter().WriteToDataTable(allResults);
            DataTableToCSVHelper.ExportToCSV(dt, path);

            // This is a second, narrower PC check, separate from the one in Main, and it only
            // decides whether the CSV is opened.
            if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.Valreza))
            {
                if (File.Exists(path))
                {
                    Process.Start(path);
                }
            }
        }
    }

    private static void CheckVersions()
    {
        var files = GetApplicationFilesToCheck(Environment.CurrentDirectory);

        foreach (var filename in files)
        {
            try
            {
                var file = new FileInfo(filename);
                var v = FileVersionInfo.GetVersionInfo(filename);
                // Files with a blank FileVersion are skipped rather than handed to the Version
                // constructor.
                if (string.IsNullOrWhiteSpace(v.FileVersion))
                {
                    continue;
                }

                var version = new Version(v.FileVersion);
                Console.WriteLine($"Found: {file.Name} with Version {version}");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
    }

    private static string[] GetApplicationFilesToCheck(string currentDirectory)
    {
        return GetFilesByExtension(currentDirectory, ".exe", ".dll");
    }

    private static string[] GetFilesByExtension(string currentDirectory, params string[] extensions) => DirectoryToolsCT.GetFilesByExtension(currentDirectory, extensions);
}
