/*
 * Chooses a database connection string for development and automated test machines from the
 * lowercased machine name and, on some machines, from the executing assembly's file version.
 * GetConnectionString4Dev keeps its pick in the static _connectionString field. A value set
 * through SetConnectionString4Dev overwrites that field and is returned unchanged by every later
 * call. The protected helpers each map the machine name on their own to a server instance, a
 * database name, a user or a password, and none of them caches its result.
 */
using System;
using System.IO;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;

namespace valreza.CaptureThis.Common.Tools
{
  public class DataBasesDevConfig
  {
    private static readonly ILog _log = LogManager.GetLogger(typeof(DataBasesDevConfig));
    /// <summary>
    /// Shared by all callers. It is null until it is set from outside or until a machine-specific
    /// pick is stored.
    /// </summary>
    private static string _connectionString = null;

    public static void SetConnectionString4Dev(string connectionString)
    {
      _connectionString = connectionString;
    }

    public static string GetConnectionString4Dev()
    {
      // A non-blank stored value ends the lookup here, whether it was set from outside or picked
      // on an earlier call.
      if (!string.IsNullOrWhiteSpace(_connectionString))
        return _connectionString;
      // Other machines get the stored value unchanged. Because the check above failed, that value
      // is null or blank, and nothing is cached.
      if (!DebugTools.IsDeveloperPC() && !DebugCTTools.IsAutomatedTestServer() && !string.Equals(EnvironmentTools.MachineName, @"DESKTOP-DEV06", StringComparison.CurrentCultureIgnoreCase))
      {
        return _connectionString;
      }

      var currentDirectory = Directory.GetCurrentDirectory().ToLower();
      var machineName = EnvironmentTools.MachineName.ToLower();
      var appVersion = VersionHelper.GetAssemblyFileVersionOfExecutionAssembly();

      // The name was lowercased, so the lowercase case labels match however the machine name is
      // cased.
      switch (machineName)
      {
        case "vsdev01":
          Console.WriteLine(string.Format(@"CurrentDirectory: {0} - APP-Version: {1}", currentDirectory, appVersion));
          // Thresholds run from highest to lowest so each version lands in the newest catalog it
          // qualifies for. For example, 4.11.3 fails the 5.0.0 check, passes 4.11.0 and gets the
          // 4_11 catalog, while 4.10.17 falls through to the unversioned catalog. With the order
          // reversed, every 5.x build would stop at the 4.10.18 check.
          if (VersionHelper.IsVersionGreaterOrEqual(appVersion, new Version(5, 0, 0)))
          {
            _connectionString = "Data Source=(local)\\MSSQL2017;Initial Catalog=CaptureThis_5_00;Persist Security Info=True;User ID=valreza;Password=YOUR_PASSWORD;";
          }
          else if (VersionHelper.IsVersionGreaterOrEqual(appVersion, new Version(4, 11, 0)))
          {
            _connectionString = "Data Source=(local)\\MSSQL2017;Initial Catalog=CaptureThis_4_11;Persist Security Info=True;User ID=valreza;Password=YOUR_PASSWORD;";
          }
          else if (VersionHelper.IsVersionGreaterOrEqual(appVersion, new Version(4, 10, 18)))
          {
            _connectionString = "Data Source=(local)\\MSSQL2017;Initial Catalog=CaptureThis_4_10;Persist Security Info=True;User ID=valreza;Password=YOUR_PASSWORD;";
          }
          else
          {
            _connectionString = "Data Source=(local)\\MSSQL2017;Initial Catalog=CaptureThis;Persist Security Info=True;User ID=valreza;Password=YOUR_PASSWORD;";
          }
          break;

        case "wksdev02":
          // Unit test runs on this machine get a fixed catalog before any version check. The early
          // return still leaves the value cached for later calls.
          if (ApplicationExecutableHelper.IsUnitTest)
          {
            _connectionString = "Data Source=(local);Initial Catalog=CaptureThis_Musterbelege_5_00;Persist Security Info=True;Integrated Security=true;";
            return _connectionString;
          }

          // Which version parts must match is decided by VersionHelper.IsVersionEqual with the
          // flags exactly as passed.
          if (VersionHelper.IsVersionEqual(new Version(4, 10, 18), appVersion, true, true, false))
          {
            _connectionString = "Data Source=(local)\\MSSQL2017;Initial Catalog=CaptureThis_Musterbelege;Persist Security Info=True;Integrated Security=true;";
          }
          else if (VersionHelper.IsVersionEqual(new Version(5, 0, 5), appVersion, true, true, false))
          {
            _connectionString = "Data Source=(local);Initial Catalog=CaptureThis_Musterbelege_5_00;Persist Security Info=True;Integrated Security=true;";
          }
          else
          {
            _connectionString = "Data Source=(local);Initial Catalog=CaptureThis_Musterbelege_5_00;Persist Security Info=True;Integrated Security=true;";
          }
          break;
        case "wksdev03":
          _connectionString = "Data Source=(local)\\MSSQL2016;Initial Catalog=CaptureThis_Musterbelege;Persist Security Info=True;Integrated Security=true;";
          break;
        case "wksdev04":
        // Both machine names fall through to the same server and catalog.
        case "wksdev07":
          _connectionString = "Data Source=WKSDEV07\\MSSQL2022;Initial Catalog=eRechnungTest;Persist Security Info=True;Integrated Security=true;";
          break;
        case "minint-dev05":
          _connectionString = "Data Source=MININT-DEV05\\MSSQLSERVER01;Initial Catalog=CaptureThis_Tester_5_0;Persist Security Info=True;Integrated Security=true;";
          break;
        case "desktop-dev06":
          _connectionString = "Data Source=DESKTOP-DEV06;Initial Catalog=CaptureThis_Postverteiler_Kunde;Persist Security Info=True;Integrated Security=true;";
          break;
        default:
          if (ApplicationExecutableHelper.IsUnitTest)
          {
            _connectionString = "Data Source=(local);Initial Catalog=CaptureThis_REFERENCE;Persist Security Info=True;Integrated Security=true;";
          }
          else
          {
            _connectionString = "Data Source=(local);Initial Catalog=CaptureThis_REFERENCE;Persist Security Info=True;Integrated Security=true;";
          }
          break;
      }
      return _connectionString;
    }

