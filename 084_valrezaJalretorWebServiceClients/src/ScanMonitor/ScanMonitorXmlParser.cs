/*
 * Reads scan monitor settings from an XML document and turns each Barcode element under Barcodes
 * into a Barcode object. Each property is set from a child element chosen by its name attribute.
 * The parser wraps one loaded XDocument, and every GetBarcodes call reads it again, so callers
 * such as ExternalMandantNumberExtractor should parse once and reuse the list.
 * GetActiveBarcodesForCompany filters that list down to a single company number.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
// ReSharper disable PossibleNullReferenceException
// ReSharper disable StringLiteralTypo
namespace valreza.Jalretor.WebServiceClients.ScanMonitor
{
    public class ScanMonitorXmlParser
    {
        /// <summary>
        /// The document is set at construction and only read afterwards, so the parser keeps no
        /// other state between calls.
        /// </summary>
        private readonly System.Xml.Linq.XDocument _document;
        
        /// <summary>
        /// Erzeugt einen XML Parser für eine bestimmte Datei
        /// </summary>
        public static ScanMonitorXmlParser CreateForFile(string fileName)
        {
            // XDocument.Load reads and parses the whole file at once, so a missing file or
            // malformed XML throws here, before any parser exists.
            System.Xml.Linq.XDocument document = System.Xml.Linq.XDocument.Load(fileName);
            return new ScanMonitorXmlParser(document);
        }

        public ScanMonitorXmlParser(System.Xml.Linq.XDocument document)
        {
            // Rejecting null here lets the other methods use _document without checking it.
            if (document == null) throw new System.ArgumentNullException(nameof(document));
            _document = document;
        }

        public List<Barcode> GetActiveBarcodesForCompany(int companyNumber)
        {
            List<Barcode> barcodes = GetBarcodes();
            // Both conditions must hold. For company 25, an active barcode assigned to 25 is kept,
            // while an inactive one for 25 or an active one for 30 is dropped.
            return barcodes.Where(x => x.BarcodeIsActive && x.BarcodeAssignedToCompany == companyNumber).ToList();
        }

        /// <summary>
        /// Ermittelt alle Barcode Elemente aus der Settings XML
        /// </summary>
        public List<Barcode> GetBarcodes()
        {
            // Only Barcode elements directly inside a Barcodes element under the root are read. If
            // there is no Barcodes element, the result is an empty list.
            List<System.Xml.Linq.XElement> barcodeElements =
                _document.Root.Elements("Barcodes").Elements("Barcode").ToList();

            List<Barcode> realBarcodes = new List<Barcode>();
            foreach (System.Xml.Linq.XElement barcodeElement in barcodeElements)
            {
                Barcode realBarcode = new Barcode();

                // Each child holds one property value, identified by its name attribute rather
                // than by its element name.
                List<System.Xml.Linq.XElement> children = barcodeElement.Elements().ToList();
                foreach (System.Xml.Linq.XElement child in children)
                {
                    System.Xml.Linq.XAttribute nameAttribute = child.Attribute("name");
                    // A child without a name attribute is skipped, and that property keeps its
                    // default.
                    if(nameAttribute == null) continue;

                    string propName = nameAttribute.Value;
                    // Unknown names match no case and are ignored. A malformed value makes
                    // bool.Parse or int.Parse throw FormatException, which aborts the whole call.
                    switch (propName)
                    {
                        case "BarcodeIsActive":
                            realBarcode.BarcodeIsActive = bool.Parse(child.Value);
                            break;
                        case "BarcodeNumber":
                            realBarcode.BarcodeNumber = int.Parse(child.Value);
                            break;
                        case "BarcodeAssignedToCompany":
                            realBarcode.BarcodeAssignedToCompany = int.Parse(child.Value);
                            break;
                        case "BarcodePattern":
                            realBarcode.BarcodePattern = child.Value;
                            break;
                        case "BarcodePrefix":
                            realBarcode.BarcodePrefix = child.Value;
                            break;
                        case "BarcodeValueFrom":
                            // Leading zeros are stripped first, so "0042" parses to 42. Input such
                            // as "000" becomes empty and leaves BarcodeValueFrom at its default.
                            string fromInput = child.Value.TrimStart('0');
                            if(!string.IsNullOrWhiteSpace(fromInput))
                            realBarcode.BarcodeValueFrom = int.Parse(fromInput);
                            break;
                        case "BarcodeValueTo":
                            // Input that is empty or all zeros leaves BarcodeValueTo at its
                            // default.
                            string toInput = child.Value.TrimStart('0');
                            if(!string.IsNullOrWhiteSpace(toInput))
                            realBarcode.BarcodeValueTo = int.Parse(child.Value);
                            break;
                        case "BarcodeAssignedToTransactionType":
                            realBarcode.BarcodeAssignedToTransactionType = child.Value;
                            break;
                        case "AutomaticDocumentRange":
                            realBarcode.AutomaticDocumentRange = bool.Parse(child.Value);
                            break;
                    }
                }


                realBarcodes.Add(realBarcode);
            }

            return realBarcodes;
        }

        /// <summary>
        /// Shows the intended call order: create the parser once, read the barcodes once, then
        /// build one extractor and query it for each file name. The results are computed but not
        /// used.
        /// </summary>
        public static void Test()
        {
            // Einmal nur: Parser instanzieren
            ScanMonitorXmlParser document =
               ScanMonitorXmlParser.CreateForFile("ScanMonitor\\manual.settings.xml");

            var kdr = document.GetActiveBarcodesForCompany(25);

            // barcodes
            List<Barcode> barcodes = document.GetBarcodes();

            // Einmal für jedes Dokument: Instanz von ExternalMandantNumberExtractor erzeugen.
            // Hinweis: Die Liste von Barcodes wird wiederverwendet, nicht jedesmal neu herausparsen.
            ExternalMandantNumberExtractor extractor = new ExternalMandantNumberExtractor(barcodes);
            int mandatorId = extractor.ExternalMandantNumberFromFile("c:\\");
            int mandatorID1 = extractor.ExternalMandantNumberFromFile(@"c:\test\ERA1000.pdf");
            int mandatorID2 = extractor.ExternalMandantNumberFromFile(@"c:\ERA\ERA9999.pdf");
            int mandatorID3 = extractor.ExternalMandantNumberFromFile(@"c:\ERA\MMM9999.pdf");
        }
    }
}
