/*
 * Confirms the recognized mileage against the vehicle registered under the license plate, using
 * the validation repository. The rule runs only after the plate has been marked safe by database
 * and when a mileage is present. On a repository match the mileage is marked safe by database;
 * otherwise its validity is left unchanged.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
    /// <summary>
    /// Checks whether the given mileage belongs to the vehicle with the given license plate number.
    /// </summary>
    public class VehicleMileage : ValidationBase
    {
        /// <inheritdoc />
        public VehicleMileage()
        {
            Name = "VehicleMileage";
        }

        /// <inheritdoc />
        [PreConditionDescription("[ValidationRepository] [LicensePlateNo] [Mileage]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // precheck repository
            if (ValidationRepository == null)
            {
                return false;
            }

            // precheck mileage and license plate arguments
            if (container.Mileage.IsEmpty || container.LicensePlateNo.Equals(ValidationInputField<string>.Empty) 
                || container.LicensePlateNo.Validity != ValidityContainer.SafeByDatabase || string.IsNullOrEmpty(container.LicensePlateNo.Value))
            {
                return false;
            }

            return true;
        }

        /// <inheritdoc />
        [ValidationDescription("[LicensePlateNo] + [Mileage] = [ValidationRepository]")]
        [CellExampleHeadlineDescription("[LicensePlateNo] [Mileage] [ValidationRepository]")]
        [CellExampleDescription("[SAFE] 12345 212.450 Found; [WRONG] 45612 212.450 ?")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // The plate is normalized as in the other vehicle rules; for example, A;B;123 becomes
            // A-B 123.
            var licensePlate = ConvertLicensePlate(container.LicensePlateNo.Value);

            // The mileage is cast to int, so any fraction is dropped, and a null value is passed
            // as -1.
            if (ValidationRepository.IsMileageOfVehicle(licensePlate, (int)(container.Mileage.Value ?? -1)))
            {
                container.Mileage.Validity = ValidityContainer.SafeByDatabase;
            }

            // Success is reported even when the repository finds no match, so a mismatch never
            // fails validation.
            return true;
        }

        /// <summary>
        /// Only two or three semicolon-separated parts are rewritten; anything else passes through
        /// unchanged.
        /// </summary>
        private string ConvertLicensePlate(string licensePlate)
        {
            if (licensePlate.IndexOf(';') >= 0)
            {
                var licensePlateArray = licensePlate.Split(';');
                if (licensePlateArray.Length == 2)
                {
                    return licensePlateArray[0] + " " + licensePlateArray[1];
                }
                else if (licensePlateArray.Length == 3)
                {
                    return licensePlateArray[0] + "-" + licensePlateArray[1] + " " + licensePlateArray[2];
                }
            }

            return licensePlate;
        }
    }
}
