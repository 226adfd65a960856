/*
 * Tests InvoiceReader.FillProperties, which sets the model properties whose names match the names
 * of schema mapper results and returns the filled object. The tests check that the first value of
 * a name wins, unmatched names are skipped, a value that can't be converted leaves the other
 * properties set, and decimal text in dot or German format converts under a German culture.
 */
using System;
using System.Collections.Generic;
using valreza.ElectronicDataInterchange.SchemaMapper;
using valreza.HumanReadableRepresentation.Model;
using Xunit;

namespace valreza.HumanReadableRepresentation.Tests
{
    public class InvoiceReaderTests
    {
        [Fact]
        public void MappedValuesFillTheModelByPropertyName()
        {
            // Two results carry InvoiceNumber; only the first may reach the model.
            var results = new List<SchemaMapperResult>
            {
                new SchemaMapperResult("InvoiceNumber") { Value = "RE-2025-03-0009-01" },
                new SchemaMapperResult("InvoiceNumber") { Value = "second value is ignored" },
                new SchemaMapperResult("InvoiceDate") { Value = new DateTime(2025, 3, 9) },
                new SchemaMapperResult("OrderNumber") { Value = "matches no property name" },
            };

            var data = InvoiceReader.FillProperties(new DocumentData(), results);

            Assert.Equal("RE-2025-03-0009-01", data.InvoiceNumber);
            Assert.Equal(new DateTime(2025, 3, 9), data.InvoiceDate);
            // OrderNumber doesn't match the property name OrderNo, so that property stays null.
            Assert.Null(data.OrderNo);
            // Properties not named in the results keep the model's own default.
            Assert.Equal("€", data.CurrencyUnit);
        }

        [Fact]
        public void AFailedConversionLeavesTheOtherPropertiesFilled()
        {
            var results = new List<SchemaMapperResult>
            {
                new SchemaMapperResult("Quantity") { Value = null },
                new SchemaMapperResult("TaxRate") { Value = 19 },
                new SchemaMapperResult("Description") { Value = "Schrauben" },
            };

            var item = InvoiceReader.FillProperties(new InvoiceItem(), results);

            // A null value leaves Quantity at 0, while the later TaxRate of int 19 still becomes
            // 19m.
            Assert.Equal(0m, item.Quantity);
            Assert.Equal(19m, item.TaxRate);
            Assert.Equal("Schrauben", item.Description);
        }

        [Fact]
        public void ADotDecimalAmountKeepsItsValueUnderACommaCulture()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // de-DE reads a comma as the decimal mark and a dot as the thousands mark, so
            // culture-bound parsing of "1234.50" would give a different number.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                var results = new List<SchemaMapperResult>
                {
                    new SchemaMapperResult("TotalPrice") { Value = "1234.50" },
                    new SchemaMapperResult("UnitPrice") { Value = "1.234,50" },
                };

                var item = InvoiceReader.FillProperties(new InvoiceItem(), results);

                // "1234.50" and "1.234,50" must both become 1234.50.
                Assert.Equal(1234.50m, item.TotalPrice);
                Assert.Equal(1234.50m, item.UnitPrice);
            }
            finally
            {
                // Restores the culture so later tests on this thread are not affected.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
