/*
 * Tests the import plug-ins of the input station: email reply files that reject or fail a
 * document, and the collector that copies files from a remote folder into the input directory.
 * Each test makes a fresh temporary folder, binds fakes for the services the plug-in asks for,
 * builds a profile with only the settings the case needs, then runs the plug-in through Process
 * and checks the documents and files. Each fake answers calls through a lambda that gets the
 * method name and the argument array, so a test decides the return value and records calls.
 */
using System;
using System.Collections.Generic;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using System.IO;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Support;
using valreza.Workflow.Core;
using Xunit;

namespace valreza.ImportExport.Tests
{
    public class InputBatchTests
    {
        // The input station creates a plug-in by the type name that the profile stores.
        private static IPreInputBatchProcessing CreateInputProcessing(string typeName)
        {
            // The true flag makes an unknown type name throw at once instead of passing null to
            // CreateInstance. The type also needs a public parameterless constructor, since no
            // arguments are given.
            return (IPreInputBatchProcessing)Activator.CreateInstance(Type.GetType(typeName + ", valreza.ImportExport", true));
        }

        [Fact]
        public void ReplyFileRejectsItsDocumentWithTheComment()
        {
            // The "N" format writes the GUID as 32 hex digits without hyphens, so every run gets
            // its own folder and tests cannot see each other's files.
            var directory = Path.Combine(Path.GetTempPath(), "025_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            // The file name carries the document id and the XML carries the comment, so the
            // importer has to look up document "4711" and take the Comment field from the content.
            File.WriteAllText(Path.Combine(directory, "4711.reply"),
                "<Document><Field internalFieldName=\"Comment\">Falscher Betrag</Field></Document>");
            var document = new Document { Id = "4711" };
            Document updated = null;
            ServiceFake<ILogService>.Bind();
            // GetById returns the prepared document only for id "4711". Update keeps its argument
            // so the test can check which object was saved, and every other call returns null.
            ServiceFake<IDocumentService>.Bind((m, a) =>
            {
                if (m == "GetBarcode") return "B-4711";
                if (m == "GetById" && (string)a[0] == "4711") return document;
                if (m == "Update") updated = (Document)a[0];
                return null;
            });
            var profile = new Profile();
            // The importer gets an empty settings entry under the "input" station key.
            profile.WorkflowConfig.StationSettings["input"] = new StationSettings();

            CreateInputProcessing("valreza.ImportExport.Import.EmailReplyImport").Process(directory, profile);

            // Same checks reference identity: the object passed to Update must be the very
            // instance that GetById returned, not a copy.
            Assert.Same(document, updated);
            Assert.Equal(DocumentStatusConstants.Rejected, document.Status);
            Assert.Equal("Falscher Betrag", document.RejectingComment);
            // After a successful run no .reply file may remain in the folder.
            Assert.Empty(Directory.GetFiles(directory, "*.reply"));
        }
        [Fact]
        public void ReplyFileFailingBesideAnOlderErrorFileKeepsItAndDoesNotStopTheOthers()
        {
            var directory = Path.Combine(Path.GetTempPath(), "025_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            // Content that is not XML makes this reply fail. The older .err file beside it sets up
            // the case where an error file already exists.
            File.WriteAllText(Path.Combine(directory, "4711.reply"), "kein XML");
            File.WriteAllText(Path.Combine(directory, "4711.reply.err"), "alt");
            File.WriteAllText(Path.Combine(directory, "4712.reply"), "<Document><Field internalFieldName=\"Comment\">Falsch</Field></Document>");
            var documents = new Dictionary<string, Document> { ["4711"] = new Document(), ["4712"] = new Document() };
            ServiceFake<ILogService>.Bind();
            // GetById uses the dictionary indexer, so an id other than the two keys throws
            // KeyNotFoundException. Update is not recorded here, so the statuses are read straight
            // from the dictionary objects.
            ServiceFake<IDocumentService>.Bind((m, a) => m == "GetBarcode" ? "B" : m == "GetById" ? documents[(string)a[0]] : null);
            var profile = new Profile();
            profile.WorkflowConfig.StationSettings["input"] = new StationSettings();

            CreateInputProcessing("valreza.ImportExport.Import.EmailReplyImport").Process(directory, profile);

            Assert.Equal(DocumentStatusConstants.Rejected, documents["4712"].Status);
            // One failed file must not stop the batch: 4712 is still rejected, while 4711 gets the
            // error status.
            Assert.Equal(DocumentStatusConstants.Error, documents["4711"].Status);
            Assert.Equal("kein XML", File.ReadAllText(Path.Combine(directory, "4711.reply.err")));
            // The failed file's content becomes the new .err file. The old .err survives under a
            // single .bak name with a suffix after "err_", and Assert.Single also proves there is
            // exactly one such backup.
            Assert.Equal("alt", File.ReadAllText(Assert.Single(Directory.GetFiles(directory, "4711.reply.err_*.bak"))));
        }
        [Fact]
        public void RemoteDirectoryFilesAreCollectedIntoTheInputDirectory()
        {
            var remote = Path.Combine(Path.GetTempPath(), "025_" + Guid.NewGuid().ToString("N"));
            // The test never creates the target folder. If the collector did not create it,
            // GetFiles would throw DirectoryNotFoundException below.
            var target = remote + "_in";
            Directory.CreateDirectory(remote);
            var file = Path.Combine(remote, "Rechnung.pdf");
            File.WriteAllText(file, "%PDF-1.4 test");
            // Both times are set 300 seconds back, while the profile's age setting below is 1
            // second, so the file counts as old enough to be collected.
            File.SetLastWriteTime(file, DateTime.Now.AddMinutes(-5));
            File.SetLastAccessTime(file, DateTime.Now.AddMinutes(-5));
            ServiceFake<ILogService>.Bind();
            ServiceFake<IBarcodeService>.Bind();
            // No clients are set up for the profile. Every other client call returns null.
            ServiceFake<IClientService>.Bind((m, a) => m == "GetClientsByProfile" ? new List<Client>() : null);
            var profile = new Profile();
            profile.CustomSettings[ProfileCustomSettingConstants.REMOTE_FILE_IMPORT_DIRECTORIES] = remote;
            profile.CustomSettings[ProfileCustomSettingConstants.Import_LastAccessTimeInSeconds] = "1";

            CreateInputProcessing("valreza.ImportExport.DocumentFileImport.RemoteDirectoryFileCollector").Process(target, profile);

            // AllDirectories is used because the collector may put the file in a subfolder of the
            // target.
            Assert.Contains(Directory.GetFiles(target, "*", SearchOption.AllDirectories), f => Path.GetFileName(f) == "Rechnung.pdf");
        }
        [Fact]
        public void RootFileCollectedAfterAClientSubfolderFileKeepsNoClient()
        {
            var remote = Path.Combine(Path.GetTempPath(), "025_" + Guid.NewGuid().ToString("N"));
            var target = remote + "_in";
            Directory.CreateDirectory(Path.Combine(remote, "70001"));
            // A lies in client folder 70001 and was touched 10 minutes ago, B lies in the root and
            // was touched 5 minutes ago, so A is the older of the two.
            foreach (var (name, minutes) in new[] { (Path.Combine("70001", "A.pdf"), -10), ("B.pdf", -5) })
            {
                var file = Path.Combine(remote, name);
                File.WriteAllText(file, "%PDF-1.4 test");
                File.SetLastWriteTime(file, DateTime.Now.AddMinutes(minutes));
                File.SetLastAccessTime(file, DateTime.Now.AddMinutes(minutes));
            }
            ServiceFake<ILogService>.Bind();
            ServiceFake<IBarcodeService>.Bind();
            ServiceFake<IClientService>.Bind((m, a) => m == "GetClientsByProfile" ? new List<Client>()
                : m == "GetByExternalNumber" && (string)a[0] == "70001" ? new Client { Id = 7, ExternalNumber = "70001" } : null);
            var profile = new Profile();
            profile.CustomSettings[ProfileCustomSettingConstants.REMOTE_FILE_IMPORT_DIRECTORIES] = remote;
            profile.CustomSettings[ProfileCustomSettingConstants.REMOTE_FILE_IMPORT_SEARCH_SUBDIRECTORIES] = "true";
            // With subfolders searched but not exclusively, files in the root are collected too.
            // Otherwise B would never be picked up.
            profile.CustomSettings[ProfileCustomSettingConstants.REMOTE_FILE_IMPORT_SEARCH_SUBDIRECTORIES_ONLY] = "false";
            profile.CustomSettings[ProfileCustomSettingConstants.REMOTE_FILE_IMPORT_CHECKINTERVAL_IN_SECONDS] = "0";
            profile.CustomSettings[ProfileCustomSettingConstants.Import_LastAccessTimeInSeconds] = "1";

            CreateInputProcessing("valreza.ImportExport.DocumentFileImport.RemoteDirectoryFileCollector").Process(target, profile);

            // A's side file must carry client number 70001 marked as Safe. B's side file must have
            // no MandantNo at all, so the client found for A does not carry over to the next file.
            Assert.Contains("\"MandantNo\" validityState=\"Safe\">70001<", File.ReadAllText(Path.Combine(target, "70001", "A.welvorio")));
            Assert.DoesNotContain("MandantNo", File.ReadAllText(Path.Combine(target, "B.welvorio")));
        }
    }
}
