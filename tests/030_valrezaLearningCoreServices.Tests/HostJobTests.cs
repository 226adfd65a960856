using System;
using System.Collections.Generic;
using System.IO;
using Ionic.Zip;
using Moq;
using valreza.AF.Common.IoC_Kernel;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.Services.Log;
using valreza.Learning.Data.IRepositories.Log;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using Xunit;

namespace valreza.Learning.Core.Services.Tests
{
    [Collection("Kernel")]
    public class HostJobTests
    {
        [Fact]
        public void TestRunInitializerPreparesTheInstanceFoldersAndStopsAtTheDatabase()
        {
            var connectionFactory = new Mock<IDBConnectionFactory>();
            Kernel.Instance.Rebind<IDBConnectionFactory>().ToConstant(connectionFactory.Object);
            var instance = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            new TestRunInitializerService().Run(new[] { "/InstancePath=" + instance, "/DB=Data Source=127.0.0.1,1;User ID=qs;Password=qs;Connect Timeout=2" });

            foreach (var folder in new[] { "Storage", "Export", "Import", "Backup" })
                Assert.True(Directory.Exists(Path.Combine(instance, folder)), folder);
            connectionFactory.Verify(f => f.Setup(It.IsAny<string>()), Times.Never());
            Directory.Delete(instance, true);
        }

        [Fact]
        public void CleanupKeepsAFileTrainedByLearningFieldsThoughNoFingerprintHasIt()
        {
            Modules.Register();
            var fingerprints = new Mock<valreza.Learning.Core.IServices.Fingerprints.IFingerprintService>();
            fingerprints.Setup(f => f.GetAllFingerprints()).Returns(new List<valreza.CaptureThis.Common.Fingerprints.IFingerprint>());
            Kernel.Instance.Rebind<valreza.Learning.Core.IServices.Fingerprints.IFingerprintService>().ToConstant(fingerprints.Object);
            var learningFields = new Mock<ILearningFieldService>();
            learningFields.Setup(l => l.GetCountOfLearningFieldsForFile(valreza.CaptureThis.Common.Recognition.FieldtableType.Learning, 7)).Returns(3);
            Kernel.Instance.Rebind<ILearningFieldService>().ToConstant(learningFields.Object);

            Assert.True(Kernel.Instance.Get<IFileService>().IsSomethingTrained(new List<valreza.Learning.Domain.Entities.Files.File> { new valreza.Learning.Domain.Entities.Files.File { Id = 7 } }));
        }

        [Fact]
        public void LogEntryArchiveZipsTheOldEntriesAsJson()
        {
            var profiles = new Mock<IProfileService>();
            profiles.Setup(p => p.GetDefaultProfile()).Returns(new Profile());
            var repository = new Mock<ILogRepository>();
            repository.Setup(r => r.CountAllLogEntries()).Returns(3);
            repository.Setup(r => r.GetLogEntriesOlderThen(It.IsAny<DateTime>())).Returns(new List<LogEntry> { new LogEntry { ArchiveId = "A-17", Message = "Exportiert" } });
            var service = new LogEntryArchiveService(profiles.Object);
            var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            Assert.Empty(service.GetLogEntriesToArchive(repository.Object, 30, 4));
            service.WriteLogEntriesInArchiveFile(service.GetLogEntriesToArchive(repository.Object, 30, 3), file + ".json", file + ".zip");

            Assert.False(File.Exists(file + ".json"));
            using (var zip = ZipFile.Read(file + ".zip"))
            using (var reader = new StreamReader(zip[Path.GetFileName(file) + ".json"].OpenReader()))
                Assert.Contains("\"ArchiveId\":\"A-17\"", reader.ReadToEnd());
            File.Delete(file + ".zip");
        }
    }
}
