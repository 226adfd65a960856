/*
 * Builds the mapping table for order-confirmation exports as one flat list of captured field,
 * VALDERO node and parent node. A writer fetches the entries for one parent at a time through
 * GetMappingsForValderoNode, which drops NODE_UNSETTED entries and keeps the list order. Entries
 * marked NODE_PERCODE pass that filter but need values set by code. NODE_VIRTUAL entries are
 * resolved from the node name. A new list is built on every call, so callers may change it freely.
 */
using valreza.Learning.Domain.Entities.Profiles;
using valreza.AF.Common;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using System.Collections.Generic;

namespace valreza.VALDERO.InvoiceControl;

/// <summary>
/// Mapping table for order confirmations. Each entry is the captured field name, the VALDERO node and
/// its parent node. NODE_PERCODE values are filled by code, NODE_VIRTUAL values are resolved from
/// node names, and NODE_UNSETTED entries are skipped.
/// </summary>
class ValrezaValderoConfirmationMappingFactory
{
    private const string NODE_UNSETTED = "NODE_UNSETTED";
    private const string NODE_PERCODE = "NODE_PERCODE";
    private const string NODE_VIRTUAL = "NODE_VIRTUAL";

    internal List<ValrezaValderoMapping> InitFieldMappings(Profile profile, string clientExternalNumber)
    {
        var disableExportTaxRateKeys = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.ACCOUNTING_TAXRATEKEYS_DISABLE_EXPORT, false, clientExternalNumber);

        // Filtering with Where keeps insertion order, so entries within a parent are returned in
        // the order they are added here.
        var fieldMappings = new List<ValrezaValderoMapping>();

        //ValrezaFieldName, ValderoNode, ValderoParentNode
        fieldMappings.Add(new ValrezaValderoMapping("Data", "DirectConfirmationControl", "ROOT"));

        //ArchiveFile
        fieldMappings.Add(new ValrezaValderoMapping(NODE_PERCODE, ValderoConstants.FILENAME_ELEMENTNAME, ValderoConstants.ARCHIVEFILE_ELEMENTNAME));
        // The ArchiveFile file name, ID and document type are filled by code; SetFileName,
        // SetExtId and SetFiletype are the helpers for nodes of this kind.
        fieldMappings.Add(new ValrezaValderoMapping(NODE_PERCODE, ValderoConstants.EXTID_ELEMENTNAME, ValderoConstants.ARCHIVEFILE_ELEMENTNAME));
        fieldMappings.Add(new ValrezaValderoMapping(NODE_PERCODE, "DOKTYP", ValderoConstants.ARCHIVEFILE_ELEMENTNAME));

        //Scan
        fieldMappings.Add(new ValrezaValderoMapping(NODE_PERCODE, "ID", ValderoConstants.SCAN_ELEMENTNAME));
        // The Scan parent repeats the ID and file nodes of ArchiveFile under its own parent name.
        fieldMappings.Add(new ValrezaValderoMapping(NODE_PERCODE, ValderoConstants.EXTID_ELEMENTNAME, ValderoConstants.SCAN_ELEMENTNAME));
        fieldMappings.Add(new ValrezaValderoMapping(NODE_PERCODE, ValderoConstants.FILENAME_ELEMENTNAME, ValderoConstants.SCAN_ELEMENTNAME));
        fieldMappings.Add(new ValrezaValderoMapping(NODE_PERCODE, ValderoConstants.FILEDOKTYP_ELEMENTNAME, ValderoConstants.SCAN_ELEMENTNAME));
        // Both NODE_UNSETTED entries are dropped by GetMappingsForValderoNode, so no value is
        // mapped for them here.
        fieldMappings.Add(new ValrezaValderoMapping(NODE_UNSETTED, "ARCID", ValderoConstants.SCAN_ELEMENTNAME));
        fieldMappings.Add(new ValrezaValderoMapping(NODE_UNSETTED, "SAPID", ValderoConstants.SCAN_ELEMENTNAME));

        //Status
        fieldMappings.Add(new ValrezaValderoMapping(NODE_PERCODE, ValderoConstants.EXTID_ELEMENTNAME, ValderoConstants.STATUS_ELEMENTNAME));
        fieldMappings.Add(new ValrezaValderoMapping(NODE_PERCODE, "STATE_ID", ValderoConstants.STATUS_ELEMENTNAME));
        // NEW_STATE is the only Status node taken from a captured field.
        fieldMappings.Add(new ValrezaValderoMapping("UserDefined2", "NEW_STATE", ValderoConstants.STATUS_ELEMENTNAME));
        // ResolveVirtualNodeValues turns these into the creation date as dd.MM.yyyy and the time
        // as HH:mm:ss.
        fieldMappings.Add(new ValrezaValderoMapping(NODE_VIRTUAL, "CHANGE_DATE", ValderoConstants.STATUS_ELEMENTNAME));
        fieldMappings.Add(new ValrezaValderoMapping(NODE_VIRTUAL, "CHANGE_TIME", ValderoConstants.STATUS_ELEMENTNAME));


