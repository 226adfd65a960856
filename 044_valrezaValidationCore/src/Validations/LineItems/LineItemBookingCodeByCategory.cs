/*
 * Fills in each line item's category from a fixed lookup keyed on its booking code.
 * PreValidationCheck lets the run go ahead only when there is at least one row. Validate walks the
 * rows, asks GetCategoryByBookingCode for a category and writes it to the row's Category, flagging
 * the row as changed. Rows whose booking code is blank, or not in the table, keep the category
 * they already had.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.LineItems
{
    /// <summary>
    /// This validation sets the category of each line item based on its booking code
    /// </summary>
    public class LineItemBookingCodeByCategory : ValidationBase
    {
        public LineItemBookingCodeByCategory()
        {
            // Name is set to the class name as a literal string.
            this.Name = "LineItemBookingCodeByCategory";
        }

        [PreConditionDescription("[LineItems]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // With no line items there is nothing to categorise, so the validation is not run.
            if (container.LineItems.Rows.Count <= 0)
            {
                return false;
            }

            return true;
        }

        [ValidationDescription("[BookingCode] [THEN] [Category]")]
        [CellExampleHeadlineDescription("[BookingCode] [Category]")]
        [CellExampleDescription("[SAFE] Windschutzscheibe Ersatzteil; [WRONG] test 'leer'")]
        protected override bool Validate(ValidationInputContainer container)
        {
            //amount of line items, positions in invoice
            foreach (var lineItem in container.LineItems.Rows)
            {
                // A blank or whitespace-only code cannot match any case in the lookup, so the row
                // is skipped before the call.
                if (string.IsNullOrWhiteSpace(lineItem.BookingCode.Value))
                {
                    continue;
                }
                var category = this.GetCategoryByBookingCode(lineItem.BookingCode.Value);

                // An empty string from the lookup means the code is unknown; the row's category is
                // then left as it was and the row is not flagged.
                if (string.IsNullOrEmpty(category) == false)
                {
                    // Value and CalculatedValue are both set so the two stay equal; e.g. booking
                    // code "Montage" puts "Lohn" into each.
                    lineItem.Category.Value = category;
                    lineItem.Category.CalculatedValue = category;
                    // Marks the row as modified by this validation.
                    lineItem.RowValuesChanged = true;
                }
            }

            // Always reports success, even when no row received a category.
            return true;
        }

        /// <summary>
        /// Maps an exact booking code to its category; a C# string switch compares ordinally and
        /// case-sensitively, so "montage" or a code with extra spaces falls to the default.
        /// </summary>
        private string GetCategoryByBookingCode(string bookingCode)
        {
            switch (bookingCode)
            {
                // Several codes share one category; e.g. the three cases here all return
                // "Ersatzteil".
                case "Windschutzscheibe":
                    return "Ersatzteil";

                case "Seitenscheibe":
                    return "Ersatzteil";

                case "Heckscheibe":
                    return "Ersatzteil";

                case "Montage":
                    return "Lohn";

                case "Zusatzarbeiten":
                    return "Lohn";

                case "Reinigung Splitter-Beseitigung":
                    return "Lohn";

                case "Klebesatz":
                    return "Ersatzteil";

                case "Haftgrund":
                    return "Ersatzteil";

                case "Aktivator":
                    return "Ersatzteil";

                case "Leiste":
                    return "Ersatzteil";

                case "Abdeckung":
                    return "Ersatzteil";

                case "Klebefolie":
                    return "Ersatzteil";

                case "Clip/Klammer":
                    return "Ersatzteil";

                case "Feinstaubplakette":
                    return "Ersatzteil";

                case "Scheinwerfer":
                    return "Ersatzteil";

                case "Spiegel":
                    return "Ersatzteil";

                case "Ersatzteile":
                    return "Ersatzteil";

                case "Nebenkosten":
                    return "Nebenkosten";

                case "Distanzstück":
                    return "Ersatzteil";

                case "Blinker":
                    return "Ersatzteil";

                case "Leuchte":
                    return "Ersatzteil";

                case "Scheibenwischer":
                    return "Ersatzteil";

                // Codes with spaces, slashes or umlauts must match character for character,
                // including the spaces around each slash.
                case "TÜV / AU / Auslagen":
                    return "TÜV";

                case "Abdichtung":
                    return "Ersatzteil";

                case "Applikator":
                    return "Ersatzteil";

                case "Kennschild":
                    return "Ersatzteil";

                case "Primer":
                    return "Ersatzteil";

                case "Altglasentsorgung":
                    return "Lohn";

                case "Messer":
                    return "Ersatzteil";

                case "Folien":
                    return "Ersatzteil";

                case "Steinschlagreparatur":
                    return "Lohn";

                case "Frachtkosten":
                    return "Nebenkosten";

                case "Lackierung":
                    return "Lackierung";

                case "Tönungsfolie":
                    return "Ersatzteil";

                case "ÖL / Ölfilter":
                    return "Ersatzteil";

                case "Vignette":
                    return "Ersatzteil";

                case "Kulanz":
                    return "Kulanz";

                case "Lackmaterial":
                    return "Lackierung";

                case "Verbringung":
                    return "Verbringung";

                case "Klein- und Hilfsmaterial":
                    return "Ersatzteil";

                case "Hilfsstoffe PKW W-Scheibe/RW-Scheibe":
                    return "Ersatzteil";

                case "Festpreis":
                    return "Festpreis";

                case "Sensor":
                    return "Ersatzteil";

                case "Bühne":
                    return "Ersatzteil";

                // Some codes map to a category of a different name, e.g. "Rabatt" to "Kulanz", and
                // "Lackmaterial" above to "Lackierung".
                case "Rabatt":
                    return "Kulanz";

                case "Aufschlag":
                    return "Ersatzteil";

                case "Sonstige Glasfremde Positionen":
                    return "Ersatzteil";

                // Unknown codes return an empty string rather than null, which Validate reads as
                // no category.
                default: return "";
            }
        }
    }
}
