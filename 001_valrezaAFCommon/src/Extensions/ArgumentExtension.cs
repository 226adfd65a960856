using System;
using System.Linq;

namespace valreza.AF.Common.Extensions
{
    /// <summary>
    /// Kommandozeilen-Schalter: "/Name", "-Name" oder "Name", ohne Beachtung der Groß-/Kleinschreibung;
    /// ein Wert folgt mit "=" oder ":" ("/Name=Wert").
    /// </summary>
    public static class ArgumentExtension
    {
        public static bool ArgumentExists(this string[] args, string argument)
        {
            return args != null && args.Any(x => string.Equals(SplitArgument(x)[0], argument, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Gibt null zurück, wenn der Schalter fehlt oder keinen Wert hat.
        /// </summary>
        public static string GetValueForArgument(this string[] args, string argument)
        {
            var parts = args?.Select(SplitArgument).FirstOrDefault(x => string.Equals(x[0], argument, StringComparison.OrdinalIgnoreCase));
            return parts != null && parts.Length > 1 ? parts[1] : null;
        }

        private static string[] SplitArgument(string arg)
        {
            return (arg ?? string.Empty).TrimStart('/', '-').Split(new[] { '=', ':' }, 2);
        }
    }
}