        //PDCCONTROL
        fieldMappings.Add(new ValrezaValderoMapping(NODE_PERCODE, "ID", "PDCCONTROL"));
        fieldMappings.Add(new ValrezaValderoMapping(NODE_PERCODE, ValderoConstants.EXTID_ELEMENTNAME, "PDCCONTROL"));
        fieldMappings.Add(new ValrezaValderoMapping(NODE_PERCODE, ValderoConstants.FILEDOKTYP_ELEMENTNAME, "PDCCONTROL"));
        // DATE and TIME resolve to the same creation date and time formats as CHANGE_DATE and
        // CHANGE_TIME.
        fieldMappings.Add(new ValrezaValderoMapping(NODE_VIRTUAL, "DATE", "PDCCONTROL"));
        fieldMappings.Add(new ValrezaValderoMapping(NODE_VIRTUAL, "TIME", "PDCCONTROL"));

        //PDCHEAD - Allgemeine Felder zur PDC
        fieldMappings.Add(new ValrezaValderoMapping(NODE_VIRTUAL, "Doctype", ValderoConstants.PDCHEAD_ELEMENTNAME));
        // InvoiceDate is one of the two fields that IsDate recognises as a date.
        fieldMappings.Add(new ValrezaValderoMapping("InvoiceNumber", "DocNumber", ValderoConstants.PDCHEAD_ELEMENTNAME));
        fieldMappings.Add(new ValrezaValderoMapping("InvoiceDate", "DocDate", ValderoConstants.PDCHEAD_ELEMENTNAME));
        fieldMappings.Add(new ValrezaValderoMapping("OrderNo", "PONumber", ValderoConstants.PDCHEAD_ELEMENTNAME));
        fieldMappings.Add(new ValrezaValderoMapping("ExternalClientNumber", "CompCode", ValderoConstants.PDCHEAD_ELEMENTNAME));
        // ResolveVirtualNodeValues has no case for Doctype, POPurchOrg or POPurchGroup; when
        // passed through it, these names log a warning and yield null.
        fieldMappings.Add(new ValrezaValderoMapping(NODE_VIRTUAL, "POPurchOrg", ValderoConstants.PDCHEAD_ELEMENTNAME));
        fieldMappings.Add(new ValrezaValderoMapping(NODE_VIRTUAL, "POPurchGroup", ValderoConstants.PDCHEAD_ELEMENTNAME));
        //EMOD-1111
        fieldMappings.Add(new ValrezaValderoMapping("CurrencyUnit", "ConfCurrency", ValderoConstants.PDCHEAD_ELEMENTNAME));
        fieldMappings.Add(new ValrezaValderoMapping("UserDefined5", "DeliveredAsOrdered", ValderoConstants.PDCHEAD_ELEMENTNAME));
        fieldMappings.Add(new ValrezaValderoMapping("PaymentConditionDocument", "PaymentTerms", ValderoConstants.PDCHEAD_ELEMENTNAME));
        fieldMappings.Add(new ValrezaValderoMapping("Servicecode", "IncoTerms01", ValderoConstants.PDCHEAD_ELEMENTNAME));
        fieldMappings.Add(new ValrezaValderoMapping("Servicedescription", "IncoTerms02", ValderoConstants.PDCHEAD_ELEMENTNAME));

        //PDCDELADR
        fieldMappings.Add(new ValrezaValderoMapping("ReceiverOfGoods", "DeliveryAdressName1", ValderoConstants.PDCDELADR_ELEMENTNAME));


        //PDCCONDHEAD
        fieldMappings.Add(new ValrezaValderoMapping("DiscountTotal", "CondValue", "PDCCOND"));
        fieldMappings.Add(new ValrezaValderoMapping("AdditionalChargeTotal", "CondValue", "PDCCOND"));
        fieldMappings.Add(new ValrezaValderoMapping("DiscountRate", "CondRate", "PDCCOND"));
        fieldMappings.Add(new ValrezaValderoMapping(NODE_UNSETTED, "CondPriceUnit", "PDCCOND"));
        fieldMappings.Add(new ValrezaValderoMapping(NODE_UNSETTED, "CondPriceQuanUnit", "PDCCOND"));

