/*
 * Builds the invoice XML from a document's standard fields and writes it through
 * UpdateXmlForExport. InvertAmountsIfNegative runs first. The invoice head, the optional totals,
 * the invoice date and the tax values of three field groups are then filled into the serializer
 * classes.
 */
using valreza.Workflow.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace valreza.cyvator
{
    /// <summary>
    /// The standard CYVATOR XML: the invoice head (<see cref="tyINVO"/>) filled from the standard
    /// fields and written through the xsd classes' XmlSerializer.
    /// </summary>
    public class YAMBSXMLExportByDotnetSerializer : YAMBSXMLExportBase
    {
        protected override void WriteXMLDocument(DocumentContainer container, string exportFile)
        {
            InvertAmountsIfNegative(container);
            var isCreditNote = IsCreditNote(container);

            // Both bedat and eingd take the creation time; eingdSpecified must be true or
            // XmlSerializer leaves eingd out.
            var invo = new tyINVO
            {
                bukrs = GetClientExternalNumber(container),
                lifnr = GetAsText(container, "SupplierRefId"),
                bedat = GetCreationTime(container),
                eingd = GetCreationTime(container),
                eingdSpecified = true,
                waers = GetAsText(container, "Currency"),
                renum = GetAsText(container, "InvoiceNumber"),
                bstnr = GetAsText(container, "OrderNo"),
                docid = GetAsText(container, "ExternalArchiveKey"),
                ktbsl = GetKtbsl(GetAsText(container, "DebitAndCreditSign"), false, isCreditNote),
            };
            // The totals are set only when the field's internal value is a decimal; any other
            // type, or a missing field, leaves brubt and netbt unset.
            var gross = container.GetFieldByInternalName("Gross")?.InternalValue as decimal?;
            if (gross.HasValue) invo.brubt = gross.Value.WithTwoDecimals();
            var net = container.GetFieldByInternalName("NetTotal")?.InternalValue as decimal?;
            if (net.HasValue) invo.netbt = net.Value.WithTwoDecimals();
            var invoiceDate = GetDocumentDate(container);
            // redatSpecified follows the date, so the element is written only when a document date
            // exists.
            if (invoiceDate.HasValue)
            {
                invo.redat = invoiceDate.Value;
                invo.redatSpecified = true;
            }

            var steuern = new List<tySteuer>();
            // Each call names the net, VAT, rate and gross fields of one tax set, in that order.
            AddTaxValues(container, steuern, "Net", "VAT", "TaxRate1", "Gross1");
            AddTaxValues(container, steuern, "Net2", "VAT2", "TaxRate2", "Gross2");
            AddTaxValues(container, steuern, "Net3", "VAT3", "TaxRate3", "Gross3");
            invo.steuer = steuern.ToArray();

            var document = new cyvator { invo = invo, version = tyVersion.Item100 };
            using (var writer = new StringWriter())
            {
                // Serialized into a string first, so the finished text reaches UpdateXmlForExport
                // together with the export file path.
                new XmlSerializer(typeof(cyvator)).Serialize(writer, document);
                UpdateXmlForExport(exportFile, writer.ToString());
            }
        }

        private static DateTime GetCreationTime(DocumentContainer container)
        {
            // An unset creation time means the document is exported the moment it is created.
            return container.PropCreationTime == DateTime.MinValue ? DateTime.Now : container.PropCreationTime;
        }
    }
}
