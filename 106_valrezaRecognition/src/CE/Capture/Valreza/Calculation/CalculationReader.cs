/*
 * Reads cost subtypes out of a final-total calculation taken from a recognition result set.
 * SetCalculation must run first, because it stores the calculation that every lookup reads.
 * GetSubtype maps an amount type to one calculation section through GetKalkulationstyp, then
 * GetSubType searches that section's subtypes by name. Any gap along the way, such as no stored
 * calculation, an unsupported amount type, a missing list or no match, gives null instead of an
 * exception.
 */
using System.Linq;
using valreza.Recognition;
using valreza.Recognition.Analyzer;
using valreza.Recognition.Recognition.Analyzer;

namespace CE.Capture.Valreza.Calculation
{
    public class CalculationReader
    {
        public Untertyp GetSubtype(string name, VehicleAmountType amountType)
        {
            // Empty names are rejected as well as null, so a lookup with "" throws rather than
            // returning null.
            if (string.IsNullOrEmpty(name))
            {
                throw new System.ArgumentNullException("The name of the subtype cannot be null");
            }
            Kalkulationstyp kDaten = GetKalkulationstyp(amountType);
            Untertyp subtype = GetSubType(name, kDaten);

            return subtype;
        }

        public Untertyp GetSubType(string name, valreza.Recognition.Recognition.Analyzer.Kalkulationstyp typ)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new System.ArgumentNullException("The name of the subtype cannot be null");
            }
            if (typ != null && typ.Untertypen != null)
            {
                // Names are compared exactly and case-sensitively; with duplicate names the first
                // in list order wins.
                return typ.Untertypen.FirstOrDefault((c) => c.Name == name);
            }
            return null;
        }

        public Kalkulationstyp GetKalkulationstyp(VehicleAmountType amountType)
        {
            Kalkulationstyp kalk;

            // With no stored calculation every amount type, even one outside the switch, returns
            // null before the default case could throw.
            if (Calculation == null)
            {
                return null;
            }

            switch (amountType)
            {
                case VehicleAmountType.Lohnkosten:
                    kalk = Calculation?.Arbeitslohn;
                    break;
                case VehicleAmountType.Nebenkosten:
                    kalk = Calculation?.Nebenkosten;
                    break;
                case VehicleAmountType.Lackkosten:
                    kalk = Calculation?.Lackierung;
                    break;
                case VehicleAmountType.SonstigeKosten:
                    // not supported on kalk
                    kalk = null;
                    break;
                case VehicleAmountType.Ersatzteile:
                    kalk = Calculation?.Ersatzteile;
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException("amountType");
            }

            return kalk;
        }
        public Endsummenkalkulation Calculation { get; set; }


        public bool SetCalculation(RecognitionResultSet resultSet)
        {
            // Cleared first so that a failed call leaves no calculation from an earlier result set
            // behind.
            Calculation = null;
            if (resultSet != null && resultSet.Variables != null && resultSet.Variables.ContainsKey("Kalkulation"))
            {
                // The stored variable must be an Endsummenkalkulation; any other type makes this
                // cast throw InvalidCastException.
                Calculation = (Endsummenkalkulation)resultSet.Variables["Kalkulation"];
                return true;
            }
            return false;
        }

        public void Sample()
        {
            // Each nullable value is read only after its null check, since a subtype may carry
            // only some of them.
            Untertyp subtype = GetSubtype("SVS1", VehicleAmountType.Lohnkosten);

            if (subtype != null)
            {
                if (subtype.Gesamt != null)
                {
                    decimal gesamt = subtype.Gesamt.Value;
                }
                if (subtype.Prozent != null)
                {
                    decimal gesamt = subtype.Prozent.Value;
                }
                if (subtype.AnzahlZe != null)
                {
                    decimal gesamt = subtype.AnzahlZe.Value;
                }
                if (subtype.Zeiteinheit != null)
                {
                    decimal gesamt = subtype.Zeiteinheit.Value;
                }
                if (subtype.Std != null)
                {
                    decimal gesamt = subtype.Std.Value;
                }
            }

            subtype = GetSubtype("Lackiermaterial", VehicleAmountType.Lackkosten);
            if (subtype != null)
            {
                if (subtype.Gesamt != null)
                {
                    decimal gesamt = subtype.Gesamt.Value;
                }
                if (subtype.Prozent != null)
                {
                    decimal gesamt = subtype.Prozent.Value;
                }
            }
        }

    }

}