        //PDCCONDPOS
        fieldMappings.Add(new ValrezaValderoMapping("Discount", "CondValue", "PDCCONDPOS"));
        fieldMappings.Add(new ValrezaValderoMapping("Discount2", "CondValue", "PDCCONDPOS"));
        fieldMappings.Add(new ValrezaValderoMapping("Discount3", "CondValue", "PDCCONDPOS"));
        fieldMappings.Add(new ValrezaValderoMapping("Discount4", "CondValue", "PDCCONDPOS"));
        //EMOD-816: AdditionalCharge 1-4
        fieldMappings.Add(new ValrezaValderoMapping("AdditionalCharge1", "CondValue", "PDCCONDPOS"));
        fieldMappings.Add(new ValrezaValderoMapping("AdditionalCharge2", "CondValue", "PDCCONDPOS"));
        fieldMappings.Add(new ValrezaValderoMapping("AdditionalCharge3", "CondValue", "PDCCONDPOS"));
        fieldMappings.Add(new ValrezaValderoMapping("AdditionalCharge4", "CondValue", "PDCCONDPOS"));
        // DiscountRate maps to CondRate under both PDCCOND and PDCCONDPOS; the parent node tells
        // the two entries apart.
        fieldMappings.Add(new ValrezaValderoMapping("DiscountRate", "CondRate", "PDCCONDPOS"));
        fieldMappings.Add(new ValrezaValderoMapping(NODE_UNSETTED, "CondPriceUnit", "PDCCONDPOS"));
        fieldMappings.Add(new ValrezaValderoMapping(NODE_UNSETTED, "CondPriceQuanUnit", "PDCCONDPOS"));

        //PDCPOS
        fieldMappings.Add(new ValrezaValderoMapping("Positionsnummer", "ItemNumber", "PDCPOS"));
        fieldMappings.Add(new ValrezaValderoMapping("Unit", "ItemUnit", "PDCPOS"));
        fieldMappings.Add(new ValrezaValderoMapping("UnitOfPriceQuantity", "ItemPriceQuantityUnit", "PDCPOS"));
        // ItemUnitPrice and ItemAmount are in the IsAmountNode list, so they go through
        // ParseAmountValues. UnitPriceNetBeforeDiscount and ItemPriceUnit are not in that list.
        fieldMappings.Add(new ValrezaValderoMapping("UnitPrice", "ItemUnitPrice", "PDCPOS"));
        fieldMappings.Add(new ValrezaValderoMapping("UnitPriceNetBeforeDiscount", "UnitPriceNetBeforeDiscount", "PDCPOS"));
        fieldMappings.Add(new ValrezaValderoMapping("UnitOfPrice", "ItemPriceUnit", "PDCPOS"));
        fieldMappings.Add(new ValrezaValderoMapping("TotalPrice", "ItemAmount", "PDCPOS"));
        fieldMappings.Add(new ValrezaValderoMapping("Description", "ItemText", "PDCPOS"));
        fieldMappings.Add(new ValrezaValderoMapping("ArticleNo", "ItemMaterialNumber", "PDCPOS"));
        fieldMappings.Add(new ValrezaValderoMapping("ArticleNo2", "ItemVendorMaterialNumber", "PDCPOS"));
        fieldMappings.Add(new ValrezaValderoMapping("ReceiverOfGoods", "ItemDeliveryAddress", "PDCPOS"));
        fieldMappings.Add(new ValrezaValderoMapping("OrderNo", "ItemPONumber", "PDCPOS"));
        fieldMappings.Add(new ValrezaValderoMapping("OrderPositionNumber", "ItemPOItemNumber", "PDCPOS"));
        fieldMappings.Add(new ValrezaValderoMapping("UserDefined10", "ItemRevisionLevel", "PDCPOS"));

        //PDCSCHED
        fieldMappings.Add(new ValrezaValderoMapping("Quantity", "ItemQuantity", "PDCSCHED"));
        fieldMappings.Add(new ValrezaValderoMapping("ServiceDate", "ItemDeliveryDate", "PDCSCHED"));

        //PDCPARTNER
        fieldMappings.Add(new ValrezaValderoMapping(NODE_UNSETTED, "Parttype", "PDCPARTNER"));
        fieldMappings.Add(new ValrezaValderoMapping(NODE_UNSETTED, "PartNumber", "PDCPARTNER"));
        fieldMappings.Add(new ValrezaValderoMapping(NODE_UNSETTED, ValderoConstants.SENDER_VATID_ELEMENTNAME, "PDCPARTNER"));

        // A fresh list on each call, so changes made by one export do not reach another.
        return fieldMappings;
    }
}
