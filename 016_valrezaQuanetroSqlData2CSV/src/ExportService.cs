/*
 * Connects to SQL Server, makes sure the output folder exists, then finds each class deriving from
 * ExportBase in the loaded assemblies and runs it against the shared connection and folder. Start
 * opens the connection that StartExport passes on, and disposes it when its using block ends. Each
 * export runs in its own try block, so a failing one is printed in color and the rest still run.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using valreza.Quanetro.SqlData2CSV.Exports;

namespace valreza.Quanetro.SqlData2CSV;

public class ExportService
{
  public SqlConnection DbConnection { get; private set; }
  public DirectoryInfo OutputPath { get; private set; }

  public void Start(string connectionString, string exportPath)
  {
    Console.WriteLine("Connecting to database...");
    using (DbConnection = new SqlConnection(connectionString))
    {
      DbConnection.Open();

      OutputPath = new DirectoryInfo(exportPath);
      if (!OutputPath.Exists)
      {
        Console.WriteLine("Creating output folder...");
        OutputPath.Create();
      }

      StartExport();

      DbConnection.Close();
    }
  }

  private void StartExport()
  {
    Console.WriteLine("Starting export...");

    // IsSubclassOf leaves out ExportBase itself, and the run order follows GetTypes without any
    // sorting.
    var exportTypes = AppDomain.CurrentDomain
        .GetAssemblies()
        .SelectMany(assembly => assembly.GetTypes())
        .Where(type => type.IsSubclassOf(typeof(ExportBase)))
        .ToList();

    if (exportTypes.Count() == 0)
    {
      Console.WriteLine("Nothing to export.");
      return;
    }

    for (int i = 0; i < exportTypes.Count; i++)
    {
      Console.WriteLine($"Export {i + 1}/{exportTypes.Count}");
      try
      {
        // Each subclass needs a public constructor taking (SqlConnection, string); otherwise
        // creation throws and is reported below.
        var export = (ExportBase)Activator.CreateInstance(exportTypes[i], new object[] { DbConnection, OutputPath.FullName });
        export.Export();
      }
      catch (Exception ex)
      {
        var saved = Console.ForegroundColor;

        Console.ForegroundColor = ConsoleColor.Red;
        Console.WriteLine(ex.GetType().Name + ": " + ex.Message);

        Console.ForegroundColor = ConsoleColor.DarkGray;
        Console.WriteLine(ex.StackTrace);

        Console.ForegroundColor = saved;
      }
    }

    Console.WriteLine("...export finished.");
  }
}
