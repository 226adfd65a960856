/*
 * Picks the fields that act as reference sums for a line item table: the columns to be summed and
 * the header fields that hold the expected totals. Both methods branch on the table name. For the
 * three named tables they keep only fields whose internal names are in a fixed list. For any other
 * table they take every field for which CanBeUsedForCalculation is true. Header candidates come
 * from the doctype when one with a positive id is found, otherwise from the chosen profile's
 * relevant fields.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Files;
using Ninject;

namespace valreza.LearningTool.LineItems.V2
{
    public static class ReferenceSumFieldResolverForLineItems
    {
        public static IEnumerable<Field> GetReferenceSumColumnFieldsByLineItemTable(LineItemTable lineItemTable)
        {
            var referenceSumFields = new List<Field>();

            // Columns from referenceSum
            var columns = lineItemTable.GetColumns().FindAll(field => field.CanBeUsedForCalculation());
            List<string> fieldNames = null;

            switch (lineItemTable.TableName)
            {
                case "Order Confirmation Line Items":
                    fieldNames = new List<string> { "TotalPrice", "TotalPriceGross", "Quantity" };
                    break;
                case "Delivery note Line Items":
                    fieldNames = new List<string> { "TotalPrice", "TotalPriceGross", "Quantity", "NetWeight", "GrossWeight" };
                    break;
                case "Invoice Line Items":
                    fieldNames = new List<string> { "TotalPrice", "TotalPriceGross", "Quantity" };
                    break;
                default:
                    fieldNames = new List<string>();
                    // For unnamed tables every calculable column is added here and fieldNames
                    // stays empty, so the filter below adds nothing and no column is listed twice.
                    referenceSumFields.AddRange(lineItemTable.GetColumns().Where(x => x.CanBeUsedForCalculation()));
                    break;
            }

            // Result order follows the table's column order, not the name list. For "Invoice Line
            // Items", a calculable "NetWeight" column is dropped, while it would be kept for
            // "Delivery note Line Items".
            referenceSumFields.AddRange(columns.FindAll(f => (fieldNames != null) && fieldNames.Contains(f.InternalName)));

            return referenceSumFields;
        }

        public static IEnumerable<Field> GetReferenceSumHeaderFieldsByLineItemTable(LineItemTable lineItemTable)
        {
            // A doctype chosen in the session takes precedence over the one derived from the
            // learning file.
            var doctype = TrainingSession.Instance.ChosenDoctype ??
                          TrainingSession.Instance.LearningFile.GetDoctypeForLearningTool();

            var profileService = IoC_Kernel.Kernel.Instance.Get<Learning.Core.IServices.IProfileService>();

            var profile = WorkingObject.Instance.ChosenProfile;

            var referenceSumFields = new List<Field>();

            // A null doctype or one with an id of 0 or below falls back to the profile's fields.
            var possibleHeaderFields = (doctype != null && doctype.Id > 0)
                ? IoC_Kernel.Kernel.Instance.Get<Learning.Core.IServices.IDoctypeService>()
                    .GetFieldsForDoctype(doctype.Id)
                : profileService.GetRelevantFieldsForProfile(profile);

            List<string> fieldNames = null;

            // Import/Export/DE/Header Fields
            switch (lineItemTable.TableName)
            {
                case "Order Confirmation Line Items":
                    fieldNames = new List<string>
                    {
                        "NetTotal",
                        InternalNameFieldMapper.Gross,
                        "TotalQuantity",
                        "InvoiceValueOfGoods"
                    };
                    break;
                case "Delivery note Line Items":
                    fieldNames = new List<string>
                    {
                        "NetTotal",
                        InternalNameFieldMapper.Gross,
                        "TotalQuantity",
                        "NetTotalWeight",
                        "GrossTotalWeight"
                    };
                    break;
                case "Invoice Line Items":
                    fieldNames = new List<string>
                    {
                        "NetTotal",
                        InternalNameFieldMapper.Gross,
                        "TotalQuantity"
                    };
                    break;
                default:
                    fieldNames = new List<string>();
                    var relevantFields =
                        profileService.GetRelevantFieldsForProfile(profile).Where(field => field.CanBeUsedForCalculation());
                    // In this branch the header filter below matches nothing, so the result is
                    // just the profile's calculable fields.
                    referenceSumFields.AddRange(relevantFields ?? Enumerable.Empty<Field>());
                    break;
            }

            // Header Fields
            var headerFields = possibleHeaderFields.FindAll(field => (fieldNames != null) && fieldNames.Contains(field.InternalName));

            referenceSumFields.AddRange(headerFields ?? Enumerable.Empty<Field>());

            return referenceSumFields;
        }
    }
}
