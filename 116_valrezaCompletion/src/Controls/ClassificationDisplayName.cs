/*
 * Turns raw classification names into short display labels and picks a background color for a
 * label. GetClassificationDisplayName strips prefixes and suffixes, then maps known names, and
 * GetbackColor matches the finished labels.
 */
using System.Drawing;
using System.Linq;

namespace valreza.Completion.Controls
{
public static class ClassificationDisplayName
{
  private static string[] greenColors = new string[] { "WS Rechnung" };
  private static string[] yellowColors = new string[] {"DAT", "Audatex", "ESK", "FZG Kalk."};
  private static string[] blueColors = new string[] { "Auftragsdaten" };

  public static string GetClassificationDisplayName(this string ret)
  {
    if (!string.IsNullOrEmpty(ret))
    {
      // Replace is case-sensitive and removes every match, so
      // "Gutachten_Endsummenkalkulation_Allgemein" becomes "Endsummenkalkulation" and then "ESK".
      ret = ret.Replace("_Allgemein", "");
      ret = ret.Replace("Gutachten_", "");
      ret = ret.Replace("KV_", "");

      if (ret.ToLower() == "Rechnung_Gutachter".ToLower()) return "GA Rechnung";
      if (ret.ToLower() == "Endsummenkalkulation".ToLower()) return "ESK";
      if (ret.ToLower() == "fahrzeugdatenkalkulation".ToLower()) return "FZG Kalk.";
      if (ret.ToLower() == "werkstattrechnung".ToLower()) return "WS Rechnung";
    }

    return ret;
  }

  public static Color GetbackColor(this string ret)
  {
    // Matching is exact and case-sensitive, so "GA Rechnung", null and any unlisted text get
    // Transparent.
    if (greenColors.Contains(ret)) return Color.GreenYellow;
    if (yellowColors.Contains(ret)) return Color.Yellow;
    if (blueColors.Contains(ret)) return Color.DeepSkyBlue;

    return Color.Transparent;
  }
}
}
