/*
 * Reads machine, user and program details from the runtime; each property is worked out again on
 * every access.
 */
using System;
using System.IO;
using System.Reflection;

namespace valreza.AF.Common.Tools
{
    /// <summary>
    /// Rechner-, Benutzer- und Programmangaben der laufenden Anwendung.
    /// </summary>
    public static class EnvironmentTools
    {
        public static string MachineName => Environment.MachineName;

        public static string UserName => Environment.UserName;

        public static string DomainName => Environment.UserDomainName;

        /// <summary>
        /// DOMÄNE\Benutzer.
        /// </summary>
        public static string FullUserName => DomainName + "\\" + UserName;

        /// <summary>
        /// The entry assembly can be null, for example under an unmanaged host. The path then falls
        /// back to the assembly that contains this class.
        /// </summary>
        public static string FullApplicationPath => (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location;

        public static string ApplicationFileName => Path.GetFileName(FullApplicationPath);

        public static string ApplicationDirectory => AppDomain.CurrentDomain.BaseDirectory;
    }
}
