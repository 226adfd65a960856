using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Moq;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Training;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.TimeLog;
using valreza.Learning.Core.Services.LineItems.Training;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Files;
using Xunit;

namespace valreza.Learning.Core.Services.Tests
{
    [Collection("Kernel")]
    public class LineItemTrainingTests
    {
        [Fact]
        public void ALineItemRuleIsStoredInANewSetOnceTheUnselectedWordInItsRegionIsAllowed()
        {
            Modules.Register();
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            File.WriteAllText(file,
                "<!--XML document generated using CaptureThis! Internal OCR FORMAT-->\n" +
                "<document><version>1.0</version><source file=\"invoice.tif\" /><pages>\n" +
                "<page page=\"1\" dpix=\"300\" dpiy=\"300\" width=\"2480\" height=\"3508\">\n" +
                "<wd l=\"200\" t=\"1000\" r=\"400\" b=\"1040\">A-100</wd><wd l=\"600\" t=\"1000\" r=\"800\" b=\"1040\">Rabatt</wd>\n" +
                "</page></pages></document>");
            var learningFile = new LearningFile { ArchiveId = "A-4711" };
            learningFile.Files.Add(new valreza.Learning.Domain.Entities.Files.File { Id = 12 });
            var multiPages = new Mock<IMultiPageService>();
            multiPages.Setup(m => m.GetMultiPage(learningFile, It.IsAny<Profile>())).Returns(new MultiPageResultReaderFactory().Create(file));
            Kernel.Instance.Rebind<IMultiPageService>().ToConstant(multiPages.Object);
            var lineItems = new Mock<ILineItemService>();
            lineItems.Setup(l => l.GetAllTrainedLineItemsForFingerprintAndTableGroupedBySet(5, 3)).Returns(new Dictionary<int, List<TrainedLineItem>>());
            lineItems.Setup(l => l.Insert(It.IsAny<TrainedLineItemSet>())).Callback((TrainedLineItemSet set) => set.Id = 40);
            lineItems.Setup(l => l.Insert(It.IsAny<TrainedLineItem>())).Callback((TrainedLineItem item) => item.Id = 41);
            Kernel.Instance.Rebind<ILineItemService>().ToConstant(lineItems.Object);
            // The unit of work that the region check opens reads nothing from the learning database.
            var learningDatabase = new Mock<valreza.Data.IDBConnectionFactory>();
            learningDatabase.Setup(f => f.Create()).Returns(new Mock<valreza.Data.IDBConnection>().Object);
            Kernel.Instance.Rebind<valreza.Data.IDBConnectionFactory>().ToConstant(learningDatabase.Object);
            Kernel.Instance.Rebind<ISystemLogService>().ToConstant(new Mock<ISystemLogService>().Object);
            Kernel.Instance.Rebind<ITimeLogService>().ToConstant(new Mock<ITimeLogService>().Object);
            var rule = new TrainedLineItem { FileId = 12, LineItemRegion = new Rectangle(100, 950, 1500, 150) };
            rule.Data.TrainedCells[7] = new TrainedLineItemCellData { FieldId = 7, Page = 1, Region = Rectangle.FromLTRB(200, 1000, 400, 1040), OcrItem = new OcrItem { Text = "A-100", Page = 1 } };
            var training = Kernel.Instance.Get<ILineItemTrainingService>();
            var table = new LineItemTable { Id = 3 };

            // "Rabatt" lies in the rule's region but in none of its cells: without a listener that allows it, nothing is stored.
            Assert.False(training.Train(rule, learningFile, new Profile(), 5, table, TrainControlMode.None, "", out bool insert, 1));
            lineItems.Verify(l => l.Insert(It.IsAny<TrainedLineItem>()), Times.Never());
            var found = new List<string>();
            training.ItemsInEmptyRegionsFound += (sender, e) => { found.AddRange(e.OcrItems.ConvertAll(o => o.Text)); e.CanContain = true; };

            Assert.True(training.Train(rule, learningFile, new Profile(), 5, table, TrainControlMode.None, "", out insert, 1));
            File.Delete(file);

            Assert.Equal(new[] { "Rabatt" }, found);
            Assert.True(insert);
            Assert.Equal(3, rule.TableId);
            // The conflict check looked at the fingerprint's stored rules of this table.
            lineItems.Verify(l => l.GetAllTrainedLineItemsForFingerprintAndTableGroupedBySet(5, 3));
            lineItems.Verify(l => l.Insert(It.Is<TrainedLineItemSetLineItemData>(d => d.TrainedLineItemId == 41 && d.TrainedLineItemSetId == 40)));
        }

        [Fact]
        public void ANewLineItemRuleGetsTheFileOfItsTrainingAndIsCheckedForUnselectedWords()
        {
            Modules.Register();
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            File.WriteAllText(file,
                "<!--XML document generated using CaptureThis! Internal OCR FORMAT-->\n" +
                "<document><version>1.0</version><source file=\"invoice.tif\" /><pages>\n" +
                "<page page=\"1\" dpix=\"300\" dpiy=\"300\" width=\"2480\" height=\"3508\">\n" +
                "<wd l=\"200\" t=\"1000\" r=\"400\" b=\"1040\">A-100</wd><wd l=\"600\" t=\"1000\" r=\"800\" b=\"1040\">Rabatt</wd>\n" +
                "</page></pages></document>");
            var learningFile = new LearningFile { ArchiveId = "A-4711" };
            learningFile.Files.Add(new valreza.Learning.Domain.Entities.Files.File { Id = 12 });
            var multiPages = new Mock<IMultiPageService>();
            multiPages.Setup(m => m.GetMultiPage(learningFile, It.IsAny<Profile>())).Returns(new MultiPageResultReaderFactory().Create(file));
            Kernel.Instance.Rebind<IMultiPageService>().ToConstant(multiPages.Object);
            var learningDatabase = new Mock<valreza.Data.IDBConnectionFactory>();
            learningDatabase.Setup(f => f.Create()).Returns(new Mock<valreza.Data.IDBConnection>().Object);
            Kernel.Instance.Rebind<valreza.Data.IDBConnectionFactory>().ToConstant(learningDatabase.Object);
            // A rule that was never stored has no file yet.
            var rule = new TrainedLineItem { LineItemRegion = new Rectangle(100, 950, 1500, 150) };
            rule.Data.TrainedCells[7] = new TrainedLineItemCellData { FieldId = 7, Page = 1, Region = Rectangle.FromLTRB(200, 1000, 400, 1040), OcrItem = new OcrItem { Text = "A-100", Page = 1 } };

            Assert.False(Kernel.Instance.Get<ILineItemTrainingService>().Train(rule, learningFile, new Profile(), 5, new LineItemTable { Id = 3 }, TrainControlMode.None, "", out bool insert, 1));
            File.Delete(file);

            Assert.Equal(12, rule.FileId);
        }
    }
}
