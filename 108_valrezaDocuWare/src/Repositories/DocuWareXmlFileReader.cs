/*
 * Unpacks the given archive into a temp folder named after it, reads its descriptor.xml and
 * returns the file name of the current version's section-0 data file, or an empty string when no
 * descriptor exists.
 */
using valreza.AF.Common.Tools;
using System;
using System.Linq;
using System.Xml.Linq;

namespace valreza.DocuWare.Repositories
{
    public class DocuWareXmlFileReader
    {
        public string GetFirstPdfFileName(string dwxFile)
        {
            var systemTempFolder = System.IO.Path.GetTempPath();
            var fileName = System.IO.Path.GetFileNameWithoutExtension(dwxFile);
            string firstPdfFileName = "";

            // Archives with the same base name share this folder.
            var tempFolder = System.IO.Path.Combine(systemTempFolder, "CaptureThis", "DocuWare", fileName);
            ZipTools.Decompress(dwxFile, tempFolder);

            var descriptorXmlPath = System.IO.Path.Combine(tempFolder, @"descriptor.xml");
            if (System.IO.File.Exists(descriptorXmlPath))
            {
                var docs = System.Xml.Linq.XDocument.Load($@"{descriptorXmlPath}");
                var root = docs.Root;

                // Elements are matched by LocalName, so XML namespaces are ignored. Only the first
                // Document and its first Version with Current="true" are used.
                var document = root.Descendants().FirstOrDefault(x => x.Name.LocalName == "Document");
                var version = document.Descendants().FirstOrDefault(x => x.Name.LocalName == "Version" && x.Attribute("Current")?.Value == "true");
                var file = version.Descendants().FirstOrDefault(x => x.Name.LocalName == "File" &&
                                                                                           x.Attribute("Section")?.Value == "0" && x.Attribute("Type")?.Value == "DataFile");
                firstPdfFileName = file.Attribute("Location")?.Value;
                // Keeps only the name part of Location, so "files/a.pdf" becomes "a.pdf".
                firstPdfFileName = System.IO.Path.GetFileName(firstPdfFileName);
                Console.WriteLine((firstPdfFileName));

                if (System.IO.Directory.Exists(tempFolder))
                {
                    System.IO.Directory.Delete(tempFolder, recursive: true);
                }
            }
            return firstPdfFileName;
        }
    }
}
