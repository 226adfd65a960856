/*
 * Runs FileImportExportProcessor end to end on temporary folders. Files are gathered into
 * packages, passed through the configured ImportFile, named and placed by the export configuration
 * and optionally given an index file, and then their sources are removed by the Delete post-file
 * action. CopyConfiguration gives the shared copy-and-delete setup, and each test adds the part it
 * exercises. Tests in the assembly run one at a time, so a kernel rebinding made by one test
 * cannot change another test midway.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Moq;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.Converter.Export;
using valreza.Converter.Export.FilenameElements;
using valreza.Converter.IndexInformations;
using valreza.Import;
using valreza.Import.Export;
using valreza.Import.Export.FilenameElements;
using valreza.Import.FileFilters;
using valreza.Import.FileOrder;
using valreza.Import.ImportFile;
using valreza.Import.PostFileActions;
using valreza.Import.Programmability;
using valreza.Learning.Core.IServices;
using valreza.Workflow.Core;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace valreza.Import.Tests
{
    public class FileImportExportTests
    {
        /// <summary>
        /// Each call makes a new empty folder with a random name under the temp path, so tests
        /// never see each other's files.
        /// </summary>
        private static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        }

        /// <summary>
        /// The shared setup is FileCopy as the only import step, Delete as the post-file action and
        /// the given destination for export. The tests check the Delete step by asserting that the
        /// source folder ends up empty.
        /// </summary>
        private static ImportConfiguration CopyConfiguration(string source, string destination)
        {
            return new ImportConfiguration
            {
                Folder = source,
                ImportFileConfigurations = new List<ImportFileConfigurationBase> { new ImportFileConfiguration { ImportFile = new FileCopy() } },
                PostFileAction = new Delete(),
                ExportConfiguration = new ExportConfiguration { DestinationDirectory = destination }
            };
        }

        [Fact]
        public void ImportCopiesThePackageIntoNamedFoldersWithIndexFilesAndDeletesTheSources()
        {
            var source = NewFolder();
            var destination = NewFolder();
            File.WriteAllText(Path.Combine(source, "a.txt"), "eins");
            File.WriteAllText(Path.Combine(source, "b.txt"), "zwei");
            var configuration = CopyConfiguration(source, destination);
            // The collector writes field Rechnungsnummer with text R-4711 into every package, and
            // each document's index file is expected to contain that text.
            configuration.IndexInformationCollector = new FieldCollector("Rechnungsnummer", "R-4711");
            var export = configuration.ExportConfiguration;
            export.CreateIndexFile = new StandardIndexFileCreator();
            // Documents are named Beleg, the separator and a counter, as in Beleg_<counter>.txt.
            // The copied file keeps its .txt extension, and its index file gets .xml beside it.
            export.FileNameConfiguration = new FileNameConfiguration
            {
                IndexFileExtension = "xml",
                FilenameSeperator = new SeperatorElement { Seperator = "_" },
                FilenameElements = new List<INameElement> { new TextElement { Text = "Beleg" }, new CounterElement() }
            };
            // Elements of level 1 are joined by the separator, another level starts a subfolder.
            export.FolderConfiguration = new FolderNameConfiguration
            {
                FoldernameSeperator = new SeperatorElement { Seperator = "-" },
                FolderNameElements = new List<IDirectoryElement>
                {
                    new DirectoryElement(new TextElement { Text = "Eingang" }) { Level = 1 },
                    new DirectoryElement(new TextElement { Text = "2024" }) { Level = 1 },
                    new DirectoryElement(new TextElement { Text = "Rechnungen" }) { Level = 2 }
                }
            };

            new FileImportExportProcessor().RunImport(new List<ImportConfiguration> { configuration });

            // Level-1 elements Eingang and 2024, joined by '-', give the first folder, and level 2
            // gives the subfolder: destination/Eingang-2024/Rechnungen.
            var target = Path.Combine(destination, "Eingang-2024", "Rechnungen");
            var documents = Directory.GetFiles(target, "Beleg_*.txt");
            Assert.Equal(new[] { "eins", "zwei" }, documents.Select(File.ReadAllText).OrderBy(t => t));
            foreach (var document in documents)
            {
                // Each document's index file has the same name with the extension changed to xml.
                var index = File.ReadAllText(Path.ChangeExtension(document, "xml"));
                Assert.Contains("R-4711", index);
            }
            Assert.Empty(Directory.GetFiles(source));
        }

        [Fact]
        public void DocumentsWhoseNameElementsGiveTheSameNameAreAllExported()
        {
            var source = NewFolder();
            var destination = NewFolder();
            File.WriteAllText(Path.Combine(source, "a.txt"), "eins");
            File.WriteAllText(Path.Combine(source, "b.txt"), "zwei");
            var configuration = CopyConfiguration(source, destination);
            // With no counter, both documents get the name Beleg, and the test expects both to be
            // written with neither overwriting the other.
            configuration.ExportConfiguration.FileNameConfiguration = new FileNameConfiguration { FilenameElements = new List<INameElement> { new TextElement { Text = "Beleg" } } };

            new FileImportExportProcessor().RunImport(configuration);

            // Only the contents are compared, because the test sets no expectation for the names
            // given to the clashing files.
            Assert.Equal(new[] { "eins", "zwei" }, Directory.GetFiles(destination).Select(File.ReadAllText).OrderBy(t => t));
        }

        [Fact]
        public void ArchivesAreUnpackedIntoTheirOwnPackagesAndTheirTempFoldersRemoved()
        {
            var source = NewFolder();
            var destination = NewFolder();
            // Two archives holding an entry of the same name: each is unpacked into the folder of its own package.
            foreach (var name in new[] { "erste", "zweite" })
            {
                // Each archive holds one entry, seite.txt, whose text is the archive's name, so
                // the exported contents show which archive each came from.
                using (var zip = ZipFile.Open(Path.Combine(source, name + ".zip"), ZipArchiveMode.Create))
                using (var writer = new StreamWriter(zip.CreateEntry("seite.txt").Open()))
                    writer.Write(name);
            }
            var configuration = CopyConfiguration(source, destination);
            configuration.SearchInArchives = true;
            // SearchInArchives makes the zip files be opened, and ArchiveIsNewDocument makes each
            // archive its own package.
            configuration.ArchiveIsNewDocument = true;

            new FileImportExportProcessor().RunImport(configuration);

            Assert.Equal(new[] { "erste", "zweite" }, Directory.GetFiles(destination).Select(File.ReadAllText).OrderBy(t => t));
            // The zip files themselves are also deleted from the source.
            Assert.Empty(Directory.GetFiles(source));
        }

        [Fact]
        public void FilteredImagesAreMergedIntoOneTiff()
        {
            var source = NewFolder();
            var destination = NewFolder();
            WriteTiff(Path.Combine(source, "scan.tif"));
            // This text file is the one the extension filter has to drop, so only the TIFF reaches
            // the converter.
            File.WriteAllText(Path.Combine(source, "notiz.txt"), "keine Seite");
            var configuration = CopyConfiguration(source, destination);
            configuration.ImportFileConfigurations = new List<ImportFileConfigurationBase>
            {
                new ImportFileConfiguration
                {
                    // The converter takes the filtered files in name order and writes one TIFF;
                    // with a single input page, the output keeps the 80-pixel width.
                    ImportFile = new GeneralImagefileConverter(),
                    FileFilters = new List<IFileFilter> { new FileByExtensionFilter { Extension = ".tif" } },
                    FileOrders = new List<IFileOrder> { new FileByNameOrder() }
                }
            };

            new FileImportExportProcessor().RunImport(configuration);

            // Single fails if the text file was exported as well, or if the output was split into
            // several files.
            var exported = Directory.GetFiles(destination).Single();
            Assert.Equal(".tif", Path.GetExtension(exported));
            using (var image = Image.FromFile(exported))
                Assert.Equal(80, image.Width);
        }

        [Fact]
        public void TypeNamedCollectorsAndImportsAreLoadedThroughTheAssemblyService()
        {
            var destination = NewFolder();
            // Each type name in the configuration is answered by this mocked assembly service,
            // which the Rebind below makes the one the processor gets from the kernel.
            var assemblyService = new Mock<IAssemblyService>();
            assemblyService.Setup(s => s.GetInterfaceObject<IFilePackageCollector>("Kunde.Collector")).Returns(new OnePackageCollector());
            assemblyService.Setup(s => s.GetInterfaceObject<IIndexInformationCollector>("Kunde.Index")).Returns(new FieldCollector("Kunde", "Muster GmbH"));
            var executer = new Mock<IExecuteImportConfiguration>();
            assemblyService.Setup(s => s.GetInterfaceObject<IExecuteImportConfiguration>("Kunde.Import")).Returns(executer.Object);
            // The binding lives in the static kernel, so it stays in place for tests that run
            // after this one.
            Kernel.Instance.Rebind<IAssemblyService>().ToConstant(assemblyService.Object);
            // The source folder is null because the package comes from OnePackageCollector, not
            // from a folder scan.
            var configuration = CopyConfiguration(null, destination);
            configuration.FilePackageCollectorTypeName = "Kunde.Collector";
            configuration.IndexInformationCollectorTypeName = "Kunde.Index";
            configuration.ExportConfiguration.CreateIndexFile = new StandardIndexFileCreator();
            configuration.ExportConfiguration.FileNameConfiguration = new FileNameConfiguration { FilenameElements = new List<INameElement> { new TextElement { Text = "Kunde" } } };

            new FileImportExportProcessor().RunImport(configuration);

            // The file name comes from the single element Kunde plus the copied file's .txt
            // extension. With no IndexFileExtension set, the index file is expected under the
            // extension .welvorio.
            Assert.Equal("Kunde", File.ReadAllText(Path.Combine(destination, "Kunde.txt")));
            Assert.Contains("Muster GmbH", File.ReadAllText(Path.Combine(destination, "Kunde.welvorio")));

            // With ImportTypeName set, the whole configuration is expected to be handed once to
            // the executer loaded under that name.
            configuration.ImportTypeName = "Kunde.Import";
            new FileImportExportProcessor().RunImport(configuration);
            executer.Verify(e => e.Execute(configuration), Times.Once);
        }

        /// <summary>A one-page grey TIFF of 80 x 60 pixels at 100 dpi, as a scanner writes it.</summary>
        internal static void WriteTiff(string path)
        {
            using (var tif = BitMiracle.LibTiff.Classic.Tiff.Open(path, "w"))
            {
                tif.SetField(BitMiracle.LibTiff.Classic.TiffTag.IMAGEWIDTH, 80);
                tif.SetField(BitMiracle.LibTiff.Classic.TiffTag.IMAGELENGTH, 60);
                tif.SetField(BitMiracle.LibTiff.Classic.TiffTag.SAMPLESPERPIXEL, 1);
                tif.SetField(BitMiracle.LibTiff.Classic.TiffTag.BITSPERSAMPLE, 8);
                tif.SetField(BitMiracle.LibTiff.Classic.TiffTag.PHOTOMETRIC, BitMiracle.LibTiff.Classic.Photometric.MINISBLACK);
                tif.SetField(BitMiracle.LibTiff.Classic.TiffTag.XRESOLUTION, 100.0);
                tif.SetField(BitMiracle.LibTiff.Classic.TiffTag.YRESOLUTION, 100.0);
                tif.SetField(BitMiracle.LibTiff.Classic.TiffTag.RESOLUTIONUNIT, BitMiracle.LibTiff.Classic.ResUnit.INCH);
                // Under MINISBLACK, rows 0 to 29 are black (0) and rows 30 to 59 white (255), each
                // made of 80 one-byte samples.
                for (int y = 0; y < 60; y++) tif.WriteScanline(Enumerable.Repeat((byte)(y < 30 ? 0 : 255), 80).ToArray(), y);
                // WriteDirectory finishes the single page before the using block closes the file.
                tif.WriteDirectory();
            }
        }

        /// <summary>
        /// Writes one DocumentField named after the given name, with the given text, into the field
        /// collection of every package it is handed.
        /// </summary>
        private class FieldCollector : IIndexInformationCollector
        {
            private readonly string _name;
            private readonly string _text;
            public FieldCollector(string name, string text) { _name = name; _text = text; }

            public void GetIndexInformations(FilePackage package, ImportConfiguration configuration)
            {
                package.IndexInformations.FieldCollection[_name] = new DocumentField(1, _name, _name) { Text = _text };
            }
        }

        /// <summary>
        /// Ignores the configuration and returns one package holding kunde.txt with the text Kunde,
        /// written into a new temp folder of its own.
        /// </summary>
        private class OnePackageCollector : IFilePackageCollector
        {
            public FilePackageCollection Collect(ImportConfiguration configuration)
            {
                var file = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName, "kunde.txt");
                File.WriteAllText(file, "Kunde");
                var package = new FilePackage();
                package.Files.Add(new PackageFile { FileName = file, FileType = FileType.File });
                return new FilePackageCollection { Packages = new List<FilePackage> { package } };
            }
        }
    }
}
