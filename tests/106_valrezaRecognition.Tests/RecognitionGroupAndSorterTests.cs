using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Recognition.Regions;
using valreza.Recognition.Recognition.RuleProvider;
using valreza.Recognition.Regions;
using valreza.Recognition.ResultMerger;
using valreza.Recognition.ResultSorter;
using Xunit;

namespace valreza.Recognition.Tests
{
    /// <summary>
    /// The regions, rules, sorters and mergers that a recognition group runs on its candidates, and
    /// the result set they fill.
    /// </summary>
    public class RecognitionGroupAndSorterTests
    {
        private static RecognitionResult Result(string field, string text, int page, bool valid)
        {
            return new RecognitionResult { ItemName = field, Text = text, Page = page, Valid = valid };
        }

        private static RecognitionResultSet Pages(params RecognitionResult[] results)
        {
            var set = new RecognitionResultSet();
            foreach (var result in results)
                set.AddResult(result);
            return set;
        }

        private static StandardMerger Merger(RecognitionResultSet results, MergeType mergeType)
        {
            return new StandardMerger
            {
                Results = results,
                FieldConfigurationSet = new FieldConfigurationSet
                {
                    FieldGroups = new[]
                    {
                        new FieldgroupConfiguration
                        {
                            Fields = new[] { new FieldConfiguration { ItemName = "InvoiceNo", Mergetypes = new[] { mergeType } } }
                        }
                    }
                }
            };
        }

        // Page results are keyed from 1, so the last page of three is key 3.
        [Fact]
        public void LastPageMergeTakesTheLastPage()
        {
            var results = Pages(Result("InvoiceNo", "RE-1", 1, true), Result("InvoiceNo", "RE-2", 2, true), Result("InvoiceNo", "RE-3", 3, true));

            Merger(results, MergeType.LastPage).MergeResults();

            Assert.Equal("RE-3", results.Fields["InvoiceNo"].Text);
        }

        [Fact]
        public void LastValidMergeFindsTheValidResultOnTheLastPage()
        {
            var results = Pages(Result("InvoiceNo", "RE-1", 1, false), Result("InvoiceNo", "RE-2", 2, false), Result("InvoiceNo", "RE-3", 3, true));

            Merger(results, MergeType.LastValid).MergeResults();

            Assert.Equal("RE-3", results.Fields["InvoiceNo"].Text);
        }

        // A configured page beyond the scanned pages is skipped rather than ending the merge.
        [Fact]
        public void DocumentPageMergeSkipsPagesTheDocumentLacks()
        {
            var results = Pages(Result("InvoiceNo", "RE-1", 1, true), Result("InvoiceNo", "RE-2", 2, true));
            var merger = Merger(results, MergeType.DocumentPage);
            merger.DocumentPages = new List<int> { 5, 2 };

            merger.MergeResults();

            Assert.Equal("RE-2", results.Fields["InvoiceNo"].Text);
        }

        // The rule is an exclusion rule: true rejects the combination. A value far to the right of the
        // keyword lies outside the right-hand region even after the region below was tried first.
        [Fact]
        public void FieldFarRightOfTheKeywordIsNotAligned()
        {
            var rule = new CheckFieldAlignment { Field1 = "Label", Field2 = "Value" };
            var label = new RecognitionResult { ItemName = "Label", Text = "Rechnung", Region = new Rectangle(100, 100, 80, 20) };
            var near = new RecognitionResult { ItemName = "Value", Text = "4711", Region = new Rectangle(300, 100, 50, 20) };
            var far = new RecognitionResult { ItemName = "Value", Text = "4711", Region = new Rectangle(900, 100, 50, 20) };

            Assert.False(rule.Validate(new[] { label, near }));
            Assert.True(rule.Validate(new[] { label, far }));
        }

        // The band between two stacked fields reaches the rightmost edge of both, so a word in the gap
        // below the right part of the lower field counts.
        [Fact]
        public void WordBetweenStackedFieldsNearTheRightEdgeCounts()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            File.WriteAllText(file,
                "<!--XML document generated using CaptureThis! Internal OCR FORMAT-->\n" +
                "<document><version>1.0</version><source file=\"invoice.tif\" /><pages>\n" +
                "<page page=\"1\" dpix=\"300\" dpiy=\"300\" width=\"2480\" height=\"3508\">\n" +
                "<wd l=\"700\" t=\"650\" r=\"850\" b=\"690\">Zwischentext</wd>\n" +
                "</page></pages></document>");
            var rule = new NoIntermediateWord { OcrResults = new MultiPageResultReaderFactory().Create(file), Page = 1 };

            Assert.True(rule.CheckVerticalWords(new Rectangle(600, 800, 300, 40), new Rectangle(200, 500, 200, 40)));
        }

