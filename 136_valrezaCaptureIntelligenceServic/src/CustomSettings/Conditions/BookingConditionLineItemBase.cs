/*
 * Adds two line item helpers to the booking condition base: a comparison of the header gross
 * amount with a line item table's amounts, and a data row test. The comparison is delegated to
 * BookingConditionHelper, with the recognized doctype and the profile's line item tolerance
 * supplied from the base class.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Workflow.Core;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    public abstract class BookingConditionLineItemBase : BookingConditionBase
    {
        protected bool TableAmountAndGrossEqual(Field fieldGross, LineItemDataTable table, out decimal grossByField, out decimal calculatedGross)
        {
            var valid = false;
            var resultGross = GetResultByInternalName(fieldGross.InternalName);
            Learning.Domain.Entities.Doctypes.Doctype doctype = null;
            ValidityContainer validity = null;
            // Only the recognized doctype is used; the validity result and the returned bool are
            // discarded, so an invalid doctype does not stop the comparison.
            ValidateDoctype(out doctype, out validity, true);

            var tolerance = GetToleranceForLineItems();

            BookingConditionHelper bookingConditionHelper = new BookingConditionHelper();
            // The header result is passed on as looked up and may be null if the gross field has
            // no result; the helper sets both out amounts for the caller's messages.
            valid = bookingConditionHelper.TableAmountAndGrossEqual(table, out grossByField, out calculatedGross, resultGross, tolerance, doctype);

            return valid;
        }

        protected bool IsDataRow(LineItemDataRow row, LineItemTable lineItemTable)
        {
            return row.IsDataRow(lineItemTable);
        }
    }
}
