/*
 * Stores and loads compressed OCR text keyed by archive id and OCR type, and rebuilds
 * MultiPageResultReader objects from it. Each data-access method opens its own unit of work and
 * commits it before returning, even for reads. Both save methods insert when no row exists for the
 * id and type, and update otherwise. GetMultipage reads its text through GetOCRFile.
 * GetMultipageFromArchive reads a BZip2-compressed file under a document path looked up through
 * the health monitor repository.
 */
using System;
using System.IO;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.IRepositories.HealthMonitor;
using valreza.Workflow.Core.Util;

namespace valreza.Learning.Core.Services
{
    public class OcrFileService : valreza.Learning.Core.ServiceBase.ServiceBase, IOcrFileService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(OcrFileService));
        /// <summary>
        /// One static compressor serves every instance, zipping strings on save and unzipping them
        /// on load, so both directions use the same format.
        /// </summary>
        private static readonly IObjectCompressor _compressor = new ObjectCompressor();
        public MultiPageResultReader GetMultipage(String archiveId, OcrType ocrType)
        {
            var multiPageOcr = this.GetOCRFile(archiveId, ocrType);
            // Null, empty and whitespace-only content all give null rather than an empty reader.
            if (String.IsNullOrWhiteSpace(multiPageOcr)) return null;

            var mpr = new MultiPageResultReader();

            using (var ms = new MemoryStream())
            {
                using (TextWriter tw = new StreamWriter(ms))
                {
                    tw.Write(multiPageOcr);
                    // The flush pushes the buffered text into ms before rewinding it; without it
                    // AddPages could read an empty or partial stream.
                    tw.Flush();
                    ms.Position = 0;

                    mpr.AddPages(ms, 0);
                }
            }
            // Initialize runs only after AddPages has consumed the whole stream.
            mpr.Initialize();
            return mpr;
        }

        public Boolean MultipageExists(String archiveId, OcrType ocrType)
        {
            using (var uow = this.CreateUnitOfWork())
            {
                var repo = RepositoryFactory.Get<IOcrFileRepository>(uow);
                var ret = repo.MultipageExist(archiveId, ocrType);
                uow.Commit();
                return ret;
            }
        }

        public String GetOCRFile(string archiveId, OcrType ocrType)
        {
            using (var uow = this.CreateUnitOfWork())
            {
                var repo = RepositoryFactory.Get<IOcrFileRepository>(uow);
                var fzd = repo.Load(archiveId, ocrType);
                // Turns the stored bytes back into the string that SaveOCRFile or SaveMultipage
                // zipped.
                var ret = _compressor.UnZipObject<string>(fzd);
                uow.Commit();
                return ret;
            }
        }

        public void SaveOCRFile(string archiveId, string fileContent, OcrType ocrType)
        {
            using (var uow = this.CreateUnitOfWork())
            {
                var repo = RepositoryFactory.Get<IOcrFileRepository>(uow);
                var fzd = _compressor.ZipObject(fileContent);
                // The existence check and the write share one unit of work and are committed
                // together at the end.
                if (!repo.MultipageExist(archiveId, ocrType))
                {
                    repo.Insert(archiveId, fzd, ocrType);
                }
                else {
                    repo.Update(archiveId, fzd, ocrType);
                }
                uow.Commit();
            }
        }
        public void SaveMultipage(String archiveId, MultiPageResultReader reader)
        {
            if (null == reader) throw new ArgumentNullException(nameof(reader));

            using (var uow = this.CreateUnitOfWork())
            {
                var repo = RepositoryFactory.Get<IOcrFileRepository>(uow);
                // Stored as the text of the internal OCR format, the form that GetMultipage reads.
                var fzd = _compressor.ZipObject(System.Text.Encoding.Unicode.GetString(reader.GetAsByteArray()));
                // The key uses the reader's own OcrType, so one reader can only be saved under its
                // own type.
                if (!repo.MultipageExist(archiveId, reader.OcrType))
                {
                    repo.Insert(archiveId, fzd, reader.OcrType);
                }
                else
                {
                    repo.Update(archiveId, fzd, reader.OcrType);
                }
                uow.Commit();
            }
        }

        public MultiPageResultReader GetMultipageFromArchive(String archiveId, OcrType ocrType)
        {

            MultiPageResultReader ret = null;
            using (var uow = this.CreateUnitOfWork())
            {
                var repo = RepositoryFactory.Get<IHealthMonitorRepository>(uow);
                var docPath = repo.GetDocumentPath("1", archiveId);
                // A null or empty path skips the file lookup, and the method returns null after
                // still committing.
                if (!string.IsNullOrEmpty(docPath))
                {
                    var filePath = System.IO.Path.Combine(docPath, $"ocr\\{archiveId}.xml");
                    // For example, archive id A7 with a non-default type named X gives
                    // docPath\ocr\A7.xml.X, using the enum member's name.
                    if (ocrType != OcrType.Default)
                    {
                        filePath += "." + ocrType.ToString();
                    }
                    if (System.IO.File.Exists(filePath))
                    {
                        var source = System.IO.File.ReadAllBytes(filePath);
                        // The file holds BZip2-compressed data whose unpacked object is cast to a
                        // byte array; the cast throws if it is anything else.
                        var data = (byte[])PayloadHelper.CompressedBytesToObject(source, CompressionEngine.BZip2, false);

                        using (var ms = new MemoryStream(data))
                        {
                            ret = new MultiPageResultReader();
                            ret.AddPages(ms, 1200);
                        }
                    }
                    else
                    {
                        // A missing file is only logged as a warning, and null is returned.
                        _log.WarnFormat("File {0} does not exist", filePath);
                    }
                }

                uow.Commit();
            }
            return ret;

        }
    }
}
