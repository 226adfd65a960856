/*
 * Holds translation keys as public string constants in a static partial class, and uses reflection
 * to list them. GetAllTranslationkeys returns the constant values, and
 * GetAllTranslationKeyConstants returns the field identifiers. Both read every public static field
 * of the type, so fields declared in other parts of this partial class are listed too.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace valreza.Translation
{
  [Guid("EBDC3BCC-78A0-4BEA-A0DB-8215DB22B476")]
  public static partial class TranslationKeys
  {
    public const string Unbekannt = "Unbekannt";
    public const string Dokument_waehlen_Aufforderung = "Ein- oder Ausgangsdokument muss ausgewählt werden!";
    public const string Dokumenteingangstyp = "Dokumenteingangstyp";
    public const string Eingangsdokument = "Eingangsdokument";
    public const string Ausgangsdokument = "Ausgangsdokument";
    public const string Eingangsdokumente = "Eingangsdokumente";
    public const string Ausgangsdokumente = "Ausgangsdokumente";
    public const string EingangsUndAusgangsdokumente = "EingangsUndAusgangsdokumente";
    public const string MoeglicheDokumentenRichtungen = "MoeglicheDokumentenRichtungen";
    public const string Wert_erkannt = "Wert wurde erkannt.";
    public const string Wert_nicht_erkannt = "Wert wurde nicht erkannt.";
    public const string Format_oder_Inhalt_ungueltig = "Format oder Inhalt ist ungültig.";
    public const string Kein_Wert_vorhanden = "Kein Wert vorhanden.";
    public const string P14_Format_oder_Inhalt_ungueltig = "Die erkannten Werte und das geforderte Format passen nicht zusammen.";
    public const string Wert_erkannt_nicht_gueltig = "Erkannter Wert nicht gültig.";
    public const string Adressdaten = "Adressdaten";
    public const string Dokumenttypen_zuordnen = "Dokumenttypen zuordnen";
    /// <summary>
    /// Name is a public static field but not a constant, so both listing methods still include it:
    /// its identifier "Name" and its current value.
    /// </summary>
    public static string Name;
    public static List<string> GetAllTranslationkeys()
    {

      return GetAllInternalNames(typeof(TranslationKeys));
    }
    /// <summary>
    /// Constants are static literal fields, so this flag combination returns them. GetFields does
    /// not guarantee declaration order, so the result order may differ from the source order.
    /// </summary>
    private static List<string> GetAllInternalNames(System.Type type)
    {
      List<string> result = new List<string>();
      FieldInfo[] fields = type.GetFields(BindingFlags.Static | BindingFlags.Public);
      foreach (FieldInfo fi in fields)
      {

        // For static fields GetValue ignores its argument, and a null value, such as an unset
        // Name, is added as "".
        string name = (fi.GetValue(type) ?? "").ToString();
        result.Add(name);
      }
      return result;
    }

    public static List<string> GetAllTranslationKeyConstants()
    {
      return GetAllInternalConstants(typeof(TranslationKeys));
    }

    /// <summary>
    /// Returns field identifiers, not values; for example, "Wert_erkannt" rather than "Wert wurde
    /// erkannt.".
    /// </summary>
    private static List<string> GetAllInternalConstants(System.Type type)
    {
      List<string> result = new List<string>();
      FieldInfo[] fields = type.GetFields(BindingFlags.Static | BindingFlags.Public);
      foreach (FieldInfo fi in fields)
      {
        result.Add(fi.Name);
      }
      return result;
    }
  }

}
