/*
 * Reads the shared CII sample through XmlFreeformRecognition. Header and line values must land on
 * their fields, while values no mapping claims are collected separately.
 */
using System;
using System.Linq;
using System.Text;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Enums;
using valreza.ElectronicDataInterchange.SchemaMapper;
using valreza.Translation.Service;
using Ninject;
using Xunit;

namespace valreza.ElectronicDataInterchange.Tests
{
    public class XmlFreeformRecognitionTests
    {
        [Fact]
        public void InvoiceValuesAreMappedOntoFieldsAndTheRestIsCollected()
        {
            // A real translation service is bound in the global kernel before the recognition
            // runs.
            Kernel.Instance.Rebind<ITranslationService>().To<TranslationService>();
            var xml = Encoding.UTF8.GetBytes(ValidatorTests.Cii.Replace("GRAND", "119.00"));

            var results = new XmlFreeformRecognition().GetValuesFromXmlFile(xml, FileTypeVersion.CII_Invoice_3_0, false);

            Assert.Equal("RE-4711", results["InvoiceNumber"].Single().Value);
            // The format-102 date string comes back as a DateTime value, and amounts come back as
            // decimals.
            Assert.Equal(new DateTime(2025, 3, 9), results["InvoiceDate"].Single().Value);
            Assert.Equal(119.00m, results["Gross"].Single().Value);
            // Line items are keyed by the LineID of the invoice line, here 1.
            var line = results.LineItems[1];
            Assert.Equal("Schrauben", line["Description"].Single().Value);
            Assert.Equal(2m, line["Quantity"].Single().Value);
            Assert.Equal("1", line["TotalPrice"].Single().LinePositionNo);
            // Values no mapping claimed are kept; mapped ones are not repeated there.
            var unmapped = results.UnmappedValues.Values.SelectMany(v => v).Select(v => v.Value).ToList();
            Assert.Contains("Bitte zahlen", unmapped);
            Assert.DoesNotContain("RE-4711", unmapped);
        }
    }
}
