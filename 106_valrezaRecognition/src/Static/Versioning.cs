using System;
using System.Collections.Generic;
using valreza.Learning.Core.Services;
using System.Text.RegularExpressions;
using valreza.Learning.Core.IServices;
using System.Reflection;
using System.Diagnostics;
using System.IO;

namespace valreza.Recognition.Static
{
    public static class Versioning
    {
        /// <summary>
        /// Gets version information about the current running script and the current assembly version
        /// </summary>
        /// <returns>
        /// Dictionary with keys "ScriptVersion" and "AssemblyVersion".
        /// If ScriptVersion can not be retrieved the value of "ScriptVersion" is "Unknown"
        /// </returns>
        public static Dictionary<string, string> GetVerison(string scriptPath)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
           
            // File existing
            if (!System.IO.File.Exists(scriptPath))
            {
                throw new FileNotFoundException(scriptPath);
            }


            // Preset to "Unknown" so the key is present even when no matching line is found.
            result.Add("ScriptVersion", "Unknown");
            using (StreamReader scriptReader = new StreamReader(scriptPath))
            {
                string scriptLine = null;
                while ((scriptLine = scriptReader.ReadLine()) != null)
                {
                    // Only the first line that contains "ScriptVersion" is used. The loop stops
                    // there.
                    if (scriptLine.IndexOf("ScriptVersion") > -1)
                    {
                        // Takes the quoted text after Value= (1 to 10 characters), then strips the
                        // quotes. For example, Value="2.1.0" gives 2.1.0. If nothing matches, the
                        // result is an empty string, not "Unknown".
                        Match afterRegexMatch = Regex.Match(scriptLine, "Value\\=\".{1,10}\"");
                        afterRegexMatch = Regex.Match(afterRegexMatch.Value, "\".{1,10}\"");
                        result["ScriptVersion"] = afterRegexMatch.Value.Replace("\"", "");
                        break;
                    }
                }
            }

            // Get version of this dll
            Assembly thisExe;
            thisExe = System.Reflection.Assembly.GetExecutingAssembly();
            // GetFile returns null when the assembly has no file of this name, and the file.Name
            // call would then throw.
            System.IO.FileStream file = thisExe.GetFile( "valreza.Recognition.dll" );

            FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo( file.Name );
            result.Add("AssemblyVersion", versionInfo.FileVersion);
            
            return result;
        }
    }
}
