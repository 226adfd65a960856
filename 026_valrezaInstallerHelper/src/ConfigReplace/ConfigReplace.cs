/*
 * Rewrites placeholder text in every .bat and .config file under an install directory with
 * customer, SQL and machine values. Run first gathers the file list and a fixed, ordered list of
 * replace pairs. For each pair it then reads, rewrites and writes back every file, so later pairs
 * work on the output of earlier ones. A regex match evaluator counts each substitution in counters
 * shared across the loop and logs it. The total is compared with the expected count given to the
 * constructor to decide the result and to fill ErrorInfo.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.Installer.Logging;
using log4net;

namespace valreza.Installer.Helper.ConfigReplace;

public class ConfigReplace
{
    private static readonly ILog Log = log4net.LogManager.GetLogger("ConfigReplace");

    private readonly string _installPath;
    private readonly string _kundenName;
    private readonly string _dataSource;
    private readonly string _sqlUser;
    private readonly string _sqlPassword;
    private readonly string _machineName;
    /// <summary>
    /// Total number of matches Run has to reach; zero or less turns the check off, and Run then
    /// returns true.
    /// </summary>
    private readonly int _expectedReplacements;
    /// <summary>
    /// Set by Run only when fewer replacements than expected were made; otherwise it keeps its
    /// previous value.
    /// </summary>
    public string ErrorInfo;


    /// <summary>
    /// Only stores the values; no file is touched until Run is called.
    /// </summary>
    public ConfigReplace(string installPath, string kundenName, string dataSource, string sqlUser, string sqlPassword, string machineName, int expectedReplacements)
    {

        try
        {

            _installPath = installPath;
            _kundenName = kundenName;
            _dataSource = dataSource;
            _sqlUser = sqlUser;
            _sqlPassword = sqlPassword;
            _machineName = machineName;
            _expectedReplacements = expectedReplacements;
        }
        catch (Exception ex)
        {
            LoggingInstaller.LogError(ex, Log);
        }
    }


    public bool Run()
    {
        var sw = new Stopwatch();
        sw.Start();

        var fileList = GetFiles();
        var replacePairList = GetReplacePairs();

        var overAllCounter = 0;

        try
        {
            // Materialises the lazily enumerated file list once, so the directory tree is not
            // walked again for every pair.
            var files = fileList as string[] ?? fileList.ToArray();
            foreach (var replacePair in replacePairList)
            {
                // Counts the current pair's matches across all files; it restarts at zero for each
                // pair, while overAllCounter runs over the whole call.
                var perPairCounter = 0;

                foreach (var scriptFile in files)
                {
                    var text = GetFileText(scriptFile);
                    // Keys are regex patterns unless escaped.
                    var replaceKey = replacePair.DoEscapeKey ? Regex.Escape(replacePair.Key) : replacePair.Key;
                    // The evaluator inserts the value literally.
                    var replaceValue = replacePair.DoEscapeValue ? Regex.Escape(replacePair.Value) : replacePair.Value;

                    var ignoreCase = replacePair.IgnoreCase ? RegexOptions.IgnoreCase : RegexOptions.None;

                    // The evaluator runs once per match, so both captured counters rise by exactly
                    // the number of matches found in this file.
                    text = Regex.Replace(text, replaceKey, m =>
                    {
                        overAllCounter++;
                        perPairCounter++;

                        LoggingInstaller.LogInfo(
                            $"{ToTwoChars(overAllCounter)}/{_expectedReplacements} {ToTwoChars(perPairCounter)}/{replacePair.ExpectedReplaces} Replacing \"{replacePair.Key.Replace("\r\n", "")}\" with \"{replacePair.Value.Replace("\r\n", "")}\" in {scriptFile}");
                        return replaceValue;
                    }, ignoreCase);

                    try
                    {
                        // Each file is written back once per pair, even when this pair found no
                        // match in it.
                        File.WriteAllText(scriptFile, text);
                    }
                    catch (Exception ex)
                    {
                        LoggingInstaller.LogError(ex, Log);
                        LoggingInstaller.LogInfo("In der Datei " + scriptFile + " konnte folgender Text nicht geschrieben werden: " + text);
                    }

                    
                }
                // A blank console line separates one pair's output from the next.
                Console.WriteLine();
            }
        }
        catch (Exception ex)
        {
            LoggingInstaller.LogError(ex, Log);
        }

        // With an expected count of 10, 10 matches give true, 9 give false and set ErrorInfo, and
        // 12 also end as true because surplus matches are accepted.
        var rc = overAllCounter == _expectedReplacements;

        if (_expectedReplacements > 0)
        {
            if (overAllCounter < _expectedReplacements)
            {
                ErrorInfo = $"Less replacements {overAllCounter} then expected {_expectedReplacements}";
                Console.WriteLine(ErrorInfo);
            }
            else if (overAllCounter > _expectedReplacements)
            {
                Console.WriteLine(ErrorInfo);
                rc = true;
            }
        }


        sw.Stop();

        Console.WriteLine($"All replacements took {sw.Elapsed.TotalSeconds} seconds");
        // A non-positive expected count skips the comparison and reports success.
        return _expectedReplacements > 0 ? rc : true;
    }

    /// <summary>
    /// Returns an empty string after logging when the file cannot be read.
    /// </summary>
    private string GetFileText(string scriptFile)
    {
        var content = "";
        try
        {
            content = File.ReadAllText(scriptFile);
        }
        catch (Exception ex)
        {
            LoggingInstaller.LogError(ex, Log);
        }

        return content;
    }

    /// <summary>
    /// The suffix check is case-sensitive and covers every subdirectory; if the listing fails it
    /// logs and returns null.
    /// </summary>
    private IEnumerable<string> GetFiles()
    {
        try
        {
            // Files of type bat and config are searched for the given strings to be matched and eventually replaced
            var itemList = Directory.EnumerateFiles(_installPath, "*.*", SearchOption.AllDirectories).Where(s => (s.EndsWith(".bat") || s.EndsWith(".config")));
            return itemList;
        }
        catch (Exception ex)
        {
            LoggingInstaller.LogDebug("Konnte keine Dateiliste zusammenstellen", Log);
            LoggingInstaller.LogError(ex, Log);
            return null;
        }
    }

    private List<ReplacePairDataType> GetReplacePairs()
    {
        List<ReplacePairDataType> replacePairList = null;

        try
        {
            // Shared settings for most pairs: keys are matched literally and case-sensitively, and
            // values are inserted as given.
            const bool ignoreCase = false;
            const bool doEscapeKey = true;
            const bool doEscapeValue = false;
            // Turns the install path's root into a drive spec; for D:\Valreza the root D:\ loses
            // its last character and becomes D:.
            var drivePath = Path.GetPathRoot(_installPath).Remove(Path.GetPathRoot(_installPath).Length - 1);
            // Adds the colon back when the trimmed root does not already end in one.
            if (!drivePath.EndsWith(":"))
                drivePath += ":";

            // Order matters because each pair runs on text already changed by the pairs before it;
            // escaped keys such as (local)\Instance match their brackets and backslash literally.
            replacePairList = new List<ReplacePairDataType>
            {
                new ReplacePairDataType("CaptureThis_XXX", "CaptureThis_" + _kundenName, ignoreCase, doEscapeKey, 0, doEscapeValue),
                new ReplacePairDataType(">KundenName<", _kundenName, ignoreCase, doEscapeKey, 0, doEscapeValue),
                new ReplacePairDataType("{KundenName}", _kundenName, ignoreCase, doEscapeKey, 0, doEscapeValue),
                new ReplacePairDataType(@"(local)\Instance", _dataSource, true, doEscapeKey, 10, doEscapeValue), // Word Boundary with \b would be better but extended character sets like ä would not be handled properly
                new ReplacePairDataType(@"(local)\INSTANCE", _dataSource, true, doEscapeKey, 10, doEscapeValue), // Word Boundary with \b would be better but extended character sets like ä would not be handled properly
                new ReplacePairDataType(@"User Id=Valreza;", "User Id=" + _sqlUser + ";", ignoreCase, doEscapeKey, 13, doEscapeValue),
                new ReplacePairDataType("CadoSqlPass", _sqlPassword, ignoreCase, doEscapeKey, 14, doEscapeValue),
                new ReplacePairDataType(@"<value>localhost</value>", "<value>" + _machineName + "</value>", ignoreCase, doEscapeKey, 1, doEscapeValue),
                new ReplacePairDataType(@"C:\VALREZA", _installPath.TrimEnd('\\'), true, doEscapeKey, 14, doEscapeValue),
                new ReplacePairDataType("C:\r\n", drivePath + "\r\n", ignoreCase, doEscapeKey, 2, doEscapeValue) // Mapping von den eigenen Dateipfaden auf einem Benutzer-PC
            };

        }
        catch (Exception ex)
        {
            LoggingInstaller.LogError(ex, Log);
        }

        return replacePairList;
    }

    /// <summary>
    /// Left-pads single-digit counts with a space so the log columns line up: 5 becomes " 5", while
    /// 12 stays "12".
    /// </summary>
    private static string ToTwoChars(int count)
    {
        try
        {
            var text = count.ToString();
            if (text.Length == 1)
            {
                text = " " + text;
            }

            return text;
        }
        catch (Exception ex)
        {
            LoggingInstaller.LogError(ex, Log);
            return null;
        }
      
    }
}
