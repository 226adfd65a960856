/*
 * Flags an invoice date that lies too far in the future, and checks it only when the date is
 * present. PreValidationCheck stops on an empty invoice date. Validate compares the day part
 * against today plus Config.MaxDaysInFuture and marks the field Unsafe with a translated message
 * when the date is later. Validate returns true whether or not it flagged the date.
 */
using valreza.AF.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.Validation.Core.Input;

using Ninject;

using System;

namespace valreza.Validation.Core.Validations
{
    public class InvoiceInvoiceDate : NonAmountValidationBase
    {
        public InvoiceInvoiceDate()
        {
            Name = "InvoiceInvoiceDate";
        }

        [PreConditionDescription("[InvoiceDate]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.InvoiceDate.IsEmpty)
            {
                return false;
            }

            return true;
        }

        [ValidationDescription("[InvoiceDate] <= [Date]")]
        [CellExampleHeadlineDescription("[InvoiceDate] [Date]")]
        [CellExampleDescription("[SAFE] 01.12.2001 <=01.06.2014; [WRONG] 01.12.2051 <=01.06.2014")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Both sides are cut to the day, so time of day plays no part; with MaxDaysInFuture at
            // 3, today plus 3 passes and today plus 4 is flagged.
            if (container.InvoiceDate.Value.Date > DateTime.Now.Date.AddDays(Config.MaxDaysInFuture))
            {
                var msg = IoC_Kernel.Kernel.Instance.Get<ITranslationService>().Translate(TranslationKeys.Validation_Date_Future, TranslationKeys.Validation_Date_Future);
                container.InvoiceDate.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.Calculation, msg);
            }

            return true;
        }
    }
}
