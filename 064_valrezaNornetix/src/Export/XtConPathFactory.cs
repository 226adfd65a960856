/*
 * Works out the path of XtCon.exe. A profile setting at client or global level wins; otherwise the
 * tool is looked up on PATH, then in two fixed install folders, and finally the bare name
 * "XtCon.exe" is used. Any exception is logged and also yields the bare name, so the result is
 * never empty.
 */
using System;
using System.IO;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Nornetix.Export
{
    public class XtConPathFactory
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(XtConPathFactory));

        public string GetXtConPath(Profile profile = null, string externalClientNumber = null)
        {
            try
            {
                string loc = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.XtCon_BIN_Path, "", externalClientNumber);
                // A blank or whitespace setting counts as no configured path; the PATH check also
                // accepts "XtCon" without an extension.
                if (string.IsNullOrWhiteSpace(loc))
                {
                    if (PathVariableTools.ExistsOnPath("XtCon.exe") ||
                        PathVariableTools.ExistsOnPath(System.IO.Path.GetFileNameWithoutExtension("XtCon.exe")))
                    {
                        loc = "XtCon.exe";
                    }
                    else if (File.Exists(@"C:\Program Files (x86)\Nornetix\nscale Cockpit\XtCon.exe"))
                    {
                        loc = @"C:\Program Files (x86)\Nornetix\nscale Cockpit\XtCon.exe";
                    }
                    else if (File.Exists(@"C:\Program Files (x86)\Nornetix\nscale Xternal Connector\XtCon\XtCon.exe"))
                    {
                        loc = @"C:\Program Files (x86)\Nornetix\nscale Xternal Connector\XtCon\XtCon.exe";
                    }
                    else
                    {
                        loc = "XtCon.exe";
                    }
                }
                else
                {
                    // A configured value that does not end in XtCon.exe (in any case) is treated
                    // as a folder: "D:\Tools" becomes "D:\Tools\XtCon.exe", and "D:\Tools\XtCon"
                    // becomes "D:\Tools\XtCon\XtCon.exe".
                    if (!loc.EndsWith("XtCon.exe", StringComparison.InvariantCultureIgnoreCase))
                    {
                        loc = Path.Combine(loc, "XtCon.exe");
                    }

                    if (!loc.EndsWith(".exe", StringComparison.InvariantCultureIgnoreCase))
                    {
                        loc += ".exe";
                    }
                }

                return loc;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return "XtCon.exe";
            }
        }
    }
}
