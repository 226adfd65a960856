/*
 * Checks that split profiles and their field settings survive a binary round trip and Clone with
 * CompareTo still true. It also checks that Clone copies nested export settings rather than
 * sharing them, and that a different order of active field ids is reported as a linked-field
 * difference. The last test checks that an image page raises PropertyChanged only for real changes
 * and disposes its bitmap.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using valreza.AF.Common.Extensions;
using valreza.ImageViewer.Entities;
using valreza.Import;
using valreza.Import.Export;
using valreza.Import.Export.FilenameElements;
using valreza.SplitThis.Configuration;
using Xunit;

namespace valreza.SplitThis.Configuration.Tests
{
    public class SplitThisConfigurationTests
    {
        /// <summary>
        /// Filled down to the export file-name separator, so the clone test can change a value
        /// three levels deep.
        /// </summary>
        private static SplitThisProfile CreateProfile()
        {
            return new SplitThisProfile
            {
                Name = "Eingang",
                SourcePath = "/in",
                DestinationPath = "/out",
                BackupPath = "/backup",
                ActiveFieldIds = new List<int> { 3, 1 },
                PreExportCustomValidationTypeName = "Customer.Validation, Customer",
                ShowAllPages = true,
                ExportConfiguration = new ExportConfiguration
                {
                    FileNameConfiguration = new FileNameConfiguration { FilenameSeperator = new SeperatorElement { Seperator = "_" } },
                    FolderConfiguration = new FolderNameConfiguration(),
                    DestinationDirectory = "/export",
                    AdditionalExportTypeName = "Customer.Export, Customer"
                }
            };
        }

        [Fact]
        public void Profile_StoredAndCloned_ComparesEqualUntilASettingChanges()
        {
            var profile = CreateProfile();
            // 094 stores the whole profile as binary-serialized data and reads it back
            var stored = (SplitThisProfile)profile.ToByteArray().ToObject();
            Assert.True(stored.CompareTo(profile));

            var clone = (SplitThisProfile)profile.Clone();
            Assert.True(clone.CompareTo(profile));
            Assert.True(clone.ShowAllPages);
            // The export configuration must be a new object, so the change to the clone below
            // leaves the original's "_" in place.
            Assert.NotSame(profile.ExportConfiguration, clone.ExportConfiguration);

            clone.ExportConfiguration.FileNameConfiguration.FilenameSeperator.Seperator = "-";
            Assert.False(clone.CompareTo(profile));
            Assert.Equal("_", profile.ExportConfiguration.FileNameConfiguration.FilenameSeperator.Seperator);
        }

        [Fact]
        public void Profile_ActiveFieldsInOtherOrder_ReportsLinkedFieldsDiffer()
        {
            var profile = CreateProfile();
            var other = (SplitThisProfile)profile.Clone();
            other.ActiveFieldIds = new List<int> { 1, 3 };

            // Besides Equal, the result reports which kind of setting differs. Changing SourcePath
            // alone, with the ids back in their order, leaves LinkedFieldsDiffers false.
            var result = profile.CompareToComparisonResult(other);

            Assert.False(result.Equal);
            Assert.True(result.LinkedFieldsDiffers);
            other.ActiveFieldIds = new List<int> { 3, 1 };
            other.SourcePath = "/anders";
            Assert.False(profile.CompareToComparisonResult(other).LinkedFieldsDiffers);
        }

        [Fact]
        public void FieldSetting_Clone_KeepsValidityAndTextChangedHook()
        {
            var setting = new SplitThisFieldSetting
            {
                Id = 7, FieldId = 12, FieldValidity = FieldValidity.Document, Mandatory = true,
                TextChangedEventTypeName = "Customer.TextChanged, Customer", ViewIndex = 2
            };

            var clone = (SplitThisFieldSetting)setting.Clone();

            Assert.True(clone.CompareTo(setting));
            // FieldValidity is part of the comparison, so switching Document to Page makes the
            // clone differ.
            clone.FieldValidity = FieldValidity.Page;
            Assert.False(clone.CompareTo(setting));
        }

        [Fact]
        public void ImagePage_NotifiesRealChangesAndDisposesItsBitmap()
        {
            var page = new ImagePage { ParentFile = new ImageFile { Filename = "a.tif" }, Page = 1 };
            var changed = new List<string>();
            page.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            // The second assignment of the same value must not notify, so only one Deleted entry
            // is recorded.
            page.Deleted = true;
            page.Deleted = true;
            var bitmap = new Bitmap(4, 4);
            page.Bitmap = bitmap;
            // Disposing clears Bitmap without another notification, since exactly two names are
            // expected. It also disposes the bitmap itself, whose Width then throws
            // ArgumentException, as GDI+ bitmaps do after disposal.
            page.Dispose();

            Assert.Equal(new[] { "Deleted", "Bitmap" }, changed);
            Assert.Null(page.Bitmap);
            Assert.Throws<System.ArgumentException>(() => bitmap.Width);
        }
    }
}
