/*
 * Holds German user-interface captions as public static fields.
 */
namespace valreza.CaptureThis.Common.Presentation
{
  public static class StringLibrary
  {
    #region Static Fields

    /// <summary>
    /// The fields are not readonly, so any assignment at runtime changes the text that every later
    /// reader sees.
    /// </summary>
    public static string supplierView = "Absender Training";
    public static string dmsView = "Template Training";

    public static string overview = "Übersicht";
    public static string classification = "Klassifizierung";

    public static string static_lineitem_text = "Statischer Text";
    public static string fields = "Felder";
    public static string tables = "Tabellen";



    public static string undefined_lineitem_text = "Undefinierte Zelle";

    public static string ruleoverview = "Regeln";

    public static string trainingConfig = "Einstellungen";

    public static string training = "Trainieren";
    #endregion
  }
}
