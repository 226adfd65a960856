using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using valreza.AF.Common.Extensions;

namespace valreza.AF.Common.Tools
{
    public static  class CurrentVersion
    {
        /// <summary>
        /// Gets the executing assembly.
        /// Tries to retrieve the information from the AssemblyFileVersionAttribute.
        /// </summary>
        /// <returns>Version of the executing assembly</returns>
        public static Version? GetAssemblyFileVersionOfExecutionAssembly()
        {
            Assembly? assembly =Assembly.GetExecutingAssembly();
            return GetAssemblyFileVersion(assembly);
        }

        /// <summary>
        /// Gets the main module of the current process.
        /// Tries to retrieve the information from its file version info.
        /// </summary>
        /// <returns>Version of the EXE</returns>
        public static Version? GetAssemblyFileVersionOfCurrentProcess()
        {
            Process currentProcess = Process.GetCurrentProcess();
            return GetAssemblyFileVersion(currentProcess);
        }
        /// <summary>
        /// Gets the assembly containing this class.
        /// Tries to retrieve the information from the AssemblyFileVersionAttribute.
        /// </summary>
        /// <returns>Version of the assembly</returns>
        public static Version? GetAssemblyFileVersion()
        {
            return GetAssemblyFileVersion(typeof(CurrentVersion));
        }

        public static Version? GetAssemblyFileVersion(Type type)
        {
            var typeAssembly = Assembly.GetAssembly(type);
            return GetAssemblyFileVersion(typeAssembly);
        }

        public static Version? GetAssemblyFileVersion(string fullAssemblyPath)
        {
            // LoadFile loads the assembly into the current process just to read its attribute.
            var typeAssembly = Assembly.LoadFile(fullAssemblyPath);
            return GetAssemblyFileVersion(typeAssembly);
        }

        public static Version? GetAssemblyFileVersion(Assembly assembly)
        {
            if (assembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), inherit: true).FirstOrDefault() is AssemblyFileVersionAttribute fileVersionAttribute)
            {
                // ReSharper disable once NullableWarningSuppressionIsUsed
                return new(fileVersionAttribute.Version!);
            }

            // 9.99.999 is returned when the attribute is absent, so callers cannot tell a missing
            // version from a real one.
            return new(9, 99, 999);
        }

        public static Version GetAssemblyFileVersion(Process currentProcess)
        {
            FileVersionInfo? versionInfo = currentProcess?.MainModule?.FileVersionInfo;
            // Under Mono the main module is the runtime itself, which carries no file version.
            if (versionInfo?.FileVersion != null)
            {
                // FileVersion must be parseable by Version, otherwise the constructor throws.
                return new(versionInfo.FileVersion);
            }
            // Same fallback as for assemblies when no main module or version info is available.
            return new(9, 99, 999);
        }

        public static bool IsVersionEqual(Version dbVersion, Version appVersion, bool checkMinor = true, bool checkBuild = true, bool checkRevision = false)
        {
            if (dbVersion.Major != appVersion.Major)
            {
                return false;
            }
            if (checkMinor && (dbVersion.Minor != appVersion.Minor))
            {
                return false;
            }
            if (checkBuild && (dbVersion.Build != appVersion.Build))
            {
                return false;
            }
            if (checkRevision && (dbVersion.Revision != appVersion.Revision))
            {
                return false;
            }

            return true;
        }


        public static Version? Parse(string? versionString, bool normalize = false)
        {
            if (normalize)
            {
                // Keeps only the text before the first space and then strips non-digit characters,
                // so "1.2.3 beta" becomes "1.2.3" if dots survive RemoveNonNumberChars.
                versionString = versionString?.Trim().Split(' ')[0].RemoveNonNumberChars();
            }
            // Version.Parse throws on null or malformed input instead of returning null.
            return Version.Parse(versionString!);
        }
    }
}
