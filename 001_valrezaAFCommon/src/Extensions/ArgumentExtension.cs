using System;
using System.Linq;

namespace valreza.AF.Common.Extensions
{
    /// <summary>
    /// Kommandozeilen-Schalter: "/Name", "-Name" oder "Name" (beim Aufruf wie in der Kommandozeile), ohne Beachtung der Groß-/Kleinschreibung;
    /// ein Wert folgt mit "=" oder ":" ("/Name=Wert").
    /// </summary>
    public static class ArgumentExtension
    {
        public static bool ArgumentExists(this string[] args, string argument)
        {
            return args != null && args.Any(x => string.Equals(SplitArgument(x)[0], SplitArgument(argument)[0], StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Gibt null zurück, wenn der Schalter fehlt oder keinen Wert hat.
        /// </summary>
        public static string GetValueForArgument(this string[] args, string argument)
        {
            var parts = args?.Select(SplitArgument).FirstOrDefault(x => string.Equals(x[0], SplitArgument(argument)[0], StringComparison.OrdinalIgnoreCase));
            return parts != null && parts.Length > 1 ? parts[1] : null;
        }

        /// <summary>
        /// Der Wert des Schalters als T (Enums nach Namen); defaultValue, wenn der Wert fehlt oder nicht umgewandelt werden kann.
        /// </summary>
        public static T GetValueForArgument<T>(this string[] args, string argument, T defaultValue)
        {
            var value = args.GetValueForArgument(argument);
            if (string.IsNullOrEmpty(value)) return defaultValue;
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            try
            {
                return (T)(type.IsEnum ? Enum.Parse(type, value, true) : Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture));
            }
            catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is InvalidCastException || ex is OverflowException)
            {
                return defaultValue;
            }
        }

        private static string[] SplitArgument(string arg)
        {
            return (arg ?? string.Empty).TrimStart('/', '-').Split(new[] { '=', ':' }, 2);
        }
    }
}
