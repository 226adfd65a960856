using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Barcode;
using System;
using System.Linq;
using System.Numerics;
using System.Text;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// \class BarcodeFactory
    /// Builds a barcode with the given Barcode Configuration
    /// </summary>
    public class BarcodeFactory
    {
        /// <summary>
        /// Creates the barcode from the given configuration
        /// </summary>
        /// <param name="barcodeConfig"></param>
        /// <param name="currentCounterValue"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public string CreateBarcode(BarcodeConfig barcodeConfig, BigInteger currentCounterValue, IGetFieldText data = null)
        {
            // A negative counter is rejected because the "D" format would add a minus sign to the
            // barcode.
            if (currentCounterValue < 0)
                throw new ArgumentOutOfRangeException("currentCounterValue");
            var barcodeBuilder = new StringBuilder();
            var fieldTextBuilder = new FieldTextBuilder();



            //add text
            barcodeBuilder.Append(fieldTextBuilder.CreateText(barcodeConfig.BarcodePrefix, data));

            //add year
            if (barcodeConfig.WriteYearAfterPrefix)
            {
                // The year is the last two digits of the local clock, e.g. 2024 gives "24". Years
                // ending in 00–09 give a single digit, because the int is appended without
                // padding.
                var twoDigitYear = DateTime.Now.Year % 100;
                barcodeBuilder.Append(twoDigitYear);
            }

            //append the postfix of the year 
            if (!string.IsNullOrWhiteSpace(barcodeConfig.BarcodeYearPostfix))
            {
                // The year postfix is appended even when WriteYearAfterPrefix is off.
                barcodeBuilder.Append(
                    fieldTextBuilder.CreateText(barcodeConfig.BarcodeYearPostfix, data));
            }

            //add counter only if it is checked to use it
            if (barcodeConfig.IsCounterActive)
            {

                //find the pattern string, and strip prefix, year and postfix from it
                var pattern = barcodeConfig.BarcodePattern;
                if (!string.IsNullOrWhiteSpace(barcodeConfig.BarcodePrefix) &&
                    pattern.StartsWith(barcodeConfig.BarcodePrefix))
                {
                    // Replace removes every occurrence of the prefix, not just the leading one.
                    // The prefix is removed from the pattern, so the pattern holds the literal
                    // prefix text, not the rendered field text.
                    pattern = pattern.Replace(barcodeConfig.BarcodePrefix, "");
                }
                if (barcodeConfig.WriteYearAfterPrefix)
                {
                    // "YY" in the pattern is only a placeholder for the year. It is removed so
                    // that it does not count toward the counter width.
                    pattern = pattern.Replace("YY", "");
                }
                if (!string.IsNullOrWhiteSpace(barcodeConfig.BarcodePostfix) &&
                    pattern.EndsWith(barcodeConfig.BarcodePostfix))
                {
                    // Replace again removes every occurrence of the postfix. The year postfix is
                    // stripped below, so it does not widen the counter.
                    pattern = pattern.Replace(barcodeConfig.BarcodePostfix, "");
                }
                if (!string.IsNullOrWhiteSpace(barcodeConfig.BarcodeYearPostfix))
                {
                    pattern = pattern.Replace(barcodeConfig.BarcodeYearPostfix, "");
                }

                //get the int value with the format based on the given pattern ex. 0019, 000194
                var intString = !string.IsNullOrEmpty(pattern)
                                    ? currentCounterValue.ToString("D" + pattern.Length)
                                    : currentCounterValue.ToString();

                barcodeBuilder.Append(intString);
            }

            //add the postFix
            barcodeBuilder.Append(
                fieldTextBuilder.CreateText(barcodeConfig.BarcodePostfix, data));

            var barcode = barcodeBuilder.ToString();

            return barcode;
        }
    }
}
