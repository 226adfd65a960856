using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using valreza.AF.Common.PageOcr.Quick;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.CaptureThis.Common.Lock;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using Xunit;

namespace valreza.CaptureThis.Common.Tests
{
    public class RecognitionHelpersTests
    {
        [Fact]
        public void FilteredList_CopiesToArrayIndex_AndInsertsAtCountAsAppend()
        {
            var list = new FilteredList<string>(new List<string> { "a", "x", "b" }, s => s != "x");
            var array = new string[3];
            list.CopyTo(array, 1);
            Assert.Equal(new[] { null, "a", "b" }, array);

            list.Insert(list.Count, "c");
            Assert.Equal(new[] { "a", "b", "c" }, list.ToArray());
        }

        [Fact]
        public void QuickCombinations_JoinThreeWordsOfOneLine()
        {
            var words = new[] { "Max", "Muster", "GmbH" }.Select((t, i) => new OcrItemQuick { Text = t, Line = 3, Page = 1, Region = new Rectangle(i * 50, 0, 40, 10) });
            var combinations = words.GetOcrItemCombinations(new GetOcrItemCombinationHelper.OcrItemCombinationSettings());
            Assert.Contains(combinations, c => c.Text == "Max Muster GmbH" && c.Line == 3 && c.Page == 1);
        }

        [Fact]
        public void EqualAnalyzer_NumbersWithinTolerance_AreEqual()
        {
            Assert.True(EqualAnalyzer.ValueEquals(10.00m, 10.04m, 0.05m));
            Assert.False(EqualAnalyzer.ValueEquals(10.00m, 10.10m, 0.05m));
        }

        [Fact]
        public void XmlFileLock_ReplacesAnUnreadableLockFile()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".lock.xml");
            File.WriteAllText(path, "kein XML");
            File.SetLastWriteTime(path, DateTime.Now.AddMinutes(-1));
            using (var holder = new XmlFileTaskRepositoryLock(path))
            {
                Assert.True(holder.SetLock());
                Assert.True(holder.IsMyLock());
            }
        }

        [Fact]
        public void DmsParametersV2_CloneEqualsSource_WithSameHash()
        {
            var source = new DmsParametersV2 { MinMatchCountForVectors = 3, RemoveAtEnd = false };
            var clone = (DmsParametersV2)source.Clone();
            Assert.Equal(source, clone);
            Assert.Equal(source.GetHashCode(), clone.GetHashCode());
        }

        [Fact]
        public void CellRegionChange_ReachesTheTable_WithoutHandlerOnTheCell()
        {
            var table = new LineItemDataTable("Positionen");
            var cell = new LineItemDataCell(new RecognitionResult()) { ParentRow = table.CreateNewRow() };
            LineItemDataCell changed = null;
            table.RegionChanged += (s, e) => changed = e.LineItemDataCell;

            cell.Region = new Rectangle(10, 20, 30, 40);

            Assert.Same(cell, changed);
        }
    }
}
