using valreza.Workflow.Core;
using valreza.AF.Common.Logging;
using System;
using System.Globalization;
using System.Xml.Linq;

namespace valreza.cyvator
{

    public static class DecimalSerializationHelper
    {
        /// <summary>
        /// Big international enterprise resource planning software expect exactly 2 numbers after the decimal point
        /// They reject numbers like 1.8 or 3.33333 or 1.83000005
        /// Valid numbers are 1.80 or 1.83
        ///
        /// This extension handles a proper and exact conversion from decimals to decimals
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static decimal WithTwoDecimals(this decimal d, bool toPositive = false)
        {
            return d.WithNDecimals(2, toPositive);
        }

        /// <summary>
        /// Formats with the "n" specifier and parses back, so the result keeps exactly n decimal
        /// places as its scale, e.g. 1.8 with n=2 becomes 1.80 and 12.2345 becomes 12.23. The "n"
        /// format also inserts group separators, which the parse accepts because of
        /// NumberStyles.Any.
        /// </summary>
        public static decimal WithNDecimals(this decimal d, int n, bool toPositive = false)
        {
            if (toPositive)
            {
                if (d < 0)
                {
                    // Negating only values below zero, so positives and zero are unchanged and
                    // -3.5 becomes 3.5 before rounding.
                    d = d*-1;
                }
            }
            // formats the decimal so that it is converted to a string containing exactly n decimals. For example 1.8 will be converted to 1.80 and 12.2345 will be converted to 12.23
            var rounded2Decimals = d.ToString("n" + n, CultureInfo.InvariantCulture);
            // converts the string back to a decimal again. Thus we are able to use proper decimals in the application.
            return decimal.Parse(rounded2Decimals, NumberStyles.Any, CultureInfo.InvariantCulture);
        }
        public static decimal WithTwoDecimals(this int x, bool toPositive = false)
        {
            // Converting to decimal first lets an int like 7 come out as 7.00.
            return ((decimal)x).WithNDecimals(2, toPositive);

        }
        public static decimal WithNDecimals(this int x, int n, bool toPositive = false)
        {
            return WithNDecimals((decimal) x, n, toPositive);

        }
    }

    public class YAMBSXMLExportByXElements :YAMBSXMLExportBase
    {
        private const string DefaultDateFormat = "yyyy-MM-dd";

        private static readonly ILog _log = LogManager.GetLogger(typeof(YAMBSXMLExport));

        protected override void WriteXMLDocument(DocumentContainer container, string exportFile)
        {
            CreateXmlDocument(container, exportFile);
        }

        private void CreateXmlDocument(DocumentContainer container, string exportFile)
        {
            XName rootElementName = "cyvator";
            var root = new XElement(rootElementName);

            XElement invo = new XElement("invo");
            
            WriteReceiverData(container, invo);
            WriteSenderData(container, invo);

            // Both bedat and eingd take the container creation time, so they always carry the same
            // date in yyyy-MM-dd.
            invo.Add(new XElement("bedat", container.PropCreationTime.ToString(DefaultDateFormat)));
            invo.Add(new XElement("eingd", container.PropCreationTime.ToString(DefaultDateFormat)));
            
            // documentId
            DocumentField externalArchiveKey = container.GetFieldByInternalName("ExternalArchiveKey");
            // The docid element is written only when the archive key field exists and is not
            // empty; otherwise the invo element has no docid.
            if (externalArchiveKey != null && !externalArchiveKey.IsEmpty)
            {
                invo.Add(new XElement("docid", externalArchiveKey.Text));
            }
            
            root.Add(invo);
            // Save overwrites any existing file at exportFile.
            root.Save(exportFile);
        }

        private void WriteReceiverData(DocumentContainer container, XElement invoElement)
        {
            // Externe Nr. des Mandanten
            string caurom6ClientExternalNumber = GetClientExternalNumber(container);
            invoElement.Add(new XElement("bukrs", caurom6ClientExternalNumber));

        }
        private void WriteSenderData(DocumentContainer container, XElement invoElement)
        {
            try
            {
                DocumentField clientRefId = container.GetFieldByInternalName("SupplierRefId");
                var intern = clientRefId?.InternalValue as string;
                if (intern != null)
                {
                    
                }
            }
            catch(Exception e)
            {
                // Exceptions while reading the supplier field are logged and swallowed, so the
                // export still continues without sender data.
                _log.Error(e);
            }
        }
    }

}
