/*
 * Gives IOcrFileRepository a web-side class deriving from RepositoryBase. It addresses OCR data by
 * archive id together with an OcrType and moves it as raw byte arrays. Unlike most of the web
 * repositories beside it, it imports no WebConnection and makes no Proxy calls.
 */
using System;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.Learning.Data.IRepositories;
using valreza.AF.Data.UnitOfWork;

namespace valreza.Learning.Data.Repositories.Web
{
    public class OcrFileRepositoryWeb : RepositoryBase, IOcrFileRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(OcrFileRepositoryWeb));

        #region Implementation of IOcrFileRepository

        /// <summary>
        /// Passes the unit of work to RepositoryBase; the class keeps nothing else.
        /// </summary>
        public OcrFileRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        public byte[] Load(string archiveId, OcrType ocrType)
        {
            throw new NotImplementedException();
        }

        public void Insert(string archiveId, byte[] data, OcrType ocrType)
        {
            throw new NotImplementedException();
        }

        public bool MultipageExist(string archiveId, OcrType ocrType)
        {
            throw new NotImplementedException();
        }

        public void Update(string archiveId, byte[] data, OcrType ocrType)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
