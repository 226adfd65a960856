using System;
using System.IO;
using System.Linq;

namespace valreza.Nornetix.Export
{
    /// <summary>
    /// Looks up a program in the folders of the PATH environment variable.
    /// </summary>
    public static class PathVariableTools
    {
        public static bool ExistsOnPath(string fileName)
        {
            var path = Environment.GetEnvironmentVariable("PATH") ?? string.Empty;
            return path.Split(Path.PathSeparator)
                .Where(folder => !string.IsNullOrWhiteSpace(folder))
                .Any(folder => File.Exists(Path.Combine(folder.Trim(), fileName)));
        }
    }
}
