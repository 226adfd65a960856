using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Moq;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using Xunit;

namespace valreza.Learning.Core.Services.Tests
{
    [Collection("Kernel")]
    public class ReceiverRecognitionTests
    {
        [Fact]
        public void TheReceiverNamedInTheAddressRegionIsFoundInTheOrganisationList()
        {
            var document = Recognize("ReceiverOrganizationvalreZa3", "ReceiverRegion", (service, container) => service.RecognizeReceiver(container, new List<OrganizationvalreZaAddressType>()));

            Assert.Equal("1000", document.Results["ReceiverOrganizationvalreZa3"].Text);
        }

        [Fact]
        public void TheReceiverOfGoodsNamedInItsRegionIsWrittenToItsFields()
        {
            var document = Recognize("ReceiverOfGoods", "ReceiverOfGoodsRegion", (service, container) => service.RecognizeReceiverOfGoods(container));

            Assert.Equal("1000", document.Results["ReceiverOfGoods"].Text);
        }

        private static RecognitionDocument Recognize(string levelFieldName, string regionFieldName, Action<IAddressesRecognitionService, RecognitionContainer> recognize)
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            File.WriteAllText(file,
                "<!--XML document generated using CaptureThis! Internal OCR FORMAT-->\n" +
                "<document><version>1.0</version><source file=\"invoice.tif\" /><pages>\n" +
                "<page page=\"1\" dpix=\"300\" dpiy=\"300\" width=\"2480\" height=\"3508\">\n" +
                "<wd l=\"200\" t=\"400\" r=\"600\" b=\"440\">Stadtwerke</wd><wd l=\"620\" t=\"400\" r=\"1000\" b=\"440\">Musterstadt</wd>\n" +
                "<wd l=\"200\" t=\"460\" r=\"600\" b=\"500\">Hauptstraße</wd><wd l=\"620\" t=\"460\" r=\"700\" b=\"500\">1</wd>\n" +
                "</page></pages></document>");
            var reader = new MultiPageResultReaderFactory().Create(file);
            File.Delete(file);
            Modules.Register();
            // The organisation list of level 3 and its rows are in SQL Server: the test builds them.
            var list = new ValueList(8) { InternalName = levelFieldName, Columns = new List<ValueListColumn>(), ValueListDescription = new ValueListDescription() };
            list.Columns.Add(new ValueListColumn { ColumnName = "Key", ColIndex = 0 });
            list.Columns.Add(new ValueListColumn { ColumnName = "Company", ColIndex = 1 });
            list.ValueListDescription.ValueListColumnDescriptions.Add(new ValueListColumnDescription { ColumnName = "Key", ValueListColumnType = ValueListColumnType.Pointbased });
            list.ValueListDescription.ValueListColumnDescriptions.Add(new ValueListColumnDescription { ColumnName = "Company", ValueListColumnType = ValueListColumnType.SearchValue, FieldTypeIds = { 4 }, UseForColumnValueForRecognition = true });
            var rows = new List<ValueListRow>();
            foreach (var (key, company) in new[] { ("1000", "Stadtwerke Musterstadt"), ("2000", "Gaswerke Beispielheim") })
                rows.Add(new ValueListRow { Id = rows.Count + 1, ClientId = 1, Values = { [0] = key, [1] = company } });
            var rowService = new Mock<IValueListServiceTemp>();
            rowService.Setup(r => r.LoadRows(It.IsAny<IValueList>(), It.IsAny<ValueListRow.ValueListRowGroupLoadType>())).Returns(rows);
            Kernel.Instance.Rebind<IValueListServiceTemp>().ToConstant(rowService.Object);
            var level3 = new Field(30) { Name = levelFieldName, InternalName = levelFieldName, UseForRecognition = true, ValueType = FieldValueType.GetValueType(FieldValueType.Value.ValueList) };
            level3.ValueLists.Add(list);
            var regionField = new Field(50) { Name = regionFieldName, InternalName = regionFieldName };
            var fields = new Mock<IFieldService>();
            fields.Setup(f => f.GetFields()).Returns(new List<Field> { level3 });
            fields.Setup(f => f.GetFieldByInternalName(It.IsAny<string>())).Returns((string name) => name == level3.InternalName ? level3 : name == regionField.InternalName ? regionField : new Field { Name = name, InternalName = name });
            Kernel.Instance.Rebind<IFieldService>().ToConstant(fields.Object);
            var fieldTypes = new Mock<IFieldTypeService>();
            fieldTypes.Setup(t => t.GetFieldtype(4)).Returns(new SpecialFormatFieldType { Id = 4, Name = "Company", InternalName = "Company" });
            Kernel.Instance.Rebind<IFieldTypeService>().ToConstant(fieldTypes.Object);
            Kernel.Instance.Rebind<valreza.Learning.Core.IServices.Log.ILogService>().ToConstant(new Mock<valreza.Learning.Core.IServices.Log.ILogService>().Object);
            var profile = new Profile();
            var profiles = new Mock<IProfileService>();
            profiles.Setup(p => p.GetDefaultProfile()).Returns(profile);
            profiles.Setup(p => p.GetRelevantFieldsForProfile(profile)).Returns(new List<Field> { level3 });
            profiles.Setup(p => p.GetRelevantFieldIdsForProfile(profile)).Returns(new List<int> { level3.Id });
            Kernel.Instance.Rebind<IProfileService>().ToConstant(profiles.Object);
            // The host program binds its learning processor (as 034 does).
            Kernel.Instance.Rebind<ILearningProcessor>().ToConstant(new Mock<ILearningProcessor>().Object);
            // The writer takes the found key's row from the list's search cache (SQL Server as well).
            var cache = new Mock<valreza.Learning.Domain.ValueObjects.Addresses.IDatabaseSearchCache>();
            cache.Setup(c => c.GetEntryByKey("1000", 1, null, It.IsAny<bool>())).Returns(new ValueRow(list.InternalName, "1000", 1));
            var valueLists = new Mock<IValueListService>();
            valueLists.Setup(v => v.GetValueListByName(levelFieldName, false)).Returns(list);
            valueLists.Setup(v => v.CreateDatabaseSearchCache(list, false)).Returns(cache.Object);
            Kernel.Instance.Rebind<IValueListService>().ToConstant(valueLists.Object);
            // The translations are in SQL Server: the keys stand for their texts.
            var translations = new Mock<valreza.Translation.Service.ITranslationService>();
            translations.Setup(t => t.Translate(It.IsAny<string>())).Returns((string key) => key);
            Kernel.Instance.Rebind<valreza.Translation.Service.ITranslationService>().ToConstant(translations.Object);
            // The receiver's address region, trained on the page: its words are the page's.
            var region = new OcrItem { Region = new System.Drawing.Rectangle(200, 400, 800, 100), Page = 1 };
            region.InnerItems.AddRange(reader.OcrPages[0].Words);
            var document = new RecognitionDocument { ClientId = 1 };
            document.Results[regionFieldName] = new RecognitionResult(RecognitionSource.SenderTraining, 50, regionFieldName) { LinkedOcrItem = region, Page = 1, Region = region.Region };
            var container = new RecognitionContainer(document) { MultiPageResultReader = reader, Profile = profile };

