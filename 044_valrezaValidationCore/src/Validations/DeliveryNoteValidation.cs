/*
 * Runs the delivery note check on the document header. The container's number, status, net total
 * and net cost of goods go to DeliveryNoteCheckHelper, and its boolean result is returned as the
 * validation result.
 */
using System.Collections.Concurrent;
using valreza.CaptureThis.Common.Recognition;
using valreza.Translation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
    public class DeliveryNoteValidation : ERPValidationBase
    {
        public DeliveryNoteValidation()
        {
            Name = "DeliveryNoteValidation";
        }

        protected override bool Validate(ValidationInputContainer container)
        {
            var helper = new DeliveryNoteCheckHelper();
            var result = helper.CheckDeliveryNote(container, container.DeliveryNoteNumber, container.DeliveryCheckStatus, container.NetTotal, container.CostOfGoodsNet, Config);
            return result;
        }
    }
}
