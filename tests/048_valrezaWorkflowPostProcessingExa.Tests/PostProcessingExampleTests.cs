using System;
using System.IO;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Workflow.Core;
using Xunit;

namespace valreza.Workflow.PostProcessing.Example.Tests
{
    public class PostProcessingExampleTests
    {
        [Fact]
        public void AllSafeMarksTheDocumentAndItsContainerForDarkProcessing()
        {
            var container = new DocumentContainer();
            var document = new RecognitionDocument { DocumentContainer = container };

            new AllSafePostProcessing().Process(document, new Profile());

            Assert.True(document.AllSafe);
            Assert.True(container.CanProcessDark);
        }

        [Fact]
        public void PreInputCopiesTheCompanionFileIntoTheExportLocationOfTheProfile()
        {
            var input = Path.Combine(Path.GetTempPath(), "048_" + Guid.NewGuid().ToString("N"));
            var export = Path.Combine(input, "export");
            Directory.CreateDirectory(export);
            var scan = Path.Combine(input, "a.tif");
            File.WriteAllText(scan, "tif");
            File.WriteAllText(Path.Combine(input, "a.welvorio_comp"), "companion");
            var profile = new Profile();
            profile.WorkflowConfig.StationSettings["export"] = new StationSettings();
            profile.WorkflowConfig.StationSettings["export"].Settings["ExportLocation"] = export;

            new PreInputFileProcessingExample().Process(scan, profile, null, isAttatchment: true);
            Assert.False(File.Exists(Path.Combine(export, "a.welvorio_comp")));

            new PreInputFileProcessingExample().Process(scan, profile, null);
            Assert.Equal("companion", File.ReadAllText(Path.Combine(export, "a.welvorio_comp")));
            Directory.Delete(input, true);
        }
    }
}
