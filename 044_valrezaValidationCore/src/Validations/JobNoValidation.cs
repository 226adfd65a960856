/*
 * Job number validation on top of the ERP validation base: the constructor sets its name, and
 * Validate hands the whole check to a helper, passing the container's job number, two sender
 * numbers, job-number check status, net total, currency, job-number check field and the
 * validation's configuration.
 */
using valreza.Learning.Domain.Validation;
using valreza.AF.Common;
using Ninject;
using valreza.AF.Common.Logging;
using Ninject.Extensions.Conventions;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.ValueObjects;
using valreza.Translation.Service;
using valreza.Validation.IRepositories;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Validation.Core.Validations
{
    [ProductManagementCategory("Validierung")]
    [ProductManagementCategory("Sachliche Prüfung")]
    public class JobNoValidation : ERPValidationBase
    {

        public JobNoValidation()
        {
            Name = "JobNoValidation";
        }

        protected override bool Validate(ValidationInputContainer container)
        {

            // A new helper is created on each call, so nothing held by the helper carries over
            // between validations; its boolean result is returned unchanged.
            JobNoCheckHelper helper = new ();
            bool success = helper.CheckJobNo(container, 
                                            container.JobNumber, 
                                            container.SenderNumber, 
                                            container.SenderNumber2,
                                            container.JobNumberCheckStatus,
                                            container.NetTotal,
                                            container.Currency,
                                            container.JobNumberCheck,
                                            Config);
            return success;
        }

    }
}
