/*
 * Builds a SEPA XML export for a single document before the normal export step runs. The document
 * container passed in is exported through SepaExport. The result is serialized and parsed back
 * into an XDocument, stripped of empty elements, and has its InstdAmt amounts cut to two decimals.
 * The final XML is written to memory as UTF-8 without a byte-order mark. Errors are logged to the
 * log service under the document's archive id and then rethrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Mt940;
using valreza.Sepa;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Util;
using Ninject;
using Evdenia.Mt940Import;
using valreza.Sepa.SepaDocument;
using System.Xml;
using System.Xml.Linq;

namespace Evdenia
{

    [Programmability("Evdenia Sepa Export", 999999)]
    public class PreExportFileProcessing : IPreExportFileProcessing
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(PreExportFileProcessing));


        private readonly ILogService _logService = Kernel.Instance.Get<ILogService>();
        private string _archiveId;
        private string _barcode;

        public void Process(
            string directoryName,
            Profile profile,
            object documentContainer,
            out bool skipNormalExport)
        {
            try
            {
                DocumentContainer dc = documentContainer as DocumentContainer;
                // The archive id and barcode are stored first so that WriteLog in the catch block
                // can attach entries to this document.
                _archiveId = dc.Header.DocumentId.ToString() ?? "";
                _barcode = DocumentContainerUtils.GetTextOfFieldByInternalName(dc, "Barcode") ?? dc.Barcode;

                SepaConfig config = new SepaConfig();
                SepaExport sepaExport = new SepaExport();

                SepaDocument sepaDocument = sepaExport.Export(dc, config, profile);

                // Empty elements are removed before Rework, so only InstdAmt elements that still
                // hold text get truncated.
                XDocument sepaExportToSave = RemoveEmptyNodes(XDocument.Parse(sepaDocument.Serialize()));
                sepaExportToSave = Rework(sepaExportToSave);

                // Passing false to UTF8Encoding leaves the byte-order mark out of the written
                // bytes.
                Encoding enc = new UTF8Encoding(false);
                using (MemoryStream ms = new MemoryStream())
                {
                    using (XmlTextWriter xtw = new XmlTextWriter(ms, enc))
                    {
                        sepaExportToSave.Save(xtw);

                    }

                    ExportReturn result = new ExportReturn() { bytarr = ms.ToArray(), enc = enc };
                }

                skipNormalExport = true;



                _log.Debug("Sepa exportiert");
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                WriteLog(e.Message, "Info");
                _log.Error("Sepa nicht exportiert");
                throw;

            }
            skipNormalExport = false;
        }


        public XDocument RemoveEmptyNodes(XDocument xdoc)
        {
            if (xdoc is null)
            {
                return null;
            }
            // An element counts as empty when it has no content or when all of its descendant text
            // is empty. This means a parent that holds only empty children is removed as well.
            xdoc.Descendants().Where(e => e.IsEmpty || string.IsNullOrEmpty(e.Value)).Remove();

            // set Declaration
            XDeclaration decl = xdoc.Declaration;
            decl.Encoding = "UTF-8";
            decl.Version = "1.0";

            return xdoc;
        }

        /// <summary>
        /// Amount is truncated to two decimals, without Rounding
        /// </summary>
        /// <param name="xdoc"></param>
        /// <returns></returns>
        private static XDocument Rework(XDocument xdoc)
        {
            if (xdoc is null) { return null; }

            // Elements are matched by local name, so any namespace applies. The regex cuts only
            // values with three or more decimals: "123.456" becomes "123.45", while "100.5" and
            // "100.50" stay as they are.
            foreach (XElement element in xdoc.Descendants().Where(e => e.Name.LocalName == "InstdAmt"))
                element.Value = Regex.Replace(element.Value, @"^(\d+)([.,])(\d{2})\d+$", "$1$2$3");

            return xdoc;
        }

        /// <summary>
        /// Entries go under "Export_Sepa" and only once the archive id has been set.
        /// </summary>
        protected void WriteLog(string message, string logtype = "Info")
        {
            if (!String.IsNullOrEmpty(_archiveId))
            {
                _logService.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName, "Export_Sepa");
            }
        }

    }
}
