/*
 * Keeps the searchable full text of archive entries and answers full-text queries against it.
 * Every read or write opens its own unit of work, gets the archive search repository from it and
 * commits before returning. Text reaches storage by three routes, a ready string, a set of OCR
 * pages or every relevant file of a document container, and all of them end in the string overload
 * of SetFullText. Extracted text is first stripped with RemoveSpecialCharsAndWhitespaces, and
 * empty results are replaced by fixed error markers so the entry is still written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Data.UnitOfWork;
using valreza.AF.Presentation.Extensions;
using valreza.ElectronicDataInterchange.SchemaMapper;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities;
using valreza.Workflow.Core;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// The archive search service implementation.
    /// </summary>
    public class ArchiveSearch : ServiceBase.ServiceBase, IArchiveSearch
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ArchiveSearch));

        public IList<string> GetArchiveIdsByFullText(string searchText, string whereCondition)
        {
            try
            {
                IList<string> list = null;
                // The query is stripped the same way GetFulltextValue strips extracted text, so
                // both sides are compared in the same form.
                string text = searchText.RemoveSpecialCharsAndWhitespaces();
                if (!string.IsNullOrWhiteSpace(text))
                {
                    using (IUnitOfWork unitOfWork = CreateUnitOfWork())
                    {
                        IArchiveSearchRepository repository = base.RepositoryFactory.Get<IArchiveSearchRepository>(unitOfWork);
                        list = repository.GetArchiveIdsByFullText(text, whereCondition);
                        unitOfWork.Commit();
                    }
                }

                // A query that is blank after stripping never reaches the repository, and callers
                // always get a list, never null.
                return list ?? new List<string>();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                // The bare throw keeps the original stack trace after logging.
                throw;
            }
        }

        public void SetFullText(string archiveId, string fulltext)
        {
            // A blank value writes nothing, which is why the other routes substitute a marker
            // rather than passing empty text.
            if (string.IsNullOrWhiteSpace(fulltext))
            {
                return;
            }
            using (IUnitOfWork unitOfWork = CreateUnitOfWork())
            {
                IArchiveSearchRepository repository = base.RepositoryFactory.Get<IArchiveSearchRepository>(unitOfWork);
                repository.SetFulltext(archiveId, fulltext);
                unitOfWork.Commit();
            }
        }

        public void SetFullText(string archiveId, IEnumerable<IOcrPage> ocrResults)
        {
            if (ocrResults == null || !ocrResults.Any())
            {
                // With no pages at all, a marker is stored so the entry still shows that OCR
                // produced nothing.
                SetFullText(archiveId, "OCR-ERROR: NO-PAGES");
                return;
            }

            string text = OcrLinePrinter.Print(ocrResults);
            string fulltextValue = GetFulltextValue(archiveId, text);
            SetFullText(archiveId, fulltextValue);
        }

        /// <summary>
        /// Returns the stripped text, or the marker "ERROR: NO-TEXT" when nothing is left, so the
        /// string SetFullText receives is never blank and is never skipped.
        /// </summary>
        private string GetFulltextValue(string archiveId, string fulltext)
        {
            fulltext = fulltext.RemoveSpecialCharsAndWhitespaces();
            if (string.IsNullOrWhiteSpace(fulltext))
            {
                string text = "No Fulltext for " + archiveId;
                _log.Error(text);
                return "ERROR: NO-TEXT";
            }

            return fulltext;
        }

        public void SetFullTextForDocumentContainer(DocumentContainer documentContainer)
        {
            try
            {
                // Placeholder, barcode XML and hierarchy XML files are left out of the text; the
                // filter is lazy and runs while the loop iterates.
                var files = documentContainer.DocumentFiles.Where(f =>
                    f.GetFileType() != CaptureThis.Common.Enums.FileType.placeholder
                    && f.GetFileType() != CaptureThis.Common.Enums.FileType.BarcodeXml
                    && f.GetFileType() != CaptureThis.Common.Enums.FileType.HierarchyXml);

                var fulltextContainer = new System.Text.StringBuilder();
                foreach (var file in files)
                {
                    try
                    {
                        // Parts are appended with no separator, and stripping removes whitespace
                        // anyway, so the stored text is one continuous string.
                        fulltextContainer.Append(file.FileName); //Add the file name for better searchability

                        // XML content goes through freeform recognition; every other file is read
                        // from its stored OCR result.
                        if (file.IsXml())
                        {
                            IXmlFreeformRecognition xmlFreeformRecognition = new XmlFreeformRecognition();
                            string xmlFulltext = xmlFreeformRecognition.GetFulltext(file.FileContent);
                            fulltextContainer.Append(xmlFulltext); //Append in same line to have it found by a real full text query
                        }
                        else
                        {
                            var documentContainerBaseOcrHelper = new DocumentContainerBaseOcrHelper();

                            MultiPageResultReader reader = documentContainerBaseOcrHelper.GetMultipageReader(file);
                            if (reader == null)
                            {
                                // A missing OCR result is recorded as a marker in the text instead
                                // of being skipped.
                                fulltextContainer.Append("STORAGE-ERROR: OCR-LOAD-FAILED");
                            }
                            else
                            {
                                string text = OcrLinePrinter.Print(reader);
                                fulltextContainer.Append(text); //Append in same line to have it found by a real full text query
                            }
                        }

                    }
                    catch (Exception e)
                    {
                        // One bad file does not stop the rest; whatever was appended for it before
                        // the failure, such as its name, stays in the text.
                        _log.Error(e); //Just log.
                    }
                }

                // If no file passes the filter, the buffer is empty and the marker "ERROR:
                // NO-TEXT" is stored.
                var fulltext = GetFulltextValue(documentContainer.ArchiveId, fulltextContainer.ToString());
                SetFullText(documentContainer.ArchiveId, fulltext);
            }
            catch (Exception e)
            {
                // Unlike the search method, failures here are only logged and never reach the
                // caller.
                _log.Error(e); //Just log.
            }
        }
    }
}
