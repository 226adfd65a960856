using System.Linq;
using Moq;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.Services.LineItems.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using Xunit;

namespace valreza.Learning.Core.Services.Tests
{
    [Collection("Kernel")]
    public class LineItemTests
    {
        [Fact]
        public void RecognizedHeadAndSumRowsLeaveTheLineItemTable()
        {
            Kernel.Instance.Rebind<ILogService>().ToConstant(new Mock<ILogService>().Object);
            var types = new Mock<ILineItemTypeService>();
            types.Setup(t => t.GetLineItemType(1)).Returns(new LineItemType { InternalName = "Data" });
            types.Setup(t => t.GetLineItemType(2)).Returns(new LineItemType { InternalName = "Headline" });
            types.Setup(t => t.GetLineItemType(3)).Returns(new LineItemType { InternalName = "Sum" });
            var table = new LineItemDataTable("Invoice Line Items", 1);
            table.Columns.Add("ArticleNo", "ArticleNo", new string[0], 0);
            foreach (var (typeId, text) in new[] { (2, "Artikel"), (1, "A-1"), (0, "A-2"), (3, "Summe") })
            {
                var row = table.CreateNewRow();
                row.LineItemTypeId = typeId;
                row.AddDataCell("ArticleNo", text, text);
            }

            new LineItemDataRowFilter().RemoveNonDataRows(table, types.Object);

            Assert.Equal(new[] { "A-1", "A-2" }, table.Select(r => r.GetOrCreateCell("ArticleNo").Text).ToArray());
        }
    }
}