        [Fact]
        public void RegionBelowSupplierEndsAtTheZipCodeWhenTheCityIsMissing()
        {
            var results = new RecognitionResultSet();
            results.Variables = new Dictionary<string, object> { { "SupplierRegion", new Rectangle(100, 100, 800, 200) } };
            results.AddResult(new RecognitionResult { ItemName = "RecZipCode", Text = "12345", Page = 1, Region = new Rectangle(300, 600, 100, 20) });

            var region = new BelowSupplier { Results = results, Page = 1 }.CreateRegion();

            Assert.Equal(new Rectangle(200, 300, 600, 300), region);
        }

        [Fact]
        public void XtraSmallBottomCornersReachTheBottomOfThePage()
        {
            var type = typeof(BelowSupplier).Assembly.GetType("valreza.Recognition.Recognition.Regions.RegionCorner");
            foreach (var corner in new[] { CornerType.BottomLeft, CornerType.BottomRight })
            {
                var region = (RegionBase)Activator.CreateInstance(type);
                type.GetProperty("CornerStyle").SetValue(region, CornerStyle.XtraSmall);
                type.GetProperty("CornerType").SetValue(region, corner);
                region.Dimension = new ImageDimension { ImageWidth = 2480, ImageHeight = 3508 };

                var rectangle = region.CreateRegion();

                Assert.InRange(rectangle.Bottom, 3500, 3508);
                if (corner == CornerType.BottomRight)
                    Assert.InRange(rectangle.Right, 2475, 2480);
            }
        }

        // A step on the condition "at least one field empty" runs when one of its fields is missing, not when all are filled.
        [Fact]
        public void AtLeastOneFieldEmptyHoldsWhenOneFieldIsMissing()
        {
            var condition = new valreza.Recognition.Recognition.Conditions.FieldsAreEmpty
            {
                Fields = new[] { "InvoiceNo", "InvoiceDate" },
                Style = valreza.Recognition.Recognition.Conditions.EmptyStyle.AtLeastOne,
                Page = 1,
                Results = Pages(Result("InvoiceNo", "RE-1", 1, true))
            };

            Assert.True(condition.CheckCondition());
            condition.Results.AddResult(Result("InvoiceDate", "01.02.2024", 1, true));
            Assert.False(condition.CheckCondition());
        }

        // A detail for another page than the current one goes under the root of the current page.
        [Fact]
        public void DetailForAnotherPageIsAddedInTestMode()
        {
            var step = new BelowSupplier { Testmode = true, Page = 1 };

            var detail = step.AddDetail("Checking page 2", (RecognitionObjectProcessingDetail)null, 2);

            Assert.Same(detail, step.Details[1].Details.Single());
            Assert.Equal(2, detail.Page);
        }

        [Fact]
        public void ResultSetFromTheCacheKeepsItsMessages()
        {
            var results = new RecognitionResultSet();
            results.Messages.Add("Field InvoiceNo is not valid");
            var formatter = new BinaryFormatter();
            var stream = new MemoryStream();
            formatter.Serialize(stream, results);
            stream.Position = 0;

            var loaded = (RecognitionResultSet)formatter.Deserialize(stream);

            Assert.Equal(new[] { "Field InvoiceNo is not valid" }, loaded.Messages);
        }

        [Fact]
        public void ExportedLineItemsHoldOnlyTheRecognisedTables()
        {
            var results = new RecognitionResultSet();

            Assert.Empty(results.ExportLineItems().Tables);
            Assert.Empty(results.DataTables);
        }

        // A row with two bold and underlined items is still one row, and an empty place in it is passed over.
        [Fact]
        public void DocTypeSorterReturnsEachRowOnce()
        {
            Func<RecognitionResult> bold = () => new RecognitionResult { Region = new Rectangle(0, 0, 100, 40), LinkedOcrItem = new OcrItem { Bold = true, Underlined = "single" } };
            var row = new[] { bold(), null, bold() };

            var sorted = new DocTypeSorter().SortResults(new[] { row });

            Assert.Same(row, sorted.Single());
        }

        // The leftmost group is found by the left edge of its OCR word, and kept by the same edge.
        [Fact]
        public void MaxLeftSorterKeepsTheGroupOfTheLeftmostWord()
        {
            var sorter = (SorterBase)Activator.CreateInstance(typeof(DocTypeSorter).Assembly.GetType("valreza.Recognition.ResultSorter.GetMaxLeftWithMaxLength"));
            var left = new[] { new RecognitionResult { Text = "Musterstraße 1", Region = new Rectangle(120, 100, 300, 40), LinkedOcrItem = new OcrItem { Region = new Rectangle(100, 100, 320, 40) } } };
            var right = new[] { new RecognitionResult { Text = "Hauptstraße 2", Region = new Rectangle(600, 100, 300, 40), LinkedOcrItem = new OcrItem { Region = new Rectangle(600, 100, 300, 40) } } };

            var sorted = sorter.SortResults(new[] { right, left });

            Assert.Same(left, sorted.Single());
        }
    }
}
