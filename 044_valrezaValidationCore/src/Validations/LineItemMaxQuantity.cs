/*
 * For every line item, either fills an empty quantity with 1, if the profile asks for it, or marks
 * a quantity above one million in absolute size as wrong. The check always returns true.
 */
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Validation;
using System;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Validation.Core.Validations
{
    public class LineItemMaxQuantity : ValidationBase
    {
        public LineItemMaxQuantity()
        {
            Name = "LineItemMaxQuantity";
        }

        protected override bool Validate(ValidationInputContainer container)
        {
            var quantityDefault = 1;
            var maxQuantity = 1000000.0m;

            foreach (var lineItem in container.LineItems.Rows)
            {
                if (lineItem.Count.IsEmpty)
                {
                    // The profile setting is read for each empty row and defaults to false, so
                    // empty quantities stay empty unless the setting is switched on.
                    var setEmptyCountToOne = Config.Profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Validation_SetEmptyQuantityToOne, false);
                    if (setEmptyCountToOne)
                    {
                        lineItem.Count.Value = quantityDefault;
                        lineItem.Count.Validity = ValidityContainer.UnsafeByCalculation;
                        lineItem.Count.RecognitionSource = RecognitionSource.Calculated;
                    }
                }
                else if (lineItem.Count.Value.HasValue && Math.Abs(lineItem.Count.Value.Value) > maxQuantity)
                {
                    lineItem.Count.Validity = ValidityContainer.WrongByCalculation;
                }
            }

            return true;
        }
    }
}
