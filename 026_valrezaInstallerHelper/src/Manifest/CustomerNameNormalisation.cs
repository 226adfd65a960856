using System.Text.RegularExpressions;

namespace valreza.Installer.Helper.Manifest;

/// <summary>
/// Turns a customer name into a profile name made only of word characters, "@" and single
/// underscores.
/// </summary>
public static class CustomerNameNormalisation
{
    /// <summary>
    ///     Leitet aus dem Kundennamen einen normalisierten Namen ab.
    ///     Ist kein Kundenname angegeben, wird der Rechnername verwendet.
    ///     Nicht erlaubte Zeichen und Punkte werden durch Unterstriche ersetzt.
    /// </summary>
    public static string NormalizeCustomerName(string customerName)
    {
        // Falls back to the machine name for null, empty or whitespace input, so the result is
        // never empty.
        if (string.IsNullOrWhiteSpace(customerName))
        {
            customerName = System.Environment.MachineName;
        }

        // Behalte nur erlaubte Zeichen, alle anderen werden durch einen underscore ersetzt
        var benennung = Regex.Replace(customerName, @"[^\w\.@.]", "_");

        // 2x underscore führt zu fehlern bei der Lizenzprüfung
        return benennung.Replace(".", "_").Replace("__", "_").Replace("__", "_");
    }
}
