/*
 * Extension helpers that test whether an Endsummenkalkulation has any sub-entries in its four cost
 * groups. When it does, they record its Typ as the document-level Kalkulationssystem field.
 */
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using System;
using valreza.Recognition.Recognition.Analyzer;

namespace valreza.Recognition.Recognition.PostScriptActions.AOTemp
{
    public static class CalculationSystemHelper
    {
        public static void GetCalculationsystem(Endsummenkalkulation kalkulation, MultiPageResultReader ocrResults,RecognitionResultSet results)
        {
            if(kalkulation.IsCorrectCalculation())
            {
                // The field is placed on page 1 and copies the calculation's validity; every "3"
                // is removed from the Typ text.
                RecognitionResult calcSystem = new RecognitionResult();
                calcSystem.Page = 1;
                calcSystem.ItemName = "Kalkulationssystem";
                calcSystem.Valid = kalkulation.Valid;
                calcSystem.Text = kalkulation.Typ.ToString().Replace("3", "");

                // An existing Kalkulationssystem field is kept, and the new one is discarded.
                if(!results.Fields.ContainsKey(calcSystem.ItemName))
                {
                    results.Fields.Add(calcSystem.ItemName, calcSystem);
                }
            }
        }       

        public static bool IsCorrectCalculation(this Endsummenkalkulation calculation)
        {
            // A calculation counts only when at least one of Arbeitslohn, Lackierung, Ersatzteile
            // or Nebenkosten has a sub-entry.
            if(calculation.Arbeitslohn.Untertypen.Count==0 && calculation.Lackierung.Untertypen.Count==0 && calculation.Ersatzteile.Untertypen.Count==0 && calculation.Nebenkosten.Untertypen.Count==0)
            {
                return false;
            }
            return true;
        }

        public static bool HasCalculation(this RecognitionResultSet results)
        {
            // Same test as IsCorrectCalculation, applied to the calculation stored under the
            // Kalkulation variable.
            var c = (Endsummenkalkulation)results.Variables["Kalkulation"];
            if (c.Arbeitslohn.Untertypen.Count == 0 && c.Lackierung.Untertypen.Count == 0 && c.Ersatzteile.Untertypen.Count == 0 && c.Nebenkosten.Untertypen.Count == 0)
            {
                return false;
            }
            return true;
        }
    }
}
