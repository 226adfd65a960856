/*
 * Exports a captured batch of scanned documents as image files into a profile's destination
 * directory. Export checks the profile and batch, loads each active field with its split setting
 * into _fields, and groups the fields by validity level: batch, document or page. Validate then
 * checks mandatory values at each level and can run a custom validator. After that, Export rotates
 * page images inside their source TIFF files and runs an import built from the two collector
 * classes below. One collector turns each document into a file package of its pages; the other
 * supplies index data from the batch, document and page completions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.SplitThis.Core.IServices;
using System.Diagnostics;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Import;
using valreza.SplitThis.Configuration;
using Ninject;
using valreza.Workflow.Core;
using valreza.Import.Programmability;
using System.IO;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Converter.IndexInformations;
using valreza.Learning.Core.ServiceBase;
using valreza.Imaging.Common;
using valreza.Import.Export;
using valreza.Import.ImportFile;
using GdPicture14;
using System.Drawing;
using valreza.SplitThis.Configuration.Objects;
using valreza.AF.Common.Logging;

namespace valreza.SplitThis.Core.Services
{
    public class SplitThisExportService : ServiceBase, ISplitThisExportService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(SplitThisExportService));

        /// <summary>
        /// Rebuilt at the start of every Export call and read through the three grouping queries
        /// during Validate.
        /// </summary>
        private List<FieldContainer> _fields;



        /// <summary>
        /// Order matters: the profile is adjusted and the batch validated before any image is
        /// touched, so a batch that fails validation leaves its source TIFF files unchanged.
        /// </summary>
        public void Export(SplitThisProfile profile, Batch batch)
        {
            if (profile == null)
            {
                throw new ArgumentNullException("Kein Profil ausgewählt");
            }

            if (batch == null)
            {
                throw new ArgumentNullException("Kein Stapel zum Exportieren vorhanden");
            }

            if (string.IsNullOrEmpty(profile.DestinationPath))
            {
                throw new ArgumentException("Es wurde kein Zielverzeichnis definiert");
            }

            // A missing destination is created only while a debugger is attached; otherwise the
            // export stops with DirectoryNotFoundException before anything is written.
            if (!Directory.Exists(profile.DestinationPath))
            {
                if (Debugger.IsAttached)
                {
                    Directory.CreateDirectory(profile.DestinationPath);
                }
                else
                {
                    throw new DirectoryNotFoundException("Verzeichnis nicht gefunden " + profile.DestinationPath);
                }
            }

            // The profile's export configuration is changed in place, so the caller's profile
            // object keeps the destination directory and index file creator set here.
            if (profile.ExportConfiguration == null)
                profile.ExportConfiguration = new ExportConfiguration();

            profile.ExportConfiguration.DestinationDirectory = profile.DestinationPath;

            if (profile.CreateExportFile)
            {
                profile.ExportConfiguration.CreateIndexFile = new StandardIndexFileCreator();
            }
            _fields = new List<FieldContainer>();
            ISplitThisService splitThisService = ServiceFactory.Get<ISplitThisService>();
            IFieldService fieldService = ServiceFactory.Get<IFieldService>();

            // One container per active field id, pairing the field with the split setting looked
            // up by that field's own id.
            foreach (int id in profile.ActiveFieldIds)
            {
                Field field = fieldService.GetField(id);
                FieldContainer container = new FieldContainer();
                container.Field = field;
                container.FieldSetting = splitThisService.GetByFieldId(field.Id);
                _fields.Add(container);
            }

            // These are deferred queries over _fields, so each enumeration inside Validate filters
            // the list again.
            var batchFields = _fields.Where(c => c.FieldSetting.FieldValidity == FieldValidity.Batch);
            var documentFields = _fields.Where(c => c.FieldSetting.FieldValidity == FieldValidity.Document);
            var pageFields = _fields.Where(c => c.FieldSetting.FieldValidity == FieldValidity.Page);
            // Both flags are forced on for every export, so Validate never rejects a batch without
            // documents when called from here.
            profile.AllowEmptyExport = true;
            profile.DeleteNonExportedFilesFormFolder = true;
            Validate(batch, batchFields, documentFields, pageFields, profile);

            FileImportExportProcessor _exporter = new FileImportExportProcessor();
            // Rotation rewrites the source TIFF files in place before the import reads them, so
            // the exported pages already carry the corrected orientation; each page's orientation
            // is then reset, so a repeated export does not turn it again.
            RotatePages(batch);
            var importConfiguration = CreateImportConfiguration(profile, batch);
            _exporter.RunImport(importConfiguration);
        }

        private static ImportConfiguration CreateImportConfiguration(SplitThisProfile profile, Batch batch)
        {
            var importConfiguration = new ImportConfiguration
            {
                FilePackageCollector = new SplitThisFilePackageCollector(batch),
                IndexInformationCollector = new SplitThisIndexInformationCollector(batch),
                ExportConfiguration = profile.ExportConfiguration
            };

            bool convertToTiff = true;

            if (convertToTiff)
            {
                GeneralImagefileConverter ic = new GeneralImagefileConverter
                {
                    DocumentTypeOutput = valreza.Imaging.Common.DocumentType.Tif
                };

                ImportFileConfiguration ifc2 = new ImportFileConfiguration
                {
                    ImportFile = ic
                };



                importConfiguration.ImportFileConfigurations = new List<ImportFileConfigurationBase>
                {
                    ifc2
                };
            }
            
            return importConfiguration;
        }

        /// <summary>
        /// Batch-level fields are checked against the batch completion, document-level fields
        /// against each document's completion, and page-level fields against each page's
        /// completion. The first missing mandatory value throws and stops the export.
        /// </summary>
        public void Validate(Batch batch, IEnumerable<FieldContainer> batchFields, IEnumerable<FieldContainer> documentFields, IEnumerable<FieldContainer> pageFields, SplitThisProfile profile)
        {
            if (batch.Documents == null || batch.Documents.Count == 0)
            {
                if(!profile.AllowEmptyExport)
                    throw new Exception("Es sind keine Dokumente im Stapel vorhanden");
            }

            CheckDocumentContainerAgainstFields(batchFields, batch.Completion);
            if (batch.Documents != null)
            {
                foreach (Document doc in batch.Documents)
                {
                    CheckDocumentContainerAgainstFields(documentFields, doc.Completion);
                    foreach (Page page in doc.Pages)
                    {
                        CheckDocumentContainerAgainstFields(pageFields, page.Completion);
                    }
                }
            }

            // The type name is resolved through the assembly service, and the custom validator
            // sees the batch only after every built-in check has passed.
            if (!string.IsNullOrEmpty(profile.PreExportCustomValidationTypeName))
            {
                IAssemblyService assemblyService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IAssemblyService>();
                ISplitThisPreExportValidation preExportValidation = assemblyService.GetInterfaceObject<ISplitThisPreExportValidation>(profile.PreExportCustomValidationTypeName);
                preExportValidation.Validate(batch);
            }
        }

        

        /// <summary>
        /// Throws only when at least one field in the set is mandatory. Example: with field A
        /// mandatory and B optional, a completion holding A as an empty string fails on A; a set
        /// without mandatory fields passes even if the container is null.
        /// </summary>
        private void CheckDocumentContainerAgainstFields(IEnumerable<FieldContainer> fields, DocumentContainer container)
        {
            if (fields == null || !fields.Any())
                return;
            bool mandatory = false;
            foreach (FieldContainer container1 in fields)
            {
                if (container1.FieldSetting.Mandatory)
                    mandatory = true;
            }

            if(!mandatory)
                return;
            if (container == null || container.FieldCollection == null)
            {
                throw new Exception("Die Erfassungsdaten sind unvollständig");
            }



            // Fields named Unterregister or Notiz are exempt even when marked mandatory; every
            // other mandatory field must be present as a key and have non-empty Text.
            foreach (var field in fields)
            {
                if (field.Field.Name == "Unterregister" || field.Field.Name == "Notiz")
                    continue;
                if (!field.FieldSetting.Mandatory)
                    continue;
                if(!container.FieldCollection.ContainsKey(field.Field.Name))
                {
                    throw new Exception("Die Erfassungsdaten sind unvollständig. Feld:" + field.Field.Name);
                }

                if (string.IsNullOrEmpty(container.FieldCollection[field.Field.Name].Text))
                {
                    throw new Exception("Die Erfassungsdaten sind unvollständig. Feld:" + field.Field.Name);
                }
            }
        }

        /// <summary>
        /// Treats a null batch.Documents as an empty list, as Validate does.
        /// </summary>
        private void RotatePages(Batch batch)
        {
            if (batch.Documents == null)
                return;
            foreach (var document in batch.Documents)
            {
                foreach (var page in document.Pages)
                {
                    // Each page reopens and rewrites its whole source file, so a file holding
                    // several pages of the batch is rewritten once per page.
                    RotateImage(page.ImagePage.ParentFile.Filename, page.ImagePage.Orientation, page.ImagePage.Page);
                    // Resetting to 0 records that the stored image now carries the corrected
                    // orientation.
                    page.ImagePage.Orientation = 0;
                }
            }
        }

        /// <summary>
        /// Loads the multipage TIFF writable and rotates only the page numbered pageNo, matched
        /// while counting down from the page count. The whole file is then saved back to the same
        /// path with CCITT Group 4 compression. Only 90, 180 and 270 cause a rotation; any other
        /// orientation, or a pageNo outside one to the page count, still re-saves the file with
        /// that compression.
        /// </summary>
        public void RotateImage(string path, int orientation, int pageNo)
        {
            GdPictureImaging GdPictureImaging = new GdPictureImaging();
            GdPictureImaging.TiffOpenMultiPageForWrite(true);
            int multipageImageID = GdPictureImaging.TiffCreateMultiPageFromFile(path);
            int pageCount = GdPictureImaging.TiffGetPageCount(multipageImageID);
            int i = pageCount;
            while (i > 0)
            {
                if (i == pageNo)
                {
                    GdPictureImaging.TiffSelectPage(multipageImageID, i);
                    if (orientation == 270)
                    {
                        GdPictureImaging.Rotate(multipageImageID, RotateFlipType.Rotate270FlipNone);
                        

                    }
                    else if (orientation == 90)
                    {
                        
                        GdPictureImaging.Rotate(multipageImageID, RotateFlipType.Rotate90FlipNone);
                        

                    }
                    if (orientation == 180)
                    {
                        GdPictureImaging.Rotate(multipageImageID, RotateFlipType.Rotate180FlipNone);
                    }

                }
                i--;
            }
            GdPictureImaging.TiffSaveMultiPageToFile(multipageImageID, path, TiffCompression.TiffCompressionCCITT4, 100);
            GdPictureImaging.ReleaseGdPictureImage(multipageImageID);
        }
    }

    /// <summary>
    /// Pairs a field definition with its split setting; FieldValidity decides the level at which
    /// the field is checked and Mandatory decides whether it must be filled.
    /// </summary>
    public class FieldContainer
    {
        public Field Field { get; set; }

        public SplitThisFieldSetting FieldSetting { get; set; }
    }

    /// <summary>
    /// Turns the batch into one file package per document for the import run.
    /// </summary>
    public class SplitThisFilePackageCollector : IFilePackageCollector
    {
        readonly Batch _batch;

        public SplitThisFilePackageCollector(Batch batch)
        {
            if (batch == null) throw new ArgumentNullException("batch");
            _batch = batch;
        }
        public FilePackageCollection Collect(ImportConfiguration configuration)
        {
            FilePackageCollection filePackageCollection = new FilePackageCollection();
            // Page results of the whole batch travel with the collection as additional
            // information.
            filePackageCollection.AdditionalInformations = _batch.AllPageResults;

            var packages = GetFilePackages();
            filePackageCollection.Packages = packages;
            return filePackageCollection;
        }

        private List<FilePackage> GetFilePackages()
        {
            List<FilePackage> packages = new List<FilePackage>();

            // Documents are renumbered 1, 2, 3 and so on in batch order, overwriting any earlier
            // DocumentId, and that number becomes the package's document index.
            var documentId = 1;
            if (_batch.Documents == null)
                return packages;
            foreach (Document document in _batch.Documents)
            {
                document.DocumentId = documentId;
                documentId++;
                FilePackage filePackage = new FilePackage();
                filePackage.Files = new List<PackageFile>();
                filePackage.CustomObject = document;
                filePackage.DocumentIndex = document.DocumentId;

                
                // Each page becomes its own PackageFile naming its source file and one page in it,
                // so two pages from the same TIFF appear as two entries with the same file name.
                foreach (Page page in document.Pages)
                {
                    PackageFile pf = new PackageFile();
                    pf.FileType = FileType.ImageFile;
                    pf.FileName = page.ImagePage.ParentFile.Filename;
                    pf.Pages = new List<PackageFilePage>();
                    PackageFilePage pfp = new PackageFilePage();

                    pfp.Page = page.ImagePage.Page;

                    pf.Pages.Add(pfp);
                    filePackage.Files.Add(pf);
                    

                }

                packages.Add(filePackage);
            }

            return packages;
        }
    }

    /// <summary>
    /// Builds the index data for each package in three steps: batch fields first, then document
    /// fields, then page fields keyed by the page's position within the document.
    /// </summary>
    public class SplitThisIndexInformationCollector : IIndexInformationCollector
    {
        private Batch _batch = null;

        public SplitThisIndexInformationCollector(Batch batch)
        {
            _batch = batch;
        }

        public void GetIndexInformations(FilePackage package, ImportConfiguration configuration)
        {
            // The batch completion is merged into every package, and the document completion is
            // merged afterwards on top of it.
            if (_batch.Completion != null)
            {
                package.IndexInformations.MergeFieldAndTableData(_batch.Completion, false);
            }

            Document document = package.CustomObject as Document;
            if (document != null)
            {
                if (document.Completion != null)
                {
                    package.IndexInformations.MergeFieldAndTableData(document.Completion, false);
                }
                // pageCount is the 1-based position within the document, not the page number in
                // the source file. Example: pages taken from file pages 3 and 7 get positions 1
                // and 2, with OriginalPage set to 3 and 7.
                int pageCount = 1;
                foreach (Page page in document.Pages)
                {
                    if (page.Completion != null)
                    {
                        package.IndexInformations.WriteFieldAndTableDataToPage(page.Completion, pageCount);
                    }

                    // An entry is ensured for every position, including pages without completion
                    // data, so OriginalPage can be set for each page.
                    if (!package.IndexInformations.PageCollection.ContainsKey(pageCount))
                    {
                        package.IndexInformations.PageCollection.Add(pageCount, new DocumentPage { Page = pageCount });
                    }

                    package.IndexInformations.PageCollection[pageCount].OriginalPage = page.ImagePage.Page;

                    pageCount++;
                }
            }
        }
        
    }
}
