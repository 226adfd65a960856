/*
 * Resolves built-in placeholder names to current values: date and time parts from DateTime.Now,
 * the assembly file version, the machine name and Unix time. Anything else goes to the shared
 * ReplacePlaceholders extension. As an IGetFieldText it returns empty or fixed metadata and routes
 * GetText and GetObject through GetStaticValue. GetStaticValue returns null when nothing matches,
 * and GetFieldTextAdapterBase takes that as the signal to look up real fields.
 */
using System;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;

namespace valreza.Learning.Core.IServices.Programmability
{
    public class StaticPropertySolver : IGetFieldText
    {
        public static string GetStaticValue(string propertyName)
        {
            // Date and time tokens match case-sensitively, so "MM" is the month and "mm" the
            // minute. VERSION, MACHINENAME and UnixTime ignore case.
            if (string.Equals(propertyName, "yyyy", StringComparison.Ordinal))
                return DateTime.Now.Year.ToString("0000");
            // Two-digit year: the year modulo 100, zero-padded to two digits.
            if (string.Equals(propertyName, "yy", StringComparison.Ordinal))
                return (DateTime.Now.Year % 100).ToString("00");
            if (string.Equals(propertyName, "MM", StringComparison.Ordinal))
                return DateTime.Now.Month.ToString("00");
            if (string.Equals(propertyName, "dd", StringComparison.Ordinal))
                return DateTime.Now.Day.ToString("00");
            if (string.Equals(propertyName, "HH", StringComparison.Ordinal))
                return DateTime.Now.Hour.ToString("00");
            // "hh" also yields the 24-hour value, so 3 PM gives "15", the same as "HH".
            if (string.Equals(propertyName, "hh", StringComparison.Ordinal))
                return DateTime.Now.Hour.ToString("00");
            if (string.Equals(propertyName, "mm", StringComparison.Ordinal))
                return DateTime.Now.Minute.ToString("00");
            if (string.Equals(propertyName, "ss", StringComparison.Ordinal))
                return DateTime.Now.Second.ToString("00");
            if (string.Equals(propertyName, "isoDate", StringComparison.Ordinal))
                return DateTime.Now.ToString("yyyy-MM-dd");
            if (string.Equals(propertyName, "yyyy-MM-dd", StringComparison.Ordinal))
                return DateTime.Now.ToString("yyyy-MM-dd");
            if (string.Equals(propertyName, "yyyyMMdd", StringComparison.Ordinal))
                return DateTime.Now.ToString("yyyyMMdd");
            if (string.Equals(propertyName, "isoTime", StringComparison.Ordinal))
                return DateTime.Now.ToString("HH:mm:ss");
            if (string.Equals(propertyName, "VERSION", StringComparison.OrdinalIgnoreCase))
                return VersionHelper.GetAssemblyFileVersion(typeof(StaticPropertySolver)).ToStringByDefaultFormat();
            if (string.Equals(propertyName, "MACHINENAME", StringComparison.OrdinalIgnoreCase))
                return Environment.MachineName;
            if (string.Equals(propertyName, "UnixTime", StringComparison.OrdinalIgnoreCase))
                return new UnixTimeFactory().GetCurrentUnixTimeInSeconds().ToString() ?? "";

            // Wraps the name in braces and runs placeholder replacement. If the output still
            // contains the name, the placeholder counts as unresolved and null is returned, even
            // when a resolved value merely contains the name.
            var resolvedText = ("{" + propertyName + "}").ReplacePlaceholders();
            if (!resolvedText.Contains(propertyName))
                return resolvedText;
            return null;
        }

        public string ArchiveId => "";

        public string StationName => "";

        public DateTime CreationDate => DateTime.MinValue;

        public ManagerMode Mode => ManagerMode.Capture;

        public string Barcode => "";

        public string GetParsedFieldName() => string.Empty;

        /// <summary>
        /// Every name goes through GetStaticValue, and row is ignored.
        /// </summary>
        public string GetText(string fieldNameOrInternalFieldName, ISimpleRecognitionRowResult row = null) => GetStaticValue(fieldNameOrInternalFieldName);

        /// <summary>
        /// Returns the same string as GetText, typed as object, or null.
        /// </summary>
        public object GetObject(string key, ISimpleRecognitionRowResult row = null) => (object)GetText(key, row);

        public string FieldName { get; set; }
    }
}
