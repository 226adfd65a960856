/*
 * Maps and unmaps a network share to a drive letter by building a NET USE command line from the
 * LocalDrive, ShareName and Persistent properties and running it through DoProcess. Those
 * properties must be set before MapDrive or UnMapDrive is called, because both read them when they
 * build the arguments. DoProcess runs the command without a window, logs its standard output and
 * error, and returns text instead of throwing.
 */
using System;
using System.Diagnostics;
using valreza.AF.Common.Logging;

namespace valreza.CaptureThis.Common.NetworkShares
{
  public class CommandlineNetUseConnector : INetworkDriveConnector
  {
    #region Public Methods

    public void RestoreDrives() { }

    public void UnMapDrive()
    {
      DoProcess("NET", "USE /DELETE " + QuoteArgument(LocalDrive + ":"));
    }

    public void MapDrive(string userName,
                         string password)
    {
      // For LocalDrive "Z", ShareName "S", password "p", user "u" and Persistent false, the
      // arguments become: USE "Z:" "S" "p" /USER:"u" /PERSISTENT:NO.
      var argvs = "USE " + QuoteArgument(LocalDrive + ":") + " " + QuoteArgument(ShareName);

      // NET USE takes the password as a positional argument after the share, so it is appended
      // before the /USER switch. Blank values are left out entirely.
      if (!string.IsNullOrWhiteSpace(password))
        argvs += " " + QuoteArgument(password);

      if (!string.IsNullOrWhiteSpace(userName)) argvs += " /USER:" + QuoteArgument(userName);

      if (Persistent)
      {
        argvs += " /PERSISTENT:YES";
      }
      else
      {
        argvs += " /PERSISTENT:NO";
      }

      DoProcess("NET", argvs);
    }

    public void MapDrive(string password)
    {
      MapDrive(null, password);
    }

    public void MapDrive()
    {
      MapDrive(null, null);
    }

    public static string DoProcess(string cmd,
                                   string argv)
    {
      try
      {
        using(var process = new Process())
        {
          process.StartInfo.UseShellExecute = false;
          process.StartInfo.RedirectStandardOutput = true;
          process.StartInfo.RedirectStandardError = true;
          process.StartInfo.FileName = cmd;
          process.StartInfo.Arguments = " " + argv;
          process.StartInfo.CreateNoWindow = true;
          process.Start();
          process.WaitForExit();
          var stdOutMsg = process.StandardOutput.ReadToEnd();
          if (!string.IsNullOrWhiteSpace(stdOutMsg))
          {
            _log.Info("StdOut: " + stdOutMsg);
            Debug.WriteLine("StdOut: " + stdOutMsg);
          }

          var stdErrMsg = process.StandardError.ReadToEnd();
          if (!string.IsNullOrWhiteSpace(stdErrMsg))
          {
            _log.Error("StdErr: " + stdErrMsg);
            Debug.WriteLine("StdErr: " + stdErrMsg);
            // When standard error has text, it replaces the output as the return value, so the
            // caller gets the error message instead of the normal output.
            stdOutMsg = stdErrMsg;
          }

          return stdOutMsg;
        }
      }
      catch(Exception ex)
      {
        _log.Error(ex);
        // Failures such as a missing executable are logged and returned as the exception message
        // rather than rethrown.
        return ex.Message;
      }
    }

    #endregion

    #region Fields

    private static readonly ILog _log = LogManager.GetLogger(typeof(CommandlineNetUseConnector));

    #endregion

    public string LocalDrive
    {
      get { return _localDrive; }
      set { _localDrive = value; }
    }

    public bool Persistent
    {
      get { return _persistent; }
      set { _persistent = value; }
    }

    public string ShareName
    {
      get { return _shareName; }
      set { _shareName = value; }
    }

    public bool Force
    {
      get { return _force; }
      set { _force = value; }
    }

    #region Private Fields

    private string _localDrive;
    private bool _persistent;
    private string _shareName;
    private bool _force;
    #endregion

    #region Private Methods

    private static string QuoteArgument(string value)
    {
      // Embedded quotes are removed rather than escaped, so ab"c becomes "abc", and null becomes
      // an empty quoted pair.
      return "\"" + (value ?? string.Empty).Replace("\"", string.Empty) + "\"";
    }

    #endregion
  }
}