            recognize(Kernel.Instance.Get<IAddressesRecognitionService>(), container);
            return document;
        }

        [Fact]
        public void TheClassifiedItemsAreExportedUnderTheColumnsOfTheirTypes()
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var items = new ClassificationItemList();
            foreach (var (type, text) in new[] { (ClassificationItemType.Name, "Meier"), (ClassificationItemType.ZipCode, "80331") })
                items.Add(new ClassificationItem { TypeRating = { Type = type }, RecognitionNormalizationItem = new RecognitionNormalizationItem(new OcrItem { Text = text }, RecognitionSource.Ocr) });

            OrganizationLevel.MatchOeResultListToCsv.Export(new OrganizationvalreZaMatchResultList(), "B-1", folder, items, "");

            var lines = File.ReadAllLines(Path.Combine(folder, "B-1.csv"));
            Assert.Equal("\"OeLevel\";\"OeUnit\";\"OU2\";\"OU3\";\"OU4\";\"OU5\";\"OU6\";\"NullThings\";\"Salutation\";\"Title\";\"FirstName\";\"Name\";\"Company\";\"Description\";\"Street\";\"ZipCode\";\"City\";\"State\";\"Country\"", lines[1]);
            Assert.Equal("\"Meier\"", lines[2].Split(';')[11]);
            Assert.Equal("\"80331\"", lines[2].Split(';')[15]);
            Directory.Delete(folder, true);
        }

        // A receiver region whose postal code carries its country's letters ("CH 8001"): country, zip, city and street are all read.
        [Fact]
        public void ALetterPrefixedPostalCodeGivesCountryZipCityAndStreet()
        {
            var fields = new AddressDataFields();
            int id = 60;
            foreach (var property in typeof(AddressDataFields).GetProperties())
                property.SetValue(fields, new Field(++id) { Name = "Receiver" + property.Name, InternalName = "Receiver" + property.Name });
            var fieldService = new Mock<IFieldService>();
            fieldService.Setup(f => f.GetAddressDataFields(OrganizationvalreZaRecognitionTarget.Receiver)).Returns(fields);
            var region = new OcrItem { Page = 1 };
            region.InnerItems.Add(new OcrItem { Text = "Empfänger", Page = 1 });
            foreach (var (text, line, left) in new[] { ("Muster", 1, 100), ("AG", 1, 300), ("Bahnhofstrasse", 2, 100), ("12", 2, 500), ("CH", 3, 100), ("8001", 3, 200), ("Zürich", 3, 400) })
                region.InnerItems.Add(new OcrItem { Text = text, Line = line, Page = 1, Region = new System.Drawing.Rectangle(left, line * 50, text.Length * 20, 30) });
            var document = new RecognitionDocument { ClientId = 1 };

            new Addresses.Recognition.AddressDataInRegionExtractor(fieldService.Object).SetAddressDataByRegion(document, OrganizationvalreZaRecognitionTarget.Receiver,
                new List<RecognitionResult> { new RecognitionResult(RecognitionSource.Ocr) { LinkedOcrItem = region, Page = 1 } });

            Assert.Equal("CH", document.GetPossibleResults(fields.Country).Single().Text);
            Assert.Equal("8001", document.GetPossibleResults(fields.Zip).Single().Text);
            Assert.Equal("Zürich", document.GetPossibleResults(fields.City).Single().Text);
            Assert.Equal("Bahnhofstrasse 12", document.GetPossibleResults(fields.Street).Single().Text);
        }

        // Company lines out of order on the page: each RecCompany slot gets the line at its place from the top.
        [Fact]
        public void TheReceiverCompanyLinesFollowTheirOrderOnThePage()
        {
            var results = new Dictionary<string, RecognitionResult>();
            foreach (var (name, top) in new[] { ("RecCompany", 200), ("RecCompany2", 300), ("RecCompany3", 100) })
                results[name] = new RecognitionResult { FieldName = name, Text = "Zeile " + top, Page = 1, Region = new System.Drawing.Rectangle(100, top, 400, 30) };

            Addresses.Recognition.ReceiverNameOrderFixLogic.FixOrderOfReceiverNames(results);

            Assert.Equal(new[] { "Zeile 100", "Zeile 200", "Zeile 300" }, new[] { "RecCompany", "RecCompany2", "RecCompany3" }.Select(name => results[name].Text));
        }

        // A house number range followed by a single number after a comma.
        [Fact]
        public void AHouseNumberRangeEndsAtTheComma()
        {
            new Addresses.Recognition.StreetHouseNoSplitter().Split("Hauptstraße 12-14, 16", out var street, out var houseNumbers);

            Assert.Equal("Hauptstraße", street);
            Assert.Equal("12,13,14,16", houseNumbers);
        }
    }
}
