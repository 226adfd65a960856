using System;
using valreza.AF.Common.Extensions;

namespace valreza.CaptureThis.Common.Tools
{
  public static class CmdArguments
  {
    /// <summary>
    /// Argument to start the console.
    /// </summary>
    public static string CONSOLE = "CONSOLE";
    /// <summary>
    /// Argument to check the performance.
    /// </summary>
    public static string PERFORMANCECHECK = "PERFORMANCECHECK";

    private static readonly bool _initialized = false;

    /// <summary>
    /// Initializes the command line arguments by registering them with the ArgumentList.
    /// </summary>
    static CmdArguments()
    {
      if (!_initialized)
      {
        ArgumentList.Instance.Add(new ArgumentList.RegisteredArgument(CONSOLE, "Konsole starten"));
        ArgumentList.Instance.Add(new ArgumentList.RegisteredArgument(PERFORMANCECHECK, "Performance prüfen"));
        _initialized = true;
      }
    }

    /// <summary>
    /// Checks if a specific argument exists in the current command line arguments.
    /// </summary>
    /// <param name="argumentName">The name of the argument to check for existence.</param>
    /// <returns>True if the argument exists; otherwise, false.</returns>
    public static bool ArgumentExists(string argumentName)
    {
      // Checks the process command line, which includes the executable path as its first element.
      return Environment.GetCommandLineArgs().ArgumentExists(argumentName);
    }

    /// <summary>
    /// Retrieves a string representation of all registered command line arguments.
    /// </summary>
    /// <returns>A string containing information about all registered arguments.</returns>
    public static string ShowRegisteredArguments()
    {
      return ArgumentList.Instance.ToString();
    }
  }
}
