/*
 * Adds to LineItemConditionBase a per-row check that an order position number is present with safe
 * validity, for conditions that validate order positions.
 */
using valreza.CaptureIntelligence.Services.CustomSettings.Conditions.BookingConditions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    public abstract class OrderPositionsLineItemConditionBase : LineItemConditionBase
    {
        /// <summary>
        /// Returns false and logs when the row has no cell for the field or the cell's value is
        /// null. Row numbers in messages are 1-based, so row.Index 0 is reported as row 1.
        /// </summary>
        protected bool CheckRowForOrderPositionNo(LineItemDataRow row, Field fieldToCheckToBeFilled)
        {
            var cell = row[fieldToCheckToBeFilled.Name];
            if (cell == null || cell.InternalValue == null)
            {
                WriteLog(string.Format(Constants.Zeile_p0_Positionsnummer_p1_nicht_vorhanden, row.Index + 1, fieldToCheckToBeFilled.Name), "Error");
                return false;
            }

            if (!cell.Validity.IsSafe())
            {
                // A value whose validity is not safe is still accepted when it comes from the
                // Business source or equals 9999.
                if (cell.RecognitionSource != RecognitionSource.Business && cell.InternalValue.ToString() != "9999")
                {
                    WriteLog(Constants.Zeile_p0_Positionsnummer_p1_nicht_sicher_p3, new[] { (row.Index + 1).ToString(), cell.InternalValue.ToString(), cell.Validity.ToString() }, "Error", "TU", ResolveAction.TU_Absender_Feldertraining_pruefen);
                    return false;
                }
            }

            return true;
        }
    }
}
