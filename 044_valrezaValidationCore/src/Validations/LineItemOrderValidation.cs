/*
 * Adds only a pre-check to the order position checks of its base class. The check requires an
 * initialized repository, a doctype other than the literal "Lieferschein" and an invoice line-item
 * table with at least one row; validation itself is left to the inherited behaviour.
 */
using System;
using System.Linq;
using valreza.Validation.Core.Input;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Validations;
using valreza.CaptureThis.Common.Validations.Attachments;
using valreza.Validation.IRepositories;
using valreza.Validation.Core.Properties;

namespace valreza.Validation.Core.Validations
{
    public class LineItemOrderValidation: OrderPositionValidationBase
    {
        public LineItemOrderValidation()
        {
            Name = "LineItemOrderNoValidation";
        }

        protected override bool PreValidationCheck(ValidationInputContainer container)
	    {
            if (Config.ValidationRepository == null || !Config.ValidationRepository.Initialized)
            {
                return false;
            }
            if (container.Doctype.Value == "Lieferschein")
            {
                return false;
            }
            var x = container.GetLineItemTable("Invoice Line Items");
            if (x == null || x.Rows.Count <= 0)
		    {
			    return false;
		    }
		    return true;
	    }
    }
}
