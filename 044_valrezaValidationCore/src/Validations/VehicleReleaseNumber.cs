/*
 * Searches the releases stored for a license plate for one whose total amount and mileage lie
 * within configured tolerances of the recognized net total and mileage, and writes its release
 * number into the container. PreValidationCheck needs an initialized repository, a non-empty plate
 * string, and non-empty mileage and net total fields. Unlike the other plate rules, it does not
 * require the plate to be marked safe by database.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
    /// <summary>
    /// Looks up a release number matching license plate number, mileage and net total.
    /// </summary>
    public class VehicleReleaseNumber : ValidationBase
    {
        /// <inheritdoc />
        public VehicleReleaseNumber()
        {
            Name = "VehicleReleaseNumber";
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

            // precheck mileage and license plate arguments
            if (string.IsNullOrEmpty(container.LicensePlateNo.Value) || container.Mileage.IsEmpty || container.NetTotal.IsEmpty)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// This is the same normalization as in the other plate rules: A;123 becomes A 123, A;B;123
        /// becomes A-B 123, and other inputs stay unchanged.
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

        /// <inheritdoc />
        [ValidationDescription("[LicensePlateNo] + [ValidationRepository] [THEN] [Mileage] - [Mileage] = 0 [NetTotal] - [TotalAmount] = 0 ", true)]
        [CellExampleHeadlineDescription("[LicensePlateNo] [ValidationRepository] [Mileage] [Mileage] [Result] [NetTotal] [TotalAmount] [Result]")]
        [CellExampleDescription("[SAFE] 12345 Found 212.450 -212.450 =0 750 -750 =0; [WRONG] 45612 Found 212.450 -139.000 =73.450 400 -600 =-200")]
        protected override bool Validate(ValidationInputContainer container)
        {
            var licensePlate = ConvertLicensePlate(container.LicensePlateNo.Value);
            var releaseNumbers = ValidationRepository.GetReleases(licensePlate);
            // Releases are tried in the order the repository returns them, and the first one
            // within both tolerances wins.
            foreach (var release in releaseNumbers)
            {
                var productList = new List<decimal?>();
                // The amount tolerance is a percentage of each release's own total. With 10
                // percent and a total of 750 it is 75, so a net total of 800 passes and 850 fails.
                productList.Add(Config.ReleaseTotalValueTolerancePercent / 100.0m);
                productList.Add(release.TotalAmount);

                var product = productList.CalculateProduct(Config.RoundProduct, Config.RoundProductDecimals);
                // A release whose tolerance cannot be computed is skipped.
                if (product == null)
                    continue;

                // A missing net total or mileage is compared as 0, and the mileage difference must
                // not exceed ReleaseMileageTolerance.
                if ((System.Math.Abs(container.NetTotal.Value.GetValueOrDefault() - release.TotalAmount) > product) || 
                    (System.Math.Abs(container.Mileage.Value.GetValueOrDefault() - release.Mileage) > Config.ReleaseMileageTolerance))
                {
                    continue;
                }

                container.ReleaseNumber.Value = release.ReleaseNumber;
                container.ReleaseNumber.CalculatedValue = release.ReleaseNumber;
                container.ReleaseNumber.Validity = ValidityContainer.SafeByDatabase;

                container.ReleaseNumber.Validity.Message = string.Format("Betrag: {0}; Kilometerstand: {1}", ConvertReleaseTotal(release.TotalAmount), System.Convert.ToString(release.Mileage));

                break;
            }

            // Success is returned whether or not a release matched; no match leaves ReleaseNumber
            // unchanged.
            return true;
        }

        private string ConvertReleaseTotal(decimal total)
        {
            // The amount is formatted with the current culture, so the decimal separator may be a
            // comma or a point.
            return string.Format("{0:0.00} €", total);
        }
    }
}
