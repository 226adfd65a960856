using System;
using valreza.Learning.Domain.Entities.Barcode;
using Xunit;

namespace valreza.Learning.Core.Services.Tests
{
    public class BarcodeTests
    {
        // The pattern spells out prefix, year, year postfix and counter; only the zeros set the counter's width.
        [Fact]
        public void TheCounterTakesTheWidthOfThePatternWithoutTheYearPostfix()
        {
            var config = new BarcodeConfig { BarcodePrefix = "RE", WriteYearAfterPrefix = true, BarcodeYearPostfix = "-", BarcodePattern = "REYY-00000", IsCounterActive = true };

            Assert.Equal("RE" + DateTime.Now.Year % 100 + "-00042", new BarcodeFactory().CreateBarcode(config, 42));
        }
    }
}
