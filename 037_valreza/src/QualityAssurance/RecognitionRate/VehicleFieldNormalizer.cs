/*
 * Rewrites recognized texts of vehicle fields into the form used by completion so that the two can
 * be compared. Normalize checks field.Name, applies each matching rule in turn and changes
 * result.Text or InternalValue in place. For Fahrgestellnummer and Hubraum it also compares
 * against completionResult, and for Fahrgestellnummer it may change the completion itself. A null
 * result leaves everything untouched.
 */
namespace valreza.QualityAssurance.RecognitionRate
{
    using System;
    using System.Text.RegularExpressions;

    using valreza.AF.Common.Extensions;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.Learning.Domain.Entities.Recognition;

    public static class VehicleFieldNormalizer
    {
        public static void Normalize(RecognitionResult result, Field field, RecognitionResult completionResult)
        {
            if (result != null)
            {
                if (field.Name == "Fahrgestellnummer")
                {
                    // When the completion holds a suffix of a 17-character recognized text, the
                    // completion takes the full recognized text. Example: a completion of
                    // "1234567" and a 17-character recognition ending in "1234567" end up equal.
                    if (result != completionResult && !string.IsNullOrEmpty(completionResult.Text) && result.Text != completionResult.Text && 
                            result.Text.EndsWith(completionResult.Text) && 
                                result.Text.Length == 17)
                    {
                        completionResult.Text = result.Text;
                    }
                }

                if (field.Name == "Farbe")
                {
                    // Lowercases first, then strips the metallic variants, with the longer
                    // patterns first so that "/ metallic" leaves no stray slash. Example: "Blau /
                    // Metallic" becomes "blau".
                    result.Text = result.Text.ToLower().Replace("/ metallic", "").Replace("-metallic", "").Replace("metallic", "").Replace("metallik", "").Replace(" met", "").Trim();
                }

                if (field.Name == "Zip_Besichtigungsort")
                {
                    // Removes every "D-" in the text. Example: "D-12345" becomes "12345".
                    result.Text = result.Text.Replace("D-", "");
                }

                if (field.Name == "Nächste HU")
                {
                    // Example: "01.23" loses its dot and then its leading zero and becomes "123".
                    result.Text = result.Text.Replace(".", "").TrimStart('0');
                }

                if (field.Name == "Hersteller")
                {
                    // The checks run in order on the current text, so a text changed by one rule
                    // can still match a later one; "VOLKSWAGEN-VW" matches none of the earlier
                    // checks and becomes "VOLKSWAGEN", not "VW".
                    if (result.Text == "Volkswagen") result.Text = "VW";
                    if (result.Text == "VOLKSWAGEN") result.Text = "VW";
                    if (result.Text == "Volkswagen-VW") result.Text = "VW";
                    if (result.Text == "BAYER.MOT.WERKE-BMW") result.Text = "BMW";
                    if (result.Text == "Bradeto Benz") result.Text = "BRADETO-BENZ";
                    // This rule yields mixed-case "Bradeto-Benz", while other rules yield
                    // "BRADETO-BENZ"; the comparison decides whether the two count as equal.
                    if (result.Text == "Daimler Chrysler" || result.Text == "DAIMLERCHRYSLER") result.Text = "Bradeto-Benz";
                    if (result.Text == "BRADETO") result.Text = "BRADETO-BENZ";
                    if (result.Text == "FIAT/I") result.Text = "FIAT";
                    if (result.Text == "VOLKSWAGEN-VW") result.Text = "VOLKSWAGEN";
                }

                if (field.Name == "Leistung")
                {
                    result.Text = result.Text.Replace(" kW", "");
                }

                if (field.Name == "Laufleistung")
                {
                    result.Text = result.Text.Replace("KM", "");
                    result.Text = result.Text.Replace("km", "").TrimEnd();
                    // Removes only a trailing ",00"; the dots removed afterwards are thousands
                    // separators, so "12.345,00 km" becomes "12345" (the space in front of the
                    // unit is trimmed).
                    result.Text = Regex.Replace(result.Text, ",00$", "");
                    result.Text = result.Text.Replace(".", "");
                }

                if (field.Name == "Motorart")
                {
                    // Exact matches are tested before the prefix rules, and the later prefix rules
                    // leave values already mapped, such as Diesel, unchanged. Example:
                    // "Otto-Motor" becomes "Benzin".
                    if (result.Text == "TURBODIESEL") result.Text = "Diesel";
                    if (result.Text == "DIESEL-MOTOR") result.Text = "Diesel";
                    if (result.Text.StartsWith("Benzin/F")) result.Text = "Hybrid";
                    if (result.Text == "Benziner") result.Text = "Benzin";
                    if (result.Text.StartsWith("Diesel")) result.Text = "Diesel";
                    if (result.Text.StartsWith("OTTO")) result.Text = "Benzin";
                    if (result.Text.StartsWith("Otto")) result.Text = "Benzin";
                    if (result.Text.StartsWith("BENZINER")) result.Text = "Benzin";
                    if (result.Text.StartsWith("DIESEL")) result.Text = "Diesel";
                }

                if (field.Name == "Hubraum")
                {
                    // These rules need a completion distinct from result; when both are the same,
                    // nothing is changed.
                    if (completionResult != result)
                    {
                        // A three-character completion text whose InternalValue is still a string
                        // is parsed as a decimal after its dot is turned into a comma. The parse
                        // follows the current culture, and on failure the value stays as it was.
                        if (completionResult.Text != null && completionResult.Text.Length == 3 && completionResult.InternalValue is string)
                        {
                            decimal tmp;
                            if (decimal.TryParse(completionResult.Text.Replace(".", ","), out tmp))
                            {
                                completionResult.InternalValue = tmp;
                            }
                        }

                        // The recognized side is parsed the same way, but only when it has no
                        // InternalValue yet.
                        if (result.Text != null && result.Text.Length == 3 && result.InternalValue == null)
                        {
                            decimal tmp;
                            if (decimal.TryParse(result.Text.Replace(".", ","), out tmp))
                            {
                                result.InternalValue = tmp;
                            }
                        }

                        // Applies only when the recognized decimal is above 1000 and the completed
                        // decimal is below 10.
                        if (result.InternalValue != null && completionResult.InternalValue != null && result.InternalValue is decimal && (decimal)result.InternalValue > 1000 && completionResult.InternalValue is decimal && (decimal)completionResult.InternalValue < 10)
                        {
                            if (!completionResult.InternalValue.Equals(result.InternalValue))
                            {
                                // The recognized value is divided by 1000 and rounded with the
                                // Round extension: to one decimal place when the completion text
                                // has three characters, otherwise to a whole number. Only an exact
                                // match with the completion value replaces both the recognized
                                // value and its text.
                                if (completionResult.Text.Length == 3)
                                {
                                    var newValue = ((decimal)result.InternalValue / 1000).Round(1, RoundingMode.Normal);
                                    if (newValue.Equals(completionResult.InternalValue))
                                    {
                                        result.InternalValue = newValue;
                                        result.Text = completionResult.Text;
                                    }
                                }
                                else
                                {
                                    var newValue = ((decimal)result.InternalValue / 1000).Round(0, RoundingMode.Normal);
                                    if (newValue.Equals(completionResult.InternalValue))
                                    {
                                        result.InternalValue = newValue;
                                        result.Text = completionResult.Text;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
