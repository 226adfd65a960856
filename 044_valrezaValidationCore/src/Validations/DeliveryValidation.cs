/*
 * Runs the delivery check as a named validation listed under two product management categories.
 * Validate hands the container's delivery note number, order number, net total, net cost of goods
 * and delivery status fields to a new DeliveryCheckHelper and returns its result.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.Validation;
using valreza.Learning.Domain.Validation.FactualCheck;
using valreza.Translation;

namespace valreza.Validation.Core.Validations
{
    [ProductManagementCategory("Sachliche Prüfung")]
    [ProductManagementCategory("Validierung")]
    public class DeliveryValidation : ERPValidationBase
    {
        public DeliveryValidation()
        {
            Name = "DeliveryValidation";
        }

        protected override bool Validate(ValidationInputContainer container)
        {
            // No input row is passed, so the row-match fallback shows N/A as row text unless the
            // matched value supplies its own.
            var helper = new DeliveryCheckHelper();

            var result = helper.CheckDeliveryData(container, container.DeliveryNoteNumber, container.OrderNo, container.DeliveryCheckStatus,
                         container.NetTotal, container.CostOfGoodsNet, container.DeliveryCheck, Config, null);

            return result;
        }
    }
}
