/*
 * Derives the manufacturer from the first three characters of the VIN through a repository lookup.
 * PreValidationCheck requires an initialized repository and a non-empty VIN, and Validate writes
 * any result into the Manufacturer field.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.VehicleData.DAT
{
    public class GetManufacturerByVIN : ValidationBase
    {
        public GetManufacturerByVIN()
        {
            Name = "GetManufacturerByVIN";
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

            // The VIN must differ from ValidationInputField<string>.Empty and hold a non-empty
            // string; the Manufacturer field is not checked here.
            if (!container.VIN.Equals(ValidationInputField<string>.Empty) && !string.IsNullOrEmpty(container.VIN.Value))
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
            // The precondition checks only that the VIN is not empty, so a shorter VIN is
            // rejected here.
            if (container.VIN.Value.Length < 3)
            {
                return false;
            }

            // For example, a VIN beginning with ABC is looked up by the key ABC.
            var manufacturerByVIN = container.VIN.Value.Substring(0, 3);
            var manufacturerKeyNo = ValidationRepository.GetManufacturerByVin(manufacturerByVIN);

            if (manufacturerKeyNo != null)
            {
                // A found key overwrites any recognized manufacturer and is marked safe by
                // database. A null result returns false and leaves the field as it was.
                container.Manufacturer.Value = manufacturerKeyNo;
                container.Manufacturer.Validity = ValidityContainer.SafeByDatabase;
                return true;
            }

            return false;
        }
    }
}
