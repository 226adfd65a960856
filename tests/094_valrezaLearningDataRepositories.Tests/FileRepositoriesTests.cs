/*
 * Checks the repositories that keep data in files on this machine: completion user settings as
 * JSON in the user profile folder, a configured layout as JSON in a temporary file, and the
 * document monitor filter in the user profile. Each test removes what it wrote, and the filter
 * test puts back a file that existed before, so a user's real settings survive the run.
 */
using System;
using System.IO;
using System.Linq;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Completion;
using valreza.CaptureThis.Common.DocumentMonitor;
using valreza.CompletionV2.Common.ConfiguredLayout;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.IRepositories.Completion.ConfiguredLayout;
using valreza.Learning.Data.Repositories;
using valreza.Learning.Data.Repositories.Completion.ConfiguredLayout;
using valreza.Translation.Service;
using Ninject;
using Xunit;

namespace valreza.Learning.Data.Repositories.Tests
{
    /// <summary>The repositories that keep their data in files of this machine.</summary>
    public class FileRepositoriesTests
    {
        public FileRepositoriesTests()
        {
            // The program binds the translation service at its start; the column names of the
            // document monitor are translated through it.
            IoC_Kernel.Kernel.Instance.Rebind<ITranslationService>().ToConstant(new TranslationService());
        }

        [Fact]
        public void CompletionUserSettingsAreWrittenAsJsonInTheUserProfileAndReadBack()
        {
            // A random id keeps the settings file name unique. The file is expected under that id
            // followed by CompletionComputerLocalUserSettings.json.
            var id = "test" + Guid.NewGuid().ToString("N");
            var file = Path.Combine(CaptureThisPathHelper.GetCaptureThisPathInUserUserProfile(), id + "CompletionComputerLocalUserSettings.json");
            ICompletionComputerLocalUserSettingsRepository repository = new CompletionComputerLocalUserSettingsJsonRepository(new UnitOfWorkForWeb());
            try
            {
                var settings = new CompletionComputerLocalUserSettings();
                settings.Update(new CompletionInputFieldWithAddressExtensionSettings { Id = id, ShowAddressData = true });
                repository.Save(settings);

                Assert.True(File.Exists(file));
                var read = repository.Load(id).GetCompletionInputFieldWithAddressExtensionSettingsById(id);
                Assert.True(read.ShowAddressData);
                // A user without a file gets empty settings.
                Assert.Empty(repository.Load("missing" + id).CompletionInputFieldWithAddressExtensionSettings);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void LayoutIsSavedAsJsonAndReadBackWithItsNextRevision()
        {
            ILayoutRepository repository = new JsonLayoutRepository();
            // A random name in the temporary folder, deleted again whether or not the test passes.
            var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                var layout = new ConfiguredLayoutContainer();
                var revision = layout.Revision;
                repository.SaveToFile(layout, file);

                var read = repository.ReadFromFile(file);
                // The revision read back is expected to be one higher than the layout's revision
                // before saving.
                Assert.Equal(revision + 1, read.Revision);
                Assert.Equal(layout.Root.Name, read.Root.Name);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void DocumentMonitorFilterIsStoredInTheUserProfileAndDefaultsToTheCompletionStep()
        {
            var file = Path.Combine(CaptureThisPathHelper.GetCaptureThisPathInUserUserProfile(), "DocumentMonitorFilter.bin");
            // The filter file is shared with real use of the program, so its bytes are kept here
            // and written back in finally.
            var backup = File.Exists(file) ? File.ReadAllBytes(file) : null;
            IDocumentMonitorFilterRepository repository = new DocumentMonitorFilterRepository(new UnitOfWorkForWeb());
            try
            {
                // With the file gone, Load must return the defaults: a barcode search only, and
                // five states.
                File.Delete(file);
                var filter = repository.Load();
                Assert.Equal(new[] { DocumentMonitorColumnFilter.Value.Barcode }, filter.SearchColumns.ToArray());
                Assert.Equal(5, filter.States.Count);

                filter.SearchText = "4711";
                repository.Save(filter);
                Assert.Equal("4711", repository.Load().SearchText);
            }
            finally
            {
                // Restores the earlier file, or removes the one this test created.
                if (backup != null) File.WriteAllBytes(file, backup); else File.Delete(file);
            }
        }
    }
}
