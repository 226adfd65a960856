/*
 * Flags a performance date that lies too far in the future, and allows a whole year ahead for one
 * document type. PreValidationCheck stops on an empty performance date. Validate picks the allowed
 * lead in days, compares only day parts against today plus that lead, and marks the field Unsafe
 * with a translated message when the date is later. Validate returns true in either case and never
 * marks the date Safe.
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
    public class InvoicePerformanceDate : NonAmountValidationBase
    {
        public InvoicePerformanceDate()
        {
            Name = "InvoicePerformanceDate";
        }

        [PreConditionDescription("[PerformanceDate]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.PerformanceDate.IsEmpty)
            {
                return false;
            }

            return true;
        }

        [ValidationDescription("[PerformanceDate] <= [Date]")]
        [CellExampleHeadlineDescription("[PerformanceDate] [Date]")]
        [CellExampleDescription("[SAFE] 01.12.2001 <=01.06.2014; [WRONG] 01.12.2051 <=01.06.2014")]
        protected override bool Validate(ValidationInputContainer container)
        {
            var maxDaysInFuture = Config.MaxDaysInFuture;
            // Doctype is compared only when it holds a value; any other doctype, or none, keeps
            // Config.MaxDaysInFuture as the allowed lead.
            if (container.Doctype.ValueIsEmpty == false && container.Doctype.Value == "Auftragsbestätigung")
            {
                maxDaysInFuture = 365; // im Zeitraum von einem Jahr kann eine Leistung erbracht werden
            }

            // The HasValue check repeats the precondition, so a null Value is skipped instead of
            // dereferenced.
            if (container.PerformanceDate.Value.HasValue && container.PerformanceDate.Value.Value.Date > DateTime.Now.Date.AddDays(maxDaysInFuture))
            {
                var msg = IoC_Kernel.Kernel.Instance.Get<ITranslationService>().Translate(TranslationKeys.Validation_PerformanceDate_Future, TranslationKeys.Validation_PerformanceDate_Future);
                container.PerformanceDate.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.Calculation, msg);
            }

            return true;
        }
    }
}
