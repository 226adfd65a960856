/*
 * Serves as the console entry point: it expects a connection string and an output path as the
 * first two arguments and passes them to ExportService.Start.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace valreza.Quanetro.SqlData2CSV;

class Program
{
  public static void Main(string[] args)
  {
    Run(args);
  }

  private static void Run(string[] args)
  {
    try
    {
      if (args == null || args.Length < 2)
      {
        Console.WriteLine("Missing arguments: connectionstring, path");
        Console.WriteLine();
        Console.Write("Press any key to exit...");
        Console.ReadKey();
        return;
      }

      // Any argument equal to "debug" launches the debugger. Because the first two arguments are
      // still read as connection string and path, "debug" only works when it comes after them.
      if (args.Contains("debug"))
      {
        Debugger.Launch();
      }

      var exportService = new ExportService();
      exportService.Start(args[0], args[1]);
    }

    catch (Exception ex)
    {
      // Errors that escape ExportService, such as a failed connection or folder creation, are
      // printed in color, and the window then waits for a key. A successful run exits without
      // waiting.
      var saved = Console.ForegroundColor;

      Console.ForegroundColor = ConsoleColor.Red;
      Console.WriteLine(ex.GetType().Name + ": " + ex.Message);

      Console.ForegroundColor = ConsoleColor.DarkGray;
      Console.WriteLine(ex.StackTrace);

      Console.ForegroundColor = saved;

      Console.WriteLine();
      Console.Write("Press any key to exit...");
      Console.ReadKey();
    }
  }
}
