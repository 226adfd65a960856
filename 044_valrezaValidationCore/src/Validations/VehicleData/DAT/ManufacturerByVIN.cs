/*
 * Confirms an already present manufacturer against the first three characters of the VIN using the
 * validation repository. It changes only the Manufacturer field's validity, never its value, and
 * runs only when the repository is initialized and both VIN and Manufacturer hold non-empty
 * strings.
 */
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.VehicleData.DAT
{
    public class ManufacturerByVIN : ValidationBase
    {
        public ManufacturerByVIN()
        {
            Name = "ManufacturerByVIN";
        }

        /// <inheritdoc />
        [PreConditionDescription("[ValidationRepository] [VIN] [Manufacturer]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {   
            // precheck repository
            if ((ValidationRepository == null) || (!ValidationRepository.Initialized))
            {
                return false;
            }

            if (!container.VIN.Equals(ValidationInputField<string>.Empty) && !string.IsNullOrEmpty(container.VIN.Value) && !container.Manufacturer.Equals(ValidationInputField<string>.Empty) && !string.IsNullOrEmpty(container.Manufacturer.Value))
            {
                return true;
            }

            return false;
        }

        /// <inheritdoc />
        [ValidationDescription("[VIN] + [ValidationRepository] [THEN] [Manufacturer]")]
        [CellExampleHeadlineDescription("[VIN] [ValidationRepository] [Manufacturer]")]
        [CellExampleDescription("[SAFE] VIN Found Toyota; [WRONG] VIN ? ?")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // A VIN shorter than three characters would make Substring throw, so the rule returns
            // false instead.
            if (container.VIN.Value.Length < 3)
            {
                return false;
            }

            var manufacturerened = container.VIN.Value.Substring(0, 3);
            // When the repository reports a mismatch, the method returns false and the earlier
            // validity stays.
            if (ValidationRepository.ManufacturerCorrectByVIN(container.Manufacturer.Value, manufacturerened))
            {
                container.Manufacturer.Validity = ValidityContainer.SafeByDatabase;
                return true;
            }

            return false;
        }
    }
}
