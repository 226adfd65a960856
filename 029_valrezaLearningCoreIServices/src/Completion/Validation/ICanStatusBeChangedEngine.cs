/*
 * Decides from a field and its current and new validity whether validation may change the field's
 * status.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Core.IServices.Completion.Validation
{
    public interface ICanStatusBeChangedEngine
    {
        bool CanBeChangedByValidation(Field field, ValidityContainer currentValidityState,
            ValidityContainer newValidatedState);
    }
}
