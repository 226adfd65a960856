/*
 * Enriches the container with vehicle data from the validation repository once the license plate
 * has been confirmed there. PreValidationCheck requires an initialized repository and a plate
 * whose validity equals ValidityContainer.SafeByDatabase, which is the state
 * VehicleLicensePlateExists sets when it finds the plate, so that rule has to run first. Validate
 * normalizes the plate, fetches matching vehicles and copies manufacturer, engine displacement,
 * engine performance and VIN into their fields.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Learning.Domain.Validation.FactualCheck;
using valreza.Validation.Core.Input;
using valreza.Validation.IRepositories;

namespace valreza.Validation.Core.Validations
{
    /// <summary>
    /// Looks up more data in the DAT database based on the license plate.
    /// </summary>
    public class VehicleDataByLicense : ValidationBase
    {
        /// <inheritdoc />
        public VehicleDataByLicense()
        {
            Name = "VehicleDataByLicense";
        }

        /// <inheritdoc />
        [PreConditionDescription("[ValidationRepository] [LicensePlateNo]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // precheck repository
            if ((ValidationRepository == null) || (!ValidationRepository.Initialized))
            {
                return false;
            }

            // precheck license plate
            if (container.LicensePlateNo.Equals(ValidationInputField<string>.Empty)
                || container.LicensePlateNo.Validity != ValidityContainer.SafeByDatabase || string.IsNullOrEmpty(container.LicensePlateNo.Value))
            {
                return false;
            }

            return true;
        }

        /// <inheritdoc />
        [ValidationDescription("[LicensePlateNo] [THEN] [Manufacturer] [EngineDisplacement] [EnginePerformance] [VIN]")]
        [CellExampleHeadlineDescription("[LicensePlateNo] [Manufacturer] [EngineDisplacement] [EnginePerformance] [VIN]")]
        [CellExampleDescription("[SAFE] ?; [WRONG] ?")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Semicolon-separated plate parts are joined before the lookup; see
            // ConvertLicensePlate.
            var licensePlate = ConvertLicensePlate(container.LicensePlateNo.Value);
            List<VehicleTransferData> vehicles = ValidationRepository.GetVehicleByLicense(licensePlate);
            // Only a single match is used. Zero or several vehicles leave every field untouched,
            // yet the method still returns true.
            if (vehicles.Count == 1)
            {

                // Each value is copied only when the record has one, overwriting the recognized
                // value, the calculated value and the validity together; a missing value keeps the
                // recognized one.
                var manufacturer = vehicles[0].Manufacturer;
                if (manufacturer != null)
                {
                    container.Manufacturer.Validity = ValidityContainer.SafeByDatabase;
                    container.Manufacturer.Value = manufacturer;
                    container.Manufacturer.CalculatedValue = manufacturer;
                }

                var engineDisplacement = vehicles[0].EngineDisplacement;
                if (engineDisplacement.HasValue)
                {
                    container.EngineDisplacement.Validity = ValidityContainer.SafeByDatabase;
                    container.EngineDisplacement.Value = engineDisplacement;
                    container.EngineDisplacement.CalculatedValue = engineDisplacement;
                }

                var enginePerformance = vehicles[0].EnginePerformance;
                if (enginePerformance.HasValue)
                {
                    container.EnginePerformance.Validity = ValidityContainer.SafeByDatabase;
                    container.EnginePerformance.Value = enginePerformance;
                    container.EnginePerformance.CalculatedValue = enginePerformance;
                }

                var vin = vehicles[0].VIN;
                if (vin != null)
                {
                    container.VIN.Validity = ValidityContainer.SafeByDatabase;
                    container.VIN.Value = vin;
                    container.VIN.CalculatedValue = vin;
                }
            }

            // The rule reports success even when nothing was found, so a lookup miss never fails
            // validation.
            return true;
        }

        /// <summary>
        /// Two parts A;123 become "A 123", and three parts A;B;123 become "A-B 123". A plate
        /// without semicolons, or with four or more parts, is returned unchanged.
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
