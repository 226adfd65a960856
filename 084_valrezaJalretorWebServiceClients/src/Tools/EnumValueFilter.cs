using System;

namespace valreza.Jalretor.WebServiceClients.Tools
{
    /// <summary>
    /// Picks the part of a setting that belongs to one enum value: "PersAccount=A;GenLedgAccount=B"
    /// gives "A" for PersAccount and "" for a value it does not name; a setting without "=" applies
    /// to every value.
    /// </summary>
    public static class EnumValueFilter
    {
        public static string GetValue(string setting, string enumValue)
        {
            if (string.IsNullOrWhiteSpace(setting) || setting.IndexOf('=') < 0) return setting ?? "";

            foreach (var part in setting.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var index = part.IndexOf('=');
                if (index > 0 && part.Substring(0, index).Trim().Equals(enumValue, StringComparison.OrdinalIgnoreCase))
                {
                    return part.Substring(index + 1).Trim();
                }
            }
            return "";
        }
    }
}
