/*
 * Produces the list of field-to-node mappings that the Direct Invoice Control export reads when it
 * writes each XML block. Each entry pairs a source, either an internal field name or a NODE_
 * marker, with a target node and that node's parent; the single ROOT entry names the document
 * root. Two profile settings change the list: one removes the tax rate key mapping for positions,
 * and a sideinfo setting appends more Data mappings after the fixed ones. The root name comes from
 * a profile setting and falls back to a default.
 */
using System;
using System.Collections.Generic;
using valreza.VALDERO.InvoiceControl;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Profiles;
using static valreza.CaptureThis.Common.Profiles.ProfileCustomSettingConstants;

namespace valreza.VALDERO.InvoiceControl
{
    /// <summary>
    /// Builds the fixed mapping from internal field names to Valdero nodes. Each mapping is
    /// (source field, node, parent node).
    /// </summary>
    internal class ValrezaValderoMappingFactory
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ValrezaValderoMappingFactory));
        /// <summary>
        /// Marker for nodes that take no value from a field. The export has no case for it, so it
        /// is looked up like any other field name.
        /// </summary>
        private const string NODE_UNSETTED = "NODE_UNSETTED";
        /// <summary>
        /// The export matches this string literally and computes the value in code for the node
        /// names it recognises.
        /// </summary>
        private const string NODE_PERCODE = "NODE_PERCODE";
        /// <summary>
        /// The export matches this string literally and resolves the value through its virtual node
        /// resolver.
        /// </summary>
        private const string NODE_VIRTUAL = "NODE_VIRTUAL";

        /// <summary>
        /// Builds a new list on each call, with entries in the order they are added. Settings are
        /// read for the given client number or globally.
        /// </summary>
        internal List<ValrezaValderoMapping> InitFieldMappings(Profile profile, string clientExternalNumber)
        {
            // Defaults to false, so the TaxRateKey to ItemVatSAP position mapping is included
            // unless the setting is switched on.
            var taxRateKeysDisabledExport = profile.GetCustomSettingValueForClientOrGlobal(ACCOUNTING_TAXRATEKEYS_DISABLE_EXPORT, false, clientExternalNumber);

            List<ValrezaValderoMapping> fieldMappings = new List<ValrezaValderoMapping>();

            var rootNodeName = GetRootNodeName(profile);

            // The only ROOT entry. Its node is the root element name that GetRootNodeName reads
            // with a fallback.
            fieldMappings.Add(new ValrezaValderoMapping("Data", rootNodeName, "ROOT"));

            // The ArchiveFile, Scan, Status and RGCONTROL entries are computed, virtual or unset,
            // except NEW_STATE, which is the only one taken from a field, UserDefined2.
            fieldMappings.Add(new ValrezaValderoMapping(NODE_PERCODE, "FILENAME", "ArchiveFile"));
            fieldMappings.Add(new ValrezaValderoMapping(NODE_PERCODE, "EXTID", "ArchiveFile"));
            fieldMappings.Add(new ValrezaValderoMapping(NODE_PERCODE, "DOKTYP", "ArchiveFile"));

            fieldMappings.Add(new ValrezaValderoMapping(NODE_PERCODE, "ID", ValderoConstants.SCAN_ELEMENTNAME));
            fieldMappings.Add(new ValrezaValderoMapping(NODE_PERCODE, "EXTID", ValderoConstants.SCAN_ELEMENTNAME));
            fieldMappings.Add(new ValrezaValderoMapping(NODE_PERCODE, "FILENAME", ValderoConstants.SCAN_ELEMENTNAME));
            fieldMappings.Add(new ValrezaValderoMapping(NODE_PERCODE, "DOKTYP", ValderoConstants.SCAN_ELEMENTNAME));
            fieldMappings.Add(new ValrezaValderoMapping(NODE_UNSETTED, "ARCID", ValderoConstants.SCAN_ELEMENTNAME));
            fieldMappings.Add(new ValrezaValderoMapping(NODE_UNSETTED, "SAPID", ValderoConstants.SCAN_ELEMENTNAME));

            fieldMappings.Add(new ValrezaValderoMapping(NODE_PERCODE, "EXTID", ValderoConstants.STATUS_ELEMENTNAME));
            fieldMappings.Add(new ValrezaValderoMapping(NODE_PERCODE, "STATE_ID", ValderoConstants.STATUS_ELEMENTNAME));
            fieldMappings.Add(new ValrezaValderoMapping("UserDefined2", "NEW_STATE", ValderoConstants.STATUS_ELEMENTNAME));
            fieldMappings.Add(new ValrezaValderoMapping(NODE_VIRTUAL, "CHANGE_DATE", ValderoConstants.STATUS_ELEMENTNAME));
            fieldMappings.Add(new ValrezaValderoMapping(NODE_VIRTUAL, "CHANGE_TIME", ValderoConstants.STATUS_ELEMENTNAME));

            fieldMappings.Add(new ValrezaValderoMapping(NODE_PERCODE, "ID", "RGCONTROL"));
            fieldMappings.Add(new ValrezaValderoMapping(NODE_PERCODE, "EXTID", "RGCONTROL"));
            fieldMappings.Add(new ValrezaValderoMapping(NODE_PERCODE, "FILENAME", "RGCONTROL"));
            fieldMappings.Add(new ValrezaValderoMapping(NODE_PERCODE, "DOKTYP", "RGCONTROL"));
            fieldMappings.Add(new ValrezaValderoMapping(NODE_VIRTUAL, "DATE", "RGCONTROL"));
            fieldMappings.Add(new ValrezaValderoMapping(NODE_VIRTUAL, "TIME", "RGCONTROL"));

            // The payment discount tiers 1 to 3 map one to one to the Skontoday and Skontopercent
            // node pairs below.
            fieldMappings.Add(new ValrezaValderoMapping(NODE_VIRTUAL, "Receiptdate", "RGHEAD"));
            fieldMappings.Add(new ValrezaValderoMapping(NODE_VIRTUAL, "InvoiceType", "RGHEAD"));
            fieldMappings.Add(new ValrezaValderoMapping("InvoiceNumber", "InvoiceNumber", "RGHEAD"));
            fieldMappings.Add(new ValrezaValderoMapping("InvoiceDate", "InvoiceDate", "RGHEAD"));
            fieldMappings.Add(new ValrezaValderoMapping("PackagingAndShipping", "InvExpenses", "RGHEAD"));
            fieldMappings.Add(new ValrezaValderoMapping("AccountingPeriod", "Postingdate", "RGHEAD"));
            fieldMappings.Add(new ValrezaValderoMapping("Gross", "InvTotalAmount", "RGHEAD"));
            fieldMappings.Add(new ValrezaValderoMapping("NetTotal", "InvNetAmount", "RGHEAD"));
            fieldMappings.Add(new ValrezaValderoMapping("CurrencyUnit", "InvCurrency", "RGHEAD"));
            fieldMappings.Add(new ValrezaValderoMapping(NODE_UNSETTED, "InvoiceCurrencyISO", "RGHEAD"));
            fieldMappings.Add(new ValrezaValderoMapping("PaymentCDiscount1ToDate", "Skontoday1", "RGHEAD"));
            fieldMappings.Add(new ValrezaValderoMapping("PaymentCDiscount1Percent", "Skontopercent1", "RGHEAD"));
            fieldMappings.Add(new ValrezaValderoMapping("PaymentCDiscount2ToDate", "Skontoday2", "RGHEAD"));
            fieldMappings.Add(new ValrezaValderoMapping("PaymentCDiscount2Percent", "Skontopercent2", "RGHEAD"));
            fieldMappings.Add(new ValrezaValderoMapping("PaymentCDiscount3ToDate", "Skontoday3", "RGHEAD"));
            fieldMappings.Add(new ValrezaValderoMapping("PaymentCDiscount3Percent", "Skontopercent3", "RGHEAD"));

            fieldMappings.Add(new ValrezaValderoMapping("VatTotal", "InvVatAmount", "RGVAT"));
            fieldMappings.Add(new ValrezaValderoMapping(NODE_VIRTUAL, "InvVatRate", "RGVAT"));

            // All RGBANK entries are unset. The export builds the IBAN list under RGBANK from the
            // bank data result in its own method.
            fieldMappings.Add(new ValrezaValderoMapping(NODE_UNSETTED, "BankCtry", "RGBANK"));
            fieldMappings.Add(new ValrezaValderoMapping(NODE_UNSETTED, "BankCtryISO", "RGBANK"));
            fieldMappings.Add(new ValrezaValderoMapping(NODE_UNSETTED, "BankNo", "RGBANK"));
            fieldMappings.Add(new ValrezaValderoMapping(NODE_UNSETTED, "BankAcct", "RGBANK"));
            fieldMappings.Add(new ValrezaValderoMapping(NODE_UNSETTED, "SWIFT", "RGBANK"));
            fieldMappings.Add(new ValrezaValderoMapping(NODE_UNSETTED, "IBAN", "RGBANK"));

            fieldMappings.Add(new ValrezaValderoMapping("Positionsnummer", "Posnr", "RGPOS"));

            fieldMappings.Add(new ValrezaValderoMapping(NODE_VIRTUAL, "ItemPageNumber", "RGPOS"));
            // ItemText and ItemAmount each have two sources. In each RGPOS, every filled source
            // becomes its own element.
            fieldMappings.Add(new ValrezaValderoMapping("Description", "ItemText", "RGPOS"));
            fieldMappings.Add(new ValrezaValderoMapping("PostingText", "ItemText", "RGPOS"));
            fieldMappings.Add(new ValrezaValderoMapping("UnitPrice", "ItemUnitPrice", "RGPOS"));
            fieldMappings.Add(new ValrezaValderoMapping(NODE_UNSETTED, "ItemPriceUnit", "RGPOS"));
            fieldMappings.Add(new ValrezaValderoMapping("TotalPrice", "ItemAmount", "RGPOS"));
            fieldMappings.Add(new ValrezaValderoMapping("PostingNet", "ItemAmount", "RGPOS"));
            // When the setting is on, no ItemVatSAP node is ever written for positions.
            if (!taxRateKeysDisabledExport)
            {
                fieldMappings.Add(new ValrezaValderoMapping("TaxRateKey", "ItemVatSAP", "RGPOS"));
            }

            fieldMappings.Add(new ValrezaValderoMapping("PostingAccount", "ItemAccountGL", "RGPOS"));
            fieldMappings.Add(new ValrezaValderoMapping("CostCentre", "ItemCostCenter", "RGPOS"));
            fieldMappings.Add(new ValrezaValderoMapping("JobNumber", "ItemOrderNumber", "RGPOS"));
            // These entries have NODE_UNSETTED as the target node name, so their field keeps a
            // place in the list without a named Valdero node.
            fieldMappings.Add(new ValrezaValderoMapping("Project", NODE_UNSETTED, "RGPOS"));
            fieldMappings.Add(new ValrezaValderoMapping("Quantity", "ItemQuantity", "RGPOS"));

            fieldMappings.Add(new ValrezaValderoMapping("DiscountRate", NODE_UNSETTED, "RGPOS"));
            fieldMappings.Add(new ValrezaValderoMapping("DiscountTotal", NODE_UNSETTED, "RGPOS"));
            fieldMappings.Add(new ValrezaValderoMapping("Discount", NODE_UNSETTED, "RGPOS"));

            fieldMappings.Add(new ValrezaValderoMapping("TaxRate", "ItemVatRate", "RGPOS"));
            fieldMappings.Add(new ValrezaValderoMapping("PaymentValueDate", "ItemValutaDate", "RGPOS"));
            fieldMappings.Add(new ValrezaValderoMapping("OrderNo", "ItemPONumber", "RGPOS"));
            fieldMappings.Add(new ValrezaValderoMapping("DeliveryNoteNumber", "ItemExtDeliveryNoteNumber", "RGPOS"));

            fieldMappings.Add(new ValrezaValderoMapping(NODE_UNSETTED, "Parttype", "RGPARTNER"));
            fieldMappings.Add(new ValrezaValderoMapping(NODE_UNSETTED, "PartNumber", "RGPARTNER"));
            fieldMappings.Add(new ValrezaValderoMapping(NODE_UNSETTED, ValderoConstants.SENDER_VATID_ELEMENTNAME, "RGPARTNER"));

            fieldMappings.Add(new ValrezaValderoMapping(NODE_UNSETTED, "FlagId", "RGMARK"));
            fieldMappings.Add(new ValrezaValderoMapping(NODE_UNSETTED, "Checked", "RGMARK"));

            // These two entries declare the FData/Data nesting; the export writes the FData block
            // itself in a separate method.
            fieldMappings.Add(new ValrezaValderoMapping(NODE_UNSETTED, "FData", "RGHEAD"));
            fieldMappings.Add(new ValrezaValderoMapping(NODE_UNSETTED, "Data", "FData"));

            // Data entries are the sideinfo fields. The export wraps each filled one as XML text
            // inside Data.
            fieldMappings.Add(new ValrezaValderoMapping("WorkflowStep1User", "WorkflowStep1User", "Data"));
            fieldMappings.Add(new ValrezaValderoMapping("WorkflowStep2User", "WorkflowStep2User", "Data"));
            fieldMappings.Add(new ValrezaValderoMapping("WorkflowStep3User", "WorkflowStep3User", "Data"));

            // If reading or parsing the setting throws, the error is logged, mappings added before
            // the failure are kept, and the list is still returned.
            try
            {
                // Each entry reads node=field: the left part becomes the Data node and the right
                // part the source field. For example, CostUnit=CostCentre maps field CostCentre to
                // node CostUnit.
                string[] values = profile.GetCustomSettingValuesForClientOrGlobal(VALDERO_XML_EXPORT_FDATA_CONFIG_IN_SIDEINFO, clientExternalNumber);
                foreach (string value in values)
                {
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        continue;
                    }

                    string[] valueSplitted = value.Split('=');
                    // Only entries with exactly one '=' are used. For example, a=b=c splits into
                    // three parts and is logged as wrong format.
                    if (valueSplitted.Length == 2)
                    {
                        string source = valueSplitted[0];
                        string destination = valueSplitted[1];
                        fieldMappings.Add(new ValrezaValderoMapping(destination, source, "Data"));
                    }
                    else
                    {
                        _log.Error("Wrong Format for " + value);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            return fieldMappings;
        }

        /// <summary>
        /// Returns the configured root element name, or DirectINVOICEControl when the setting is
        /// absent.
        /// </summary>
        private static string GetRootNodeName(Profile profile)
        {
            string defaultRootNodeName = "DirectINVOICEControl";
            string profileConfigurationKey = ProfileCustomSettingConstants.VALDERO_InvoiceXmlExport_RootNode;
            var rootNodeName =
                profile.GetCustomSettingValue<string>(profileConfigurationKey, defaultRootNodeName);
            // A setting that is present but blank would give an empty element name, which XElement
            // rejects; the name is reset to the default instead.
            if (String.IsNullOrWhiteSpace(rootNodeName))
            {
                rootNodeName = defaultRootNodeName;
            }

            return rootNodeName;
        }
    }
}
