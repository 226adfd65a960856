/*
 * Tests the SplitThis services against a freshly created learning database. The constructor
 * creates a temporary .sdf file holding the two SplitThis tables and seeds a field setting for the
 * invoice number field. It then rebinds the shared Ninject kernel to the real factories,
 * repository and services, plus a mocked field service. Because that kernel is a process-wide
 * instance that every test instance rebinds, parallel test runs are switched off for the assembly.
 * The export tests write small grayscale TIFFs, wrap each one in a one-page document carrying an
 * invoice number, and export them through a profile that names each file after that field; the
 * other tests cover custom pre-export validation and reading profiles and settings back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Moq;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Core.Services;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.Tests;
using valreza.AF.Data.UnitOfWork;
using valreza.Converter.Export.FilenameElements;
using valreza.Data;
using valreza.ImageViewer.Entities;
using valreza.Import;
using valreza.Import.Export;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Data.IRepositories.SplitThis;
using valreza.Learning.Data.Repositories.SplitThis;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.SplitThis.Configuration;
using valreza.SplitThis.Configuration.Objects;
using valreza.SplitThis.Core.IServices;
using valreza.Workflow.Core;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace valreza.SplitThis.Core.Services.Tests
{
    /// <summary>
    /// The services are bound as 028 binds them (not yet in the build); the learning database is the
    /// SQL Server Compact stand-in (an SQLite file) holding the two SplitThis tables.
    /// </summary>
    public class SplitThisServicesTests
    {
        /// <summary>
        /// The seeded setting, the mocked field, the document fields and the profile all refer to
        /// this id, so it only has to agree across them.
        /// </summary>
        private const int InvoiceNumberFieldId = 7;

        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own database file and
        /// fresh bindings.
        /// </summary>
        public SplitThisServicesTests()
        {
            var database = new SqlCeDBConnection();
            database.Setup("Data Source=" + Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".sdf"));
            using (var connection = database.Create())
            {
                connection.Open();
                // The fieldId parameter is added to every statement, including the CREATE TABLE
                // statements, but only the insert uses it; the seeded row marks the field
                // mandatory with Document validity.
                foreach (var sql in new[]
                {
                    "CREATE TABLE SplitThisProfiles (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name NVARCHAR(100), Data BLOB, Description NVARCHAR(255), LastChangeOn DATETIME, CreateExportFile BIT)",
                    "CREATE TABLE SplitThisFieldSettings (Id INTEGER PRIMARY KEY AUTOINCREMENT, FieldId INT, UseForExport BIT, TextChangedEventTypeName NVARCHAR(255), FieldValidity NVARCHAR(20), LastChangeOn DATETIME, Mandatory BIT, WriteToPageNode BIT, WriteToDocNode BIT, WriteToNextDocument BIT, ViewIndex INT)",
                    // SQL Server hands a bit column back as a boolean, the SQLite stand-in its text as it is stored.
                    "INSERT INTO SplitThisFieldSettings (FieldId, UseForExport, FieldValidity, LastChangeOn, Mandatory, WriteToPageNode, WriteToDocNode, WriteToNextDocument, ViewIndex) VALUES (@fieldId, 'True', 'Document', '2024-01-02', 'True', 'False', 'True', 'False', 1)"
                })
                    using (var command = sql.GetCommand(connection))
                    {
                        command.Parameters.Add(Database.GetDbParameter("fieldId", InvoiceNumberFieldId, connection.Connection));
                        command.ExecuteNonQuery();
                    }
            }
            var kernel = Kernel.Instance;
            // The unit-of-work factory is bound as a constant on this database, so services
            // resolved later open this test's file; Rebind replaces the bindings left by earlier
            // instances.
            kernel.Rebind<IUnitOfWorkFactory>().ToConstant(new UnitOfWorkFactory(database));
            kernel.Rebind<IRepositoryFactory>().To<RepositoryFactory>();
            kernel.Rebind<IServiceFactory>().To<ServiceFactory>();
            kernel.Rebind<ISplitThisRepository>().To<SplitThisRepository>();
            kernel.Rebind<ISplitThisService>().To<SplitThisService>();
            kernel.Rebind<ISplitThisExportService>().To<SplitThisExportService>();
            // The mock resolves only the invoice number id, to the name "Rechnungsnummer"; any
            // other id gets Moq's default result.
            var fieldService = new Mock<IFieldService>();
            fieldService.Setup(s => s.GetField(InvoiceNumberFieldId)).Returns(new Field { Id = InvoiceNumberFieldId, Name = "Rechnungsnummer" });
            kernel.Rebind<IFieldService>().ToConstant(fieldService.Object);
        }

        private static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        }

        /// <summary>
        /// Writes an 80 x 60 one-page 8-bit grayscale TIFF at 100 dpi whose top 30 rows are black
        /// and bottom 30 white; because width and height differ, the exported size shows whether a
        /// page was turned.
        /// </summary>
        private static string WriteTiff(string folder, string name)
        {
            var path = Path.Combine(folder, name);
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
                for (int y = 0; y < 60; y++) tif.WriteScanline(Enumerable.Repeat((byte)(y < 30 ? 0 : 255), 80).ToArray(), y);
                tif.WriteDirectory();
            }
            return path;
        }

        /// <summary>
        /// A null invoice number leaves the field out of the completion, while an empty string
        /// stores the field with empty text; the single page points at page 1 of the TIFF with the
        /// given orientation.
        /// </summary>
        private static Document NewDocument(string tiff, int orientation, string invoiceNumber)
        {
            var completion = new DocumentContainer();
            if (invoiceNumber != null)
                completion.FieldCollection["Rechnungsnummer"] = new DocumentField(InvoiceNumberFieldId, "Rechnungsnummer", "Rechnungsnummer") { Text = invoiceNumber };
            var page = new ImagePage { ParentFile = new ImageFile { Filename = tiff }, Page = 1, Orientation = orientation };
            return new Document { Completion = completion, Pages = new List<Page> { new Page { ImagePage = page } } };
        }

        /// <summary>
        /// The profile creates an export file and builds each file name solely from the invoice
        /// number field, so document R-1 becomes R-1.tif.
        /// </summary>
        private SplitThisProfile NewProfile(string destination)
        {
            return new SplitThisProfile
            {
                Name = "Eingang",
                DestinationPath = destination,
                CreateExportFile = true,
                ActiveFieldIds = new List<int> { InvoiceNumberFieldId },
                ExportConfiguration = new ExportConfiguration
                {
                    FileNameConfiguration = new FileNameConfiguration { FilenameElements = new List<INameElement> { new FieldElement { FieldId = InvoiceNumberFieldId } } }
                }
            };
        }

        [Fact]
        public void ExportWritesEachDocumentAsTiffNamedByItsFieldsWithItsIndexFile()
        {
            var scans = NewFolder();
            var destination = NewFolder();
            var batch = new Batch
            {
                Completion = new DocumentContainer(),
                Documents = new List<Document>
                {
                    NewDocument(WriteTiff(scans, "1.tif"), 90, "R-1"),
                    NewDocument(WriteTiff(scans, "2.tif"), 0, "R-2")
                }
            };

            // The export service is resolved from the kernel, so it works through the repository
            // and the mocked field service bound in the constructor.
            Kernel.Instance.Get<ISplitThisExportService>().Export(NewProfile(destination), batch);

            // The page turned by 90 degrees is exported upright.
            using (var first = Image.FromFile(Path.Combine(destination, "R-1.tif")))
                Assert.Equal(new Size(60, 80), first.Size);
            using (var second = Image.FromFile(Path.Combine(destination, "R-2.tif")))
                Assert.Equal(new Size(80, 60), second.Size);
            // Each document also gets an index file with the .welvorio extension, named like its
            // TIFF and holding the field value.
            Assert.Contains("R-2", File.ReadAllText(Path.Combine(destination, "R-2.welvorio")));

            // Exported once more (a retry), the page turned the first time is not turned again.
            var again = NewFolder();
            // The same batch object is exported again, so whatever the first export changed in its
            // pages carries over into this run.
            Kernel.Instance.Get<ISplitThisExportService>().Export(NewProfile(again), batch);
            using (var first = Image.FromFile(Path.Combine(again, "R-1.tif")))
                Assert.Equal(new Size(60, 80), first.Size);
        }

        [Fact]
        public void ExportStopsBeforeAnyPageIsTurnedWhenAMandatoryFieldIsEmpty()
        {
            var scans = NewFolder();
            var destination = NewFolder();
            var turned = WriteTiff(scans, "1.tif");
            // The bytes are kept to prove the page that would be turned is left untouched.
            var before = File.ReadAllBytes(turned);
            // The second document has an empty invoice number, which the seeded setting marks as
            // mandatory.
            var batch = new Batch { Documents = new List<Document> { NewDocument(turned, 90, "R-1"), NewDocument(WriteTiff(scans, "2.tif"), 0, "") } };

            // Assert.Throws requires exactly the type Exception, not a derived one.
            var error = Assert.Throws<Exception>(() => Kernel.Instance.Get<ISplitThisExportService>().Export(NewProfile(destination), batch));

            Assert.Contains("Rechnungsnummer", error.Message);
            Assert.Equal(before, File.ReadAllBytes(turned));
            Assert.Empty(Directory.GetFiles(destination));
        }

        [Fact]
        public void ProfilesCustomValidationCanStopTheExport()
        {
            var destination = NewFolder();
            var validation = new Mock<ISplitThisPreExportValidation>();
            // The validation throws for any input, and the assembly service hands it out only for
            // the type name "Kunde.Pruefung".
            validation.Setup(v => v.Validate(It.IsAny<object>())).Throws(new InvalidOperationException("Stapel gesperrt"));
            var assemblyService = new Mock<IAssemblyService>();
            assemblyService.Setup(s => s.GetInterfaceObject<ISplitThisPreExportValidation>("Kunde.Pruefung")).Returns(validation.Object);
            // No constructor rebinds IAssemblyService, so this mock stays bound for tests that run
            // later in the same process.
            Kernel.Instance.Rebind<IAssemblyService>().ToConstant(assemblyService.Object);
            var profile = NewProfile(destination);
            profile.PreExportCustomValidationTypeName = "Kunde.Pruefung";
            // The batch has no documents, so only the custom validation can stop the export.
            var batch = new Batch { Documents = new List<Document>() };

            Assert.Throws<InvalidOperationException>(() => Kernel.Instance.Get<ISplitThisExportService>().Export(profile, batch));
        }

        [Fact]
        public void ProfilesAndFieldSettingsAreReadFromTheLearningDatabase()
        {
            // The service is built directly while the read below goes through the kernel binding,
            // so both must reach the same database.
            var service = new SplitThisService();
            service.Insert(new SplitThisProfile { Name = "Eingang", Comment = "Rechnungen" });

            ISplitThisService bound = Kernel.Instance.Get<ISplitThisService>();
            Assert.Equal("Rechnungen", bound.GetProfiles().Single().Comment);
            // The stored text 'Document' comes back as the enum value and 'True' as true.
            var setting = bound.GetByFieldId(InvoiceNumberFieldId);
            Assert.Equal(FieldValidity.Document, setting.FieldValidity);
            Assert.True(setting.Mandatory);
            // A profile that was never stored is not updated.
            Assert.Throws<InvalidOperationException>(() => service.Update(new SplitThisProfile { Name = "neu" }));
        }
    }
}
