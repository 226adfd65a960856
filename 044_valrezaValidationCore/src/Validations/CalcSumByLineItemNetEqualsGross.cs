/*
 * When none of the VAT or net part fields (Vat1, Vat2, Net1, Net2) hold a value but a gross total
 * exists, this rule checks whether the line items' net amounts add up to that gross total. If they
 * do, the document is treated as untaxed. The gross total is marked as confirmed by calculation,
 * and its value is copied into NetTotal and Net3. PreValidationCheck gates the rule, so Validate
 * only runs on documents without part amounts.
 */
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
    /// <summary>
    /// dient dazu wenn es keine steuern und net und vat felder gibt mann aber eine gross menge hat diese auch zu setzen.
    /// </summary>
    public class CalcSumByLineItemNetEqualsGross : ValidationBase
    {
        public CalcSumByLineItemNetEqualsGross()
        {
            Name = "CalcSumByLineItemNetEqualsGross";
        }

        [PreConditionDescription("[ValidationRepository]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // A value in any part field means the tax split is already known, so the rule stays
            // out.
            if (!container.Vat1.IsNullOrDefault || !container.Vat2.IsNullOrDefault ||
                !container.Net1.IsNullOrDefault || !container.Net2.IsNullOrDefault)
            {
                return false;
            }

            // Without a gross total there is nothing to compare the line sum against.
            if (container.GrossTotal.IsEmpty)
            {
                return false;
            }

            return true;
        }

        //cannot add new fields during the validations, only setting values in existing Fields!!!!!!
        protected override bool Validate(ValidationInputContainer container)
        {
            var lineItemsTable = container.GetLineItemTable("Invoice Line Items");
            // An empty line item table changes nothing and still counts as success.
            if (lineItemsTable.Rows.Any())
            {
                var sumOverAll =
                    lineItemsTable.Rows.GetSum(x => x.TotalPriceNetAfterDiscount.ValueNotNullOrDefault);

                // Example: rows of 60 and 40 give 100, which matches a gross total of 100. A gross
                // of 119 would fail this test, and nothing would be written.
                if (sumOverAll.IsSimilar(container.GrossTotal.Value, Config.SumTolerance))
                {
                    // An existing NetTotal that differs from the gross total conflicts with "net
                    // equals gross". The rule then gives up without touching any field.
                    if (container.NetTotal.HasValue && !container.NetTotal.ValueNotNullOrDefault.IsSimilar(container.GrossTotal.Value, Config.SumTolerance))
                    {
                        return false;//calc gibt es schon schon vorhanden.
                    }
                    container.GrossTotal.Validity = ValidityContainer.SafeByCalculation;
                    container.NetTotal.Value = container.GrossTotal.Value;
                    container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                    // Both derived fields are tagged SenderTraining as their recognition source,
                    // not just given a calculated validity.
                    container.NetTotal.RecognitionSource = RecognitionSource.SenderTraining;
                    container.Net3.Value = container.GrossTotal.Value;
                    container.Net3.Validity = ValidityContainer.SafeByCalculation;
                    container.Net3.RecognitionSource = RecognitionSource.SenderTraining;
                }
            }
            
            // This is also reached when the line sum does not match, so only a conflicting
            // NetTotal yields false.
            return true;
        }
    }
}