    /// <summary>
    /// Maps the lowercased machine name to a SQL Server instance name. Unknown machines get the
    /// default local instance, and a warning is logged so the fallback shows up in the logs.
    /// </summary>
    protected static string GetDBServerName()
    {
      string serverName;
      var machineName = EnvironmentTools.MachineName.ToLower();
      switch (machineName)
      {
        case "testrechner-pc":
          serverName = "(local)\\MSSQL2012";
          break;
        case "srvtestserver01":
          serverName = "(local)\\MSSQL2012";
          break;
        case "wksdev01":
          serverName = "(local)\\MSSQL2014";
          break;
        case "wksdev02":
          serverName = "(local)\\MSSQL2017";
          break;
        case "wksdev08":
          serverName = "(local)\\MSSQL2012";
          break;
        case "vsdev01":
          serverName = "(local)\\MSSQL2017";
          break;
        case "vsdev02":
          serverName = "(local)\\MSSQL2014";
          break;
        case "ctdev01":
          serverName = "(local)\\MSSQL2008R2";
          break;
        default:
          serverName = "(local)";
          _log.WarnFormat(@"Using Default MSSQL Instance: {0}", serverName);
          break;
      }
      return serverName;
    }

    /// <summary>
    /// The vsdev01 branch repeats the version thresholds of GetConnectionString4Dev. If the two
    /// drift apart, the server and database helpers and the connection string can name different
    /// catalogs for the same build.
    /// </summary>
    protected static string GetDBName()
    {
      string databaseName;
      var machineName = EnvironmentTools.MachineName.ToLower();
      switch (machineName)
      {
        case "testrechner-pc":
          databaseName = "CaptureThis_Musterbelege";
          break;
        case "srvtestserver01":
          databaseName = "CaptureThis_Musterbelege";
          break;
        case "vsdev01":
          var version = VersionHelper.GetAssemblyFileVersionOfExecutionAssembly();
          if (VersionHelper.IsVersionGreaterOrEqual(version, new Version(5, 0, 0)))
          {
            databaseName = "CaptureThis_5_00";
          }
          else if (VersionHelper.IsVersionGreaterOrEqual(version, new Version(4, 11, 0)))
          {
            databaseName = "CaptureThis_4_11";
          }
          else if (VersionHelper.IsVersionGreaterOrEqual(version, new Version(4, 10, 18)))
          {
            databaseName = "CaptureThis_4_10";
          }
          else
          {
            databaseName = "CaptureThis";
          }
          break;
        case "vsdev02":
          databaseName = "CaptureThis";
          break;
        case "ctdev01":
          databaseName = "CaptureThis";
          break;
        default:
          databaseName = "CaptureThis";
          _log.WarnFormat(@"Using Default DataBase: {0}", databaseName);
          break;
      }
      return databaseName;
    }

    /// <summary>
    /// Only one machine gets a value here, and every other machine gets an empty string. GetUser
    /// below follows the same one-machine mapping.
    /// </summary>
    protected static string GetPassword()
    {
      var password = "";
      var machineName = EnvironmentTools.MachineName.ToLower();
      switch (machineName)
      {
        case "vsdev01":
          password = "YOUR_PASSWORD";
          break;
      }
      return password;
    }

    protected static string GetUser()
    {
      var user = "";
      var machineName = EnvironmentTools.MachineName.ToLower();
      switch (machineName)
      {
        case "vsdev01":
          user = "valreza";
          break;
      }
      return user;
    }

  }
}
