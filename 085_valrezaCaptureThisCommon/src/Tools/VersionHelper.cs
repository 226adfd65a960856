/*
 * Reads file versions from assemblies or from the running process, compares versions, and parses
 * and formats version strings. The type, path and parameterless overloads all lead to the Assembly
 * overload, which reads AssemblyFileVersionAttribute. The process overload reads the main module's
 * file version info. Both return a fixed 9.99.999 when no version is found.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using valreza.AF.Common.Extensions;

namespace valreza.CaptureThis.Common.Tools
{
    /// <summary>
    /// Version-Helper-Class
    /// nugety auf der Suche danach nicht gefunden
    /// </summary>
    public static class VersionHelper
    {
        /// <summary>
        /// Assembly.GetExecutingAssembly is called inside this class, so this returns the version
        /// of the assembly that contains VersionHelper, the same result as the parameterless
        /// overload.
        /// </summary>
        public static Version GetAssemblyFileVersionOfExecutionAssembly()
        {
            var assembly = GetExecutingAssembly();
            return GetAssemblyFileVersion(assembly);
        }

        public static Assembly GetExecutingAssembly()
        {
            return Assembly.GetExecutingAssembly();
        }

        public static Version GetAssemblyFileVersionOfCurrentProcess()
        {
            var currentProcess = Process.GetCurrentProcess();
            return GetAssemblyFileVersion(currentProcess);
        }

        public static Version GetAssemblyFileVersion()
        {
            var type = typeof(VersionHelper);
            return GetAssemblyFileVersion(type);
        }

        public static Version GetAssemblyFileVersion(Type type)
        {
            var assembly = Assembly.GetAssembly(type);
            return GetAssemblyFileVersion(assembly);
        }

        public static Version GetAssemblyFileVersion(string fullAssemblyPath)
        {
            var assembly = Assembly.LoadFile(fullAssemblyPath);
            return GetAssemblyFileVersion(assembly);
        }

        public static Version GetAssemblyFileVersion(Assembly assembly)
        {
            var attributes = assembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), true);
            // Only the first attribute is used, and a version string that Version cannot parse
            // throws instead of falling back.
            if (attributes.FirstOrDefault() is AssemblyFileVersionAttribute attrVersion)
            {
                var ver = new Version(attrVersion.Version);
                return ver;
            }
            return new Version(9, 99, 999);
        }


        public static Version GetAssemblyFileVersion(Process currentProcess)
        {
            var versionInfo = currentProcess?.MainModule?.FileVersionInfo;
            if (versionInfo != null)
            {
                // A null MainModule or FileVersionInfo gives the fallback, but a null or
                // non-numeric FileVersion string makes the constructor throw.
                var ver = new Version(versionInfo.FileVersion);
                return ver;
            }

            return new Version(9, 99, 999);
        }

        #region compare

        /// <summary>
        /// Version Compare - checkMinor or build maybe by server is not avaliable
        /// </summary>
        /// <param name="dbVersion"></param>
        /// <param name="appVersion"></param>
        /// <param name="checkMinor"></param>
        /// <param name="checkBuild"></param>
        /// <param name="checkRevision">revision must be normaly not checked</param>
        /// <returns></returns>
        public static bool IsVersionEqual(Version dbVersion, Version appVersion, bool checkMinor = true, bool checkBuild = true, bool checkRevision = false)
        {
            if (dbVersion.Major != appVersion.Major) return false;
            if (checkMinor && dbVersion.Minor != appVersion.Minor) return false;
            if (checkBuild && dbVersion.Build != appVersion.Build) return false;
            if (checkRevision && dbVersion.Revision != appVersion.Revision) return false;
            return true;
        }


        public static bool IsVersionGreaterOrEqual(Version v1, Version v2)
        {
            // The Version operators are used, so 1.2 counts as less than 1.2.0 because an
            // undefined Build (-1) sorts before 0.
            return v1 >= v2;
        }

        #endregion compare


        #region parse

        public static Version Parse(string versionString, bool normalize = false)
        {
            if (normalize)
            {
                // Normalizing keeps only the first space-separated token, so only "1.2.3" of "
                // 1.2.3 beta" reaches RemoveNonNumberChars. Version.Parse still throws if what
                // remains is not a valid version.
                versionString = versionString.Trim().Split(' ')[0].RemoveNonNumberChars();
            }

            var ver = Version.Parse(versionString);
            return ver;
        }

        /// <summary>
        /// format version to level (4 Parts)
        /// </summary>
        /// <param name="version"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public static string Format(Version version, int level = 4)
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.Append(version.Major);
            if (level >= 2)
            {
                stringBuilder.Append(string.Format(".{0:00}", version.Minor));
                if (level >= 3)
                {
                    stringBuilder.Append(string.Format(".{0:00}", version.Build));
                    if (level >= 4)
                    {
                        stringBuilder.Append(string.Format(".{0:000}", version.Revision));
                    }
                }
            }
            var formattedString = stringBuilder.ToString();

            return formattedString;
        }

        #endregion parse
    }
}
