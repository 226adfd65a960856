using System.Linq;
using valreza.CaptureThis.Common.Doctypes;
using Xunit;

// The tests bind their services in the shared kernel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace valreza.TallaDex.Tests
{
    public class SplitRowAmountFormatTests
    {
        [Fact]
        public void SplitRowDiscountAmountIsFormattedLikeTheOtherAmounts()
        {
            var root = TallaDexXmlExportTests.Export(StandardDoctype.InvoiceFi, ("19", 100m, 119m, "H"));

            var row = root.Element("objlist_ERKONTROLLE").Element("obj_ERKONTROLLE").Element("objlist_ERSPLITT").Elements("obj_ERSPLITT").Single();
            Assert.Equal("119,00", row.Element("skfbetrag").Value);
        }
    }
}
