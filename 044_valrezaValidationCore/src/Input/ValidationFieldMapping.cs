/*
 * Declares a description attribute with an extra ToCheck flag, plus static tables that map field
 * names, as written, to ValidationInputFieldProperties values.
 */
using System.Collections.Generic;

namespace valreza.Validation.Core.Input
{
    /// <summary>
    /// Only the two-argument constructor sets ToCheck; the other constructors leave it false.
    /// </summary>
    public class CodeDescription : System.ComponentModel.DescriptionAttribute
    {

        public CodeDescription()
            : base()
        {
        }

        public CodeDescription(string description)
            : base(description)
        {
        }

        public CodeDescription(string description, bool toCheck)
            : base(description)
        {
            ToCheck = toCheck;
        }

        public bool ToCheck { get; set; }
    }

    public static class ValidationFieldMapping
    {

        /// <summary>
        /// Ten entries. A duplicate key in any of these initializers would throw when the class is
        /// first used.
        /// </summary>
        public static Dictionary<string, ValidationInputFieldProperties> VehicleMapping = new Dictionary<string, ValidationInputFieldProperties>()
        {
            { "Hersteller", ValidationInputFieldProperties.Manufacturer },
            { "Fahrzeugart", ValidationInputFieldProperties.BasicType },
            { "Typ", ValidationInputFieldProperties.MainType },
            { "Untertyp", ValidationInputFieldProperties.SubType },
            { "Aufbau", ValidationInputFieldProperties.CarBody },
            { "Anzahl Türen", ValidationInputFieldProperties.Doors },
            { "Motorart", ValidationInputFieldProperties.FuelType },
            { "Hubraum", ValidationInputFieldProperties.Displacement },
            { "Leistung", ValidationInputFieldProperties.Power },
            { "HSN", ValidationInputFieldProperties.HSN }
        };

        /// <summary>
        /// InvoiceMapping and AmountMapping start empty, so lookups in them find nothing unless
        /// entries are added at run time.
        /// </summary>
        public static Dictionary<string, ValidationInputFieldProperties> InvoiceMapping = new Dictionary<string, ValidationInputFieldProperties>()
        {

        };

        public static Dictionary<string, ValidationInputFieldProperties> AmountMapping = new Dictionary<string, ValidationInputFieldProperties>()
        {

        };

        /// <summary>
        /// Holds the same ten entries as VehicleMapping plus TSN.
        /// </summary>
        public static Dictionary<string, ValidationInputFieldProperties> WOMMapping = new Dictionary<string, ValidationInputFieldProperties>()
        {
            { "Hersteller", ValidationInputFieldProperties.Manufacturer },
            { "Fahrzeugart", ValidationInputFieldProperties.BasicType },
            { "Typ", ValidationInputFieldProperties.MainType },
            { "Untertyp", ValidationInputFieldProperties.SubType },
            { "Aufbau", ValidationInputFieldProperties.CarBody },
            { "Anzahl Türen", ValidationInputFieldProperties.Doors },
            { "Motorart", ValidationInputFieldProperties.FuelType },
            { "Hubraum", ValidationInputFieldProperties.Displacement },
            { "Leistung", ValidationInputFieldProperties.Power },
            { "HSN", ValidationInputFieldProperties.HSN },
            { "TSN", ValidationInputFieldProperties.TSN }
        };
    }
}
