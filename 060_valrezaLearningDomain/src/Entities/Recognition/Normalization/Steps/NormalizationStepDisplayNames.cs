/*
 * German display labels for the normalization step kinds, kept as compile-time constants. A const
 * value is copied into each assembly that uses it when that assembly is compiled. After changing a
 * label, the assemblies that use it have to be rebuilt to show the new text. The labels are
 * separate from the XML keys in NormalizationStepKeys, so renaming a label does not change how
 * steps are stored.
 */
namespace valreza.Learning.Domain.Entities.Recognition.Normalization.Steps
{
  /// <summary>
  /// Only holds string constants. It has no members that take part in normalization.
  /// </summary>
  public class NormalizationStepDisplayNames
  {
    public const string UseFirstChars = "Erste Zeichen verwenden";
    public const string UseFirstCharsConditional = "Erste Zeichen mit Bedingung verwenden";
    public const string UseLastChars = "Letzte Zeichen verwenden";
    public const string RemoveFirstCharsExplicit = "Explizite erste Zeichen entfernen";
    public const string RemoveChars = "Zeichen entfernen";
    public const string RemoveSpecialChars = "Sonderzeichen entfernen";
    public const string RemoveWhitespaces = "Leerzeichen entfernen";
    public const string TrimChars = "Zeichen abschneiden";
    public const string TrimFirstChars = "Führende Zeichen entfernen";
    public const string TrimCharsAfterSpecialChars = "Führende Zeichen nach Trennzeichen entfernen";
    public const string TrimSpecialChars = "Sonderzeichen abschneiden";
    public const string TrimWhitespaces = "Leerzeichen abschneiden";
    public const string FillChars = "Zeichen auffüllen";
    public const string ReplaceChars = "Zeichen ersetzen";
    public const string ReplaceText = "Text ersetzen";
    /// <summary>
    /// This label goes with the Levenshtein step, whose settings are read through the
    /// LevenshteinPercentage and LevenshteinReference keys.
    /// </summary>
    public const string UseLevenshtein = "Textunschärfe erlauben";
    public const string UpperCase = "Großbuchstaben";
    public const string LowerCase = "Kleinbuchstaben";
    public const string OnlyDigits = "Nur Ziffern verwenden";
    public const string OnlyChars = "Nur Buchstaben verwenden";
    public const string ReadFromSeperationChar = "Ab Trennzeichen lesen";
    public const string ReadUntilSeperationChar = "Bis Trennzeichen lesen";
    /// <summary>
    /// Display label for the regex step, whose pattern is stored under the RegexToMatch key.
    /// </summary>
    public const string RegexNormalization = "Regex treffer";
    public const string FormatNormalization = "Format Normalisierung";
  }
}
