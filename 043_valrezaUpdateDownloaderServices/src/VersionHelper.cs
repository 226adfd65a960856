/*
 * Reads the file version attribute of an assembly, which can be reached through this class, a type
 * or a file path; each overload passes it on to the Assembly overload. Also compares two versions
 * part by part, with optional checks.
 */
using System;
using System.Linq;
using System.Reflection;

namespace valreza.Update.Downloader.Services
{
    public static class VersionHelper
    {
        /// <summary>
        /// Uses the assembly that contains this class.
        /// </summary>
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
            var attribute = attributes.FirstOrDefault() as AssemblyFileVersionAttribute;
            Version result = new Version(attribute.Version);
            return result;
        }

        public static bool IsVersionEqual(Version dbVersion, Version appVersion, bool checkMinor = true, bool checkBuild = true, bool checkRevision = false)
        {
            if (dbVersion.Major != appVersion.Major) return false;
            if (checkMinor && dbVersion.Minor != appVersion.Minor) return false;
            if (checkBuild && dbVersion.Build != appVersion.Build) return false;
            if (checkRevision && dbVersion.Revision != appVersion.Revision) return false;

            return true;
        }
    }
}
