/*
 * Builds file paths in a DocuWare archive tree from a client name and a numeric document id.
 * GetFirstPDF and GetXML both go through GetFullArchivePath, which pads the id to ten digits and
 * has CreateEbenen split it into three folder levels stored in fields, then joins root, client
 * folder, levels and padded id.
 */
namespace            valreza.DocuWare.Import
{
    using System;
    using System.IO;
    
    public class PathFromDocumentIdBuilder
    {
        readonly string          _rootPath;

        /// <summary>
        /// These are set by CreateEbenen on every path request and read right after in
        /// GetFullArchivePath, so they hold only the levels of the latest id.
        /// </summary>
        string                   _ebene1;
        string                   _ebene2;
        string                   _ebene3;

        public PathFromDocumentIdBuilder(string inputPath)
        {
            _rootPath = inputPath;
        }

        public string GetFirstPDF(string docuwareDocumentMandant, string docIdentifier)
        {
            var fullArchivePath = GetFullArchivePath(docuwareDocumentMandant
                                                   , docIdentifier);
            var file = Path.Combine(fullArchivePath, "f0.pdf");
            return file;
        }

        public string GetXML(string docuwareDocumentMandant, string docIdentifier)
        {
            var fullArchivePath = GetFullArchivePath(docuwareDocumentMandant
                                                   , docIdentifier);
            return Path.Combine(fullArchivePath, docIdentifier + ".xml");
        }

        public string GetFullArchivePath(string mandant, string document)
        {
            // ReSharper disable once StringLiteralTypo
            document = document.PadLeft(10, '0');
            CreateEbenen(document);

            // For client X and id 70000 this yields X\X.000001\000\001\017\0000070000 below the
            // root path.
            string ebenenPath = mandant + @"\" + mandant + @".000001\" + _ebene1+_ebene2+_ebene3+document; 
            return Path.Combine(_rootPath, ebenenPath);
        }

        void CreateEbenen(string document)
        {
            int intDocument;
            try
            {
                intDocument = int.Parse(document.TrimStart('0'));

            }
            catch (Exception)
            {
                throw new OperationCanceledException("Can not parse: " + document);
            }
            

            // Each level is one base-256 digit of the id above its lowest byte: 70000 gives 0, 1
            // and 17, since 65536 fits once and the remaining 4464 holds 256 seventeen times.
            var baseEbene1 = intDocument / (256 * 256 * 256);
            var baseEbene2 = (intDocument - (baseEbene1 * 256 * 256 * 256)) / (256 * 256);
            var baseEbene3 = (intDocument - (baseEbene1 * 256 * 256 * 256) - (baseEbene2 * 256 * 256)) / 256;

            _ebene1 = EbeneToString(baseEbene1);
            _ebene2 = EbeneToString(baseEbene2);
            _ebene3 = EbeneToString(baseEbene3);
        }

        string EbeneToString(int ebene)
        {
            return ebene.ToString()
                        .PadLeft(3, '0') + @"\";
        }
    }
}
