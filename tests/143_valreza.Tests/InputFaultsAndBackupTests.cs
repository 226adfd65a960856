/*
 * Adds input-station cases for three situations: an empty file, a location that ends with a
 * separator and is searched in subfolders only, and a backup whose listed sibling vanished
 * beforehand.
 */
using System.Collections.Generic;
using System.IO;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using Xunit;

namespace valreza.Workflow.Services.Stations.Input.Tests
{
    public partial class InputStationTests
    {
        [Fact]
        public void AnEmptyInputFileIsAProcessingErrorAndNotImported()
        {
            CreateInputFile("Rechnung 4716.tif", "");
            var profile = new Profile { Name = "Standard" };
            // A minimum size of 0 keeps the size limit from skipping the empty file, so the file
            // reaches import and is expected to fail there.
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.Import_MinFileSizeInBytesForImport, 0);
            var station = new InputStation(profile);
            station.Prepare(new Dictionary<string, string> { { "InputLocation", _input }, { "InputFileTypes", "tif" } });

            Assert.Equal(CommandOrActionResult.ProcessingError, station.Import().CurrentProcessingState);
        }

        [Fact]
        public void ARootFileIsLeftWhenOnlySubfoldersAreSearchedAndTheLocationEndsWithASeparator()
        {
            CreateInputFile("Rechnung 4715.tif", "II*\0 page");
            var profile = new Profile { Name = "Standard" };
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.IMPORT_SEARCH_SUBDIRECTORIES_ONLY, true);
            var station = new InputStation(profile);
            // With subfolders-only searching, the file directly in the input folder is not taken
            // even though the location ends with a separator, so nothing is queued.
            station.Prepare(new Dictionary<string, string> { { "InputLocation", _input + Path.DirectorySeparatorChar }, { "InputFileTypes", "tif" }, { "SearchInSubDirs", "Y" } });

            Assert.Equal(CommandOrActionResult.QueueEmpty, station.Import().CurrentProcessingState);
        }

        [Fact]
        public void TheFileIsBackedUpAndRenamedWhenAListedSiblingIsGone()
        {
            var input = CreateInputFile("Rechnung 4717.tif", "II*\0 page");
            var sibling = CreateInputFile("Rechnung 4717.ocrXml", "<document/>");
            var fileInfo = new FileInfo(input);
            // The sibling list is taken while the .ocrXml file still exists; the file is deleted
            // afterwards.
            var siblings = fileInfo.GetRelatedFiles();
            File.Delete(sibling);
            var backup = Path.Combine(_input, "backup");
            Directory.CreateDirectory(backup);

            // Despite the missing sibling, the input file is expected in the backup folder and
            // renamed in place with the .ready suffix.
            new BackupHelper(backup, ".ready", new DirectoryInfo(_input)).BackupAndRename(fileInfo, siblings);

            Assert.Equal("II*\0 page", File.ReadAllText(Path.Combine(backup, "Rechnung 4717.tif")));
            Assert.True(File.Exists(input + ".ready"));
        }
    }
}
